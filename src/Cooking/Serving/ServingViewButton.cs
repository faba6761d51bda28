/*
 * Opens the target view right away when the phone's photo app already has a photo; otherwise it
 * has the phone send one first and switches views in that call's callback.
 */
using Cooking.MobileSim;
using Cooking.Phone;

namespace Cooking.Serving
{
  public class ServingViewButton : WorldViewButton
  {
    public override void HandleClick()
    {
      if (PhoneOS.Instance.photosApp.HasPhotos)
      {
        ViewsManager.Instance.ChangeView(targetView);
      }
      else
      {
        PhoneController.Instance.SendPhoto(() => { ViewsManager.Instance.ChangeView(targetView); });
      }
    }
  }
}
