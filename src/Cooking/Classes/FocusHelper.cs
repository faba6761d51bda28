/*
 * Moves a picked-up food under a focusing point in front of the camera and blurs everything else.
 * The player can then rotate the food, taste a spot on it, or put it back. A three-state machine
 * (Inactive, Focusing, Tasting) runs through FocusUpdate, which the owner must call each frame
 * after Focus. Tasting cuts every dragged food at the cursor point, eats the pieces once all cut
 * callbacks have returned, and keeps the rest as the new dragged set. Unfocus restores the parent,
 * tweens the food back to where it was, and passes the remaining foods to the onUnfocus callback
 * from that tween's OnKill.
 */
using System;
using Cameras;
using Cooking.Classes;
using Cooking.Localization;
using Cooking.Serving;
using Cooking.Utilities.Constants;
using DG.Tweening;
using I2.Loc;
using Mai;
using Mai.Extensions;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityUtilities;
using UnityUtilities.Schedulers;

namespace Cooking.Classes {
    [Serializable]
    public class FocusHelper {
        [SerializeField]
        protected Transform focusingPointTrans;
        [SerializeField]
        private float focusingTransitionDuration = 0.3f;
        [SerializeField]
        protected float rotateSpeedWhileFocusing = 20f;
        [SerializeField]
        protected float tasteTextDelay = 1f;
        [SerializeField]
        protected FocusHUDHelper focusHudHelper;
        [SerializeField]
        protected Transform eatPlaceHint;
        [SerializeField]
        protected InteractableData foodTasteInteractable;
        [SerializeField]
        protected InteractableData foodPutBackInteractable;
        [SerializeField]
        protected InteractableData foodRotateInteractable;
        [SerializeField]
        protected InteractableData foodPutBackRightInteractable;
        
        // -- Cache --
        protected Transform originalParent;
        /// <summary>
        /// The transform being focused. It is parented to focusingPointTrans while focused and
        /// returned to originalParent by Unfocus and ForceUnfocus.
        /// </summary>
        protected Transform focusingTrans;
        /// <summary>
        /// World position recorded before reparenting. It is the target of the return tween in
        /// Unfocus.
        /// </summary>
        protected Vector3 beforeFocusingPosition;
        /// <summary>
        /// Receives the foods that remain after any tasting, once the return tween is killed.
        /// </summary>
        protected OnUnfocusHandler onUnfocus;
        /// <summary>
        /// Set on a drag start on the rotate interactable and cleared on the frame that drag ends.
        /// While it is set, mouse axes rotate the focused transform.
        /// </summary>
        protected bool isRotating;
        /// <summary>
        /// Focus reads element 0, so the array passed in must hold at least one food. DoTaste
        /// replaces it with the uneaten children.
        /// </summary>
        protected FoodController[] draggingFoods;
        /// <summary>
        /// Its onChange handler shows or hides the eat-place hint and swaps the taste and put-back
        /// prompts.
        /// </summary>
        protected CachedValue<bool> isHighlighting = new();

        protected StateMachine<FocusState> state;
        /// <summary>
        /// Last cursor hit on the focused food, kept by Focusing_Update so that Tasting_Enter cuts
        /// at that point.
        /// </summary>
        protected RaycastHit cursorHit;
        protected FoodEvaluation foodEvaluation = new();

        /// <summary>
        /// Counts returned cut callbacks, so tasting starts only after every dragged food has
        /// reported back.
        /// </summary>
        private int cutFinishedCount;
        /// <summary>
        /// Pieces queued by the cut callbacks for eating. DoTaste clears the list once it has used
        /// it.
        /// </summary>
        private System.Collections.Generic.List<FoodController> toEatFoods = new();
        /// <summary>
        /// Keeps Tasting_Update from leaving the Tasting state before DoTaste has run.
        /// </summary>
        private bool tasteStarted;
        /// <summary>
        /// Pending delayed HUD text. Both unfocus paths cancel it, so the text cannot appear after
        /// the food is put away.
        /// </summary>
        private Timer showTasteTextTimer;

