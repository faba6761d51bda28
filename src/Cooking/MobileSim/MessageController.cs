using System.Collections;
using Mai.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
    /// <summary>
    /// One chat bubble. Its height follows its text (or photo) plus padding once laid out.
    /// </summary>
    public class MessageController : MonoBehaviour
    {
        [SerializeField] protected TMP_Text textComp;
        [SerializeField] protected RawImage photoImage;
        [SerializeField] protected float photoHeight = 300f;
        [SerializeField] protected float padding = 20f;

        public RectTransform rectTransform => this.RectTransform();

        /// <summary>
        /// Height the bubble takes in the chat.
        /// </summary>
        public float outerHeight => rectTransform.sizeDelta.y;

        /// <summary>
        /// Shows message; the returned coroutine ends when the bubble has its final height.
        /// With hasAnimation it first waits a frame, as a bubble that pops in does.
        /// </summary>
        public Coroutine SetMessage(Message message, bool hasAnimation)
        {
            return StartCoroutine(SetMessageCO(message, hasAnimation));
        }

        public void SetVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }

        private IEnumerator SetMessageCO(Message message, bool hasAnimation)
        {
            bool hasPhoto = message.photo != null && photoImage != null;
            if (textComp != null)
            {
                textComp.text = message.text;
            }
            if (photoImage != null)
            {
                photoImage.gameObject.SetActive(hasPhoto);
                photoImage.texture = message.photo;
            }

            if (hasAnimation)
            {
                yield return null;
            }

            float contentHeight = hasPhoto ? photoHeight : textComp != null ? textComp.preferredHeight : 0f;
            rectTransform.SetSizeDeltaY(contentHeight + padding * 2f);
        }
    }
}
