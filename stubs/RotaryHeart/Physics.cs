// Stand-in for RotaryHeart Physics Debug Extension (RotaryHeart.Lib.PhysicsExtension): the same
// queries as UnityEngine.Physics with debug-drawing arguments; the query is handed on, nothing is drawn.
using UnityEngine;

namespace RotaryHeart.Lib.PhysicsExtension
{
    public enum PreviewCondition
    {
        None,
        Editor
    }

    public static class Physics
    {
        /// <summary>
        /// With preview set to Editor, the extension's Raycast also draws the ray for drawDuration
        /// seconds in hitColor or noHitColor. Here those arguments, and drawDepthTest, are accepted
        /// and dropped.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color? hitColor = null,
            Color? noHitColor = null, bool drawDepthTest = false)
        {
            return UnityEngine.Physics.Raycast(ray, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return UnityEngine.Physics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return UnityEngine.Physics.SphereCast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
        {
            return UnityEngine.Physics.SphereCastAll(ray, radius, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color? hitColor = null)
        {
            return UnityEngine.Physics.SphereCast(ray, radius, out hitInfo, maxDistance, layerMask);
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results,
            float maxDistance, int layerMask, PreviewCondition preview = PreviewCondition.None, float drawDuration = 0,
            Color? hitColor = null, Color? noHitColor = null, bool drawDepthTest = false)
        {
            return UnityEngine.Physics.SphereCastNonAlloc(origin, radius, direction, results, maxDistance, layerMask);
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation, float maxDistance, int layerMask, PreviewCondition preview = PreviewCondition.None)
        {
            return UnityEngine.Physics.BoxCast(center, halfExtents, direction, out hitInfo, orientation, maxDistance, layerMask);
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance, int layerMask, PreviewCondition preview = PreviewCondition.None, float drawDuration = 0,
            Color? hitColor = null)
        {
            return UnityEngine.Physics.BoxCastAll(center, halfExtents, direction, orientation, maxDistance, layerMask);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color? hitColor = null)
        {
            return UnityEngine.Physics.OverlapSphereNonAlloc(position, radius, results, layerMask);
        }
    }
}
