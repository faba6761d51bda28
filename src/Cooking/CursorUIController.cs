/*
 * Drives the in-scene cursor for cooking interactions. Interactables register per button through
 * EnterInteractable and ExitInteractable, a five-state left-button machine turns presses into
 * one-frame short-press, long-press and drag events, and interactables poll those events through
 * IsInteractingThisFrame and the drag queries. Each Update first clears the previous frame's flags
 * and then runs the state machine. It then animates the hold ring and the click ring, and on an
 * interval probes the temperature under the cursor to switch between hand and chopsticks sprites
 * with a tinted bar. Initialize must run before Update, because it creates the dictionary and the
 * state machine and publishes Instance.
 */
using Cooking.Audio;
using FMODUnity;
using I2.Loc;
using Mai;
using Mai.Prototype;
using RedBlueGames.LiteFSM;
using Shapes;
using UnityEngine;

namespace Cooking{
    [System.Serializable]
    public class CursorUIController{
        /// <summary>
        /// Set in Initialize, so it stays null until then and afterwards refers to the most
        /// recently initialized controller.
        /// </summary>
        public static CursorUIController Instance;

        [SerializeField] protected bool debug;
        
        [SerializeField] protected SpriteRenderer handRenderer;
        [SerializeField] protected Sprite normalCursor;
        [SerializeField] protected Disc holdingRing;
        [SerializeField] protected Disc clickRing;
        [SerializeField] protected IntervalChecker tempSensorInterval;
        
        [SerializeField] protected SpriteRenderer chopsticksRenderer;
        [SerializeField] protected Sprite chopsticksHoverCursor;
        [SerializeField] protected Sprite chopsticksActiveCursor;

        [SerializeField] protected Line[] tempLines;
        [SerializeField] protected Gradient tempToColorGradient;
        [SerializeField] protected AnimationCurve tempToAlphaCurve;

        [SerializeField] protected string leftButtonActionName = "Pick";
        [SerializeField] protected string rightButtonActionName = "Unfocus";
        [SerializeField] protected float longPressMinDuration = 0.5f;
        [SerializeField] protected int startDraggingMovingPx = 10;
        [SerializeField] protected Range tempRange = new Range(10, 250);
        
        protected float tempPercent;
        protected int hasTempLayerMask = LayerMaskHelper.Add(Layers.Masks.Water, Layers.Masks.Food, Layers.Masks.FryPan, Layers.Masks.PanColliderForFood);

        /// <summary>
        /// Holds at most one interactable per button; a later EnterInteractable for the same button
        /// replaces the earlier entry.
        /// </summary>
        protected System.Collections.Generic.Dictionary<OperationButton, InteractableData> interactables;
        
        protected StateMachine<ButtonState> leftButtonState;
        /// <summary>
        /// These event flags are set by state callbacks and cleared at the start of each Update, so
        /// each stays true for only one frame.
        /// </summary>
        protected bool isLongPressThisFrame;
        protected bool isShortPressThisFrame;
        protected bool isDragStartThisFrame;
        protected bool isDragEndThisFrame;
        protected float holdingTime;
        protected readonly SmoothDamper clickRingDamper;
        /// <summary>
        /// True when the press hit no Left target, which shrinks the click ring to 30% of its size.
        /// </summary>
        protected bool isFakeClick;

        /// <summary>
        /// Screen position at the moment of the press, measured against the current position to
        /// detect the start of a drag.
        /// </summary>
        protected Vector2 downPosition;
        /// <summary>
        /// Marks that the short press already fired when the button went down, so the release does
        /// not fire it a second time.
        /// </summary>
        protected bool alreadyPressed;
        /// <summary>
        /// Captured when the press starts; ExitInteractable can clear it while the button is still
        /// held.
        /// </summary>
        protected bool canLongPress;
        protected bool canDrag;
        
        // ===================== Method Start =====================
        public CursorUIController(){
            clickRingDamper = new SmoothDamper(0.3f);
        }

        public void Initialize(){
            Instance = this;
            interactables = new System.Collections.Generic.Dictionary<OperationButton, InteractableData>();
            
            // Callbacks are passed as enter, exit and update; only Drag has an exit, which it uses
            // to raise the drag-end flag.
            leftButtonState = new StateMachine<ButtonState>(new IState<ButtonState>[]{
                new State<ButtonState>(ButtonState.Normal, Normal_Enter, null, Normal_Update),
                new State<ButtonState>(ButtonState.Hover, Hover_Enter, null, Hover_Update),
                new State<ButtonState>(ButtonState.Down, Down_Enter, null, Down_Update),
                new State<ButtonState>(ButtonState.DownLong, DownLong_Enter, null, DownLong_Update),
                new State<ButtonState>(ButtonState.Drag, Drag_Enter, Drag_Exit, Drag_Update)}, null, null, null);
    
            leftButtonState.Start(ButtonState.Normal);
        }
        
