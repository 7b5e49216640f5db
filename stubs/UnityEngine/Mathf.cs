// Stand-in for UnityEngine.Mathf (float math helpers).
using System;

namespace UnityEngine
{
    /// <summary>Float math functions with the engine's rules (Lerp clamps t, Sign(0) is 1, Round goes to even).</summary>
    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI * 2f / 360f;
        public const float Rad2Deg = 360f / (PI * 2f);

        public static float Abs(float f) { return MathF.Abs(f); }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        public static float Pow(float f, float p) { return MathF.Pow(f, p); }
        public static float Sin(float f) { return MathF.Sin(f); }
        public static float Cos(float f) { return MathF.Cos(f); }
        public static float Tan(float f) { return MathF.Tan(f); }
        public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
        public static float Floor(float f) { return MathF.Floor(f); }
        public static float Ceil(float f) { return MathF.Ceiling(f); }

        /// <summary>Rounds to the nearest integer; a value halfway between two integers goes to the even one.</summary>
        public static float Round(float f) { return MathF.Round(f, MidpointRounding.ToEven); }

        /// <summary>1 when f is zero or positive, -1 when negative.</summary>
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                value = min;
            else if (value > max)
                value = max;
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f)
                return 0f;
            if (value > 1f)
                return 1f;
            return value;
        }

        /// <summary>Interpolates from a to b; t is clamped to [0,1].</summary>
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>Moves t back and forth between 0 and length.</summary>
        public static float PingPong(float t, float length)
        {
            float period = length * 2f;
            // t wrapped into [0, period)
            float wrapped = Clamp(t - MathF.Floor(t / period) * period, 0f, period);
            return length - MathF.Abs(wrapped - length);
        }
    }
}
