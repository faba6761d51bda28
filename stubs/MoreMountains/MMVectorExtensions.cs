// Stand-in for MoreMountains Tools (MoreMountains.Tools): the vector rotation extension.
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMVectorExtensions
    {
        // Rotates the vector counter-clockwise by the angle in degrees.
        public static Vector2 MMRotate(this Vector2 vector, float angle)
        {
            float radians = angle * Mathf.Deg2Rad;
            float sin = Mathf.Sin(radians);
            float cos = Mathf.Cos(radians);
            return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
        }
    }
}
