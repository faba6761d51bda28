/*
 * Lets the player pick up a highlighted food placer, slide it along a path under the cursor, lean
 * it, push the food inside it and put it back. A four-state machine, built in Start and stepped
 * each Update, drives this. The state methods mostly change cached values: highlight, dragged
 * placer, hovered slot, pushable and placeable. LateUpdate then applies each reported change to
 * outlines, food-entry permission, pour UI and cursor prompts. Normal waits for a pick on a
 * highlighted placer. Dragging moves it and chooses how to leave. Lean tilts it from mouse motion.
 * Push turns cursor motion over the model into forces on food rigidbodies.
 */
using System.Collections.Generic;
using Cinemachine;
using Cooking.Audio;
using Cooking.Classes;
using Mai;
using RedBlueGames.LiteFSM;
using RedBlueGames.Tools.TextTyper;
using Shapes;
using UnityEngine;
using UnityEngine.Serialization;
using Quaternion = UnityEngine.Quaternion;

namespace Cooking
{
    public class FoodPlacerMovingManager : MonoSingleton<FoodPlacerMovingManager>
    {
        public bool debug;
        public bool isActivated = true;

        [SerializeField]
        protected DraggingHelper draggingHelper;

        protected Smoother draggingPointSmoother = new Smoother(20);

        [SerializeField]
        protected HighlightHelper<FoodPlacer> highlightHelper;

        public CinemachinePath draggingPath;
        public AnimationCurve pointMap;

        protected CachedValue<bool> isPushable;
        protected CachedValue<bool> isPlaceable;

        [SerializeField]
        protected float leanScale          = 0.5f;
        [SerializeField]
        protected CinemachineVirtualCamera pushFocusVCam;

        public FoodPlacer[] receiverPlacers;

        /// <summary>
        /// The placer under the cursor in Normal; it is always null while something is being
        /// carried.
        /// </summary>
        protected CachedValue<FoodPlacer>       currHighlighting       = new CachedValue<FoodPlacer>();
        /// <summary>
        /// The placer being carried; non-null from pick-up until PutBackToPlacer.
        /// </summary>
        protected CachedValue<FoodPlacer>       currDragging           = new CachedValue<FoodPlacer>();
        /// <summary>
        /// The slot hovered while dragging; only the carried placer's own slot is ever stored here.
        /// </summary>
        protected CachedValue<FoodPlacerPlacer> currHighlightingPlacer = new CachedValue<FoodPlacerPlacer>();

        protected StateMachine<PlacerMovingStates> state;
        public enum PlacerMovingStates
        {
            Normal,
            Dragging,
            Lean,
            Push,
        }

        [SerializeField] protected InteractableData     pickUpInteractable;
        [SerializeField] protected InteractableData     putBackInteractable;
        [SerializeField] protected InteractableData     putBackInteractableRight;
        [FormerlySerializedAs("pushInteractable")]
        [SerializeField]
        protected InteractableData     leanInteractable;
        [SerializeField]
        protected InteractableData     enterPushInteractable;
        [SerializeField]
        protected InteractableData     pushInteractable;
        
        public bool IsDragging => currDragging.Curr;
        
        /// <summary>
        /// False in Dragging. Otherwise true when nothing is carried or the state is Lean or Push.
        /// For example, carrying in Lean gives (false || true) &amp;&amp; true = true.
        /// </summary>
        public bool AllowFoodTransfer => (!currDragging.Curr || !state.IsNow(PlacerMovingStates.Normal)) && !state.IsNow(PlacerMovingStates.Dragging);

        public PlacerMovingStates CurrState => state.CurrentStateID;
        
        public void SetActive(bool toActive)
        {
            // Deactivating clears the highlight, and Normal_Update then skips, so the highlight
            // stays cleared until reactivated.
            if (isActivated == toActive) return;

            isActivated = toActive;
            if (!toActive)
                currHighlighting.Change(null);
        }
        
        protected List<RaycastHit>    pushingHits          = new List<RaycastHit>();
        [SerializeField]
        protected float               pushForceScale       = 10000f;

        void Awake()
        {
            isPushable    = new CachedValue<bool>();
            isPlaceable   = new CachedValue<bool>();
        }

