using TMPro;
using UnityEngine;

namespace Mai.MaiVisual
{
    /// <summary>
    /// Sizes a background quad to the text on the same GameObject plus padding on each side.
    /// </summary>
    public class TextMeshProBackground : MonoBehaviour
    {
        [SerializeField] protected Transform background;
        [SerializeField] protected Vector2 padding = new Vector2(0.05f, 0.05f);

        /// <summary>
        /// Fits the background's x and y scale to the text's current preferred size.
        /// </summary>
        public void Resize()
        {
            var text = GetComponent<TMP_Text>();
            var scale = background.localScale;
            scale.x = text.preferredWidth + padding.x * 2f;
            scale.y = text.preferredHeight + padding.y * 2f;
            background.localScale = scale;
        }
    }
}
