using System;
using UnityEngine;

namespace Mai.Prototype
{
    /// <summary>
    /// Fires once each time the accumulated time reaches interval seconds.
    /// </summary>
    [Serializable]
    public class IntervalChecker
    {
        public float interval;
        private float elapsed;

        /// <summary>
        /// Adds deltaTime and returns true when an interval has passed; an interval of 0 or less
        /// fires on every call.
        /// </summary>
        public bool Check(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < interval)
            {
                return false;
            }

            elapsed = interval > 0f ? elapsed % interval : 0f;
            return true;
        }
    }
}
