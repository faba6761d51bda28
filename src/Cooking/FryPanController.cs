/*
 * Moves a rigidbody pan around a pivot from player axis input while it is focused, and eases its
 * temperature toward a fire. Start records the pan's offset from rotateCenter and builds a
 * Sleeping/Rotating state machine; SetActive, reached from OnFocus, OnUnfocus and the view
 * manager, switches between the two states. Rotating_Update reads input as a per-second rate and
 * steers the camera. Rotating_FixedUpdate turns that rate into a tilt and a z shift of the pivot,
 * then moves the body. Leaving Rotating tweens the body back to its parent. Particle hits while a
 * seasoning box is being dragged add to the liquid.
 */
using DG.Tweening;
using Mai;
using Mai.Extensions;
using RedBlueGames.LiteFSM;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;
using UnityEngine.Serialization;
using Cooking.Seasoning;

namespace Cooking
{
	[SelectionBase]
	public class FryPanController : MonoBehaviour, INoCursorController
	{
		[SerializeField]
		protected float sphereRadius = 1f;

		[SerializeField]
		protected float rotateScale = 0.5f;

		[SerializeField]
		protected float maxRotateSpeed = 2f;

		[SerializeField]
		protected float panShakeScale = 0.2f;

		[SerializeField]
		protected bool isActive;

		[SerializeField]
		protected bool debug;

		[SerializeField]
		protected Transform foodGroup;

		[SerializeField]
		protected GameObject virtualLid;

		[SerializeField]
		protected Transform rotateCenter;

		[SerializeField]
		protected Vector3 rotationMin = new Vector3(-10f, 0f, -10f);

		[SerializeField]
		protected Vector3 rotationMax = new Vector3(10f, 0f, 10f);

		[SerializeField]
		protected float controllerSensitivity = 5f;

		[SerializeField]
		protected Range zMovingRange = new Range(-1f, 1f);

		[SerializeField]
		protected float zMovingScale = 0.1f;

		[SerializeField]
		private AnimationCurve zMovingCurve;

		[SerializeField]
		public float heatTime = 10f;

		[SerializeField]
		public float temperature;

		[SerializeField]
		public FireController fire;

		[FormerlySerializedAs("oil")]
		[SerializeField]
		public Liquid liquid;

		/// <summary>
		/// SmoothDamp velocity for temperature, kept between frames.
		/// </summary>
		protected float temperatureV;

		[SerializeField]
		protected QuickOutline.Outline outline;

		[SerializeField]
		protected Transform vCamTrans;

		[SerializeField]
		protected Transform vCamAim;

		[SerializeField]
		protected float camAimSmoothSpeed = 2f;

		[SerializeField]
		protected Vector3 currentSmoothedVCamAimPos;

		public StateMachine<FryPanState> state;

		/// <summary>
		/// Input rate per second, written in Update and consumed in FixedUpdate. It is zeroed when
		/// Rotating ends.
		/// </summary>
		protected Vector2 screenPositionV;

		protected Vector3 initialDirection;

		protected float initialDistance;

		protected float distance;

		protected Quaternion rotation;

		protected Vector3 initialRotateCenterPos;

		/// <summary>
		/// Z offset of the pivot from its starting position, kept within zMovingRange.
		/// </summary>
		protected float rotateCenterRelativeZ;

		protected Rigidbody rig;

		private Vector2 virtualScreenPosition;

		private void Awake()
		{
			rig = GetComponent<Rigidbody>();
			// The aim point starts at the aim target's position, so smoothing does not begin from
			// the origin.
			currentSmoothedVCamAimPos = vCamAim.position;
		}

		private void Start()
		{
			state = new StateMachine<FryPanState>(new State<FryPanState>[2]
			{
				new State<FryPanState>(FryPanState.Sleeping, Sleeping_Enter, Sleeping_Exit, Sleeping_Update, null),
				new State<FryPanState>(FryPanState.Rotating, Rotating_Enter, Rotating_Exit, Rotating_Update, Rotating_FixedUpdate)
			});
			// This is the vector from pivot to pan. Its length becomes the orbit radius, and it is
			// normalized only after the rest rotation has been taken from it.
			initialDirection = transform.position - rotateCenter.position;
			distance = initialDistance = initialDirection.magnitude;
			rotation = Quaternion.FromToRotation(-rotateCenter.up, initialDirection);
			initialDirection = initialDirection.normalized;
			initialRotateCenterPos = rotateCenter.position;
			// Called after the machine exists, so the serialized isActive picks the starting
			// state.
			SetActive(isActive);
		}

