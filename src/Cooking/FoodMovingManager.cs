/*
 * Lets the player pick up food by pointing at it, drag the group over drag-plane colliders, rotate
 * it, and put it down on a food placer or hand it to a focus view for examining. A three-state
 * machine (Normal, Dragging, Focusing) runs from Update. Normal casts rays and spheres under the
 * cursor and joins touching pieces into a highlighted group. PrepareDrag reparents that group
 * under a shared pivot, Dragging moves the pivot and tracks the placer below it, and Focusing
 * waits on FocusHelper's callback to return to Dragging or Normal. Static collider buffers are
 * shared by GroupRaycast and JoinConnected, so each call overwrites what the previous one left.
 */
using Cinemachine;
using Cinemachine.Utility;
using Cameras;
using Cooking.Classes;
using Cooking.Utils;
using DG.Tweening;
using Mai;
using Mai.Extensions;
using Mai.StateMachines;
using Mai.Utils;
using RedBlueGames.LiteFSM;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Physics = RotaryHeart.Lib.PhysicsExtension.Physics;

namespace Cooking
{
    /// <summary>
    /// For view when food stand
    /// </summary>
    public class FoodMovingManager : MonoBehaviour
    {
        /// <summary>
        /// Built in Awake. IsDragging checks only for Normal, so it is true in both Dragging and
        /// Focusing.
        /// </summary>
        protected StateMachine<FoodMovingStates> state;

        /// <summary>
        /// Foods under the cursor in Normal; rebuilt by every GroupRaycast and emptied by
        /// ClearHighlighting.
        /// </summary>
        [SerializeField] protected List<FoodController> currHighlightingFoods;
        /// <summary>
        /// Foods being held: set in PrepareDrag, replaced by the focus callback, and nulled once
        /// they are put down.
        /// </summary>
        [SerializeField] protected FoodController[] currDraggingFoods;
        /// <summary>
        /// Pivot created in Awake; held foods are parented to it so moving or rotating it carries
        /// the whole group.
        /// </summary>
        protected Transform draggingGroup;
        [SerializeField] protected Collider[] dragPlaneColliders;

        /// <summary>
        /// The downward placer ray skips drag plane, water and food so it reaches the surface
        /// beneath the held group.
        /// </summary>
        readonly LayerMask foodPlacerRayMask = LayerMaskHelper.Remove(UnityEngine.Physics.DefaultRaycastLayers, new LayerMask[] { Layers.Masks.DragPlane, Layers.Masks.Water, Layers.Masks.Food });
        /// <summary>
        /// Two colliders join when their bounds centres are closer than joinerRadius;
        /// maxJoinerDistance bounds the overlap search around the cursor hit point.
        /// </summary>
        [SerializeField] protected float joinerRadius = 0.05f;
        [SerializeField] protected float maxJoinerDistance = 0.15f;
        /// <summary>
        /// Acts as the half height of the held group: GetDragPosition casts a sphere of this radius
        /// and lifts the drop point by it.
        /// </summary>
        [SerializeField] protected float foodGroupFakeRadius = 0.08f;
        protected RaycastHit placerRayHit;
        /// <summary>
        /// Placer under the held group; an unhandled change to it drives the placer highlight, the
        /// hinter and the cursor prompt in Dragging_Update.
        /// </summary>
        [SerializeField] protected CachedValue<IFoodPlacer> currentHighlightingPlacer;
        [SerializeField] protected Transform placeHinter;

        /// <summary>
        /// Where the group came from, used by PutFoodsBackToLastPlacer; only the first held food's
        /// placer is kept.
        /// </summary>
        protected FoodPlacer beforeDragPlacer;
        protected Vector3 beforeDragPosition;

        /// <summary>
        /// The picking ray skips drag plane, water and plates, so its first hit decides whether
        /// food is under the cursor.
        /// </summary>
        private static readonly LayerMask foodRayLayerMask = LayerMaskHelper.Remove(UnityEngine.Physics.DefaultRaycastLayers, new LayerMask[] { Layers.Masks.DragPlane, Layers.Masks.Water, Layers.Masks.Plate });

        [SerializeField] protected FocusHelper focusHelper;

        [SerializeField, FormerlySerializedAs("dragRotateScale")] protected float rotateSpeedWhileDrag = 10;

