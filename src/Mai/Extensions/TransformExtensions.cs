using UnityEngine;

namespace Mai.Extensions
{
    public static class TransformExtensions
    {
        public static void SetLocalPositionY(this Transform transform, float y)
        {
            var position = transform.localPosition;
            position.y = y;
            transform.localPosition = position;
        }

        public static void SetLocalPositionZ(this Transform transform, float z)
        {
            var position = transform.localPosition;
            position.z = z;
            transform.localPosition = position;
        }

        public static void SetLocalScaleY(this Transform transform, float y)
        {
            var scale = transform.localScale;
            scale.y = y;
            transform.localScale = scale;
        }

        /// <summary>
        /// Sets the local pose to a turn of angle degrees about axis (a world direction) through
        /// localPivot (a point in the parent's space), measured from the rest pose at the
        /// parent's origin, so repeated calls do not add up.
        /// </summary>
        public static void SetLocalRotateAround(this Transform transform, Vector3 localPivot, Vector3 axis, float angle)
        {
            var localAxis = transform.parent != null ? transform.parent.InverseTransformDirection(axis) : axis;
            var rotation = Quaternion.AngleAxis(angle, localAxis);
            transform.localRotation = rotation;
            transform.localPosition = localPivot - rotation * localPivot;
        }

        /// <summary>
        /// The component's transform as a RectTransform (null for a plain Transform).
        /// </summary>
        public static RectTransform RectTransform(this Component component)
        {
            return component.transform as RectTransform;
        }

        /// <summary>
        /// The component of type T on gameObject, added when missing.
        /// </summary>
        public static T GetComponentSafely<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static T GetComponentSafely<T>(this Component owner) where T : Component
        {
            return owner.gameObject.GetComponentSafely<T>();
        }
    }
}
