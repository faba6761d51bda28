/*
 * A surface that accepts seasoning boxes. It outlines itself when highlighted, always allows
 * placement, and keeps placed items in a list until they are removed.
 */
using System.Collections.Generic;
using UnityEngine;
using Cooking.Seasoning;
using Shapes;


namespace Cooking.Seasoning
{
  public class SeasoningBoxPlacer : MonoBehaviour, IFoodPlacer, IHighlightable
  {
    [SerializeField]
    protected ShapeRenderer outline;
    protected readonly List<IDraggable> currentFoodGroups = new();

    public List<IDraggable> CurrentFoodGroups
    {
      get
      {
        return currentFoodGroups;
      }
    }

    public void SetHighlight(bool enable)
    {
      outline.enabled = enable;
    }

    public bool CanPlaceFood()
    {
      return true;
    }

    public void OnPlaceFood(IDraggable food, RaycastHit rayHit)
    {
      // The ray hit's x and z are kept but the outline's height is used, so boxes sit at that
      // level wherever the ray struck.
      var y = outline.transform.position.y;
      Vector3 bottomPos = rayHit.point;
      bottomPos.y = y;
      food.SetBottomPosition(bottomPos);
      currentFoodGroups.Add(food);
    }

    public void OnRemoveFood(IDraggable food, bool needRemoveParent = true)
    {
      currentFoodGroups.Remove(food);
    }
  }
}
