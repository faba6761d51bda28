/*
 * Declares the contracts that scene objects implement for outlining, highlighting, focus
 * callbacks, fridge food and dragging food onto placers. IFoodPlacer, IRefrigeratorFood and
 * IDraggable all extend IHighlightable, so each implementer must also supply SetHighlight. A
 * draggable receives its target placer in OnEndDragging, while the placer exposes CanPlaceFood,
 * OnPlaceFood and OnRemoveFood and lists its held items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cooking
{
    public interface IOutliner
    {
        public void ToggleOutline(bool enable);
    }

    public interface IHighlightable
    {
        public void SetHighlight(bool enable);
    }

    public interface INoCursorController
    {
        public void OnFocus();
        public void OnUnfocus();
    }


    public interface IFoodPlacer : IHighlightable
    {
        public List<IDraggable> CurrentFoodGroups { get; }
        public bool CanPlaceFood();
        /// <summary>
        /// When no hit is passed, rayHit is default(RaycastHit), with zeroed fields and no
        /// collider.
        /// </summary>
        public void OnPlaceFood(IDraggable food, RaycastHit rayHit = default);

        /// <summary>
        /// Callers that omit changeParent get true.
        /// </summary>
        public void OnRemoveFood(IDraggable food, bool changeParent = true);
    }

    public interface IRefrigeratorFood : IHighlightable
    {
        public FoodConfig GetFoodConfig();
        public Transform GetTransform();
        public Collider GetCollider();
        public HandSlot GetCurrentSlot();
        public SlotType GetSlotType();
        public void MoveToSlot(HandSlot slot);
        public void MoveBack();
        public void MoveToPlate();

    }

    public interface IDraggable : IHighlightable
    {
        public Vector3 Position { get; }
        public void OnStartDragging();
        /// <summary>
        /// placer is passed as a reference value, and rayHit defaults as in OnPlaceFood.
        /// </summary>
        public void OnEndDragging(IFoodPlacer placer, RaycastHit rayHit = default);
        public void SetBottomPosition(Vector3 pos);
        public void SetContainer(Transform container);

        public void ChangeView(FoodViewState state);

    }
}
