/*
 * Holds a group of draggable foods, parents them under foodContainer and raises OnPlace and
 * OnRemove as they come and go, while it can itself be dragged onto another placer. An optional
 * FoodCollector feeds trigger events into OnFoodEnter and OnFoodLeave, which move loose foods in
 * or out when FoodPlacerMovingManager allows transfer. StartLean, AddLean and EndLean drive the
 * lean, and FixedUpdate eases the rigidbody toward the target angle around rotateCenter. Evaluate
 * scores the held foods and sets their frame rate from the resulting temperature.
 */
using System;
using System.Collections.Generic;
using Cooking.Audio;
using Cooking.Classes;
using Cooking.Cutting;
using Cooking.Serving;
using Mai;
using Mai.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;
using Range = Mai.Range;

namespace Cooking
{
    public class FoodPlacer : MonoBehaviour, IFoodPlacer, IHighlightable, IDraggable
    {
        public Transform model;
        public Rigidbody rig;

        [SerializeField] public Transform foodContainer;

        [SerializeField] protected bool canPlaceMultipleFoodGroup;
        [SerializeField] public FoodPlacerPlacer placerPlacer;
        [SerializeField] protected FoodCollector foodCollector;

        protected readonly List<IDraggable> currentFoodGroups = new();
        public List<IDraggable> CurrentFoodGroups => currentFoodGroups;

        public Transform focusVCamTrans;
        public Vector3 VCamPosition => vCamToRotateCenterVector + rotateCenter.position;
        public bool HasFood => currentFoodGroups.Count > 0;

        /// <summary>
        /// Offset from rotateCenter to the focus camera, captured once in Awake. It stays zero
        /// without focusVCamTrans, so VCamPosition then equals rotateCenter's position.
        /// </summary>
        protected Vector3 vCamToRotateCenterVector;
        [SerializeField] protected Transform rotateCenter;

        [Header("Render")]
        [SerializeField] public List<Outliner> outlines= new();
        public GameObject pourUI;
        
        [SerializeField] protected Range leanRange = new(-10, 0);
        [SerializeField] protected float leanSpeed = 10;

        public LiftShakingHelper liftShakingHelper;
        protected float targetLean;
        private bool isLeaning;
        private Vector3 rotateCenterWorldPos;
        /// <summary>
        /// Offset from rotateCenter to this transform at Awake. It is the unleaned reference that
        /// both UpdateLean and SetBottomPosition rotate.
        /// </summary>
        private Vector3 initialVectorToCenter;
        protected float currLean;

        #region FX

        [Header("FX")]
        [FMODUnity.EventRef] public string pickUpSound;
        [FMODUnity.EventRef] public string putBackSound;

        #endregion

        public bool debugEvaluation;

        private void Awake()
        {
            // Runs before the container fallback and needs rotateCenter assigned, because it reads
            // its position straight away.
            InitFoodPlacer();
            if (!foodContainer)
                foodContainer = transform;
        }

        private void FixedUpdate()
        {
            UpdateLean();
        }

        private void Start()
        {
            // Bind need communicate events.
            if (foodCollector)
            {
                foodCollector.onAddFood += OnFoodEnter;
                foodCollector.onRemoveFood += OnFoodLeave;
            }
        }

        private void InitFoodPlacer()
        {
            var pos = rotateCenter.position;
            if (focusVCamTrans)
            {
                vCamToRotateCenterVector = focusVCamTrans.position - pos;
            }

            initialVectorToCenter = transform.position - pos;
        }
        #region Food Evaluate
        public FoodEvaluation foodEvaluation = new();
        public Action<IDraggable> OnPlace;
        public Action<IDraggable> OnRemove;

        public FoodEvaluation Evaluate()
        {
            var foods = GetFoodControllers();
            foodEvaluation.Evaluate(foods);
            Debug.Log(foodEvaluation.FormatStatistics().Join("\n"));

            // The frame rate comes from temperature divided by 10 and is held between 2 and 12. A
            // temperature of 75 gives 7, 5 gives 2 and 300 gives 12.
            int freq = (int)(Mathf.Clamp(foodEvaluation.temperature / 10, 2, 12));
            foreach (var food in foods)
            {
                food.frameRate = freq;
            }

            return foodEvaluation;
        }

        /// <summary>
        /// Does the same scoring and frame-rate update as Evaluate, but returns the dish-formatted
        /// text lines instead of the evaluation object.
        /// </summary>
        public List<string> FormattedEvaluate()
        {
            var foods = GetFoodControllers();
            foodEvaluation.Evaluate(foods);
            Debug.Log(foodEvaluation.FormatStatistics().Join("\n"));

            int freq = (int)(Mathf.Clamp(foodEvaluation.temperature / 10, 2, 12));
            foreach (var food in foods)
            {
                food.frameRate = freq;
            }
            return foodEvaluation.FormatResult(FoodEvaluation.FormatType.Dish).Item1;
        }

        public List<FoodController> GetFoodControllers()
        {
            return currentFoodGroups.Cast<FoodController, IDraggable>();
        }


        #endregion

        #region Lean Control
        public float CurrLean => currLean;
        public void StartLean()
        {
            isLeaning = true;
            // The pivot is fixed in world space for the whole lean, using rotateCenter's local
            // position taken relative to this transform.
            rotateCenterWorldPos = transform.TransformPoint(rotateCenter.localPosition);
        }

        public void AddLean(float lean)
        {
            // Subtracting moves the target toward the negative end of leanRange. From 0,
            // AddLean(4) gives -4, and a further AddLean(8) gives -12, which is clamped to -10
            // with the default range.
            targetLean = leanRange.Clamp(targetLean - lean);
        }

