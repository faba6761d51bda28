using UnityEngine;

namespace Mai.Runtime.Render
{
    /// <summary>
    /// A black overlay over the camera's view: fade 0 shows the view, 1 covers it. FadeTo
    /// animates fade in real time and ends exactly on the target; writing fade directly stops
    /// a running animation.
    /// </summary>
    public class CameraFader : MonoBehaviour
    {
        [SerializeField] private float currentFade;

        private float fromFade;
        private float targetFade;
        private float startTime;
        private float duration;
        private bool isFading;

        public float fade
        {
            get
            {
                if (isFading)
                {
                    float t = duration <= 0f ? 1f : (Time.unscaledTime - startTime) / duration;
                    if (t >= 1f)
                    {
                        currentFade = targetFade;
                        isFading = false;
                    }
                    else
                    {
                        currentFade = Mathf.Lerp(fromFade, targetFade, t);
                    }
                }
                return currentFade;
            }
            set
            {
                isFading = false;
                currentFade = Mathf.Clamp01(value);
            }
        }

        /// <summary>
        /// Animates fade from its current value to target over duration seconds; 0 sets it at
        /// once.
        /// </summary>
        public void FadeTo(float target, float duration = 0f)
        {
            fromFade = fade;
            targetFade = Mathf.Clamp01(target);
            startTime = Time.unscaledTime;
            this.duration = duration;
            isFading = true;
            if (duration <= 0f)
            {
                currentFade = targetFade;
                isFading = false;
            }
        }
    }
}
