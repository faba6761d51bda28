/*
 * Treats several RefrigeratorFood members as one pickable item that moves as a unit between the
 * shelf and a hand slot. Its config comes from the first member, so foods must not be empty.
 * Highlighting is passed to each member, giving each member its own outline and random tilt.
 * Moving to a slot and back works as for a single food, saving and restoring the group's shelf
 * pose. MoveToPlate spawns each member's target food so the copies keep the members' layout around
 * the slot's target pose.
 */
using DG.Tweening;
using Mai;
using Mai.Extensions;
using UnityEngine;

namespace Cooking
{
    public class RefrigeratorFoodGroup : MonoBehaviour, IRefrigeratorFood, IHighlightable
    {
        [SerializeField] protected RefrigeratorFood[] foods;
        [SerializeField] protected Transform model;
        protected Collider col;

        [SerializeField] protected SlotType slotType;
        protected HandSlot currentSlot;
        [SerializeField] protected Vector3 rotationRange;
        protected Vector3 inRefrigeratorPosition;
        protected Quaternion inRefrigeratorRotation;
        protected Vector3 inRefrigeratorScale;
        protected Transform inRefrigeratorParent;

        private void Awake()
        {
            col = GetComponent<Collider>();
        }

        public FoodConfig GetFoodConfig()
        {
            return foods[0].GetFoodConfig();
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public Collider GetCollider()
        {
            return col;
        }

        public void SetHighlight(bool enable)
        {
            foreach (var f in foods)
            {
                f.SetHighlight(enable);
            }
        }

        public HandSlot GetCurrentSlot()
        {
            return currentSlot;
        }

        public SlotType GetSlotType()
        {
            return slotType;
        }

        public void MoveToSlot(HandSlot slot)
        {
            currentSlot = slot;
            inRefrigeratorPosition = transform.position;
            inRefrigeratorRotation = transform.rotation;
            inRefrigeratorScale = transform.localScale;
            inRefrigeratorParent = transform.parent;

            currentSlot = slot;
            currentSlot.isUsed = true;
            transform.SetParent(slot.parent, false);
            transform.localPosition = currentSlot.localPosition;
            transform.localRotation = currentSlot.localRotation;
            transform.localScale = Vector3.one;
            model.DOLocalMoveY(0.1f, 0.15f).From();
        }

        public void MoveBack()
        {
            // This needs a held slot; HandleClickFood calls it only when GetCurrentSlot is
            // non-null.
            currentSlot.isUsed = false;
            currentSlot = null;
            transform.SetParent(inRefrigeratorParent, false);
            transform.position = inRefrigeratorPosition;
            transform.rotation = inRefrigeratorRotation;
            transform.localScale = inRefrigeratorScale;
            model.localRotation = Quaternion.identity;
            model.DOLocalMoveY(0.1f, 0.15f).From();
            model.DOPunchRotation(new Vector3(5, 0, 5), 0.3f, 10).SetDelay(0.05f);
        }


        public void MoveToPlate()
        {
            for (var i = 0; i < foods.Length; i++)
            {
                var placer = currentSlot.targetFoodPlacer;
                var memberTrans = foods[i].transform;
                var food = Instantiate(foods[i].targetFood);
                food.AddToPlacer(placer, default);
                // Each member's offset is rotated into the target frame. A member at local (0.05,
                // 0, 0) with a target rotation of 90 degrees about Y lands 0.05 along -Z from the
                // raised target point.
                food.transform.localPosition = currentSlot.targetLocalPosition.GetAddY(0.1f) + currentSlot.targetLocalRotation * memberTrans.localPosition;
                // The member's own rotation is applied after the target rotation, so each copy
                // keeps its orientation within the group.
                food.transform.localRotation = currentSlot.targetLocalRotation * memberTrans.localRotation;
            }
        }
    }
}