        void Start()
        {
            // Dragging alone also gets an entering update, Dragging_EnteringUpdate, which returns
            // true once the lean has settled near zero.
            state = new StateMachine<PlacerMovingStates>(
                    new State<PlacerMovingStates>(PlacerMovingStates.Normal,
                                                  Normal_Enter,
                                                  Normal_Exit,
                                                  Normal_Update),
                    new State<PlacerMovingStates>(PlacerMovingStates.Dragging,
                                                  Dragging_Enter,
                                                  Dragging_Exit,
                                                  Dragging_Update,
                                                  enteringUpdate: Dragging_EnteringUpdate),
                    new State<PlacerMovingStates>(PlacerMovingStates.Lean,
                                                  Lean_Enter,
                                                  Lean_Exit,
                                                  Lean_Update),
                    new State<PlacerMovingStates>(PlacerMovingStates.Push,
                                                  Push_Enter,
                                                  Push_Exit,
                                                  Push_Update));
        }

        void Update()
        {
            state.Update();
        }

        void LateUpdate()
        {
            // The old placer loses its pick-up prompt and outline before the new one gains them,
            // so only one is ever highlighted.
            if (currHighlighting.HasUnhandledChangeThenHandleIt)
            {
                if (currHighlighting.Prev)
                {
                    CursorUIController.Instance.ExitInteractable(pickUpInteractable);
                    currHighlighting.Prev.SetHighlight(false);
                }

                if (currHighlighting.Curr)
                {
                    CursorUIController.Instance.EnterInteractable(pickUpInteractable);
                    currHighlighting.Curr.SetHighlight(true);
                }
            }

            if (currHighlightingPlacer.HasUnhandledChangeThenHandleIt)
            {
                if (currHighlightingPlacer.Prev)
                    currHighlightingPlacer.Prev.SetHighlight(false);
                if (currHighlightingPlacer.Curr)
                    currHighlightingPlacer.Curr.SetHighlight(true);
            }

            // While carried, the placer refuses incoming food. On release, the previous placer
            // accepts food again and its pour UI is hidden. The else branch relies on Prev being
            // set, since the change is always from a placer to null.
            if (currDragging.HasUnhandledChangeThenHandleIt)
            {
                if (currDragging.Curr) currDragging.Curr.SetAllowFoodEnter(false);
                else
                {
                    currDragging.Prev.SetAllowFoodEnter(true);
                    currDragging.Prev.pourUI.SetActive(false);
                }

                CursorUIController.Instance.ToggleInteractable(putBackInteractableRight, currDragging.Curr);
            }

            // The lean prompt and the carried placer's pour UI are switched together, so pouring
            // shows only at pushable path points.
            if (isPushable.HasUnhandledChangeThenHandleIt)
            {
                var toActive = isPushable.Curr;
                CursorUIController.Instance.ToggleInteractable(leanInteractable, toActive);
                this.Watch("isPushable", isPushable.Value);

                if (currDragging.Curr)
                    currDragging.Curr.pourUI.SetActive(toActive);
            }

            if (isPlaceable.HasUnhandledChangeThenHandleIt)
            {
                var toActive = isPlaceable.Curr;
                CursorUIController.Instance.ToggleInteractable(putBackInteractable, toActive);
            }
        }

        /// <summary>
        /// Stops at the first receiver that accepts, so the food goes to at most one placer. The
        /// array order sets priority, and if none accepts nothing happens.
        /// </summary>
        public void PlacersTryReCollectFood(FoodController food)
        {
            foreach (var receiver in receiverPlacers)
            {
                if (receiver.TryReCollectFood(food))
                    return;
            }
        }

        #region State Update Methods

        /// <summary>
        /// The backBlocker is held by this object in every state except Normal, and released on
        /// returning to it.
        /// </summary>
        protected void Normal_Enter(PlacerMovingStates prevState)
        {
            ViewsManager.Instance.backBlocker.Unset(this);
        }

        protected void Normal_Exit(PlacerMovingStates nextState)
        {
            ViewsManager.Instance.backBlocker.Set(this);
        }

        protected void Normal_Update()
        {
            if (!isActivated) return;

            // A drag that starts this frame ends the update, so the highlight just cleared isn't
            // recomputed.
            if (UpdateDragStart()) return;

            UpdateHighlight();
        }
        
        
        protected void Dragging_Enter(PlacerMovingStates prevState)
        {
            // Coming back from Lean or Push resets the tilt. A fresh pick-up from Normal needs no
            // reset.
            if (prevState != PlacerMovingStates.Normal)
                currDragging.Curr.ResetLean();
        }
        protected void Dragging_Exit(PlacerMovingStates nextState)
        {
            // Clearing both on exit lets LateUpdate remove the lean and put-back prompts and hide
            // the pour UI.
            isPushable.Change(false);
            isPlaceable.Change(false);
        }

