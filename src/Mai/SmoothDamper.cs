using UnityEngine;

namespace Mai
{
    /// <summary>
    /// Moves a value to a target over a set time, easing in and out, and lands on the target
    /// exactly when the time is up. Advanced by Update with the frame's delta time.
    /// </summary>
    public class SmoothDamper
    {
        private readonly float smoothTime;
        private float duration;
        private float value;
        private float from;
        private float target;
        private float elapsed;
        private bool isCompleted = true;
        private bool isReseted;

        /// <param name="smoothTime">Seconds a move takes when Target is set.</param>
        public SmoothDamper(float smoothTime)
        {
            this.smoothTime = smoothTime;
        }

        /// <summary>
        /// Setting a new target starts a move from the current value taking smoothTime.
        /// </summary>
        public float Target
        {
            get => target;
            set
            {
                if (value == target)
                {
                    return;
                }
                Begin(this.value, value, smoothTime);
            }
        }

        /// <summary>
        /// True when no move is running (also before the first one).
        /// </summary>
        public bool IsCompleted => isCompleted;

        /// <summary>
        /// True from a Reset until the next Update.
        /// </summary>
        public bool IsReseted => isReseted;

        /// <summary>
        /// Starts a move from from to to that takes time seconds.
        /// </summary>
        public void Reset(float from, float to, float time)
        {
            Begin(from, to, time);
            isReseted = true;
        }

        /// <summary>
        /// Advances the move by this frame's delta time and returns the value.
        /// </summary>
        public float Update()
        {
            isReseted = false;
            if (isCompleted)
            {
                return value;
            }

            elapsed += Time.deltaTime;
            if (elapsed >= duration)
            {
                value = target;
                isCompleted = true;
            }
            else
            {
                value = Mathf.Lerp(from, target, Mathf.SmoothStep(0f, 1f, elapsed / duration));
            }
            return value;
        }

        private void Begin(float from, float to, float time)
        {
            this.from = from;
            value = from;
            target = to;
            duration = time;
            elapsed = 0f;
            isCompleted = false;
        }
    }
}
