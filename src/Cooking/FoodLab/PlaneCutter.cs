/*
 * Cuts food at this object's position after the first frame. It finds food colliders within 0.01
 * units and cuts each along a plane whose normal is this transform's right axis. The halves are
 * pushed apart with gravity off. Gizmos draw the plane as a blue ring and square.
 */
using System.Collections;
using BzKovSoft.ObjectSlicer;
using Shapes;
using UnityEngine;
using UnityUtilities;
using UnityUtilities.Schedulers;

namespace Cooking.FoodLab {
    public class PlaneCutter : MonoBehaviour {
        public float distanceAfterCut = 0.04f;

        private IEnumerator Start() {
            // Yielding once delays the overlap search until after the first frame has run.
            yield return null;
            var cols = Physics.OverlapSphere(this.transform.position, 0.01f, Layers.Masks.Food);

            var normal = this.transform.right;
            foreach (var col in cols) {
                // Each overlapping collider must have an attached rigidbody that carries a
                // FoodController.
                var food = col.attachedRigidbody.GetComponent<FoodController>();
                food.Cut(this.transform.position, normal, (foods, result) => {
                    if (foods != null) {
                        var food0 = foods[0];
                        var food1 = foods[1];
                        // With distanceAfterCut 0.04 the halves end up 0.08 apart along the
                        // normal, with the first half on its positive side.
                        food0.transform.position += normal * this.distanceAfterCut;
                        food1.transform.position -= normal * this.distanceAfterCut;

                        food0.rig.useGravity = false;
                        food1.rig.useGravity = false;
                    }
                });
            }
        }

        private void OnDrawGizmos() {
            Draw.RingThicknessSpace = ThicknessSpace.Pixels;
            Draw.Ring(this.transform.position, this.transform.right, 0.05f * this.transform.localScale.y, 1f, Color.blue);
            Draw.RectangleBorder(this.transform.position, this.transform.right,
                new Vector2(0.1f, 0.1f), RectPivot.Center, 0.0001f, Color.blue);
        }
    }
}