        protected void Dragging_Update()
        {
            UpdateDrag();
        }

        protected bool Dragging_EnteringUpdate()
        {
            // Below ±0.015 the placer counts as upright. For example, 0.01 ends the lean and
            // returns true, while 0.02 returns false.
            if (Mathf.Abs(currDragging.Curr.CurrLean) < 0.015f)
            {
                currDragging.Curr.EndLean();
                return true;
            }
            return false;
        }

        protected void Lean_Enter(PlacerMovingStates prevState)
        {
            // The camera is aligned before it is enabled, so its first frame already uses the
            // placer's pose. The cursor stays hidden until Lean_Exit.
            AlignPushVCam();
            pushFocusVCam.gameObject.SetActive(true);
            currDragging.Curr.StartLean();
            
            CursorUIController.Instance.EnterInteractable(enterPushInteractable);
            BaseCursorManager.Instance.IsVisible = false;
        }

        protected void Lean_Exit(PlacerMovingStates newState)
        {
            pushFocusVCam.gameObject.SetActive(false);
            CursorUIController.Instance.ExitInteractable(enterPushInteractable);
            BaseCursorManager.Instance.IsVisible = true;
        }

        protected void Lean_Update()
        {
            // Pick moves on to Push; Unfocus returns to Dragging, which then waits for the tilt to
            // settle.
            if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
            {
                state.ChangeState(PlacerMovingStates.Push);
                return;
            }

            if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Unfocus))
            {
                state.ChangeState(PlacerMovingStates.Dragging);
                return;
            }

