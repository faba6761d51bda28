/*
 * Moves a single fridge food between its shelf spot and a hand slot, and spawns the plated copy
 * when the visit ends. MoveToSlot saves the shelf world pose and parent, claims the slot and snaps
 * into it. MoveBack releases the slot and restores that pose. MoveToPlate works only while a slot
 * is held and instantiates targetFood onto the slot's placer. Highlighting enables the outline and
 * tilts the model at random within rotationRange.
 */
using System;
using DG.Tweening;
using Mai;
using Mai.Extensions;
using UnityEngine;

namespace Cooking
{
    public class RefrigeratorFood : MonoBehaviour, IRefrigeratorFood, IHighlightable
    {
        [SerializeField] public FoodController targetFood;
        [SerializeField] protected Transform model;
        [SerializeField] protected Behaviour outline;
        protected Collider col;

        [SerializeField] protected SlotType slotType;
        [SerializeReference] protected HandSlot currentSlot;
        [SerializeField] protected Vector3 rotationRange;
        protected Vector3 inRefrigeratorPosition;
        protected Quaternion inRefrigeratorRotation;
        protected Vector3 inRefrigeratorScale;
        protected Transform inRefrigeratorParent;

        private void Awake()
        {
            col = GetComponent<Collider>();
        }

        public HandSlot GetCurrentSlot()
        {
            return currentSlot;
        }

        public SlotType GetSlotType()
        {
            return slotType;
        }

        public FoodConfig GetFoodConfig()
        {
            return targetFood.foodConfig;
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
            outline.enabled = enable;
            if (enable)
            {
                // As an example, rotationRange (10, 0, 10) with a sphere sample of (0.2, 0.5,
                // -0.4) scales to (0.3, 0.75, -0.6) and then to (3, 0, -6) degrees. Any axis with
                // a zero range never tilts.
                model.localRotation = Quaternion.Euler(Vector3.Scale(UnityEngine.Random.insideUnitSphere * 1.5f, rotationRange));
            }
            else
            {
                model.localRotation = Quaternion.identity;
            }
        }

        public void MoveToSlot(HandSlot slot)
        {
            inRefrigeratorPosition = transform.position;
            inRefrigeratorRotation = transform.rotation;
            inRefrigeratorScale = transform.localScale;
            inRefrigeratorParent = transform.parent;

            currentSlot = slot;
            currentSlot.isUsed = true;
            // Passing false for worldPositionStays lets the slot's local pose and unit scale apply
            // directly under the slot parent.
            transform.SetParent(slot.parent, false);
            transform.localPosition = currentSlot.localPosition;
            transform.localRotation = currentSlot.localRotation;
            transform.localScale = Vector3.one;
            // With From, the model starts at local Y 0.1 and drops to its current height over 0.15
            // seconds.
            model.DOLocalMoveY(0.1f, 0.15f).From();
        }

        public void MoveBack()
        {
            currentSlot.isUsed = false;
            currentSlot = null;
            // Setting the world position and rotation after reparenting returns the food to
            // exactly where it was picked, whatever the parent's transform is.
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
            var placer = currentSlot.targetFoodPlacer;
            var food = Instantiate(targetFood);
            food.AddToPlacer(placer, default);
            // The copy goes 0.1 above the slot's target position, with the slot's target rotation,
            // under the placer.
            food.transform.localPosition = currentSlot.targetLocalPosition.GetAddY(0.1f);
            food.transform.localRotation = currentSlot.targetLocalRotation;
        }
    }
}
