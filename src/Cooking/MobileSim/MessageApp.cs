using System;
using System.Collections;
using Cooking.Phone;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

namespace Cooking.MobileSim
{
    /// <summary>
    /// The chat with Nainai, the phone's home screen (the other apps open over it). Dialogue
    /// nodes run into it; her messages arrive after a typing pause and raise onReceiveNewMessage;
    /// the player's answers, photos (from its camera button) and emoji are shown as own messages and passed to
    /// GameManager.Events.
    /// </summary>
    public class MessageApp : BaseApp
    {
        [SerializeField] protected MessagesUI messagesUI;
        [SerializeField] protected DialogueRunner dialogueRunner;
        [SerializeField] protected PhoneAPI phoneAPI;
        // Opens the camera from the chat; a photo taken is sent to Nainai.
        [SerializeField] protected Button cameraButton;
        [SerializeField] protected float typingDuration = 1f;

        /// <summary>
        /// Raised when a message from someone else has been shown.
        /// </summary>
        public Action onReceiveNewMessage;

        // Rows are shown one after another in the order asked, each waiting for the one before.
        protected Coroutine lastRow;

        protected override void Awake()
        {
            base.Awake();
            IsActivated = true;
            messagesUI.onSelectEmoji += HandleSelectEmoji;
            cameraButton.onClick.AddListener(() => SendPhoto(null, true));
        }

        /// <summary>
        /// Adds a row with the level's clock time after the rows asked before.
        /// </summary>
        public Coroutine AddTime()
        {
            return lastRow = StartCoroutine(AddTimeCO(lastRow));
        }

        /// <summary>
        /// Runs the dialogue node, stopping any dialogue still running.
        /// </summary>
        public void StartDialogue(string node)
        {
            if (dialogueRunner.IsDialogueRunning)
            {
                dialogueRunner.Stop();
            }
            dialogueRunner.StartDialogue(node);
        }

        /// <summary>
        /// Shows a message from sender (Message.Me for the player). Yield on the result to wait
        /// until it is on screen.
        /// </summary>
        public Coroutine SendMessage(string sender, string text)
        {
            return lastRow = StartCoroutine(SendMessageCO(lastRow, new Message { sender = sender, text = text }));
        }

        /// <summary>
        /// Offers the options as answers and sends the picked one as the player's message.
        /// </summary>
        public Coroutine RunOptions(string[] options)
        {
            return RunOptions(options, null, true);
        }

        /// <summary>
        /// Offers the options (behind the input button when hideOptions), sends the picked one
        /// as the player's message, then reports its index to onSelect.
        /// </summary>
        public Coroutine RunOptions(string[] options, Action<int> onSelect, bool hideOptions)
        {
            return StartCoroutine(RunOptionsCO(options, onSelect, hideOptions));
        }

        /// <summary>
        /// Opens the phone camera; a photo taken is sent in the chat, handed to
        /// Events.onReceivePhoto, and then onSent runs. Closing without a photo sends nothing.
        /// </summary>
        public void SendPhoto(Action onSent, bool closeable)
        {
            PhoneController.Instance.OpenCamera(photo =>
            {
                if (photo != null)
                {
                    lastRow = StartCoroutine(SendPhotoCO(lastRow, photo, onSent));
                }
            }, closeable);
        }

        private IEnumerator AddTimeCO(Coroutine previous)
        {
            yield return previous;
            yield return messagesUI.AddTime(LevelManager.Instance.GetCurrentTime());
        }

        private IEnumerator SendMessageCO(Coroutine previous, Message message)
        {
            yield return previous;
            if (!message.IsFromMe)
            {
                yield return messagesUI.SetTyping(true);
                yield return new WaitForSeconds(typingDuration);
            }

            yield return messagesUI.AddMessage(message);

            if (message.IsFromMe)
            {
                phoneAPI.MessageRing(false);
            }
            else
            {
                phoneAPI.MessageRing(true);
                onReceiveNewMessage?.Invoke();
            }
        }

        private IEnumerator RunOptionsCO(string[] options, Action<int> onSelect, bool hideOptions)
        {
            var choices = new Option[options.Length];
            for (int i = 0; i < options.Length; i++)
            {
                choices[i] = new Option(i, options[i]);
            }

            int selected = -1;
            messagesUI.SetOptions(choices, id => selected = id, hideOptions);
            yield return new WaitUntil(() => selected >= 0);

            yield return SendMessage(Message.Me, options[selected]);
            onSelect?.Invoke(selected);
        }

        private IEnumerator SendPhotoCO(Coroutine previous, PhotoInfo photo, Action onSent)
        {
            yield return previous;
            yield return messagesUI.AddMessage(new Message { sender = Message.Me, photo = photo.texture });
            phoneAPI.MessageRing(false);
            GameManager.Events.onReceivePhoto?.Invoke(photo);
            onSent?.Invoke();
        }

        private void HandleSelectEmoji(string emoji)
        {
            SendMessage(Message.Me, emoji);
            GameManager.Events.onReceiveEmoji?.Invoke(emoji);
        }
    }
}
