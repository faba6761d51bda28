using UnityEngine;

namespace Mai
{
    public static class ScreenHelper
    {
        /// <summary>
        /// Scales the resolution down, keeping the aspect ratio, until it fits within maxWidth
        /// by maxHeight; a resolution that already fits is left alone.
        /// </summary>
        public static void LimitScreenResolution(int maxWidth, int maxHeight)
        {
            int width = Screen.width;
            int height = Screen.height;
            if (width <= maxWidth && height <= maxHeight)
            {
                return;
            }

            float scale = Mathf.Min((float)maxWidth / width, (float)maxHeight / height);
            Screen.SetResolution(Mathf.RoundToInt(width * scale), Mathf.RoundToInt(height * scale), Screen.fullScreen);
        }
    }
}
