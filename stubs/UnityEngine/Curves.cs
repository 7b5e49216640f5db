// Stand-in for UnityEngine's editor-set curves and gradients (AnimationCurve, Keyframe, Gradient and its keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One point of an AnimationCurve.</summary>
    public struct Keyframe
    {
        private float _time;
        private float _value;

        public Keyframe(float time, float value)
        {
            _time = time;
            _value = value;
        }

        public float time { get { return _time; } }
        public float value { get { return _value; } }
    }

    /// <summary>
    /// A curve of keys set in the editor. This stand-in joins the keys with straight lines and
    /// holds the first/last value outside their time range; no keys evaluate to 0.
    /// </summary>
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        /// <summary>Host side: builds a curve from keys (no code in the game builds one).</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
                _keys.AddRange(keys);
            _keys.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
                return 0f;
            if (time <= _keys[0].time)
                return _keys[0].value;
            Keyframe last = _keys[_keys.Count - 1];
            if (time >= last.time)
                return last.value;
            for (int i = 1; i < _keys.Count; i++)
            {
                Keyframe next = _keys[i];
                if (time <= next.time)
                {
                    Keyframe prev = _keys[i - 1];
                    float span = next.time - prev.time;
                    if (span <= 0f)
                        return next.value;
                    return prev.value + (next.value - prev.value) * ((time - prev.time) / span);
                }
            }
            return last.value;
        }
    }

    /// <summary>A colour key of a Gradient: colour at a time 0 to 1.</summary>
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    /// <summary>An alpha key of a Gradient: alpha at a time 0 to 1.</summary>
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>A colour gradient; this stand-in only holds the keys that were set.</summary>
    public class Gradient
    {
        private GradientColorKey[] _colorKeys = new GradientColorKey[0];
        private GradientAlphaKey[] _alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            _colorKeys = colorKeys ?? new GradientColorKey[0];
            _alphaKeys = alphaKeys ?? new GradientAlphaKey[0];
        }

        /// <summary>Host side: the colour keys last set.</summary>
        public GradientColorKey[] colorKeys { get { return _colorKeys; } }
        /// <summary>Host side: the alpha keys last set.</summary>
        public GradientAlphaKey[] alphaKeys { get { return _alphaKeys; } }
    }
}