            // Horizontal minus vertical mouse motion: moving right 2 and up 1 gives 1 × 0.5 = 0.5
            // lean with the default leanScale.
            float moveDelta = CookInput.Player.GetAxis(RewiredConsts.Action.MouseX) - CookInput.Player.GetAxis(RewiredConsts.Action.MouseY);
            moveDelta *= leanScale;
            currDragging.Curr.AddLean(moveDelta);
        }

        protected void Push_Enter(PlacerMovingStates prevState)
        {
            // Cleared so the first hit in Push only records an anchor point and applies no force.
            pushStarted = false;
            pushFocusVCam.gameObject.SetActive(true);
            CursorUIController.Instance.EnterInteractable(pushInteractable);
        }

        protected void Push_Exit(PlacerMovingStates newState)
        {
            pushFocusVCam.gameObject.SetActive(false);
            pushStarted = false;
            CursorUIController.Instance.ExitInteractable(pushInteractable);
        }

        private Vector3 prevPushPos;
        private bool    pushStarted;
        protected void Push_Update()
        {
            if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Unfocus)) 
            {
                state.ChangeState(PlacerMovingStates.Dragging);
                return;
            }

            if (CookInput.Player.GetButton(RewiredConsts.Action.Pick))
            {
                // The ray only tests the carried model's own layer.
                if (BaseCursorManager.Instance.Raycast(
                        out var hit,
                        LayerMaskHelper.LayerToLayerMask(currDragging.Curr.model.gameObject.layer)))
                {
                    // A hit on another object in that layer breaks the stroke, so the next model
                    // hit re-anchors instead of producing a jump in delta.
                    if (hit.collider.transform != currDragging.Curr.model)
                    {
                        pushStarted = false;
                        return;
                    }

                    if (!pushStarted)
                    {
                        prevPushPos = hit.point;
                        pushStarted = true;
                        return;
                    }

                    // The world-space cursor motion over the model since last frame becomes the
                    // force. With the default scale, a 0.001 unit move gives a force of 10 on each
                    // food rigidbody under the cursor.
                    var delta = hit.point - prevPushPos;
                    pushingHits.Clear();
                    BaseCursorManager.Instance.RaycastAll(Layers.Masks.Food, pushingHits);
                    Debug.DrawLine(prevPushPos, hit.point, Color.green);
                    foreach (var rh in pushingHits)
                        rh.rigidbody.AddForce(delta * pushForceScale);
                    // The anchor moves every frame, so force follows per-frame motion, not total
                    // travel since the stroke began.
                    prevPushPos = hit.point;
                }
                else
                    pushStarted = false;
            }
            else
                pushStarted = false;
        }

        #endregion

        private void UpdateHighlight()
        {
            FoodPlacer toHighlight = null;
            if (currDragging.Curr == null)
            {
                toHighlight = highlightHelper.GetHighlight();
                // Placers with no slot to return to are never highlighted, so they can't be picked
                // up.
                if (toHighlight && !toHighlight.placerPlacer) toHighlight = null;
            }

            currHighlighting.Change(toHighlight);
        }

        private void UpdateDrag()
        {
            if (UpdateDragExit()) return;

            UpdateDragMove();
        }
        
        private bool UpdateDragExit()
        {
            if (currDragging.Curr)
            {
                // Unfocus always returns the placer to its own slot. Pick does so only at a
                // placeable point, and this check comes before the hovered-slot and lean checks.
                if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Unfocus) ||
                    (isPlaceable.Curr && CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick)))
                {
                    PutBackToPlacer(currDragging.Curr.placerPlacer);
                    return true;
                }

                if (currHighlightingPlacer.Curr)
                {
                    if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
                    {
                        PutBackToPlacer(currHighlightingPlacer.Curr);
                        return true;
                    }
                }
                else if (isPushable.Value)
                {
                    if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
                    {
                        state.ChangeState(PlacerMovingStates.Lean);
                        return true;
                    }
                }
            }

            return false;
        }

        private void UpdateDragMove()
        {
            if (currDragging.Curr)
            {
                if (draggingHelper.GetDragPosition(out var pos))
                {
                    var currDraggingFood = currDragging.Curr;
                    var currDraggingPlacer = currDraggingFood.placerPlacer;
                    var point            = currDraggingPlacer.GetPointOnPath(pos);
                    // The path position modulo 2: 3.5 gives 1.5, which is not pushable, while 2.3
                    // gives 0.3, which is pushable when not placeable. Only the middle of every
                    // second segment, 1.2 to 1.8, blocks leaning.
                    var nearestPointType = point % 2;
                    
                    this.Watch("pathPoint", point);
                    
                    bool toPlaceable = currDraggingPlacer.myPosRange.IsInside(point, 0.2f);
                    var  toPushable  = !toPlaceable && (nearestPointType < 1.2f || nearestPointType > 1.8f);
                    // The placer is set on the path point, so only the cursor's x matters, through
                    // GetPointOnPath, and its y and z are ignored.
                    var  setPos      = currDraggingPlacer.GetPositionOnPath(point);

                    isPlaceable.Change(toPlaceable);
                    isPushable.Change(toPushable);
                    
                    Debug.DrawLine(pos, setPos);
                    currDraggingFood.SetBottomPosition(setPos);
                }

                FoodPlacerPlacer highlightingPlacer = null;
                if (BaseCursorManager.Instance.CheckIsHovering(currDragging.Curr.placerPlacer.gameObject, true))
                    highlightingPlacer = currDragging.Curr.placerPlacer;
                currHighlightingPlacer.Change(highlightingPlacer);
            }
        }

        private bool UpdateDragStart()
        {
            // A drag starts only when a placer is highlighted, nothing is carried and the pick-up
            // prompt was used this frame.
            if (currHighlighting.Curr == null
                || currDragging.Curr != null
                || !CursorUIController.Instance.IsInteractingThisFrame(pickUpInteractable)) return false;

            StartDragHighlightedPlacer();
            return true;
        }

        private void AlignPushVCam()
        {
            var trans = pushFocusVCam.transform;
            trans.position = currDragging.Curr.VCamPosition;
            // The placer's local focus rotation is used as the camera's world rotation, and the
            // near clip plane is copied from the placer's own virtual camera.
            trans.rotation = currDragging.Curr.focusVCamTrans.localRotation;
            pushFocusVCam.m_Lens.NearClipPlane = currDragging.Curr.focusVCamTrans.GetComponent<CinemachineVirtualCamera>()
                                                             .m_Lens.NearClipPlane;
        }

        private void PutBackToPlacer(FoodPlacerPlacer placerPlacer)
        {
            // currDragging is cleared after the placer is notified, so LateUpdate sees it as Prev
            // and restores food entry. Leaving Dragging also clears pushable and placeable.
            currDragging.Curr.OnEndDragging(placerPlacer);
            currDragging.Change(null);
            currHighlightingPlacer.Change(null);

            state.ChangeState(PlacerMovingStates.Normal);
        }

        private void StartDragHighlightedPlacer()
        {
            var foodPlacer = currHighlighting.Curr;
            currDragging.Change(foodPlacer);
            foodPlacer.OnStartDragging();
            // Clearing the highlight lets LateUpdate remove the pick-up prompt and outline from
            // the placer now being carried.
            currHighlighting.Change(null);
            state.ChangeState(PlacerMovingStates.Dragging);
        }
    }
}
