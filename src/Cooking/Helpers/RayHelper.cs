/*
 * Sphere-casts a sphere of radius 0.01 along the main camera's cursor ray, up to 2 units, on the
 * given layers. A grey preview of the cast is shown in the editor only.
 */
using Cameras;
using Mai;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;

namespace Cooking.Helpers {
    public static class RayHelper {
        public static bool GeneralRaycast(out RaycastHit hit, int layerMask = UnityEngine.Physics.DefaultRaycastLayers) {
            return RotaryHeart.Lib.PhysicsExtension.Physics.SphereCast(BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam), 0.01f, out hit, 2f,
                layerMask, PreviewCondition.Editor, 0f, Color.grey);
        }
    }
}
