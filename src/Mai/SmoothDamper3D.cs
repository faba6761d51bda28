using UnityEngine;

namespace Mai
{
    /// <summary>
    /// Follows a moving target position with a critically damped spring; the caller passes the
    /// current position each frame and applies the result.
    /// </summary>
    public class SmoothDamper3D
    {
        public Vector3 target;
        private float smoothTime;
        private Vector3 velocity;

        public SmoothDamper3D(float smoothTime)
        {
            this.smoothTime = smoothTime;
        }

        /// <summary>
        /// Sets the target and the time it takes to get roughly there.
        /// </summary>
        public void SetTarget(Vector3 target, float smoothTime)
        {
            this.target = target;
            this.smoothTime = smoothTime;
        }

        /// <summary>
        /// One frame's step from current toward the target.
        /// </summary>
        public Vector3 Update(Vector3 current)
        {
            return Vector3.SmoothDamp(current, target, ref velocity, smoothTime, Mathf.Infinity, Time.deltaTime);
        }
    }
}
