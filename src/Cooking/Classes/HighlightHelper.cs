/*
 * Finds the T under the cursor. A raycast on rayLayerMask hits a collider, and if that collider's
 * layer is in targetLayerMask, its nearest T among itself and its parents becomes the target. The
 * last collider and its result are cached, so hovering the same collider skips the lookup. A miss
 * returns null but leaves the cache as it was.
 */
using System;
using Cooking.Classes;
using Mai;
using Mai.Extensions;
using RedBlueGames.LiteFSM;
using UnityEngine;

namespace Cooking.Classes {
    [Serializable]
    public class HighlightHelper<T> where T : MonoBehaviour {
        public LayerMask rayLayerMask;
        public LayerMask targetLayerMask;

        // -- Cache --
        protected Collider lastHitCollider;
        protected T target;

        public T GetHighlight() {
            if (BaseCursorManager.Instance.Raycast(out var hit, this.rayLayerMask, 0, false)) {
                var hitCollider = hit.collider;
                if (this.lastHitCollider == hitCollider) {
                    return target;
                }
                this.lastHitCollider = hitCollider;
                
                if (this.targetLayerMask.HasLayer(hitCollider.gameObject.layer)) {
                    this.target = hit.collider.GetComponentInParent<T>();
                } else {
                    this.target = null;
                }

                return this.target;
            }

            return null;
        }
    }

    public class Highlighter<TOutliner, TTarget> where TOutliner : Outliner {
    }
}
