// Stand-in for UnityEngine.Random (game random numbers), backed by System.Random.
using System;

namespace UnityEngine
{
    /// <summary>Random numbers: value and Range(float, float) include both ends, Range(int, int) excludes max.</summary>
    public sealed class Random
    {
        private const int Steps = 1 << 24;
        private static readonly System.Random _random = new System.Random();

        private Random()
        {
        }

        /// <summary>A number from 0 to 1, both included.</summary>
        public static float value
        {
            get { return _random.Next(Steps + 1) / (float)Steps; }
        }

        /// <summary>A point inside (or on) the sphere of radius 1 around the origin.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }

        /// <summary>A number from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// An integer from min (included) to max (excluded); min when they are equal.
        /// When min is greater than max the two are swapped.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            if (min > max)
            {
                int t = min;
                min = max;
                max = t;
            }
            return (int)(min + (long)(_random.NextDouble() * ((long)max - min)));
        }

        /// <summary>An opaque colour whose hue, saturation and value are each picked in their range.</summary>
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            float h = hueMin + (hueMax - hueMin) * value;
            float s = saturationMin + (saturationMax - saturationMin) * value;
            float v = valueMin + (valueMax - valueMin) * value;
            return HsvToRgb(h, s, v);
        }

        private static Color HsvToRgb(float h, float s, float v)
        {
            h = h - MathF.Floor(h);
            float sector = h * 6f;
            int i = (int)MathF.Floor(sector) % 6;
            float f = sector - MathF.Floor(sector);
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));
            switch (i)
            {
                case 0: return new Color(v, t, p, 1f);
                case 1: return new Color(q, v, p, 1f);
                case 2: return new Color(p, v, t, 1f);
                case 3: return new Color(p, q, v, 1f);
                case 4: return new Color(t, p, v, 1f);
                default: return new Color(v, p, q, 1f);
            }
        }
    }
}
