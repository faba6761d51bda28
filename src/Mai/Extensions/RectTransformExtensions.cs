using UnityEngine;

namespace Mai.Extensions
{
    public static class RectTransformExtensions
    {
        /// <summary>
        /// Sets the distance of the left edge from the left anchor.
        /// </summary>
        public static void SetLeft(this RectTransform rectTransform, float left)
        {
            rectTransform.offsetMin = new Vector2(left, rectTransform.offsetMin.y);
        }

        /// <summary>
        /// Sets the distance of the right edge inside the right anchor.
        /// </summary>
        public static void SetRight(this RectTransform rectTransform, float right)
        {
            rectTransform.offsetMax = new Vector2(-right, rectTransform.offsetMax.y);
        }

        public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
        {
            var position = rectTransform.anchoredPosition;
            position.y = y;
            rectTransform.anchoredPosition = position;
        }

        public static void SetSizeDeltaY(this RectTransform rectTransform, float y)
        {
            var size = rectTransform.sizeDelta;
            size.y = y;
            rectTransform.sizeDelta = size;
        }
    }
}
