/*
 * Singleton that lets the player pick up one seasoning box, move it under the cursor, tilt it to
 * pour and set it down on a placer. A two-state machine drives input. Idle raycasts for boxes to
 * highlight and pick; Dragging moves the held box and routes lean input or placement. Update runs
 * the state machine and then applies highlight changes, while LateUpdate reacts to a change of
 * held box by toggling view blockers and cursor hints. While deactivated, neither Update nor
 * LateUpdate does anything.
 */
using UnityEngine;
using Rewired;
using Cooking.Classes;
using Cooking.Seasoning;
using RedBlueGames.LiteFSM;
using TMPro;
using Mai;


namespace Cooking.Seasoning
{
	public class SeasoningBoxManager : MonoSingleton<SeasoningBoxManager>
	{
		protected enum MovingState
		{
			Idle,
			Dragging,
		}

    [SerializeField]
    protected DraggingHelper draggingHelper;

    public Color oilColor = Color.yellow;
    public Color soySauceColor = Color.red;
    public Color waterColor = Color.grey;

    /// <summary>
    /// These CachedValue fields keep Prev and Curr, so Update can unhighlight the old object and
    /// highlight the new one in one step.
    /// </summary>
    protected CachedValue<SeasoningBox> currHighlighting = new CachedValue<SeasoningBox>();
    public CachedValue<SeasoningBox> currDragging = new CachedValue<SeasoningBox>();
    protected CachedValue<SeasoningBoxPlacer> currHighlightingPlacer = new CachedValue<SeasoningBoxPlacer>();
    protected RaycastHit placerRayHit;

		protected StateMachine<MovingState> movingState;

    [SerializeField]
    protected float mouseWheelSensitivity = 1f;
    [SerializeField]
    protected Transform placeHinter;

    [SerializeField]
    protected InteractableData seasoningPickInteractable;
    [SerializeField]
    protected InteractableData seasoningPourInteractable;

    public bool IsDragging
    {
      get
      {
        return currHighlighting.Value || currDragging.Value;
      }
    }

    [SpaceAttribute(24)]
    protected bool isActivated = true;

    public bool IsActivated
    {
      get
      {
        return isActivated;
      }
    }
    public void SetActive(bool toActive)
    {
      if (isActivated == toActive)
      {
        return;
      }
      isActivated = toActive;
    }


    void Awake()
		{
			movingState = new StateMachine<MovingState>(new State<MovingState>[]
			{
				new State<MovingState>(MovingState.Idle, update: Idle_Update),
				new State<MovingState>(MovingState.Dragging, update: Dragging_Update),
			}, MovingState.Idle);
		}

		void Update()
		{
      if (!isActivated)
      {
        return;
      }
      movingState.Update();
      if (currHighlighting.HasUnhandledChangeThenHandleIt)
      {
        if (currHighlighting.Prev)
        {
          currHighlighting.Prev.SetHighlight(false);
        }
        if (currHighlighting.Curr)
        {
          currHighlighting.Curr.SetHighlight(true);
        }
        CursorUIController.Instance.ToggleInteractable(seasoningPickInteractable, currHighlighting.Curr != null);
      }
      if (currHighlightingPlacer.HasUnhandledChangeThenHandleIt)
      {
        if (currHighlightingPlacer.Prev)
        {
          currHighlightingPlacer.Prev.SetHighlight(false);
        }
        if (currHighlightingPlacer.Curr)
        {
          currHighlightingPlacer.Curr.SetHighlight(true);
        }
        placeHinter.gameObject.SetActive(currHighlightingPlacer.Curr);
      }
		}

		void LateUpdate()
		{
      if (!isActivated)
      {
        return;
      }
      if (currDragging.HasUnhandledChangeThenHandleIt)
      {
        // While a box is held, view highlighting and back navigation are blocked. Both are
        // released when the drag ends and the held box becomes null.
        ViewsManager.Instance.highlightBlocker.Toggle(this, currDragging.Curr != null);
        ViewsManager.Instance.backBlocker.Toggle(this, currDragging.Curr != null);
        CursorUIController.Instance.ToggleInteractable(seasoningPourInteractable, currDragging.Curr != null);
      }
		}

