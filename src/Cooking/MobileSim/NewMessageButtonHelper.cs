/*
 * Shows a new-message button when a message arrives while the chat isn't scrolled to the bottom,
 * and hides it once the view reaches the bottom. Clicking it runs the callback passed to
 * Initialize, which must be called before the button is used.
 */
using System;

using UnityEngine.UI;

namespace Cooking.MobileSim
{
	[Serializable]
	public class NewMessageButtonHelper
    {
		[UnityEngine.SerializeField] protected Button button = default;

		protected bool isAtBottom = default;
		protected bool isAllRead = default;

		public void Initialize(Action _onClickButton)
		{
			button.onClick.AddListener(() =>
			{
				_onClickButton();
			});

			isAllRead = true;
		}

		public void HandleScroll(bool isAtBottom)
        {
			this.isAtBottom = isAtBottom;
			if (isAtBottom)
            {
				button.gameObject.SetActive(false);
				isAllRead = true;
            }
		}

		public void HandleNewMessage()
        {
			if (!isAtBottom)
            {
				isAllRead = false;
				button.gameObject.SetActive(true);
			}
        }
    }
}
