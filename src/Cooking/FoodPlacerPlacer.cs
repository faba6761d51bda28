/*
 * A slot that holds at most one draggable item and maps a cursor's x position to a position along
 * a Cinemachine path. Its collider starts disabled, turns off when an item is placed and turns on
 * when one is removed. Placing snaps the item's bottom to the slot's own position.
 */
using System.Collections.Generic;
using Cinemachine;
using Mai;
using Shapes;
using UnityEngine;

namespace Cooking
{
    public class FoodPlacerPlacer : MonoBehaviour, IFoodPlacer, IHighlightable
    {
        public ShapeRenderer outline;
        public CinemachinePath draggingPath;
        public Range myPosRange;
        public List<IDraggable> currentItems = new List<IDraggable>();
        
        protected Collider col;
        
        void Awake()
        {
            col = GetComponent<Collider>();
            col.enabled = false;
        }

        public void SetHighlight(bool enable)
        {
            outline.enabled = enable;
        }

        public List<IDraggable> CurrentFoodGroups => currentItems;
        public bool CanPlaceFood()
        {
            return currentItems.Count == 0;
        }

        public void OnPlaceFood(IDraggable food, RaycastHit rayHit = new RaycastHit())
        {
            var pos = transform.position;
            food.SetBottomPosition(pos);
            col.enabled = false;
            currentItems.Add(food);
        }

        public void OnRemoveFood(IDraggable food, bool needRemoveParent = true)
        {
            currentItems.Remove(food);
            col.enabled = true;
        }

        /// <summary>
        /// Coarse-to-fine search that assumes path x grows with position. Pass one steps by 1 from
        /// MinPos to the first sample past the target; pass two steps by 0.2 inside that unit; the
        /// result interpolates between the last two samples. For target x 1.7 with x(2)=1.5 and
        /// x(3)=2.3, pass two finds x(2.2)=1.62 and x(2.4)=1.78, giving 2.3.
        /// </summary>
        public float GetPointOnPath(Vector3 pos)
        {
            var target   = pos.x;
            var step     = 1f;
            var passes   = 2;
            var min      = draggingPath.MinPos;
            var max      = draggingPath.MaxPos;
            var lastVal  = 0f;
            var currVal  = 0f;

            for (var i = 0; i < passes; i++)
            {
                // The added step / 2 lets float drift in j still reach max itself.
                for (var j = min; j <= max + step / 2; j += step)
                {
                    lastVal = currVal;
                    currVal = draggingPath.EvaluatePosition(j).x;

                    if (currVal == target)
                        return j;
                    else if (currVal > target)
                    {
                        // A target left of the path start clamps to MinPos.
                        if (j == min) return min;

                        min = j - step;
                        max = j;
                        break;
                    }
                    else
                    {
                        // A target right of the path end clamps to MaxPos.
                        if (max == j) return max;
                    }
                }

                step /= 5;
            }

            prevStart = min;
            // InverseLerp gives the fraction between the two bracketing x samples: (1.7 - 1.62) /
            // 0.16 = 0.5 in the example.
            return min + (max - min) * Mathf.InverseLerp(lastVal, currVal, target);
        }

        protected float prevStart;

        public Vector3 GetPositionOnPath(float point) =>
            draggingPath.EvaluatePosition(point);
    }
}
