using System;
using UnityEngine;

namespace Mai
{
    /// <summary>
    /// A 0..1 curve stretched over an input and an output range: Get maps x from xRange to the
    /// curve's 0..1, evaluates, and maps the result into yRange. Without a curve it is linear.
    /// </summary>
    [Serializable]
    public class Curve
    {
        public AnimationCurve curve;
        public Range xRange = new Range(0f, 1f);
        public Range yRange = new Range(0f, 1f);

        public float Get(float x)
        {
            float t = xRange.InverseLerp(x);
            return yRange.LerpUnclamped(curve != null ? curve.Evaluate(t) : t);
        }
    }
}