		void Idle_Update()
		{
			SeasoningBox box = null;
			if (BaseCursorManager.Instance.Raycast(out var hit, Layers.Masks.SeasoningBox))
			{
				// The hit collider sits on a child object, so the SeasoningBox is looked up on its
				// parent.
				box = hit.collider.gameObject.transform.parent.GetComponent<SeasoningBox>();
        BaseCursorManager.Instance.SetHoveringThisFrame();
			}
			currHighlighting.Change(box);
			if (currHighlighting.Curr && CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
			{
        // Moving the box into currDragging and clearing currHighlighting in the same frame makes
        // Update drop its highlight and cursor hint.
        currDragging.Change(currHighlighting.Curr);
				currHighlighting.Change(null);
        currDragging.Curr.OnStartDragging();
				movingState.ChangeState(MovingState.Dragging);
			}
		}

		void Dragging_Update()
		{
			var box = currDragging.Curr;
      // If there is no drag position this frame, the box stays where it is and no placement or
      // lean input is read.
      if (!draggingHelper.GetDragPosition(out var pos))
      {
        return;
      }
      box.transform.position = pos;

			SeasoningBoxPlacer placer = null;

      // Only placers within 0.5 units straight below the box count. The hint is laid on the hit
      // surface, lifted 0.005 units along its normal.
      if (Physics.Raycast(pos, Vector3.down, out placerRayHit, .5f, Layers.Masks.SeasoningBoxPlacer))
      {
        placer = placerRayHit.collider.transform.parent.GetComponent<SeasoningBoxPlacer>();
        placeHinter.forward = placerRayHit.normal;
        placeHinter.position = placerRayHit.point + placerRayHit.normal * .005f;
      }

			currHighlightingPlacer.Change(placer);

      if (currHighlightingPlacer.Curr != null && CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
			{
				// The box is set down only while a placer is under it. It receives the same ray
				// hit that found the placer, so it lands at that hit point.
				box.OnEndDragging(currHighlightingPlacer.Curr, placerRayHit);

        currDragging.Change(null);
        currHighlightingPlacer.Change(null);
        movingState.ChangeState(MovingState.Idle);

        return;
      }

			if (!currHighlightingPlacer.Curr)
			{
        // Away from a placer the box never tilts below 20 degrees. Over a placer, leaning stops
        // and the floor drops to 0, so the box rights itself before being set down.
        box.MinLean = 20;
				// Input priority is as follows. An active joystick sets the lean as an absolute
				// axis. Otherwise a nonzero mouse wheel adds to axisLean, scaled by
				// mouseWheelSensitivity. Otherwise holding the Lean button tilts the box at curve
				// speed.
				if (CookInput.Player.IsCurrentInputSource(RewiredConsts.Action.Lean, ControllerType.Joystick))
				{
					box.isButtonLeaning = false;
					box.isAxisLeaning = true;
					box.axisLean = CookInput.Player.GetAxis(RewiredConsts.Action.Lean);
				}
				else if (CookInput.Player.GetAxis(RewiredConsts.Action.LeanDelta) != 0)
				{
					box.isButtonLeaning = false;
					box.isAxisLeaning = true;
					box.axisLean += CookInput.Player.GetAxis(RewiredConsts.Action.LeanDelta) * mouseWheelSensitivity;
				}
				else
				{
					if (CookInput.Player.GetButton(RewiredConsts.Action.Lean))
					{
						box.isButtonLeaning = true;
						box.isAxisLeaning = false;
					}
					else
					{
						box.isButtonLeaning = false;
					}
				}
			}
			else
			{
				box.isAxisLeaning = false;
				box.isButtonLeaning = false;
        box.MinLean = 0;
			}
    }
  }
}
