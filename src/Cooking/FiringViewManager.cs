/*
 * View that lets the player pick up food and drag it over the fry pan. While the view is
 * activated, each frame it raycasts under the cursor for food colliders and highlights the linked
 * food. A Pick press starts dragging; the dragged food follows the point where the cursor ray
 * meets a plane above the pan, and it is dropped on release. CachedValue change events toggle the
 * outlines and the views manager's highlight blocker.
 */
using Cooking.Audio;
using Mai;
using UnityEngine;
using UnityEngine.Events;
using Cameras;

namespace Cooking
{
  public class FiringViewManager : BaseView
  {
    public FryPanController fryPanController;

    protected CachedValue<FoodController> currHighlightingFood = new CachedValue<FoodController>();
    protected CachedValue<FoodController> currDragging = new CachedValue<FoodController>();

    [SerializeField] protected float pickUpYOffset = 1;

    protected override void OnEnable()
    {
      // Handlers are added on enable and removed on disable, so re-enabling does not stack
      // duplicate subscriptions.
      currHighlightingFood.onChange += HandleHighlightChange;
      currDragging.onChange += HandleDraggingChange;
    }

    protected override void OnDisable()
    {
      currHighlightingFood.onChange -= HandleHighlightChange;
      currDragging.onChange -= HandleDraggingChange;
    }

    void Update()
    {
      // Dragging runs before the start check, so the frame that starts a drag neither moves the
      // food nor tests for release.
      UpdateHighlight();
      UpdateDragging();
      UpdateCheckStartDragging();
    }

    protected override void OnSetActive(bool toActive)
    {
      base.OnSetActive(toActive);
    }

    void UpdateHighlight()
    {
      FoodController currComponent = null;
      if (isActivated && BaseCursorManager.Instance.Raycast(out var hit, Physics.DefaultRaycastLayers, Layers.Masks.Water) && hit.collider.gameObject.layer == Layers.Food)
      {
        var foodOutline = hit.collider.GetComponent<FoodOutline>();
        var food = foodOutline ? foodOutline.linkedFood : null;
        if (food)
        {
          currComponent = food;
        }
      }

      currHighlightingFood.Change(currComponent);
    }

    void HandleHighlightChange(FoodController curr, FoodController prev)
    {
      if (prev)
      {
        prev.SetHighlight(false);
      }
      if (curr)
      {
        curr.SetHighlight(true);
      }
    }

    void UpdateCheckStartDragging()
    {
      if (isActivated && !currDragging.Value && currHighlightingFood.Value != null)
      {
        if (CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
        {
          var food = currHighlightingFood.Value;
          food.OnStartDragging();
          currDragging.Change(food);
        }
      }
    }

    void UpdateDragging()
    {
      if (isActivated && currDragging.Value)
      {
        DragToMouse(currDragging.Value);
        if (CookInput.Player.GetButtonUp(RewiredConsts.Action.Pick))
        {
          currDragging.Value.OnEndDragging();
          currDragging.Change(null);
        }
      }
    }

    void DragToMouse(FoodController food)
    {
      var ray = BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam);
      // The plane has an up normal through a point pickUpYOffset above the pan; when no
      // intersection is reported, the food stays where it was.
      if (Math3D.LinePlaneIntersection(out var point, ray.origin, ray.direction, Vector3.up, fryPanController.transform.position + Vector3.up * pickUpYOffset))
      {
        food.transform.position = point;
      }
    }

    void HandleDraggingChange(FoodController curr, FoodController prev)
    {
      ViewsManager.Instance.highlightBlocker.Toggle(this, curr);
    }
  }
}