        /// <summary>
        /// Inactive has no handlers, Focusing has enter, exit and update handlers, and Tasting has
        /// enter and update handlers but no exit.
        /// </summary>
        public FocusHelper() {
            this.state = new StateMachine<FocusState>(
                new State<FocusState>(FocusState.Inactive),
                new State<FocusState>(FocusState.Focusing, Focusing_Enter, Focusing_Exit, Focusing_Update),
                new State<FocusState>(FocusState.Tasting, Tasting_Enter, null, Tasting_Update)
            );
            this.isHighlighting.onChange += HandleHighlightChange;
        }

        /// <summary>
        /// Switches to Focusing first so the enter handler shows the rotate and right put-back
        /// prompts. It then records the parent and world position, parents the food to the focusing
        /// point, and tweens it to a small local offset.
        /// </summary>
        public void Focus(Transform transform, float distanceAdjustSqr, FoodController[] draggingFoods, OnUnfocusHandler onUnfocus) {
            state.ChangeState(FocusState.Focusing);
            
            this.focusingTrans = transform;
            this.originalParent = this.focusingTrans.parent;
            this.draggingFoods = draggingFoods;
            var food = draggingFoods[0];

            var foodTrans = this.focusingTrans;
            this.beforeFocusingPosition = foodTrans.position;
            // Setting parent keeps the world position, so the local move below starts from where
            // the food was and glides to the focusing point.
            foodTrans.parent = this.focusingPointTrans;

            const float eatingLevelDistOffset = 0.12f;
            // A smaller distanceAdjustSqr sets the food further back. For example, 0.0025 has a
            // root of 0.05, giving 0.12 - 0.05 = 0.07 and a local z of -0.07. A value of 0.04
            // (root 0.2) gives -0.08, which clamps to 0.
            var dist = Mathf.Clamp(eatingLevelDistOffset - Mathf.Sqrt(distanceAdjustSqr), 0f, 0.3f);
            var adjustPos = new Vector3(0f, 0f, -dist);
            foodTrans.DOLocalMove(adjustPos, focusingTransitionDuration).OnComplete(() => {
            });
            EffectController.Instance.SetBlurWithFocus(true, focusingTransitionDuration, Layers.Masks.Food);
            this.onUnfocus = onUnfocus;
        }

        /// <summary>
        /// Runs the current state's update handler, which does nothing while the machine is
        /// Inactive.
        /// </summary>
        public void FocusUpdate() {
            this.state.Update();
        }

        private void Focusing_Enter(FocusState prevState) {
            CursorUIController.Instance.EnterInteractable(foodRotateInteractable);
            CursorUIController.Instance.EnterInteractable(foodPutBackRightInteractable);
        }

        /// <summary>
        /// This also runs when tasting starts, so the highlight is forced off and all prompts and
        /// per-food highlight flags are cleared. Focusing_Enter adds the rotate and right put-back
        /// prompts back when tasting returns here.
        /// </summary>
        private void Focusing_Exit(FocusState nextState) {
            this.isHighlighting.Change(false);
            CursorUIController.Instance.ExitInteractable(foodRotateInteractable);
            CursorUIController.Instance.ExitInteractable(foodPutBackInteractable);
            CursorUIController.Instance.ExitInteractable(foodPutBackRightInteractable);
            foreach (var food in this.draggingFoods) {
                food.isHighlightingThisFrame = false;
            }
        }

