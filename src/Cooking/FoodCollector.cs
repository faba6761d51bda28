/*
 * Tracks which food colliders overlap this object's trigger and reports additions and removals
 * through onAddFood and onRemoveFood. A food is added as soon as its trigger enters, but an exit
 * is only queued. Update confirms the exit a few frames later with a penetration test, and a
 * re-enter inside that window cancels it. foods and foodColliders are parallel lists sharing one
 * index, and so are exitingColliders and happenedFrame.
 */
using System;
using System.Collections.Generic;
using Mai;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Collect the foods inside a collider
    /// </summary>
    public class FoodCollector : MonoBehaviour
    {
        /// <summary>
        /// Index i here and in foodColliders refers to the same food, so every add and remove must
        /// touch both lists.
        /// </summary>
        public readonly List<FoodController> foods = new();
        protected readonly List<Collider> foodColliders = new(); 
        protected Collider col;
        /// <summary>
        /// Pending exits in arrival order, paired by index with the frame in happenedFrame when
        /// each exit was seen.
        /// </summary>
        protected List<Collider> exitingColliders = new();
        protected List<int> happenedFrame = new();
        protected const int triggerDelayFrames = 3;
        public Action<FoodController> onAddFood;
        public Action<FoodController> onRemoveFood;

        #region Lifecycle
        private void Awake()
        {
            col = GetComponent<Collider>();
        }

        private void Update()
        {
            var frame = Time.frameCount;
            int removeCount = 0;
            for (var index = 0; index < exitingColliders.Count; index++)
            {
                // Entries are appended in frame order, so the first one still inside the delay
                // ends the scan. An exit seen at frame 100 is skipped at frames 101 to 103 and
                // checked at 104.
                if(frame - happenedFrame[index] <= triggerDelayFrames)
                    break;
                var exitingCollider = exitingColliders[index];
                // A destroyed collider is counted for removal from the queue without raising a
                // food removal.
                if (exitingCollider)
                {
                    var exitingTransform = exitingCollider.transform;
                    // Only a collider that no longer overlaps is removed. One that still overlaps
                    // is logged and dropped from the queue, and its food stays tracked.
                    if(!Physics.ComputePenetration(col, transform.position, transform.rotation,
                            exitingCollider, exitingTransform.position, exitingTransform.rotation, out _, out _))
                    {
                        RealTriggerExit(exitingCollider);
                    }
                    else
                    {
                        Debug.LogWarning(exitingCollider.attachedRigidbody.name + " is not really exit");
                    }
                }
                removeCount++;
            }
            exitingColliders.RemoveRange(0, removeCount);
            happenedFrame.RemoveRange(0, removeCount);
        }

        private void OnTriggerEnter(Collider other)
        {
            // if time between exit and enter is too short, just remove it from the exiting list
            if (other.gameObject.layer == Layers.Food)
            {
                var exitIndex = exitingColliders.IndexOf(other);
                if (exitIndex >= 0)
                {
                    Debug.LogWarning("Detect ReEntered " + other.attachedRigidbody.name);
                    exitingColliders.RemoveAt(exitIndex);
                    happenedFrame.RemoveAt(exitIndex);
                    return;
                }
                
                transform.position.DrawMarkLine(0.1f, Color.yellow, 0.5f);
                var food = other.attachedRigidbody.GetComponent<FoodController>();
                foods.Add(food);
                foodColliders.Add(other);
                onAddFood?.Invoke(food);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == Layers.Food)
            {
                exitingColliders.Add(other);
                happenedFrame.Add(Time.frameCount);
            }
        }

        private void RealTriggerExit(Collider other)
        {
            var foodIndex = foodColliders.IndexOf(other);
            if (foodIndex >= 0)
            {
                transform.position.DrawMarkLine(0.1f, Color.cyan, 0.5f);
                var food = foods[foodIndex];
                foodColliders.RemoveAt(foodIndex);
                foods.RemoveAt(foodIndex);
                onRemoveFood?.Invoke(food);
            }
        }
        #endregion

        /// <summary>
        /// Registers a food that is already in place without raising onAddFood, and keeps both
        /// lists aligned by storing the food's own collider.
        /// </summary>
        public void AddInitialFood(FoodController food)
        {
            foods.Add(food);
            foodColliders.Add(food.col);
        }

        /// <summary>
        /// Stops tracking a food without raising onRemoveFood, so a later exit of its collider
        /// finds no entry and does nothing.
        /// </summary>
        public void CleanFood(FoodController food)
        {
            var foodIndex = foods.IndexOf(food);
            if (foodIndex >= 0)
            {
                foodColliders.RemoveAt(foodIndex);
                foods.RemoveAt(foodIndex);
            }
        }
    }
}