        // ===================== Update Start =====================
        public void Update(){
            // Clear last frame's events before the state machine can raise new ones.
            isDragStartThisFrame = false;
            isDragEndThisFrame = false;
            isLongPressThisFrame = false;
            isShortPressThisFrame = false;
            
            // The interaction flag lives on the registered InteractableData object, so it has to
            // be reset here before the state callbacks run again.
            if(interactables.ContainsKey(OperationButton.Left)){
                interactables[OperationButton.Left].isInteractingThisFrame = false;
            }
            if(interactables.ContainsKey(OperationButton.LeftHold)){
                interactables[OperationButton.LeftHold].isInteractingThisFrame = false;
            }
            
            leftButtonState.Update();
            UpdateHoldRing();
            UpdateClickRing();
            if(tempSensorInterval.Check(Time.deltaTime)){
                DetectTemperature();
            }
        }

        public void LateUpdate(){
            leftButtonState.LateUpdate();
        }

        /// <summary>
        /// DownLong and Drag leave the current sprites as they are. Hover and Down index the Left
        /// entry directly, so a Left target must be registered whenever those states are active.
        /// </summary>
        protected void UpdateHandRenderer(){
            switch (leftButtonState.CurrentStateID){
                case ButtonState.Normal:
                    handRenderer.sprite = normalCursor;
                    chopsticksRenderer.sprite = chopsticksHoverCursor;
                    break;
                case ButtonState.Hover:
                    handRenderer.sprite = interactables[OperationButton.Left].defaultCursor;
                    chopsticksRenderer.sprite = chopsticksHoverCursor;
                    break;
                case ButtonState.Down:
                    handRenderer.sprite = interactables[OperationButton.Left].activeCursor;
                    chopsticksRenderer.sprite = chopsticksActiveCursor;
                    break;
            }
        }

        /// <summary>
        /// The ring is enabled on the first step after a Reset and disabled once the damper
        /// completes. With val at 0.5, a real click draws thickness 5 and radius 50, while a fake
        /// click scales both by 0.3 to give 1.5 and 15.
        /// </summary>
        protected void UpdateClickRing(){
            if(!clickRingDamper.IsCompleted){
                if(clickRingDamper.IsReseted){
                    clickRing.enabled = true;
                }
                float val = clickRingDamper.Update();
                clickRing.Thickness = (1 - val) * 10 * (isFakeClick ? 0.3f : 1);
                clickRing.Radius = val * 100 * (isFakeClick ? 0.3f : 1);
                if(clickRingDamper.IsCompleted){
                    clickRing.enabled = false;
                }
            }
        }
        
        protected void UpdateHoldRing(){
            // Shown only after 0.05 s of holding, and only while a hold target is registered and
            // this press can still become a long press.
            if(canLongPress && holdingTime > 0.05f && interactables.ContainsKey(OperationButton.LeftHold)){
                // The sweep grows with hold time. At 0.25 s of a 0.5 s long press the end angle is
                // −185° in radians, and it reaches −370°, a little past a full turn, when the long
                // press fires.
                holdingRing.AngRadiansEnd = -Mathf.Deg2Rad * holdingTime / longPressMinDuration * 370;
            }
            else{
                holdingRing.AngRadiansEnd = 0;
            }
        }

        private void Normal_Enter(ButtonState prevState){
            holdingTime = 0;
            UpdateHandRenderer();
        }
        private void Normal_Update(){
            isDragEndThisFrame = false;
            if(interactables.ContainsKey(OperationButton.Left)){
                leftButtonState.ChangeState(ButtonState.Hover);
            }
            else{
                // A press with no Left target still gets feedback, in the form of a reduced fake
                // click ring.
                if(CookInput.Player.GetButtonDown(leftButtonActionName)){
                    clickRingDamper.Reset(0, 1, 0.05f);
                    isFakeClick = true;
                }
            }
        }

        private void Hover_Enter(ButtonState prevState){
            holdingTime = 0;
            UpdateHandRenderer();
        }
        
        private void Hover_Update(){
            // Losing the Left target drops back to Normal; a press starts the full-size click ring
            // and moves to Down.
            if(!interactables.ContainsKey(OperationButton.Left)){
                leftButtonState.ChangeState(ButtonState.Normal);
            }
            else{
                if(CookInput.Player.GetButtonDown(leftButtonActionName)){
                    isFakeClick = false;
                    clickRingDamper.Reset(0, 1, 0.1f);
                    leftButtonState.ChangeState(ButtonState.Down);
                }
            }
        }
        