        [SerializeField] protected InteractableData foodInteractable;
        [SerializeField] protected InteractableData foodDragInteractable;
        [SerializeField] protected InteractableData foodRotateInteractable;
        [SerializeField] protected InteractableData foodPutDownInteractable;
        [SerializeField] protected InteractableData foodExamineInteractable;

        /// <summary>
        /// True while foods are highlighted or held; InteractionManager reads it to keep the other
        /// managers idle.
        /// </summary>
        public bool IsInteracting => currHighlightingFoods.Count > 0 || !state.IsNow(FoodMovingStates.Normal);
        public bool IsDragging => !state.IsNow(FoodMovingStates.Normal);
        public bool IsEating => state.IsNow(FoodMovingStates.Focusing);

        protected bool isActivated = true;
        public bool IsActivated => isActivated;

        protected CachedValue<bool> isHighlighting;
        /// <summary>
        /// Shared scratch buffers for GroupRaycast and JoinConnected; overlapColliders caps one
        /// overlap query at 40 results.
        /// </summary>
        protected static List<Collider> foodColliders = new();
        protected static Collider[] overlapColliders = new Collider[40];
        protected static List<Collider> overlapColliderList = new();

        private void Awake()
        {
            GameObject obj = new GameObject("DraggingGroup");
            draggingGroup = obj.transform;
            draggingGroup.parent = transform;

            isHighlighting = new(false);
            state = new(new State<FoodMovingStates>[] {
                new(FoodMovingStates.Normal, Normal_Enter, Normal_Exit, Normal_Update),
                new(FoodMovingStates.Dragging, Dragging_Enter, Dragging_Exit, Dragging_Update),
                new(FoodMovingStates.Focusing, Focusing_Enter, Focusing_Exit, Focusing_Update)
            });
        }

