/*
 * Drives a cutting view through three states (Inactive, Waiting, Cutting) and eases its virtual
 * camera toward a target that each state sets. Start builds the state machine and subscribes to
 * the knife's state changes, so knife transitions switch the view between Waiting and Cutting
 * while it is activated. In Waiting, the camera target follows the cursor, and holding the cursor
 * on a screen edge goes back. Cutting fixes the camera, shows the Chop and Put down prompts, and
 * sets blockers that Cutting_Exit removes. OnSetActive ties the board, the food placer blocker and
 * the cursor interactable to activation, and returns the knife to waiting on deactivation.
 */
using Mai;
using RedBlueGames.LiteFSM;
using UnityEngine;

namespace Cooking
{
	public class CuttingViewManager : BaseView
	{
		[SerializeField]
		protected KnifeController knifeController;

		[SerializeField]
		protected CuttingBoardController cuttingBoardController;

		[SerializeField]
		protected InteractableData cuttingBoardRotateInteractable;

		[SerializeField]
		protected Range vCamXRange = new Range(-0.02f, 0.2f);

		/// <summary>
		/// The horizontal cursor fraction drives vCamXRange, and the vertical fraction drives this
		/// range, which becomes the camera's z.
		/// </summary>
		[SerializeField]
		protected Range vCamZRange = new Range(0.053f, -0.216f);

		[SerializeField]
		protected Vector3 cuttingCamPos = new Vector3(0f, 0f, -0.18f);

		[SerializeField]
		protected float camSmoothTime = 0.1f;

		protected StateMachine<CuttingViewState> state;

		protected Vector3 targetCamPos;

		protected Vector3 currentCamPosVelocity;

		protected Vector3 currentCamPos;

		/// <summary>
		/// Seconds the cursor has stayed exactly on a screen edge. It resets to zero as soon as the
		/// cursor leaves the edge.
		/// </summary>
		protected float onEdgeTime;

		private void Start()
		{
			// state exists only after Start, so OnSetActive relies on Start having run first.
			state = new StateMachine<CuttingViewState>(new State<CuttingViewState>[]
			{
				new State<CuttingViewState>(CuttingViewState.Inactive, Inactive_Enter, Inactive_Exit, null, null),
				new State<CuttingViewState>(CuttingViewState.Waiting, Waiting_Enter, null, Waiting_Update, null),
				new State<CuttingViewState>(CuttingViewState.Cutting, Cutting_Enter, Cutting_Exit, Cutting_Update, null)
			});
			knifeController.KnifeStateMachine.onChange += HandleKnifeStateChange;
		}

		private void Update()
		{
			// The state update runs before smoothing, so a target that Waiting_Update sets this
			// frame is chased in the same frame.
			state.Update();
			if (isActivated)
			{
				currentCamPos = Vector3.SmoothDamp(currentCamPos, targetCamPos, ref currentCamPosVelocity, camSmoothTime);
				vCam.transform.localPosition = currentCamPos;
			}
		}

		private void Inactive_Enter(CuttingViewState prevState)
		{
			// Both the current and the target position are zeroed, so the camera snaps back
			// instead of easing.
			currentCamPos = targetCamPos = Vector3.zero;
		}

		private void Inactive_Exit(CuttingViewState nextState)
		{
		}

		private void Waiting_Enter(CuttingViewState prevState)
		{
			targetCamPos = Vector3.zero;
		}

		private void Waiting_Update()
		{
			CameraFollowCursor();
			CheckWantLeave();
		}

		private void Cutting_Enter(CuttingViewState prevState)
		{
			targetCamPos = cuttingCamPos;
			// Every blocker and prompt set here uses this view as owner, and Cutting_Exit unsets
			// the same ones.
			ViewsManager.Instance.backBlocker.Set(this);
			HudController.Instance.SetOperation(OperationButton.Left, toEnable: true, this, "Chop");
			HudController.Instance.SetOperation(OperationButton.Right, toEnable: true, this, "Put down");
			InteractionManager.Instance.allBlocker.Set(this);
		}

		private void Cutting_Exit(CuttingViewState nextState)
		{
			HudController.Instance.SetOperation(OperationButton.Left, toEnable: false, this, "Chop");
			HudController.Instance.SetOperation(OperationButton.Right, toEnable: false, this, "Put down");
			ViewsManager.Instance.backBlocker.Unset(this);
			InteractionManager.Instance.allBlocker.Unset(this);
		}

		private void Cutting_Update()
		{
			if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Unfocus))
			{
				// This only asks the knife to return. The view itself moves to Waiting when
				// HandleKnifeStateChange sees ToWaiting.
				knifeController.KnifeStateMachine.ChangeState(KnifeState.ToWaiting);
			}
		}

		private void CameraFollowCursor()
		{
			Vector3 screenPosition = BaseCursorManager.screenPosition;
			// For example, a cursor at y=540 on a 1080-high screen passes 0.5 to LerpUnclamped.
			// Because it is unclamped, a fraction outside 0..1 extrapolates past the range.
			float z = vCamZRange.LerpUnclamped(screenPosition.y / Screen.height);
			float x = vCamXRange.LerpUnclamped(screenPosition.x / Screen.width);
			targetCamPos = new Vector3(x, 0f, z);
		}

		private void CheckWantLeave()
		{
			Vector3 screenPosition = BaseCursorManager.screenPosition;
			// Only exact edge coordinates count as being on the edge.
			if (screenPosition.x == 0f || screenPosition.y == 0f || screenPosition.x == Screen.width || screenPosition.y == Screen.height)
			{
				onEdgeTime += Time.deltaTime;
			}
			else
			{
				onEdgeTime = 0f;
			}
			// At 60 fps the threshold needs about 13 consecutive edge frames.
			if (onEdgeTime > 0.2f)
			{
				ViewsManager.Instance.TryGoBack();
			}
		}

		private void HandleKnifeStateChange(KnifeState curr, KnifeState prev)
		{
			// Knife changes are ignored while this view is not activated.
			if (!isActivated)
			{
				return;
			}
			switch (curr)
			{
			// A transitional knife state and its settled state map to the same view state.
			case KnifeState.CuttingMode:
			case KnifeState.ToCutting:
				state.ChangeState(CuttingViewState.Cutting);
				break;
			case KnifeState.WaitingMode:
			case KnifeState.ToWaiting:
				state.ChangeState(CuttingViewState.Waiting);
				break;
			}
		}

		protected override void OnSetActive(bool toActive)
		{
			base.OnSetActive(toActive);
			cuttingBoardController.SetActive(toActive);
			InteractionManager.Instance.foodPlacerBlocker.Toggle(this, toActive);
			CursorUIController.Instance.ToggleInteractable(cuttingBoardRotateInteractable, toActive);
			state.ChangeState(toActive ? CuttingViewState.Waiting : CuttingViewState.Inactive);
			// The knife is sent back only if it is not already waiting.
			if (!toActive && !knifeController.KnifeStateMachine.IsNow(KnifeState.WaitingMode))
			{
				knifeController.KnifeStateMachine.ChangeState(KnifeState.ToWaiting);
			}
		}
	}
}
