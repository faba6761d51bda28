/*
 * While the refrigerator view is active it holds the seasoning-box, food-placer and food-moving
 * blockers under its own key and releases them when it goes inactive. It enables the refrigerator
 * controller only when the view is active and the current save slot records that the phone has
 * been used.
 */
using UnityEngine;
using Cooking.Serving;

namespace Cooking.Refrigerator
{
  public class RefrigeratorView : BaseView
  {
    [SerializeField]
    protected RefrigeratorController refrigeratorController;
    [SerializeField]
    protected Transform[] foodPlacers;
    [SerializeField]
    protected RefrigeratorHandHelper[] hands;

    protected void Awake()
    {
      // The blockers are set from Awake, before any activation call syncs them to the view's real
      // state.
      InteractionManager.Instance.seasoningBoxBlocker.Toggle(this, true);
      InteractionManager.Instance.foodPlacerBlocker.Toggle(this, true);
      InteractionManager.Instance.foodMovingBlocker.Toggle(this, true);
    }

    protected override void OnSetActive(bool toActive)
    {
      base.OnSetActive(toActive);
      InteractionManager.Instance.seasoningBoxBlocker.Toggle(this, toActive);
      InteractionManager.Instance.foodPlacerBlocker.Toggle(this, toActive);
      InteractionManager.Instance.foodMovingBlocker.Toggle(this, toActive);
      UpdateRefrigeratorControllerState();
    }

    public void UpdateRefrigeratorControllerState()
    {
      refrigeratorController.SetActive(GameManager.DataManager.GetCurrentSlot().hasUsedPhone && isActivated);
    }
  }
}