        /// <summary>
        /// Each frame this checks whether the cursor is on a child of the focused food and updates
        /// the highlight. It then checks taste, left put-back and right put-back in that order,
        /// returning as soon as one fires, and handles rotation last.
        /// </summary>
        private void Focusing_Update() {
            var hittingFoods = false;
            // A hit counts only when its rigidbody's transform is a direct child of the focused
            // transform, so other food on the same layer is ignored.
            if (BaseCursorManager.Instance.Raycast(out var hit, Layers.Masks.Food)
                && hit.rigidbody.transform.parent == this.focusingTrans) {
                hittingFoods = true;
                this.cursorHit = hit;
                this.eatPlaceHint.forward = hit.normal;
                // The 0.005 step along the normal places the hint just above the surface rather
                // than inside it.
                this.eatPlaceHint.position = hit.point + hit.normal * 0.005f;
            }

            this.isHighlighting.Change(hittingFoods);
            
            // Tasting needs the cursor on the food, and the left put-back counts only when the
            // cursor is off the food. The right put-back below works in either case.
            if (hittingFoods) {
                if (CursorUIController.Instance.IsInteractingThisFrame(this.foodTasteInteractable)) {
                    state.ChangeState(FocusState.Tasting);
                    return;
                }
            } else {
                if (CursorUIController.Instance.IsInteractingThisFrame(foodPutBackInteractable)) {
                    this.Unfocus();
                    return;
                }
            }

            if (CursorUIController.Instance.IsInteractingThisFrame(this.foodPutBackRightInteractable)) {
                this.Unfocus();
                return;
            }
            
            if (this.isRotating) {
                // Rotation still applies on the frame the drag ends. For example, horizontal axis
                // 1 at 60 fps with speed 20 gives about -0.33 degrees about y. The vector is
                // converted into local space because Rotate defaults to Space.Self.
                this.isRotating = !CursorUIController.Instance.IsDragEndThisFrame(this.foodRotateInteractable);
                var axis = CookInput.Player.GetAxis2D(RewiredConsts.Action.MouseX, RewiredConsts.Action.MouseY);
                var input = new Vector3(axis.y, -axis.x);
                this.focusingTrans.Rotate(
                    this.focusingTrans.InverseTransformVector(input) * (Time.deltaTime * this.rotateSpeedWhileFocusing)
                );
            } else {
                this.isRotating = CursorUIController.Instance.IsDragStartThisFrame(foodRotateInteractable);
            }
        }

        /// <summary>
        /// Called through isHighlighting's onChange. Pointing at the food shows the hint and the
        /// taste prompt and hides the left put-back prompt; pointing away reverses both.
        /// </summary>
        private void HandleHighlightChange(bool curr, bool prev) {
            this.eatPlaceHint.gameObject.SetActive(curr);
            
            CursorUIController.Instance.ToggleInteractable(this.foodTasteInteractable, curr);
            CursorUIController.Instance.ToggleInteractable(this.foodPutBackInteractable, !curr);
        }

        private void Tasting_Enter(FocusState prevState) {
            this.cutFinishedCount = 0;
            this.tasteStarted = false;

            // 让食物更容易被切开
            var eatingOffset = InteractionManager.Instance.isInEatingMode ? 0.03f : 0.01f;
            
            // dir points from the focusing point out to the hit, so cutPos lies eatingOffset
            // inside the surface. For example, a hit 0.1 away with offset 0.03 cuts at 0.07 from
            // the point. dir is also the direction passed to Cut.
            var dir = (this.cursorHit.point - this.focusingPointTrans.position).normalized;
            var cutPos = this.cursorHit.point - dir * eatingOffset;
            foreach (var food in this.draggingFoods) {
                // When a food splits, both halves start dragging but only the first half is queued
                // for eating. An unsplit food is queued whole only when result.onlyPos is set.
                food.Cut(cutPos, dir, (foods, result) => {
                    if (foods != null) { // has cut
                        foods[0].OnStartDragging();
                        foods[1].OnStartDragging();
                        this.toEatFoods.Add(foods[0]);
                    } else if (result.onlyPos) {
                        this.toEatFoods.Add(food);
                    }

                    cutFinishedCount++;
                    // Tasting begins only when the count reaches the number of dragged foods,
                    // whatever order the callbacks arrive in.
                    if (cutFinishedCount == this.draggingFoods.Length) {
                        this.DoTaste(cutPos);
                        this.tasteStarted = true;
                    }
                });
            }
        }