        private void Down_Enter(ButtonState prevState){
            downPosition = BaseCursorManager.screenPosition;
            handRenderer.sprite = interactables[OperationButton.Left].defaultCursor;

            holdingTime = 0;
            alreadyPressed = false;
            // Records which follow-ups this press can become. When neither hold nor drag is
            // available, the short press fires right away on press instead of on release.
            canLongPress = interactables.ContainsKey(OperationButton.LeftHold);
            canDrag = interactables.ContainsKey(OperationButton.LeftDrag);
            if(!canLongPress && !canDrag){
                alreadyPressed = true;
                isShortPressThisFrame = true;
                interactables[OperationButton.Left].isInteractingThisFrame = true;
            }
        }

        private void Down_Update(){
            // Unscaled time keeps the long-press timing independent of Time.timeScale.
            holdingTime += Time.unscaledDeltaTime;

            // The order of checks sets the priority: a drag wins over a long press, and both win
            // over a release. With the default 10 px, moving 12 px before 0.5 s starts a drag.
            if(canDrag && Vector2.Distance(downPosition, BaseCursorManager.screenPosition) > startDraggingMovingPx){
                leftButtonState.ChangeState(ButtonState.Drag);
            }
            else if(canLongPress && holdingTime >= longPressMinDuration){
                leftButtonState.ChangeState(ButtonState.DownLong);
            }
            else if(CookInput.Player.GetButtonUp(leftButtonActionName)){
                // Fires the short press only if Down_Enter has not fired it already.
                if(!alreadyPressed){
                    isShortPressThisFrame = true;
                    interactables[OperationButton.Left].isInteractingThisFrame = true;
                }
                ChooseToEnterNormalOrHover();
            }
        }

        private void DownLong_Enter(ButtonState prevState){
            // The long press fires once, on entry; the later release returns to Hover or Normal
            // without a short press.
            isLongPressThisFrame = true;
            interactables[OperationButton.LeftHold].isInteractingThisFrame = true;
        }
        
        private void DownLong_Update(){
            // holdingTime keeps growing here, so the hold ring keeps sweeping past its full turn
            // until release.
            holdingTime += Time.unscaledDeltaTime;
            if(CookInput.Player.GetButtonUp(leftButtonActionName)){
                ChooseToEnterNormalOrHover();
            }
        }

        private void Drag_Enter(ButtonState prevState){
            isDragStartThisFrame = true;
        }
        private void Drag_Exit(ButtonState nextState){
            isDragEndThisFrame = true;
        }
        
        private void Drag_Update(){
            if(CookInput.Player.GetButtonUp(leftButtonActionName)){
                ChooseToEnterNormalOrHover();
            }
        }

        private void ChooseToEnterNormalOrHover(){
            // After release the machine returns to Hover if a Left target is still registered, and
            // to Normal if not.
            leftButtonState.ChangeState(interactables.ContainsKey(OperationButton.Left) ? ButtonState.Hover : ButtonState.Normal);
        }

        /// <summary>
        /// Raycasts only when the current Left target allows chopsticks. Water and pan colliders
        /// always report a temperature. Food reports one only when it is hotter than 30, riper than
        /// 0.6, or placed on an object tagged FryPan. Any other hit, or no hit, shows the hand and
        /// hides the bar.
        /// </summary>
        protected void DetectTemperature(){
            float temp = 0;
            bool hasTemp = false;
            
            if(interactables.ContainsKey(OperationButton.Left) && interactables[OperationButton.Left].canUseChopsticks){
                if(BaseCursorManager.Instance.Raycast(out var hit, hasTempLayerMask)){
                    if(hit.collider.gameObject.layer == Layers.Water){
                        hasTemp = true;
                        temp = hit.collider.GetComponent<Liquid>().temperature;
                    }
                    else if(hit.collider.gameObject.layer == Layers.Food){
                        // The food component is looked up through the hit collider's attached
                        // rigidbody, not the collider itself.
                        var foodController = hit.rigidbody.GetComponent<FoodController>();
                        temp = foodController.foodState.temperature;
                        // For example, food at 25 with ripeness 0.7 still shows its temperature
                        // because of the ripeness test.
                        hasTemp = temp > 30 || foodController.foodState.ripe > 0.6f;
                        if(!hasTemp && foodController.currentPlacer){
                            hasTemp = foodController.currentPlacer.CompareTag(Tags.FryPan);
                        }
                    }
                    else if(hit.collider.gameObject.layer == Layers.PanColliderForFood){
                        hasTemp = true;
                        temp = hit.rigidbody.GetComponent<FryPanController>().temperature;
                    }
                }
            }

            // The hand and the chopsticks are shown one at a time, never together.
            handRenderer.enabled = !hasTemp;
            chopsticksRenderer.enabled = hasTemp;
            if(hasTemp){
                // With the default range of 10–250, a reading of 130 gives 0.5, so each line is
                // scaled to half its width and colored from the gradient and curve at that point.
                tempPercent = tempRange.InverseLerp(temp);
                Color color = tempToColorGradient.Evaluate(tempPercent);
                color.a = tempToAlphaCurve.Evaluate(tempPercent);
                var scale = new Vector3(tempPercent, 1, 1);
                foreach(var line in tempLines){
                    line.enabled = true;
                    line.Color = color;
                    line.transform.localScale = scale;
                }
            }
            else{
                foreach(var line in tempLines){
                    line.enabled = false;
                }
            }
        }

