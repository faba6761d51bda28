/*
 * Casts the main camera's cursor ray against each listed collider and returns the nearest hit
 * within 4 units. A dragged item can then follow whichever surface lies closest under the cursor.
 */
using System;
using Cameras;
using Mai;
using UnityEngine;

namespace Cooking.Classes
{
    [Serializable]
    public class DraggingHelper {
        public Collider[] colliders;

        public bool GetDragPosition(out Vector3 pos) {
            var ray = BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam);
            var dist = Mathf.Infinity;
            pos = Vector3.zero;
            var found = false;
            foreach (var collider in colliders) {
                // dist holds the smallest hit distance so far, so only a closer hit replaces pos.
                // With no hit at all, pos stays zero and the method returns false.
                if (collider.Raycast(ray, out var hit, 4f) && hit.distance < dist) {
                    pos = hit.point;
                    dist = hit.distance;
                    found = true;
                    VariableWatcher.Watch("drag hit", hit.collider.name);
                }
            }

            return found;
        }
    }
}