        public void ResetLean()
        {
            // Only the target changes, and UpdateLean eases toward it only while leaning, so the
            // placer returns upright only if leaning is still active.
            targetLean = 0;
        }

        public void EndLean()
        {
            isLeaning = false;
        }
        
        protected void UpdateLean()
        {
            if (isLeaning)
            {
                this.Watch("currentLean", currLean);
                // Each physics step closes a fraction of the remaining gap. With a 0.02 fixed step
                // and leanSpeed 10, that is 0.2, so -10 from 0 becomes -2 on the first step.
                currLean = Mathf.Lerp(currLean, targetLean, Time.fixedDeltaTime * leanSpeed);
                rig.SetRotateAround(rotateCenterWorldPos, rotateCenter.forward, currLean, initialVectorToCenter);
            }
        }
        #endregion


        public bool CanPlaceFood() => true;

        public void OnPlaceFood(IDraggable food, RaycastHit rayHit = default)
        {
            // The food is recorded before it is reparented and before OnPlace fires, so handlers
            // already see it in CurrentFoodGroups.
            currentFoodGroups.Add(food);
            food.SetContainer(foodContainer);
            OnPlace?.Invoke(food);
        }

        public void OnRemoveFood(IDraggable food, bool changeParent = true)
        {
            if (changeParent)
            {
                food.SetContainer(null);
            }

            // OnRemove fires while the food is still in the list, and only then is it dropped.
            OnRemove?.Invoke(food);
            currentFoodGroups.Remove(food);
            if (foodCollector)
            {
                // The collector forgets the food without a removal event, so its later trigger
                // exit no longer reaches OnFoodLeave.
                foodCollector.CleanFood((FoodController)food);
            }
        }

        #region Highlight
        public virtual void SetHighlight(bool enable)
        {
            foreach (var outline in outlines)
            {
                outline.ToggleOutline(enable);
            }
        }
        #endregion

        #region Food Movement

        protected bool allowEnter = true;

        public void OnFoodEnter(FoodController food)
        {
            // If the food is placed by the player, don't let it placed again automatically
            if (currentFoodGroups.Contains(food))
                return;
            if (!allowEnter)
                return;
            // After these checks, a food is pulled only if it allows auto placement and the
            // manager currently allows transfers.
            if (!food.CanAutoPlaced)
                return;
            
            if (!FoodPlacerMovingManager.Instance.AllowFoodTransfer)
                return;
            DebugHelper.DrawMarkLine(transform.position.GetAddY(0.05f), 0.05f, Color.red, 1);
            // The food is detached from whatever placer holds it before it is added here, which
            // routes the add back through OnPlaceFood.
            food.RemoveFromPlacer();
            food.AddToPlacer(this);
        }

        public void OnFoodLeave(FoodController food)
        {
            // If the food is NOT placed by the player, ignore it.
            if (!currentFoodGroups.Contains(food))
                return;
            
            if (!FoodPlacerMovingManager.Instance.AllowFoodTransfer)
                return;
            DebugHelper.DrawMarkLine(transform.position.GetAddY(0.05f), 0.05f, Color.blue, 1);
            food.RemoveFromPlacer();
            // Once detached, the food is offered to the other placers, which may take it back
            // through TryReCollectFood.
            FoodPlacerMovingManager.Instance.PlacersTryReCollectFood(food);
        }

        public void SetAllowFoodEnter(bool toActive)
        {
            allowEnter = toActive;
        }

        public void RemoveAllFood()
        {
            // Unlike OnRemoveFood, this leaves the collector's tracking as it is and empties the
            // list only after every OnRemove has fired.
            foreach (var food in currentFoodGroups)
            {
                OnRemove?.Invoke(food);
                food.SetContainer(null);
            }
            currentFoodGroups.Clear();
        }
        
        /// <summary>
        /// Called by other plate to recollect back
        /// </summary>
        /// <param name="food"></param>
        public bool TryReCollectFood(FoodController food)
        {
            // Returns true when the food is already held, or when the collector overlaps it, in
            // which case OnFoodEnter is asked to take it under its own checks. Otherwise it
            // returns false.
            if (currentFoodGroups.Contains(food))
            {
                return true;
            }

            if (foodCollector && foodCollector.foods.Contains(food))
            {
                OnFoodEnter(food);
                return true;
            }

            return false;
        }
        #endregion

        #region Drag
        
        public Vector3 Position => transform.position;
        
        public void OnStartDragging()
        {
            // Picking the placer up detaches it from the placer it sits on, treating itself as a
            // food of that placer.
            if (placerPlacer)
            {
                placerPlacer.OnRemoveFood(this);
            }
            liftShakingHelper.Shake(transform,true);
            AudioManager.Play(pickUpSound, transform);
        }

        public void OnEndDragging(IFoodPlacer placer, RaycastHit rayHit = default)
        {
            placer.OnPlaceFood(this);
            liftShakingHelper.Shake(transform,false);
            AudioManager.Play(putBackSound, transform);
        }

        public void SetBottomPosition(Vector3 pos)
        {
            // Rotates the unleaned offset by the current lean and adds the difference, so the
            // bottom lands on pos while tilted. At zero lean the two offsets cancel and the
            // position is exactly pos.
            Vector3 vectorToCenter = Quaternion.AngleAxis(currLean, rotateCenter.forward) * initialVectorToCenter;

            transform.position = pos + vectorToCenter - initialVectorToCenter;
        }

        public void SetContainer(Transform container)
        {
            // Passing true keeps the world pose, and a null container moves the object to the
            // scene root.
            transform.SetParent(container, true);
        }

        public void ChangeView(FoodViewState state)
        {
        }
        #endregion
    }
}