		private void Update()
		{
			state.Update();
			// The pan trails the fire's temperature, with heatTime as the SmoothDamp smoothing
			// time.
			temperature = Mathf.SmoothDamp(temperature, fire.temperature, ref temperatureV, heatTime);
		}

		private void FixedUpdate()
		{
			state.FixedUpdate();
		}

		public void SetActive(bool toActive)
		{
			isActive = toActive;
			if (toActive)
			{
				state.ChangeState(FryPanState.Rotating);
			}
			else
			{
				state.ChangeState(FryPanState.Sleeping);
			}
		}

		private void Sleeping_Enter(FryPanState newState)
		{
			virtualLid.SetActive(value: false);
		}

		private void Sleeping_Update()
		{
		}

		private void Sleeping_Exit(FryPanState newState)
		{
		}

		private void Rotating_Enter(FryPanState newState)
		{
			virtualLid.SetActive(value: true);
			virtualScreenPosition = Vector2.zero;
		}

		private void Rotating_Exit(FryPanState nextState)
		{
			screenPositionV = Vector2.zero;
			rotateCenterRelativeZ = 0f;
			// DOTween returns the body to identity rotation and to the parent's position over 0.5
			// s.
			rig.DORotate(Vector3.zero, 0.5f);
			rig.DOMove(transform.parent.position, 0.5f);
		}

		private void Rotating_Update()
		{
			screenPositionV = CookInput.Player.GetAxis2D(RewiredConsts.Action.PanX, RewiredConsts.Action.PanY);
			// Dividing by deltaTime turns a per-frame axis value into a rate. For example, 0.1 in
			// a 0.02 s frame becomes 5 per second, and FixedUpdate multiplies by fixedDeltaTime to
			// get back a per-step delta.
			screenPositionV /= Time.deltaTime;
			if (CookInput.IsController(RewiredConsts.Action.PanX) || CookInput.IsController(RewiredConsts.Action.PanY))
			{
				screenPositionV *= controllerSensitivity;
			}
			currentSmoothedVCamAimPos = Vector3.Lerp(currentSmoothedVCamAimPos, vCamAim.position, Time.deltaTime * camAimSmoothSpeed);
			// The aim's x is locked to the camera's x, so LookAt only follows the aim's y and z.
			currentSmoothedVCamAimPos.x = vCamTrans.position.x;
			vCamTrans.LookAt(currentSmoothedVCamAimPos);
		}

		private void Rotating_FixedUpdate()
		{
			Vector2 screenDelta = screenPositionV * Time.fixedDeltaTime;
			virtualScreenPosition += screenDelta;
			// Vertical input also slides the pivot. For example, 0.95 + 1 × 0.1 = 1.05, which is
			// clamped to 1 with the default range.
			rotateCenterRelativeZ = zMovingRange.Clamp(rotateCenterRelativeZ + screenDelta.y * zMovingScale);
			Vector3 rotateCenterPos = initialRotateCenterPos;
			rotateCenterPos.z += rotateCenterRelativeZ;
			Debug.DrawLine(transform.position, transform.position + Vector3.right, Color.yellow, 10f);
			// Vertical input pitches around x with its sign inverted, and horizontal input rolls
			// around z. Both are scaled by rotateScale.
			Quaternion tilt = Quaternion.Euler(-screenDelta.y * rotateScale, 0f, screenDelta.x * rotateScale);
			// The tilt is composed onto the body's current rotation and then clamped per axis to
			// rotationMin and rotationMax.
			rotation = rig.rotation * tilt;
			rotation = rotation.ClampRotation(rotationMin, rotationMax);
			// The pan is placed at distance along the rotated unit direction from the shifted
			// pivot, so it orbits at a fixed radius.
			Vector3 position = rotation * initialDirection * distance + rotateCenterPos;
			this.Watch("rotate position", position);
			// Both moves go through the rigidbody in the physics step.
			rig.MovePosition(position);
			rig.MoveRotation(rotation);
		}

		public void OnFocus()
		{
			SetActive(toActive: true);
		}

		public void OnUnfocus()
		{
			SetActive(toActive: false);
		}

		private void OnParticleCollision(GameObject other)
        {
			var seasoningBox = SeasoningBoxManager.Instance.currDragging.Curr;
			// Unity's object truth test skips the step when nothing is being dragged.
			if (seasoningBox)
            {
				// Each collision callback adds flowRate × deltaTime of the dragged seasoning.
				liquid.AddContent(seasoningBox.seasoningType, seasoningBox.flowRate * Time.deltaTime);
            }
        }
	}
}
