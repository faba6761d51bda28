/*
 * Pairs view activation with the fry pan's active state and with blocking all interactions while
 * the view is active.
 */
using UnityEngine;

namespace Cooking
{
	public class FryPanViewManager : BaseView
	{
		public FryPanController fryPanController;

		protected override void OnSetActive(bool toActive)
		{
			base.OnSetActive(toActive);
			fryPanController.SetActive(toActive);
			InteractionManager.Instance.allBlocker.Toggle(this, toActive);
		}
	}
}
