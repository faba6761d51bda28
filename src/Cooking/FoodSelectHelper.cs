/*
 * Generic per-frame cursor selection. When active, it raycasts through the cursor against a mask
 * that excludes the drag-plane, water, plate and fridge layers. A hit on targetColliderLayer is
 * turned into a T by getComponent. onHighlightChange fires once per change with the new and
 * previous values, and onClick fires on a Pick press over a selection.
 */
using System;
using System.Collections.Generic;
using Mai;
using UnityEngine;

namespace Cooking
{
  [Serializable]
  public class FoodSelectHelper<T>
  {
    public bool isActive;
    public Layer targetColliderLayer;

    public CachedValue<T> currHighlighting = new CachedValue<T>();

    public Action<T, T> onHighlightChange;
    public Action<T> onClick;

    public Func<RaycastHit, T> getComponent; // raycast component for type T

    public void Update()
    {
      // Inactive or missed frames store default, which clears any current highlight.
      T currComponent = default;

      if (isActive)
      {
        var cursor = NainaiCursorManager.I;

        if (cursor.Raycast(out var hit, foodRayLayerMask) && hit.collider.gameObject.layer == targetColliderLayer.Value)
        {
          currComponent = getComponent(hit);
        }
      }

      currHighlighting.Change(currComponent);
      currComponent = currHighlighting.Curr;
      if (currHighlighting.HasUnhandledChangeThenHandleIt)
      {
        onHighlightChange?.Invoke(currComponent, currHighlighting.Prev);
      }

      if (isActive && currComponent != null && CookInput.Player.GetButtonDown(RewiredConsts.Action.Pick))
      {
        onClick?.Invoke(currComponent);
      }
    }
    static readonly LayerMask foodRayLayerMask = LayerMaskHelper.Remove(Physics.DefaultRaycastLayers, Layers.Masks.DragPlane, Layers.Masks.Water, Layers.Masks.Plate, Layers.Masks.Fridge);
  }
}
