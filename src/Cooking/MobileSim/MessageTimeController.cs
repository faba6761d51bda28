using System.Collections;
using Mai.Extensions;
using TMPro;
using UnityEngine;

namespace Cooking.MobileSim
{
    /// <summary>
    /// A time stamp row between chat messages.
    /// </summary>
    public class MessageTimeController : MonoBehaviour
    {
        [SerializeField] protected TMP_Text textComp;
        [SerializeField] protected float padding = 10f;

        public RectTransform rectTransform => this.RectTransform();

        public float outerHeight => rectTransform.sizeDelta.y;

        /// <summary>
        /// Shows time; the returned coroutine ends when the row has its final height.
        /// </summary>
        public Coroutine SetTime(string time)
        {
            return StartCoroutine(SetTimeCO(time));
        }

        private IEnumerator SetTimeCO(string time)
        {
            textComp.text = time;
            yield return null;
            rectTransform.SetSizeDeltaY(textComp.preferredHeight + padding * 2f);
        }
    }
}
