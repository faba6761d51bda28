using System;
using UnityEngine;

namespace Mai
{
    /// <summary>
    /// A numeric interval from one end to the other. The ends keep their order, so from may be
    /// larger than to (a falling range); Clamp and IsInside work on the lower and upper ends.
    /// </summary>
    [Serializable]
    public struct Range
    {
        public float from;
        public float to;

        public Range(float from, float to)
        {
            this.from = from;
            this.to = to;
        }

        private float Min => Mathf.Min(from, to);
        private float Max => Mathf.Max(from, to);

        public float Clamp(float value)
        {
            return Mathf.Clamp(value, Min, Max);
        }

        /// <summary>
        /// Where value sits from from (0) to to (1), clamped to 0..1.
        /// </summary>
        public float InverseLerp(float value)
        {
            return Mathf.InverseLerp(from, to, value);
        }

        public float LerpUnclamped(float t)
        {
            return from + (to - from) * t;
        }

        /// <summary>
        /// The value at t, with t clamped to 0..1.
        /// </summary>
        public float EvaluateClamped(float t)
        {
            return LerpUnclamped(Mathf.Clamp01(t));
        }

        /// <summary>
        /// Whether value lies in the interval widened by margin on both sides.
        /// </summary>
        public bool IsInside(float value, float margin)
        {
            return value >= Min - margin && value <= Max + margin;
        }

        /// <summary>
        /// Maps value from source to the same relative place in target, clamped to target.
        /// </summary>
        public static float Map(float value, Range source, Range target)
        {
            return target.LerpUnclamped(source.InverseLerp(value));
        }
    }
}
