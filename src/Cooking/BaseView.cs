/*
 * Represents one camera view of the kitchen and switches it on or off as a unit. ViewsManager
 * calls SetActive, which toggles the view's virtual camera, the listed objects and components, and
 * the OnSetActive hook for subclasses. While the component is enabled, the view listens to its
 * FoodPlacers, and food placed there is switched to this view's foodViewState. Each PlacerOutline
 * registers itself at Start with its parent FoodPlacer and BaseView, so SetHighlight on the view
 * lights every registered outline.
 */
using System.Collections.Generic;
using Cinemachine;
using Cooking.BetterOutline;
using Mai;
using Mai.TriInspector;
using UnityEngine;
using Yarn.Unity;

namespace Cooking
{
  public class BaseView : MonoBehaviour, IHighlightable
  {
    [SerializeField]
    protected bool debug;
    public FoodViewState foodViewState;

    public float nearestGlobalCamTrackPos = -1;

    [Header("Render")]
    [SerializeField]
    public List<Outliner> outlines = new List<Outliner>();

    public BaseView parentView;
    public CinemachineVirtualCamera vCam;
    public CinemachineVirtualCamera vCamForPhoneCam;
    public bool manageCursorMyself;
    public bool shouldHideCursor;
    public bool shouldShowPhone;

    protected bool isActivated;
    public bool IsActivated => isActivated;

    [SerializeField]
    protected FoodPlacer[] activePlacers;

    [SerializeField]
    protected GameObject[] ObjectToEnable;
    [SerializeField]
    protected Behaviour[] componentToEnable;

    /// <summary>
    /// Subscriptions made here are undone in OnDisable, so a disabled view ignores placer events
    /// and re-enabling does not add the handlers twice; a null entry in activePlacers would throw
    /// here.
    /// </summary>
    protected virtual void OnEnable()
    {
      foreach (var placer in activePlacers)
      {
        placer.OnPlace += HandlePlaceFood;
        placer.OnRemove += HandleRemoveFood;
      }
    }

    protected virtual void OnDisable()
    {

      foreach (var placer in activePlacers)
      {
        placer.OnPlace -= HandlePlaceFood;
        placer.OnRemove -= HandleRemoveFood;
      }
    }

    /// <summary>
    /// isActivated is set before OnSetActive runs, so overrides already see the new state; null
    /// entries in either array are skipped rather than throwing.
    /// </summary>
    public void SetActive(bool toActive)
    {
      isActivated = toActive;

      if (vCam)
      {
        vCam.gameObject.SetActive(toActive);
      }

      OnSetActive(isActivated);

      foreach (var obj in ObjectToEnable)
      {
        if (obj)
        {
          obj.SetActive(toActive);
        }
      }

      foreach (var com in componentToEnable)
      {
        if (com)
        {
          com.enabled = toActive;
        }
      }
    }

    protected virtual void OnSetActive(bool toActive)
    {
    }

    public virtual void SetHighlight(bool enable)
    {
      foreach (var line in outlines)
      {
        line.ToggleOutline(enable);
      }
    }

    /// <summary>
    /// By default, food dropped on any of this view's placers takes the view's foodViewState;
    /// subclasses override this to add their own reaction.
    /// </summary>
    protected virtual void HandlePlaceFood(IDraggable foodGroup)
    {
      foodGroup.ChangeView(foodViewState);
    }

    protected virtual void HandleRemoveFood(IDraggable foodGroup)
    {
    }
  }

  public abstract class Outliner : MonoBehaviour, IOutliner
  {
    public virtual void ToggleOutline(bool enable)
    {
    }
  }

  public class PlacerOutline : Outliner
  {
    public FoodPlacer linkedPlacer;
    public BaseView linkedView;
    public OutlineComponent outline;
    public float outlineWidth = 5;
    public Color outlineColor = Color.white;

    public bool baked;

    /// <summary>
    /// When baked is already true, Bake is skipped, so outline must then be assigned beforehand or
    /// ToggleOutline will fail.
    /// </summary>
    private void Start()
    {
      if (!baked)
      {
        Bake();
      }
    }

    /// <summary>
    /// Adds an OutlineComponent only when none is assigned and starts it disabled.
    /// GetComponentInParent also checks this object, so a FoodPlacer is required on it or above it,
    /// while the BaseView link is optional.
    /// </summary>
    private void Bake()
    {
      if (!outline)
      {
        outline = gameObject.AddComponent<OutlineComponent>();
      }

      outline.enabled = false;

      linkedPlacer = GetComponentInParent<FoodPlacer>();
      linkedPlacer.outlines.Add(this);
      linkedView = GetComponentInParent<BaseView>();
      if (linkedView)
      {
        linkedView.outlines.Add(this);
      }

      baked = true;
    }

    /// <summary>
    /// Needs outline to be set, either through Bake or by assignment.
    /// </summary>
    public override void ToggleOutline(bool enable)
    {
      outline.enabled = enable;
    }
  }
}
