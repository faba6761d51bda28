/*
 * Moves a credits poster a little against its forward axis while it is highlighted and back when
 * it is not. It also holds the text shown for the poster.
 */
using DG.Tweening;
using Mai;
using Mai.MaiVisual;
using Mai.Pool;
using Mai.Reflection;
using UnityEngine;

namespace Cooking
{
    public class PosterController : MonoBehaviour, IHighlightable
    {
        [TextArea(3, 5)] [SerializeField] public string text;
        protected SpriteRenderer spriteRenderer;
        protected float originalScale;
        protected Vector3 defaultPos;
        private Tweener tweener;


        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            var selfTrans = transform;
            // Each sorting-order step pushes the poster 0.001 units against its forward axis, so
            // order 5 moves it by 0.005. This separates overlapping posters in depth by their
            // order.
            defaultPos = selfTrans.position - selfTrans.forward * 0.001f * spriteRenderer.sortingOrder;
            selfTrans.position = defaultPos;
            originalScale = selfTrans.localScale.x;
            // Parenthesised parts are shrunk: "Art (Lead)" becomes "Art <size=0.3>(Lead)</size>".
            text = text.Replace("(", "<size=0.3>(").Replace(")", ")</size>");
        }

        public void SetHighlight(bool toHighlight)
        {
            // Killing the running tween stops an earlier move from fighting the new one.
            tweener?.Kill();
            if (toHighlight)
            {
                tweener = transform.DOMove(defaultPos - 0.01f * (transform.forward), 0.3f);
            }
            else
            {
                tweener = transform.DOMove(defaultPos, 0.3f);
            }
        }
    }
}