        /// <summary>
        /// Deactivating drops the highlight and, if foods are held, tweens them back to their old
        /// placer. The tween's completion still returns the state to Normal, even though Update
        /// stops running the state machine.
        /// </summary>
        public void SetActive(bool toActive)
        {
            if (isActivated == toActive) return;

            if (toActive == false)
            {
                ClearHighlighting();

                if (state.IsNow(FoodMovingStates.Normal) == false)
                {
                    ForceStateToNormal();
                }
            }

            isActivated = toActive;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void Update()
        {
            if (isActivated == false) return;

            state.Update();
        }

        private void LateUpdate()
        {

        }

        #region Normal
        private void Normal_Enter(FoodMovingStates prevState)
        {
        }
        /// <summary>
        /// Leaving Normal clears the highlight flags so no food stays outlined while it is dragged.
        /// </summary>
        private void Normal_Exit(FoodMovingStates nextState)
        {
            ClearHighlighting();
        }
        private void Normal_Update()
        {
            // 10 is the cursor radius in screen units; GroupRaycast converts it to world size at
            // the hit distance.
            if (GroupRaycast(Layers.Food, 10, joinerRadius, maxJoinerDistance, ref currHighlightingFoods))
            {
                foreach (FoodController foodController in currHighlightingFoods)
                {
                    // The flag is set again on every frame the group stays under the cursor;
                    // ClearHighlighting resets it.
                    foodController.isHighlightingThisFrame = true;
                }
                isHighlighting.Change(true);
            }
            else
            {
                isHighlighting.Change(false);
            }

            // The cursor prompt is toggled only when the highlight turns on or off, not every
            // frame.
            if (isHighlighting.HasUnhandledChangeThenHandleIt)
            {
                bool isActive = isHighlighting.Curr;
                CursorUIController.Instance.ToggleInteractable(foodInteractable, isActive);
            }

            UpdateCheckStartDragging();
        }
        private void UpdateCheckStartDragging()
        {
            if (currHighlightingFoods.Count == 0) return;

            // A drag starts only with a highlighted group and an interaction on the food prompt
            // this frame. PrepareDrag runs before the state change so that Dragging_Enter and
            // Focusing already see the held foods.
            if (CursorUIController.Instance.IsInteractingThisFrame(foodInteractable))
            {
                PrepareDrag();
                state.ChangeState(FoodMovingStates.Dragging);
            }
        }
        private void PrepareDrag()
        {
            currDraggingFoods = currHighlightingFoods.ToArray();
            ClearHighlighting();

            // The pivot goes to the mean of the bounds centres; for example, pieces at x = 0 and x
            // = 0.1 give x = 0.05.
            Vector3 centerPoint = Vector3.zero;
            foreach (FoodController foodController in currDraggingFoods)
            {
                centerPoint += foodController.col.bounds.center;
            }
            centerPoint /= currDraggingFoods.Length;

            draggingGroup.position = centerPoint;

            // save for putting foods back
            beforeDragPosition = centerPoint;
            beforeDragPlacer = currDraggingFoods[0].currentPlacer;

            foreach (FoodController foodController in currDraggingFoods)
            {
                foodController.OnStartDragging();
                // Reparenting keeps world positions, so foods do not jump when they join the
                // pivot.
                foodController.transform.SetParent(draggingGroup, true);
            }
        }
        /// <summary>
        /// Returns false, leaving foodList empty, when nothing is hit or the first hit is not on
        /// the target layer. Otherwise it starts from the hit piece and adds every target-layer
        /// collider that a sphere cast along the cursor ray finds within 2 units. It then lets
        /// JoinConnected add the pieces touching those.
        /// </summary>
        public static bool GroupRaycast(int targetColliderLayer, float cursorRadius, float joinerRadius, float maxDistanceToCenter, ref List<FoodController> foodList)
        {
            foodList.Clear();
            foodColliders.Clear();

            if (BaseCursorManager.Instance.Raycast(out RaycastHit hitInfo, foodRayLayerMask) == false) return false;
            if (hitInfo.collider.gameObject.layer != targetColliderLayer) return false;

            // Hit colliders are expected to carry a FoodOutline that points at their food.
            foodList.Add(hitInfo.collider.GetComponent<FoodOutline>().linkedFood);
            foodColliders.Add(hitInfo.collider);

            float radiusOnScreen = CamerasManager.MainCam.ScreenToWorldSize(cursorRadius, hitInfo.distance);
            LayerMask layerMask = LayerMaskHelper.LayerToLayerMask(targetColliderLayer);
            RaycastHit[] hits = Physics.SphereCastAll(BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam), radiusOnScreen, 2, layerMask);

            foreach (RaycastHit hit in hits)
            {
                if (hit.collider != hitInfo.collider)
                {
                    foodList.Add(hit.collider.GetComponent<FoodOutline>().linkedFood);
                    foodColliders.Add(hit.collider);
                }
            }

            JoinConnected(ref foodList, joinerRadius, hitInfo.point, maxDistanceToCenter, layerMask);

            return true;
        }
        /// <summary>
        /// Adds colliders within maxDistanceToCenter of centerPoint whose bounds centres lie within
        /// radius of an already collected collider and share its tag. The outer loop rereads Count,
        /// so newly added colliders are tested too and chains join. With radius 0.05 (squared
        /// 0.0025), pieces 0.04 apart link, and a third piece 0.04 past the second links through it
        /// while 0.08 from the first.
        /// </summary>
        protected static void JoinConnected(ref List<FoodController> foodList, float radius, Vector3 centerPoint, float maxDistanceToCenter, int targetLayerMask)
        {
            float radiusSqr = radius * radius;

            int overlapNum = Physics.OverlapSphereNonAlloc(centerPoint, maxDistanceToCenter, overlapColliders, targetLayerMask);

            for (int j = 0; j < foodColliders.Count; j++)
            {
                Collider containedCol = foodColliders[j];
                for (int i = 0; i < overlapNum; i++)
                {
                    Collider col = overlapColliders[i];
                    if (col == null) continue;

                    // Already collected colliders are nulled in the overlap buffer so later passes
                    // skip them.
                    if (foodColliders.Contains(col))
                    {
                        overlapColliders[i] = null;
                    }
                    else if ((containedCol.bounds.center - col.bounds.center).sqrMagnitude < radiusSqr && containedCol.CompareTag(col.tag))
                    {
                        foodColliders.Add(col);

                        // Joined pieces resolve their food through the attached rigidbody, unlike
                        // the FoodOutline lookup in GroupRaycast.
                        FoodController otherFood = col.attachedRigidbody.GetComponent<FoodController>();
                        foodList.Add(otherFood);
                    }
                }
            }

            overlapColliderList.Clear();
        }
        /// <summary>
        /// Also empties the shared collider list and marks the highlight off, so Normal_Update
        /// hides the prompt on the next change.
        /// </summary>
        private void ClearHighlighting()
        {
            foreach (FoodController highlightingFood in currHighlightingFoods)
            {
                highlightingFood.isHighlightingThisFrame = false;
            }
            foodColliders.Clear();
            currHighlightingFoods.Clear();

            isHighlighting.Change(false);
        }
        #endregion

