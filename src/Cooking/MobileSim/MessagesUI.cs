/*
 * Builds a chat transcript inside a scroll view and manages the reply-options panel below it.
 * Messages, time stamps and a typing indicator are created from prefabs and stacked by hand.
 * contentHeight holds the running height, each item is anchored at its negative value, and the
 * container is resized after every item. A typing indicator is replaced by the next real message,
 * and extraHeight keeps its height so the scroll correction for that message doesn't count it
 * twice. Start must run first because it measures the layout from the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using I2.Loc;
using Mai.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
	public class MessagesUI : MonoBehaviour
	{
		[SerializeField] protected MessageController messageLeftPrefab;
		[SerializeField] protected MessageController messageRightPrefab;
		[SerializeField] protected MessageController typingPrefab;
		[SerializeField] protected MessageTimeController timePrefab;
		[SerializeField] public Transform messagesContainer;
		[SerializeField] public float verticalSpace = 10f;

		/// <summary>
		/// Running height of everything stacked in messagesContainer. It starts at verticalSpace,
		/// so the first item sits one gap below the top.
		/// </summary>
		protected float contentHeight;

		[SerializeField] protected NewMessageButtonHelper newMessageButtonHelper;

		[SerializeField] private RectTransform messageActions;
		[SerializeField] protected Button inputButton;
		[SerializeField] protected GameObject inputIcon;
		[SerializeField] protected GameObject optionsContainer;
		public List<Button> optionButtons;
		[SerializeField] protected Button emojiInputButton;
		[SerializeField] protected GameObject emojiOptionsContainer;

		public Action<string> onSelectEmoji;

		protected List<TMP_Text> optionTextComps;
		protected float messageViewMinHeight;
		protected float actionsFullHeight;
		protected float optionHeight;
		protected float optionGap;
		protected int currentOptionCount;
		protected int availableOptionCount;
		/// <summary>
		/// Set while the single visible option button is doubled in height for long text, so a
		/// later call can shrink it back.
		/// </summary>
		protected bool isOptionExpanded;

		[SerializeField] public ScrollRect scrollRect;
		[SerializeField] protected RectTransform scrollContent;

		/// <summary>
		/// Written only by HandleScroll, so it stays false until the first scroll event.
		/// </summary>
		protected bool isAtBottom;
		/// <summary>
		/// Height plus gap of the typing indicator placed last, or 0 after a normal item. The next
		/// placement subtracts it because that indicator is removed first.
		/// </summary>
		protected float extraHeight;

		[SerializeField] protected List<Message> messages;

		protected MessageController currentTyping;

		[SerializeField] protected TMP_Text statusTextComp;

		void Start()
		{
			contentHeight = verticalSpace;
			scrollRect.onValueChanged.AddListener(HandleScroll);

			actionsFullHeight = messageActions.sizeDelta.y;
			messageViewMinHeight = scrollRect.RectTransform().sizeDelta.y;
			optionHeight = optionButtons[0].RectTransform().sizeDelta.y;
			// Gap between neighbouring option buttons: the distance between the first two anchors
			// minus one button height. For example, anchors at -10 and -70 with height 50 give 10.
			// This needs at least two option buttons.
			optionGap = optionButtons[0].RectTransform().anchoredPosition.y - optionButtons[1].RectTransform().anchoredPosition.y - optionHeight;
			availableOptionCount = optionButtons.Count;

			optionTextComps = new List<TMP_Text>();
			foreach (var optionButton in optionButtons)
			{
				optionButton.gameObject.SetActive(false);
				// Kept index-aligned with optionButtons. Inactive children are included because
				// the buttons were just deactivated.
				optionTextComps.Add(optionButton.GetComponentInChildren<TMP_Text>(true));
			}

			inputButton.onClick.AddListener(HandleClickInput);
			// The input button stays disabled until SetOptions supplies choices.
			ToggleInputButton(false);

			emojiInputButton.onClick.AddListener(HandleClickEmojiInputButton);

			newMessageButtonHelper.Initialize(DoScrollToBottom);
		}

		public Coroutine AddMessage(Message message, bool hasAnimation = true)
		{
			return StartCoroutine(AddMessageCO(message, hasAnimation));
		}

		IEnumerator AddMessageCO(Message message, bool hasAnimation)
		{
			// A pending typing indicator is destroyed and its height taken off contentHeight, so
			// the real message takes over its slot.
			if (currentTyping)
			{
				RemoveMessage(currentTyping);
			}

			var prefab = message.IsFromMe ? messageRightPrefab : messageLeftPrefab;
			var msgCtrl = GeneratorHelper.GenFromPrefab<MessageController>(prefab, messagesContainer, Vector3.zero, true);
			// Placement reads outerHeight, so it waits for SetMessage to finish first.
			yield return msgCtrl.SetMessage(message, hasAnimation);

			// Auto-scroll happens only for animated messages that are the player's own or that
			// arrive while the view is already at the bottom. Any other message keeps the current
			// view in place.
			var shouldScrollToBottom = hasAnimation && (message.IsFromMe || isAtBottom);
			yield return PlaceNewMessage(msgCtrl, !shouldScrollToBottom, false);

			newMessageButtonHelper.HandleNewMessage();
		}

		public Coroutine AddTime(DateTime time)
		{
			return StartCoroutine(DoAddTime(time));
		}

		IEnumerator DoAddTime(DateTime time)
		{
			string timeText;
			try
			{
				// The pattern comes from localization. If formatting throws, the catch falls back
				// to the standard "f" pattern (long date, short time) in the same culture.
				timeText = time.ToString(LocalizationManager.GetTranslation("PhoneUI/dateFormat"), LocalizationManager.CurrentCulture);
			}
			catch (Exception e)
			{
				Debug.LogError("Can't format date");
				Debug.LogError(e);
				timeText = time.ToString("f", LocalizationManager.CurrentCulture);
			}

			var timeController = GeneratorHelper.GenFromPrefab<MessageTimeController>(timePrefab, messagesContainer, Vector3.zero, true);
			yield return timeController.SetTime(timeText);

			// Time stamps are stacked like messages but never change the scroll position or
			// extraHeight.
			timeController.rectTransform.SetLeft(0f);
			timeController.rectTransform.SetRight(0f);
			timeController.rectTransform.SetAnchoredPositionY(-contentHeight);
			contentHeight += timeController.outerHeight + verticalSpace;
			messagesContainer.RectTransform().SetSizeDeltaY(contentHeight);
		}

		public Coroutine SetTyping(bool on)
		{
			return StartCoroutine(SetTypingCO(on));
		}

		IEnumerator SetTypingCO(bool on)
		{
			if (on)
			{
				// An indicator hidden earlier still holds its slot and height, so it is shown
				// again instead of creating a second one.
				if (currentTyping)
				{
					currentTyping.SetVisibility(true);
				}
				else
				{
					currentTyping = GeneratorHelper.GenFromPrefab<MessageController>(typingPrefab, messagesContainer, Vector3.zero, true);
					// The isTyping flag makes PlaceNewMessage remember this height in extraHeight.
					yield return PlaceNewMessage(currentTyping, !isAtBottom, true);
				}
			}
			else if (currentTyping)
			{
				currentTyping.SetVisibility(false);
			}
		}

		/// <summary>
		/// Stretches the item across the container, anchors its top at the current content bottom,
		/// adds its height plus verticalSpace to contentHeight and resizes the container. For
		/// example, contentHeight 10, outerHeight 80 and verticalSpace 10 put the item at y -10 and
		/// leave contentHeight at 100.
		/// </summary>
		IEnumerator PlaceNewMessage(MessageController msgCtrl, bool shouldKeepScroll, bool isTyping)
		{
			msgCtrl.rectTransform.SetLeft(0f);
			msgCtrl.rectTransform.SetRight(0f);
			msgCtrl.rectTransform.SetAnchoredPositionY(-contentHeight);

			var deltaHeight = msgCtrl.outerHeight + verticalSpace;
			contentHeight += deltaHeight;
			messagesContainer.RectTransform().SetSizeDeltaY(contentHeight);

			if (shouldKeepScroll)
			{
				// Only the net growth is compensated. A 90-unit message replacing a 60-unit typing
				// indicator shifts the view by 30.
				KeepScroll(deltaHeight - extraHeight);
			}
			else
			{
				yield return ScrollToBottom();
			}

			if (isTyping)
			{
				extraHeight = deltaHeight;
			}
			else
			{
				extraHeight = 0f;
			}
		}

		/// <summary>
		/// Only contentHeight is reduced here. Neither the container size nor the sibling positions
		/// change, so the next PlaceNewMessage reuses the freed slot.
		/// </summary>
		void RemoveMessage(MessageController msgCtrl)
		{
			Destroy(msgCtrl.gameObject);
			contentHeight -= msgCtrl.outerHeight + verticalSpace;
		}

		/// <summary>
		/// Fills the first options.Length buttons and hides the rest, so options.Length must not
		/// exceed the button count. Existing listeners are removed first so a stale choice can't
		/// fire. With hideOptions the panel stays closed and only the input button is enabled.
		/// Otherwise the panel opens at once.
		/// </summary>
		public void SetOptions(Option[] options, Action<int> onSelect, bool hideOptions = true)
		{
			int index = 0;
			foreach (var option in options)
			{
				optionButtons[index].gameObject.SetActive(true);
				optionButtons[index].onClick.RemoveAllListeners();
				optionButtons[index].onClick.AddListener(() =>
				{
					// Each loop pass captures its own option, so each button reports its own ID.
					HandleSelect(option.ID, onSelect);
				});

				var textComp = optionTextComps[index];
				if (textComp != null)
				{
					textComp.text = option.text;
				}
				index++;
			}

			// ShowOptions later sizes the dialogue panel from this count.
			currentOptionCount = index;
			for (; index < availableOptionCount; index++)
			{
				optionButtons[index].gameObject.SetActive(false);
			}

			if (hideOptions)
			{
				ToggleInputButton(true);
				return;
			}

			// HandleClickInput toggles, so this opens the panel only while it is closed, and it
			// leaves the input button as it was.
			HandleClickInput();
		}

		protected void ShowOptions(OptionType optionType)
		{
			switch (optionType)
			{
				case OptionType.Dialogue:
					optionsContainer.SetActive(true);
					emojiOptionsContainer.SetActive(false);
					UpdateOptionCount(currentOptionCount);
					break;
				case OptionType.Emoji:
					optionsContainer.SetActive(false);
					emojiOptionsContainer.SetActive(true);
					// The emoji panel is sized as if exactly one option row were in use.
					SetOptionsHeight(optionHeight);
					break;
			}
		}

		public void CleanupOptions()
		{
			// A count of 0 gives the largest deltaY, which collapses the actions area as far as it
			// goes.
			UpdateOptionCount(0);
			optionsContainer.SetActive(false);
			emojiOptionsContainer.SetActive(false);
		}

		void HandleClickInput()
		{
			if (optionsContainer.activeSelf)
			{
				CleanupOptions();
				return;
			}

			ShowOptions(OptionType.Dialogue);
		}

		void ToggleInputButton(bool toActive)
		{
			inputButton.interactable = toActive;
			inputIcon.SetActive(toActive);
		}

		void HandleSelect(int id, Action<int> onSelect)
		{
			CleanupOptions();
			ToggleInputButton(false);
			onSelect(id);
		}

		/// <summary>
		/// deltaY is the space freed by unused buttons. With 4 buttons of height 50, gap 10 and 1
		/// used, it is 3*50 + 3*10 = 180. The actions area shrinks by that amount and the scroll
		/// view grows by it.
		/// </summary>
		void UpdateOptionCount(int count)
		{
			var deltaY = (availableOptionCount - count) * optionHeight + (availableOptionCount - count) * optionGap;

			// A lone option whose text is taller than twice its font size gets a double-height
			// button, which takes one optionHeight back from deltaY.
			if (count == 1 && optionTextComps[0].preferredHeight > optionTextComps[0].fontSize * 2f)
			{
				deltaY -= optionHeight;
				optionButtons[0].RectTransform().SetSizeDeltaY(optionHeight * 2f);
				isOptionExpanded = true;
			}
			else if (isOptionExpanded)
			{
				optionButtons[0].RectTransform().SetSizeDeltaY(optionHeight);
				isOptionExpanded = false;
			}

			this.Watch("DeltaY", deltaY);
			messageActions.SetSizeDeltaY(actionsFullHeight - deltaY);
			scrollRect.RectTransform().SetSizeDeltaY(messageViewMinHeight + deltaY);
			SetOptionsHeight(deltaY);
		}

		/// <summary>
		/// The two heights always sum to actionsFullHeight plus messageViewMinHeight, so the scroll
		/// view grows exactly as much as the actions area shrinks.
		/// </summary>
		void SetOptionsHeight(float height)
		{
			messageActions.SetSizeDeltaY(actionsFullHeight - height);
			scrollRect.RectTransform().SetSizeDeltaY(messageViewMinHeight + height);
		}

		void HandleClickEmojiInputButton()
		{
			if (emojiOptionsContainer.activeSelf)
			{
				CleanupOptions();
				return;
			}

			ShowOptions(OptionType.Emoji);
		}

		IEnumerator RebuildMessagesLayout()
		{
			yield return null;
			yield return null;
			LayoutRebuilder.MarkLayoutForRebuild(messagesContainer.RectTransform());
		}

		void DoScrollToBottom()
		{
			StartCoroutine(ScrollToBottom());
		}

		protected IEnumerator ScrollToBottom()
		{
			// Waits one frame before setting the content's anchored y to 0.
			yield return null;
			scrollContent.SetAnchoredPositionY(0f);
		}

		protected void KeepScroll(float deltaHeight)
		{
			// Moves the content by the added height so the messages currently on screen stay where
			// they are instead of following the new item.
			scrollContent.SetAnchoredPositionY(scrollContent.anchoredPosition.y - deltaHeight);
		}

		void HandleScroll(Vector2 normalizedPos)
		{
			// In a ScrollRect a vertical normalized position of 0 is the bottom. The small
			// tolerance absorbs float rounding.
			isAtBottom = normalizedPos.y <= 0.001f;
			newMessageButtonHelper.HandleScroll(isAtBottom);
			this.Watch("isAtBottom", isAtBottom);
			this.Watch("anchorPos", scrollContent.anchoredPosition);
		}

		public void OnClickEmojiOption(GameObject option)
		{
			// The option object's name is read as a hexadecimal code point. For example, a name of
			// 41 would yield "A". A bad name is logged and the panel still closes.
			var code = option.name;
			try
			{
				var emoji = char.ConvertFromUtf32(Convert.ToInt32(code, 16));
				onSelectEmoji?.Invoke(emoji);
			}
			catch (Exception e)
			{
				Debug.LogError("Can't parse emoji: " + code);
				Debug.LogError(e);
			}

			CleanupOptions();
		}
	}
}