        /// <summary>
        /// Waits for DoTaste, then for the taste effect to end. With no foods left the focus ends;
        /// otherwise the machine returns to Focusing.
        /// </summary>
        private void Tasting_Update() {
            if (!this.tasteStarted) {
                return;
            }
            
            if (!EffectController.Instance.IsTasting()) {
                if (draggingFoods.Length == 0) {
                    Unfocus();
                } else {
                    state.ChangeState(FocusState.Focusing);
                }
            }
        }

        /// <summary>
        /// Starts the taste effect and evaluates the eaten pieces. It queues their formatted text
        /// for display after tasteTextDelay, destroys them, and rebuilds draggingFoods from the
        /// enabled, uneaten children of the focused transform.
        /// </summary>
        private void DoTaste(Vector3 tastePos) {
            EffectController.Instance.StartTasting(this.toEatFoods.ToArray(), tastePos);
            this.foodEvaluation.Evaluate(this.toEatFoods);
            var textResult = this.foodEvaluation.FormatResult(FoodEvaluation.FormatType.Taste).Item1;
            // The range spans the whole list, so every formatted item is joined. For example,
            // three items become item1, separator, item2, separator, item3, using the translated
            // separator.
            var printText = textResult.GetRange(0, textResult.Count)
                .Join(LocalizationManager.GetTranslation("Taste/WordSep"));
            this.showTasteTextTimer =
                Timer.Register(this.tasteTextDelay, () => { this.focusHudHelper.Show(printText); }, null);

            // Destroy takes effect at the end of the frame, so the eaten pieces are still children
            // during the scan below. They are skipped there by the Contains check.
            for (var i = toEatFoods.Count - 1; i >= 0; i--) {
                UnityEngine.Object.Destroy(this.toEatFoods[i].gameObject);
            }

            var toReserveFoods = new System.Collections.Generic.List<FoodController>();
            foreach (Transform trans in this.focusingTrans) {
                // Every child of the focused transform is expected to carry a FoodController.
                var food = trans.GetComponent<FoodController>();
                if (food.enabled && !this.toEatFoods.Contains(food)) {
                    toReserveFoods.Add(food);
                }
            }
            
            // Clearing must come after the scan, because the scan uses this list to exclude eaten
            // pieces.
            this.toEatFoods.Clear();

            this.draggingFoods = toReserveFoods.ToArray();
        }

        /// <summary>
        /// Restores the parent, then goes Inactive, which runs Focusing_Exit only when leaving
        /// Focusing. It then clears the blur, kills running tweens and pending text, hides the HUD,
        /// and tweens back to the saved world position.
        /// </summary>
        public void Unfocus() {
            this.focusingTrans.parent = this.originalParent;

            state.ChangeState(FocusState.Inactive);
            
            EffectController.Instance.SetBlurWithFocus(false, this.focusingTransitionDuration);
            // Killing the tweens first stops an unfinished focus move from competing with the
            // return tween.
            this.focusingTrans.DOKill();
            this.showTasteTextTimer?.Cancel();

            this.focusHudHelper.Hide();
            this.focusingTrans.DOMove(this.beforeFocusingPosition, focusingTransitionDuration)
                .OnKill(() => {
                    this.onUnfocus?.Invoke(this.draggingFoods);
                });
        }

        /// <summary>
        /// Performs the same teardown as Unfocus but with no return tween and no onUnfocus call.
        /// The food keeps its current world position under its original parent.
        /// </summary>
        public void ForceUnfocus() {
            this.focusingTrans.parent = this.originalParent;

            state.ChangeState(FocusState.Inactive);
            EffectController.Instance.SetBlurWithFocus(false, this.focusingTransitionDuration);
            this.showTasteTextTimer?.Cancel();
            this.focusingTrans.DOKill();
            this.focusHudHelper.Hide();
        }

        /// <summary>
        /// Receives the dragged foods left after any tasting, which can differ from the array given
        /// to Focus.
        /// </summary>
        public delegate void OnUnfocusHandler(FoodController[] newFoods);
    }
}