        #region Dragging
        /// <summary>
        /// Blocks view highlights and shows the drag, examine and rotate prompts. In eating mode a
        /// fresh pick-up goes straight on to Focusing. A return from Focusing stays in Dragging,
        /// because prevState is then Focusing.
        /// </summary>
        private void Dragging_Enter(FoodMovingStates prevState)
        {
            ViewsManager.Instance.highlightBlocker.Toggle(this, true);
            CursorUIController.Instance.EnterInteractable(foodDragInteractable);
            CursorUIController.Instance.EnterInteractable(foodExamineInteractable);
            CursorUIController.Instance.EnterInteractable(foodRotateInteractable);

            if (InteractionManager.Instance.isInEatingMode && prevState == FoodMovingStates.Normal)
            {
                state.ChangeState(FoodMovingStates.Focusing);
            }
        }
        /// <summary>
        /// Also exits the put-down prompt, which Dragging_Update may have entered.
        /// </summary>
        private void Dragging_Exit(FoodMovingStates nextState)
        {
            ViewsManager.Instance.highlightBlocker.Toggle(this, false);
            CursorUIController.Instance.ExitInteractable(foodDragInteractable);
            CursorUIController.Instance.ExitInteractable(foodExamineInteractable);
            CursorUIController.Instance.ExitInteractable(foodRotateInteractable);
            CursorUIController.Instance.ExitInteractable(foodPutDownInteractable);
        }
        private void Dragging_Update()
        {
            UpdateDragging();

            if (currentHighlightingPlacer.HasUnhandledChangeThenHandleIt)
            {
                this.Watch("Placer", currentHighlightingPlacer.Curr);

                currentHighlightingPlacer.Prev?.SetHighlight(false);
                currentHighlightingPlacer.Curr?.SetHighlight(true);

                bool isActive = currentHighlightingPlacer.Curr != null;
                placeHinter.gameObject.SetActive(isActive);

                // UpdateDragging may already have left Dragging this frame, so the prompt is
                // swapped only while still dragging.
                if (state.IsNow(FoodMovingStates.Dragging))
                    CursorUIController.Instance.EnterInteractable(isActive ? foodPutDownInteractable : foodDragInteractable);
            }
        }
        private void UpdateDragging()
        {
            IFoodPlacer newPlacer = null;
            // Examine takes priority: the state switches before the pivot moves this frame.
            if (CursorUIController.Instance.IsInteractingThisFrame(foodExamineInteractable) ||
                CookInput.Player.GetButtonDown(RewiredConsts.Action.Examine))
            {
                state.ChangeState(FoodMovingStates.Focusing);
                return;
            }

            bool hasDragPos = GetDragPosition(out Vector3 newPos);

            if (hasDragPos)
                draggingGroup.position = newPos;

            // Rotation about the vertical axis applies even when the cursor misses every drag
            // plane.
            float rotateDelta = CookInput.Player.GetAxis(RewiredConsts.Action.Rotate) * rotateSpeedWhileDrag;
            draggingGroup.Rotate(0, rotateDelta, 0);

            if (hasDragPos)
            {
                // Looks up to 0.5 units below the drop point. The hinter follows any surface hit,
                // but only a placer that accepts food becomes the candidate.
                if (Physics.Raycast(newPos, Vector3.down, out placerRayHit, 0.5f, foodPlacerRayMask))
                {
                    PlacerOutline placerOutline = placerRayHit.collider.GetComponent<PlacerOutline>();
                    if (placerOutline && placerOutline.linkedPlacer.CanPlaceFood()) newPlacer = placerOutline.linkedPlacer;

                    placeHinter.forward = placerRayHit.normal;
                    // The small offset along the normal keeps the hinter just above the surface.
                    placeHinter.position = placerRayHit.point + placerRayHit.normal * 0.005f;
                }
            }

            // Put down foods
            if (CursorUIController.Instance.IsInteractingThisFrame(foodPutDownInteractable))
            {
                // A put-down with no placer under the group is ignored, and dragging continues.
                if (currentHighlightingPlacer.Curr != null)
                {
                    IFoodPlacer toPutDownPlacer = currentHighlightingPlacer.Value;
                    foreach (FoodController foodController in currDraggingFoods)
                    {
                        // Every held food ends on the same placer, using the last placer ray hit.
                        foodController.OnEndDragging(toPutDownPlacer, placerRayHit);
                    }
                    currDraggingFoods = null;
                    CursorUIController.Instance.ExitInteractable(foodPutDownInteractable);
                    state.ChangeState(FoodMovingStates.Normal);
                }

                // Clearing the candidate after a put-down attempt removes the placer highlight on
                // the next change.
                newPlacer = null;
            }

            currentHighlightingPlacer.Change(newPlacer);
        }
        /// <summary>
        /// Picks the nearest hit within 2 units among dragPlaneColliders. A sphere of
        /// foodGroupFakeRadius is then cast down from 1 unit above that point. If it hits food
        /// higher than the point, the point moves onto that food and up by the radius, so the group
        /// rests on a stack; a plane hit at y = 0 and a food contact at y = 0.05 give y = 0.13.
        /// </summary>
        private bool GetDragPosition(out Vector3 pos)
        {
            Ray ray = BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam);
            float nearestDistance = float.PositiveInfinity;
            pos = Vector3.zero;
            bool hasDragPos = false;

