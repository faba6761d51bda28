using UnityEngine;

namespace Mai.Extensions
{
    public static class VectorExtensions
    {
        /// <summary>
        /// A copy with y replaced.
        /// </summary>
        public static Vector3 GetSetY(this Vector3 vector, float y)
        {
            vector.y = y;
            return vector;
        }

        /// <summary>
        /// A copy with y added.
        /// </summary>
        public static Vector3 GetAddY(this Vector3 vector, float y)
        {
            vector.y += y;
            return vector;
        }

        /// <summary>
        /// A copy with z added.
        /// </summary>
        public static Vector3 GetAddZ(this Vector3 vector, float z)
        {
            vector.z += z;
            return vector;
        }

        /// <summary>
        /// The rotation with each Euler angle, taken in -180..180, clamped to min..max.
        /// </summary>
        public static Quaternion ClampRotation(this Quaternion rotation, Vector3 min, Vector3 max)
        {
            var euler = rotation.eulerAngles;
            euler.x = Mathf.Clamp(WrapAngle(euler.x), min.x, max.x);
            euler.y = Mathf.Clamp(WrapAngle(euler.y), min.y, max.y);
            euler.z = Mathf.Clamp(WrapAngle(euler.z), min.z, max.z);
            return Quaternion.Euler(euler);
        }

        /// <summary>
        /// Width times height times depth of the box.
        /// </summary>
        public static float SizeVolumeXYZ(this Bounds bounds)
        {
            var size = bounds.size;
            return size.x * size.y * size.z;
        }

        private static float WrapAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }
    }
}
