/*
 * Clicking this paper switches the view manager to the button's target view.
 */
using UnityEngine;

namespace Cooking.Recipe
{
  public class RecipePaper : WorldViewButton
  {
    public override void HandleClick()
    {
      ViewsManager.Instance.ChangeView(targetView);
    }
  }
}
