using UnityEngine;

namespace Mai
{
    public static class DebugHelper
    {
        /// <summary>
        /// Marks a point with three crossing debug lines of length size, shown for duration
        /// seconds.
        /// </summary>
        public static void DrawMarkLine(this Vector3 position, float size, Color color, float duration)
        {
            float half = size / 2f;
            Debug.DrawLine(position - Vector3.right * half, position + Vector3.right * half, color, duration);
            Debug.DrawLine(position - Vector3.up * half, position + Vector3.up * half, color, duration);
            Debug.DrawLine(position - Vector3.forward * half, position + Vector3.forward * half, color, duration);
        }
    }
}