            foreach (Collider collider in dragPlaneColliders)
            {
                if (collider.Raycast(ray, out RaycastHit rayHit, 2) && rayHit.distance < nearestDistance)
                {
                    pos = rayHit.point;
                    nearestDistance = rayHit.distance;
                    hasDragPos = true;

                    this.Watch("Drag Hit", rayHit.collider.name);
                }
            }

            if (hasDragPos)
            {
                if (Physics.SphereCast(pos + Vector3.up, foodGroupFakeRadius, Vector3.down, out RaycastHit groupRayhit, 1, Layers.Masks.Food, QueryTriggerInteraction.Ignore) && groupRayhit.point.y > pos.y)
                {
                    pos = groupRayhit.point;
                    pos.y += foodGroupFakeRadius;
                }
            }

            return hasDragPos;
        }
        #endregion

        #region Focusing
        /// <summary>
        /// Drops the placer candidate, starts focusing, and blocks going back a view until
        /// Focusing_Exit.
        /// </summary>
        private void Focusing_Enter(FoodMovingStates prevState)
        {
            currentHighlightingPlacer.Change(null);
            StartFocus();
            ViewsManager.Instance.backBlocker.Set(this);
        }
        private void Focusing_Exit(FoodMovingStates nextState)
        {
            ViewsManager.Instance.backBlocker.Unset(this);
        }
        private void Focusing_Update()
        {
            focusHelper.FocusUpdate();
        }

        /// <summary>
        /// maxExtend holds the largest squared extents length; extents (0.03, 0.04, 0) give 0.0025.
        /// FocusHelper's callback hands back the foods still held: with none left the state returns
        /// to Normal, otherwise to Dragging.
        /// </summary>
        private void StartFocus()
        {
            float maxExtend = 0;
            foreach (FoodController foodController in currDraggingFoods)
            {
                float sqrMagnitude = foodController.col.bounds.extents.sqrMagnitude;
                if (maxExtend < sqrMagnitude) maxExtend = sqrMagnitude;
            }

            focusHelper.Focus(draggingGroup.transform, maxExtend, currDraggingFoods, foods =>
            {
                currDraggingFoods = foods;
                if (foods.Length == 0)
                {
                    state.ChangeState(FoodMovingStates.Normal);
                }
                else
                {
                    state.ChangeState(FoodMovingStates.Dragging);
                }
            });
        }
        #endregion

        /// <summary>
        /// Tweens the pivot back over 0.3 s, then settles every held food on the first food's old
        /// placer and returns to Normal.
        /// </summary>
        private void PutFoodsBackToLastPlacer()
        {
            draggingGroup.DOMove(beforeDragPosition, 0.3f)
                .OnComplete(() =>
                {

                    foreach (FoodController foodController in currDraggingFoods)
                    {
                        foodController.OnEndDragging(beforeDragPlacer, default);
                    }
                    currDraggingFoods = null;
                    state.ChangeState(FoodMovingStates.Normal);
                });
        }
        /// <summary>
        /// From Focusing the focus is ended first; in both cases the foods are then sent back.
        /// </summary>
        private void ForceStateToNormal()
        {
            if (state.IsNow(FoodMovingStates.Focusing))
            {
                focusHelper.ForceUnfocus();
                PutFoodsBackToLastPlacer();
            }
            else
            {
                PutFoodsBackToLastPlacer();
            }
        }
    }
}
