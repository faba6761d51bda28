/*
 * Finds what lies in the camera's view by casting a grid of rays through the viewport and, for
 * each ray that hits the ray mask, sweeping a sphere from the camera toward that hit against a
 * separate target mask. GetRays builds the grid, RayAndOverlap does the ray-then-sweep step, and
 * both CastAll overloads tally swept hits into a caller-owned dictionary keyed by collider or by
 * GameObject. All calls share one static hit buffer, so each sweep's hits are read before the next
 * sweep overwrites them.
 */
using Shapes;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Mai.Extensions;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;

namespace Mai
{
    /// <summary>
    /// One entry per target; hitBoxes grows by one for each counted hit, and collider and
    /// gameObject come from the hit that created the entry.
    /// </summary>
    public class CameraCastInfo
    {
        public int hitBoxes; //The amount of hitboxes which reported this collision
        public Collider collider; //The proper thing we want to get damaged
        public GameObject gameObject; //The important object
    }
    
    public static class CameraCast
    {
        /// <summary>
        /// Length of the shared hit buffer, so a single sweep reports at most 40 hits.
        /// </summary>
        const int raycastLimit = 40;

        private static float scaleViewportAxis(float x, float scale)
        {
            // Rescales a viewport coordinate about the centre 0.5, so a scale below 1 pulls the
            // grid inward: x = 0.125 with scale 0.5 gives 0.3125.
            return (x - 0.5f) * scale + 0.5f;
        }
        
        
        private static Ray[] GetRays(this Camera cam, int resolution = 4, float sizeScale = 1)
        {
            Ray[] rays = new Ray[resolution * resolution];
            // Half of one cell's width, so each ray passes through a cell centre: with resolution
            // 4 the coordinates are 0.125, 0.375, 0.625 and 0.875.
            float sideSpacing = 1f / resolution * 0.5f;
            for (int i = 0; i < resolution; i++)
            {
                for (int j = 0; j < resolution; j++)
                {
                    // i walks the horizontal axis and j the vertical, stored at i * resolution +
                    // j.
                    rays[i * resolution + j] = cam.ViewportPointToRay(new Vector3(scaleViewportAxis((float)i / resolution + sideSpacing, sizeScale),
                        scaleViewportAxis((float) j / resolution + sideSpacing, sizeScale), 0));
                }
            }

            return rays;
        }

        private static RaycastHit[] raycastHits = new RaycastHit[raycastLimit];
        
        private static int RayAndOverlap(Camera cam, Ray ray, int rayLayerMask, int targetLayerMask,
            float maxDistance, float overlayDepth, Vector3 cameraPosition, Vector3 cameraUp, float viewportUnitHalfWidth,
            RaycastHit[] raycastHits)
        {
            // The ray only measures the distance to the first surface on rayLayerMask; targets are
            // collected by the sphere sweep below.
            if (RotaryHeart.Lib.PhysicsExtension.Physics.Raycast(ray, out var raycastHit, maxDistance, rayLayerMask, PreviewCondition.Editor, 1, Color.cyan, null, false))
            {
                Vector3 globalVector = raycastHit.point - cameraPosition;
                Vector3 globalDir = globalVector.normalized;
                float globalMag = globalVector.magnitude;
                
                // The radius is the world-space height of a half cell at the hit distance, so
                // distant hits sweep wider spheres.
                Vector3 worldSize = cam.viewportToWorldSize(new Vector2(viewportUnitHalfWidth, viewportUnitHalfWidth), globalMag);

                worldSize.z = overlayDepth;
                float sphereRadius = worldSize.y;

                // Starts one radius plus 0.1 out from the camera so the sphere does not begin at
                // the camera position.
                Vector3 center = cameraPosition + globalDir * (sphereRadius + 0.1f);

                // Sweeping the hit distance minus two radii moves the centre from r + 0.1 to
                // globalMag - r + 0.1, so the leading edge stops 0.1 past the ray's hit point.
                return RotaryHeart.Lib.PhysicsExtension.Physics.SphereCastNonAlloc(center, sphereRadius, globalVector, raycastHits,
                    globalMag - sphereRadius * 2, targetLayerMask, PreviewCondition.Editor, 4,
                    Color.yellow, null, false);
            }

            // A missing ray reports zero hits and does not touch the buffer.
            return 0;
        }
        
        public static void CastAll(this Camera cam, Dictionary<Collider, CameraCastInfo> result, int rayLayerMask, int _targetLayerMask, float maxDistance, float overlayDepth, int resolution = 4, float sizeScale = 1)
        {
            Ray[] rays = cam.GetRays(resolution, sizeScale);
            // Half a cell width in viewport units after scaling, matching GetRays: resolution 4
            // and sizeScale 1 give 0.125.
            float sideSpacingHalf = 1f / resolution * 0.5f * sizeScale;

            Transform camTransform = cam.transform;

            Vector3 cameraPosition = camTransform.position;
            Vector3 cameraUp = camTransform.up;

            foreach (var ray in rays)
            {
                int raycastHitNumber = RayAndOverlap(cam, ray, rayLayerMask, _targetLayerMask, maxDistance, overlayDepth, cameraPosition, cameraUp, sideSpacingHalf, raycastHits);
                for (int i = 0; i < raycastHitNumber; i++)
                {
                    Collider collider = raycastHits[i].collider;
                    GameObject go = collider.gameObject;
                    // The dictionary is never cleared here, so counts add up across calls; a
                    // collider reached by three rays' sweeps ends with hitBoxes 3.
                    if (result.ContainsKey(collider))
                        result[collider].hitBoxes += 1;
                    else
                        result.Add(collider, new CameraCastInfo() {hitBoxes = 1, collider = collider , gameObject = go});
                }
            }
        }

        public static void CastAll(this Camera cam, Dictionary<GameObject, CameraCastInfo> result, int rayLayerMask, int _targetLayerMask, float maxDistance, float overlayDepth, int resolution = 4, float sizeScale = 1)
        {
            Ray[] rays = cam.GetRays(resolution, sizeScale);
            float sideSpacingHalf = 1f / resolution * 0.5f * sizeScale;
            
            Transform camTransform = cam.transform;

            Vector3 cameraPosition = camTransform.position;
            Vector3 cameraUp = camTransform.up;
            
            // Tracks GameObjects already counted for the current ray, so an object with several
            // colliders in one sweep gains only one hit per ray.
            HashSet<GameObject> registeredObjects = new HashSet<GameObject>();
            
            foreach (var ray in rays)
            {
                int raycastHitNumber = RayAndOverlap(cam, ray, rayLayerMask, _targetLayerMask, maxDistance, overlayDepth, cameraPosition, cameraUp, sideSpacingHalf, raycastHits);
                for (int i = 0; i < raycastHitNumber; i++)
                {
                    Collider collider = raycastHits[i].collider;
                    GameObject go = collider.gameObject;

                    if (!registeredObjects.Contains(go))
                    {
                        if (result.ContainsKey(go))
                            result[go].hitBoxes += 1;
                        else
                            result.Add(go, new CameraCastInfo() {hitBoxes = 1, collider = collider, gameObject = go});

                        registeredObjects.Add(go);
                    }
                }
                
                // Emptied after every ray so the next ray can count the same objects again;
                // hitBoxes here counts rays, not colliders.
                registeredObjects.Clear();
            }
        }
    }
}
