using UnityEngine;

namespace Mai.Extensions
{
    public static class CameraExtensions
    {
        /// <summary>
        /// World size of a viewport extent (fractions of the view) at distance in front of a
        /// perspective camera; z carries the distance.
        /// </summary>
        public static Vector3 viewportToWorldSize(this Camera camera, Vector2 viewportSize, float distance)
        {
            float height = ViewHeightAt(camera, distance);
            return new Vector3(viewportSize.x * height * camera.aspect, viewportSize.y * height, distance);
        }

        /// <summary>
        /// World length of pixels screen pixels at distance in front of a perspective camera.
        /// </summary>
        public static float ScreenToWorldSize(this Camera camera, float pixels, float distance)
        {
            return ViewHeightAt(camera, distance) * pixels / Screen.height;
        }

        private static float ViewHeightAt(Camera camera, float distance)
        {
            return 2f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        }
    }
}
