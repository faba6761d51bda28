/*
 * Lets several foods be dragged, highlighted and placed as one unit. Its own view-state changes
 * are forwarded to each member's state machine, member physics are switched off while dragging and
 * back on after, and the group is positioned so its bottom sits on a given point.
 */
using Mai;
using RedBlueGames.LiteFSM;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cooking
{
    [SelectionBase]
    public class FoodGroup : MonoBehaviour, IDraggable, IHighlightable
    {
        #region Fields
        public List<FoodController> foodControllers = new List<FoodController>();
        public StateMachine<FoodViewState> foodViewState;

        public IFoodPlacer currentPlacer;
        #endregion
        #region IHighLightable Interface

        public Vector3 Position => transform.position;

        private void OnEnable()
        {
            // foodViewState must be assigned before the component is enabled, or this subscription
            // throws.
            foodViewState.onChange += HandleFoodViewStateChange;
        }

        private void OnDisable()
        {
            foodViewState.onChange -= HandleFoodViewStateChange;
        }

        private void HandleFoodViewStateChange(FoodViewState curr, FoodViewState prev)
        {
            foreach (var food in foodControllers)
            {
                food.foodViewState.ChangeState(curr);
            }
        }
        #endregion

        #region IDraggable Interface
        public void OnStartDragging()
        {
            // The placer is told before physics changes and is then forgotten.
            currentPlacer?.OnRemoveFood(this, true);

            foreach (var food in foodControllers)
            {
                food.rig.SetActive(false, true);
            }
            currentPlacer = null;
        }

        public void OnEndDragging(IFoodPlacer placer, RaycastHit rayHit = default)
        {
            foreach (var food in foodControllers)
            {
                food.rig.SetActive(true, true);
            }
            currentPlacer = placer;
            // A null placer throws here.
            currentPlacer.OnPlaceFood(this, rayHit);
        }

        public void SetContainer(Transform container)
        {
            // Parent-relative pose is used, then the group is raised by its bottom offset so it
            // rests on the container's origin.
            transform.SetParent(container, false);

            var bottom = GetLocalBottom();
            Vector3 pivotOffset = -bottom;
            transform.localPosition = pivotOffset;
        }

        #endregion

        public void ChangeView(FoodViewState state)
        {
            foodViewState.ChangeState(state);
        }

        public void SetHighlight(bool enable)
        {
            foreach (var food in foodControllers)
            {
                food.SetHighlight(enable);
            }
        }

        public void SetBottomPosition(Vector3 pos)
        {
            // Raises the target by the half-height of the tallest member, so the lowest point sits
            // at pos.
            transform.position = pos - GetLocalBottom();
        }

        public Vector3 GetLocalBottom()
        {
            // Uses world-space collider bounds. Half-heights 0.02 and 0.05 give (0, -0.05, 0), and
            // an empty group gives zero.
            float maxHeight = 0;
            foreach (var food in foodControllers)
            {
                maxHeight = Mathf.Max(food.col.bounds.extents.y, maxHeight);
            }
            return new Vector3(0, -maxHeight, 0);
        }
    }
}
