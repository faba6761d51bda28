/*
 * Shows a short text label by tweening the Y scale of a mask parent open or shut, sized to the
 * text background. Awake folds the mask to zero and records the English Y scale and line spacing.
 * OnLocalize restores those for en-US or replaces them for zh-CN whenever the language changes
 * while the label is enabled. SetActive restarts a coroutine that writes any new text and waits a
 * frame. The coroutine then resizes the background and scales the mask to the background height
 * plus a margin, or back to zero.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using Mai;
using Mai.Extensions;
using Mai.MaiVisual;
using TMPro;
using UnityEngine;

namespace Cooking
{
    public class Annotation : MonoBehaviour
    {
        [SerializeField] protected TMP_Text textComp;
        [SerializeField] protected Renderer background;
        [SerializeField] protected float showDuration = 0.3f;
        [SerializeField] protected float hideDuration = 0.1f;
        [SerializeField] protected Transform maskParent;
        [SerializeField] protected Transform mask;
        protected TextMeshProBackground tmProBackground;
        private Timer activeTimer;
        protected float enScaleY;
        protected float enLineSpacing;

        private void Awake()
        {
            tmProBackground = textComp.GetComponent<TextMeshProBackground>();
            maskParent.SetLocalScaleY(0);
            enScaleY = transform.localScale.y;
            enLineSpacing = textComp.lineSpacing;
        }

        public void OnEnable()
        {
            // Removing before adding keeps a single subscription even if OnEnable is called twice
            // without OnDisable in between.
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        public void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        public void OnLocalize()
        {
            switch (LocalizationManager.CurrentLanguageCode)
            {
                case "en-US":
                    transform.SetLocalScaleY(enScaleY);
                    textComp.lineSpacing = enLineSpacing;
                    break;
                case "zh-CN":
                    // Chinese text takes the Z scale as its Y scale, so a scale of (1, 0.8, 1)
                    // becomes (1, 1, 1). Any other language code runs neither branch and keeps
                    // whatever was last set.
                    transform.SetLocalScaleY(transform.localScale.z);
                    textComp.lineSpacing = -10;
                    break;
            }
        }

        public void SetActive(bool toActive, string text = null)
        {
            // A show still waiting a frame for its text must not run after a later call.
            StopAllCoroutines();
            StartCoroutine(SetActiveCR(toActive, text));
        }

        private IEnumerator SetActiveCR(bool toActive, string text = null)
        {
            if (text != null)
            {
                // Each space becomes a line break plus an empty line, so "Green Onion" shows as
                // two words on separate lines with a blank line between them.
                textComp.text = text.Replace(" ", "\n\n");
                yield return null;
            }

            tmProBackground.Resize();
            // With a background Y scale of 2, the mask parent sits at 1.1 and opens to a Y scale
            // of 2.2.
            maskParent.SetLocalPositionY(background.transform.localScale.y / 2 + 0.1f);
            // Finishing the previous tween first keeps two scale tweens from running on the same
            // transform at once.
            maskParent.DOComplete();
            if (toActive)
            {
                maskParent.DOScaleY(background.transform.localScale.y + 0.2f, showDuration);
            }
            else
            {
                maskParent.DOScaleY(0, hideDuration);
            }
        }
    }
}
