/*
 * Scene cursor manager that runs ahead of default-order scripts and forwards each frame to the
 * embedded CursorUIController. It also plays UI hover and click sounds over interactable
 * Selectables, probes the temperature under the cursor on an interval, and tints the small dot
 * accordingly, jittering it harder as the reading rises. Awake must run first so that the
 * controller is initialized before its Update is called.
 */
using DG.Tweening;
using Mai;
using Mai.Prototype;
using RedBlueGames.LiteFSM;
using Shapes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cooking{
	/// <summary>
	/// Order −200 runs this Update before components at the default order, so the cursor state for
	/// the frame is ready when they read it.
	/// </summary>
	[DefaultExecutionOrder(-200)]
	public class NainaiCursorManager : BaseCursorManager{
		public static NainaiCursorManager I => (NainaiCursorManager)Instance;

		#region static Vars
		[SerializeField] bool useHand = true;
		[SerializeField] protected float hoverAnimDuration = 0.15f;
		[SerializeField] protected float hoverMainRadius = 8;
		[SerializeField] protected float hoverMainThickness = 3;
		[SerializeField] protected float temperatureDotRadius = 6;
		
		[SerializeField] protected Disc smallDot;
		[SerializeField] protected Disc mainCircle;
		[SerializeField] protected Disc holdingRing;
		[SerializeField] protected Disc clickRing;
		[SerializeField] protected CursorUIController cursorUIController;
		
		//Long Press
		[SerializeField] protected float longPressDuration = 0.5f;
		[SerializeField] protected string leftButtonName = "Pick";
		
		[SerializeField] protected int dragThreshold = 10;
		[SerializeField] protected Range tempRange = new Range(10, 250);
		[SerializeField] protected Range shakeRange = new Range(0, 8);
		protected Color ringTargetColor = Color.white;
		protected int hasTempLayerMask = LayerMaskHelper.Add(Layers.Masks.Water, Layers.Masks.Food, Layers.Masks.FryPan, Layers.Masks.PanColliderForFood);
		
		#endregion

		
		
		#region Dynamic Vars
		protected float coreInitialRadius;
		protected float coreInitialThickness;

		[SerializeField] protected StateMachine<ButtonState> buttonState;
		protected float holdingTime;
		protected bool isStartingHoldThisFrame;
		protected bool isShortPressThisFrame;

		[SerializeField] protected Gradient tempToColorGradient;
		[SerializeField] protected AnimationCurve tempToAlphaCurve;
		[SerializeField] protected IntervalChecker tempSensorInterval;
		protected float tempPercent;

		protected bool isLongPressEnabled;
		bool isLongPressEnabledThisFrame;
		protected bool isDragEnabled;
		protected bool isDraggingStartThisFrame;
		protected bool isDraggingEndThisFrame;
		
		protected CachedValue<Selectable> currentSelectable;

		protected float hoverRadiusSpeed;
		protected float hoverThickSpeed;
		protected float longPressRadiusSpeed;
		protected float longPressThickSpeed;
		#endregion
		protected override void Awake(){
			base.Awake();
			// Initializes the controller here so that its dictionary and state machine exist
			// before the first Update.
			cursorUIController.Initialize();
			// Records the main circle's starting size as a reference for later animation.
			coreInitialRadius = mainCircle.Radius;
			coreInitialThickness = mainCircle.Thickness;
			currentSelectable = new CachedValue<Selectable>();
		}

		protected override void Update(){
			// Drag flags are cleared before the base update and the controller run for this frame.
			isDraggingStartThisFrame = isDraggingEndThisFrame = false;
			
			base.Update();
			cursorUIController.Update();
			
			if(tempSensorInterval.Check(Time.deltaTime)){
				DetectTemperature();
			}

			// The hover sound plays once per change of the selectable under the pointer, and only
			// if the new one is interactable.
			if(currentSelectable.HasUnhandledChangeThenHandleIt && currentSelectable.Curr && currentSelectable.Curr.IsInteractable()){
				Audio.AudioManager.Play(FMODConstants.Events.Phone.UI.Hover);
			}
			
			if(currentSelectable.Curr && CookInput.Player.GetButtonDown(leftButtonName) && currentSelectable.Curr.IsInteractable()){
				Audio.AudioManager.Play(FMODConstants.Events.Phone.UI.Click);
			}

			// Jitter grows with temperature: with the default shake range of 0–8, a tempPercent of
			// 0.5 offsets the dot by up to 4 units, and the unclamped lerp lets a value past 1
			// shake it further.
			smallDot.transform.localPosition = Random.insideUnitCircle * shakeRange.LerpUnclamped(tempPercent);
		}

		protected void LateUpdateLongPressing(){
		}
		
		protected void UpdateMainCircleRadius(float radius, float thickness){
			// Each animated value keeps its own SmoothDamp velocity field, so the radius and
			// thickness animations do not disturb each other.
			mainCircle.Radius = Mathf.SmoothDamp(mainCircle.Radius, radius, ref hoverRadiusSpeed, hoverAnimDuration);
			mainCircle.Thickness = Mathf.SmoothDamp(mainCircle.Thickness, thickness, ref hoverThickSpeed, hoverAnimDuration);
		}
		
		protected void UpdateSmallDotRadius(float radius, float thickness){
			smallDot.Radius = Mathf.SmoothDamp(smallDot.Radius, radius, ref longPressRadiusSpeed, hoverAnimDuration);
			smallDot.Thickness = Mathf.SmoothDamp(smallDot.Thickness, thickness, ref longPressThickSpeed, hoverAnimDuration);
		}

		protected void DetectTemperature(){
			float temp = 0;
			// Unlike the controller's probe, this raycast is not gated on chopsticks, and a
			// temperature of 0 is used when nothing relevant is hit.
			if(Raycast(out var hit, hasTempLayerMask)){
				if(hit.collider.gameObject.layer == Layers.Water){
					temp = hit.collider.GetComponent<Liquid>().temperature;
				} else if(hit.collider.gameObject.layer == Layers.Food){
					var foodController = hit.rigidbody.GetComponent<FoodController>();
					temp = foodController.foodState.temperature;
				} else if(hit.collider.gameObject.layer == Layers.PanColliderForFood){
					temp = hit.rigidbody.GetComponent<FryPanController>().temperature;
				}
			}

			tempPercent = tempRange.InverseLerp(temp);
			ringTargetColor = tempToColorGradient.Evaluate(tempPercent);
			ringTargetColor.a = tempToAlphaCurve.Evaluate(tempPercent);
			UpdateSmallDotRadius(temperatureDotRadius, 0);
			// Moving the color halfway toward the target on each probe smooths the changes between
			// samples.
			smallDot.Color = Color.Lerp(smallDot.Color, ringTargetColor, 0.5f);
		}

		public void SetIsLongPressEnable(bool toEnable){
			isLongPressEnabled = toEnable;
			// Disabling the long press also resets the hold time and forces the state machine back
			// to Normal.
			if(!toEnable){
				holdingTime = 0;
				buttonState.ChangeState(ButtonState.Normal);
			}
		}

		public bool GetLongPress(){
			return isStartingHoldThisFrame;
		}

		protected override bool IsMouseOverUISelectable(){
			// Reads the left button's current pointer raycast from the Rewired input module.
			var buttonData = ((Rewired.Integration.UnityUI.RewiredPointerInputModule)EventSystem.current.currentInputModule).m_MouseState.GetButtonState(PointerEventData.InputButton.Left)?.eventData?.buttonData;
			if(buttonData != null){
				var eventResult = buttonData.pointerCurrentRaycast;
				if(eventResult.gameObject){
					// Searches the parents as well, so child graphics of a Selectable count as
					// over it.
					var currentSelectable = eventResult.gameObject.GetComponentInParent<Selectable>();
					if(currentSelectable){
						// Recording the result lets Update detect a change and play the hover
						// sound.
						this.currentSelectable.Change(currentSelectable);
						return true;
					}
				}
			}
			this.currentSelectable.Change(null);
			return false;
		}
	}
}
