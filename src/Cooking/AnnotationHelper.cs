/*
 * Moves a text label to just above the top-right of a collider's world bounds, then shows the
 * annotation with the given text; hiding passes null text.
 */
using RedBlueGames.Tools.TextTyper;
using TMPro;
using UnityEngine;

namespace Cooking
{
    [System.Serializable]
    public class AnnotationHelper
    {
        public TMP_Text textComp;
        public Annotation annotation;
        public TextTyper typer;
        public float offsetY = 0.1f;

        public void ShowText(Collider collider, string text)
        {
            var b = collider.bounds;
            var pos = b.center;
            // Lifts the label above the top face by 60% of offsetY (0.06 with the default 0.1) and
            // shifts x to 90% of the half-width toward the right edge.
            pos.y += b.extents.y + offsetY * 0.6f;
            pos.x += b.extents.x * 0.9f;
            textComp.transform.position = pos;
            annotation.SetActive(true, text);
        }

        public void HideText()
        {
            annotation.SetActive(false, null);
        }
    }
}
