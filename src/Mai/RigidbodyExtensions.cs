using UnityEngine;

namespace Mai
{
    public static class RigidbodyExtensions
    {
        /// <summary>
        /// Turns the body's physics off (kinematic, at rest) or back on. With
        /// includeCollisions its colliders also stop or resume colliding.
        /// </summary>
        public static void SetActive(this Rigidbody rigidbody, bool toActive, bool includeCollisions)
        {
            if (!toActive)
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
            rigidbody.isKinematic = !toActive;
            if (includeCollisions)
            {
                rigidbody.detectCollisions = toActive;
            }
        }

        /// <summary>
        /// Poses the body turned by angle degrees about axis through pivot, measured from its rest
        /// pose, in which it sits at pivot + restOffset. The call is absolute: the same angle
        /// always gives the same pose.
        /// </summary>
        public static void SetRotateAround(this Rigidbody rigidbody, Vector3 pivot, Vector3 axis, float angle, Vector3 restOffset)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            float currentAngle = SignedAngleAbout(restOffset, rigidbody.position - pivot, axis);
            var delta = Quaternion.AngleAxis(angle - currentAngle, axis);

            rigidbody.MovePosition(pivot + turn * restOffset);
            rigidbody.MoveRotation(delta * rigidbody.rotation);
        }

        /// <summary>
        /// The angle in degrees that turns from into to about axis, from their parts across axis.
        /// </summary>
        private static float SignedAngleAbout(Vector3 from, Vector3 to, Vector3 axis)
        {
            var normal = axis.normalized;
            var a = from - normal * Vector3.Dot(from, normal);
            var b = to - normal * Vector3.Dot(to, normal);
            if (a.sqrMagnitude < 1e-12f || b.sqrMagnitude < 1e-12f)
            {
                return 0f;
            }
            return Mathf.Atan2(Vector3.Dot(normal, Vector3.Cross(a, b)), Vector3.Dot(a, b)) * Mathf.Rad2Deg;
        }
    }
}