        /// <summary>
        /// Overwrites whatever held this button, clears any stale flag on the new entry, and
        /// refreshes the sprite and the HUD guide.
        /// </summary>
        public void EnterInteractable(InteractableData interactableData){
            var buttonType = interactableData.buttonType;
            interactables[buttonType] = interactableData;
            interactableData.isInteractingThisFrame = false;
            UpdateInteractionRenderer(buttonType);
        }
        
        public void ExitInteractable(InteractableData interactableData){
            var buttonType = interactableData.buttonType;
            // Exits from an object that no longer holds the slot are ignored, so an older target
            // leaving cannot remove a newer one that took its button.
            if(!interactables.TryGetValue(buttonType, out var existing)){
                return;
            }

            if(existing != interactableData){
                return;
            }

            interactables.Remove(buttonType);
            // Leaving the Left target cancels a pending press, so release does not fire on an
            // object no longer under the cursor, and ends the hover that it held.
            if(existing.buttonType == OperationButton.Left && (leftButtonState.IsNow(ButtonState.Down) || leftButtonState.IsNow(ButtonState.Hover))){
                leftButtonState.ChangeState(ButtonState.Normal);
            }
            
            // Leaving the hold target during a long press ends that long press.
            if(existing.buttonType == OperationButton.LeftHold && leftButtonState.IsNow(ButtonState.DownLong)){
                ChooseToEnterNormalOrHover();
            }
            // A press still held loses its long press with the hold target it was meant for.
            if(existing.buttonType == OperationButton.LeftHold){
                canLongPress = false;
            }
            
            UpdateInteractionRenderer(buttonType);
        }

        public void ToggleInteractable(InteractableData interactableData, bool isEnter){
            if(isEnter){
                EnterInteractable(interactableData);
            }
            else{
                ExitInteractable(interactableData);
            }
        }
        
        /// <summary>
        /// The HUD slot is claimed with this controller as its owner; hiding passes this as well,
        /// because HudController ignores hide requests from any other owner.
        /// </summary>
        private void UpdateInteractionRenderer(OperationButton buttonType){
            if(interactables.TryGetValue(buttonType, out var interactableData)){
                UpdateHandRenderer();
                HudController.SetOpt(buttonType, true, this, interactableData.interactGuide);
            }
            else{
                HudController.SetOpt(buttonType, false, this, "");
            }
        }

        /// <summary>
        /// True only for the object that is currently registered under its own button.
        /// </summary>
        private bool CanInteract(InteractableData interactableData){
            if(interactables.TryGetValue(interactableData.buttonType, out var existing)){
                if(interactableData != existing){
                    return false;
                }
                return true;
            }
            return false;
        }
        
        public bool IsInteractingThisFrame(InteractableData interactableData){
            if(interactables.TryGetValue(interactableData.buttonType, out var existing)){
                if(interactableData != existing){
                    return false;
                }
                
                // Left and LeftHold return the flag raised by the state machine this frame, while
                // Right reads the right button directly. Any other button, such as LeftDrag, falls
                // through to false.
                switch(existing.buttonType){
                    case OperationButton.Left:
                        return existing.isInteractingThisFrame;
                    case OperationButton.LeftHold:
                        return existing.isInteractingThisFrame;
                    case OperationButton.Right:
                        return CookInput.Player.GetButtonDown(rightButtonActionName);
                }
            }
            return false;
        }

        public bool IsDragStartThisFrame(InteractableData interactableData){
            // The drag flags are shared rather than kept per object; CanInteract limits them to
            // objects currently registered under their button.
            return CanInteract(interactableData) && isDragStartThisFrame;
        }

        public bool IsDragEndThisFrame(InteractableData interactableData){
            return CanInteract(interactableData) && isDragEndThisFrame;
        }
    }
}
