/*
 * Highlights the credits poster under the cursor and shows its text. Each frame it raycasts the
 * Poster layer and feeds any PosterController it hits into a cached value. When that value reports
 * a change, the previous poster is unhighlighted, a hover sound plays, the new poster's text goes
 * into the text field and the new poster is highlighted.
 */
using Mai;
using Mai.Async;
using Mai.Extensions;
using Mai.MaiVisual;
using Mai.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cooking
{
    public class CreditsController : MonoBehaviour
    {
        [SerializeField] protected Button backButton;
        [SerializeField] protected TMPro.TMP_Text textComp;
        protected CachedValue<PosterController> currentHighlighting;

        private void Start()
        {
            backButton.onClick.AddListener(HandleClickBack);
            currentHighlighting = new CachedValue<PosterController>();
        }

        private void Update()
        {
            if (BaseCursorManager.Instance.Raycast(out var hitInfo, Layers.Masks.Poster, 0, false))
            {
                if (hitInfo.collider.TryGetComponent<PosterController>(out var posterController))
                {
                    currentHighlighting.Change(posterController);
                }
            }

            // A miss never changes the cached value, so the last poster stays highlighted until a
            // different poster is hit.
            if (currentHighlighting.HasUnhandledChangeThenHandleIt)
            {
                if (currentHighlighting.Prev)
                {
                    currentHighlighting.Prev.SetHighlight(false);
                }

                if (currentHighlighting.Curr)
                {
                    Audio.AudioManager.Play(FMODConstants.Events.Phone.Hover);
                    textComp.text = currentHighlighting.Curr.text;
                    currentHighlighting.Curr.SetHighlight(true);
                }
            }
        }

        private void HandleClickBack()
        {
        }
    }
}
