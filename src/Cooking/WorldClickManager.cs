/*
 * Highlights the first hovered world button and fires its click when the cursor UI reports an
 * interaction on it. A CachedValue holds the highlighted button. Its change event, subscribed only
 * while enabled, moves the outline and the cursor prompt from the old button to the new one.
 */
using Cinemachine;
using Cooking.Audio;
using Mai;
using Mai.Utils;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// For the view when standing in front of the counter and checking the world.
    /// </summary>
    public class WorldClickManager : MonoSingleton<WorldClickManager>
    {
        [SerializeField] protected bool isActivated = true;
        [SerializeField] protected bool debug;

        [SerializeField] protected LayerMask highlightRayIgnoreLayers;

        public WorldViewButton[] worldButtons;

        protected CachedValue<WorldViewButton> currHighlighting = new CachedValue<WorldViewButton>();
        public bool IsActivated => isActivated;

        private void OnEnable()
        {
            currHighlighting.onChange += HandleHighlightingChange;
        }

        private void OnDisable()
        {
            currHighlighting.onChange -= HandleHighlightingChange;
        }

        public void SetActive(bool toActive)
        {
            // Any switch, on or off, resets the highlight to none.
            if (isActivated == toActive) return;

            isActivated = toActive;

            currHighlighting.Change(null);
        }

        private void Update()
        {
            if (isActivated == false) return;

            // The click runs before the highlight refresh, so it acts on last frame's button,
            // whose prompt the cursor is showing.
            UpdateClick();
            UpdateHighlight();
        }

        private void UpdateHighlight()
        {
            WorldViewButton target = null;

            if (BaseCursorManager.Instance.IsVisible)
            {
                // Array order settles overlaps; buttons that are switched off or lead to the
                // current view are skipped.
                foreach (WorldViewButton worldButton in worldButtons)
                {
                    if (worldButton.isActivated == false) continue;
                    if (ViewsManager.Instance.CurrentView == worldButton.targetView) continue;

                    if (BaseCursorManager.Instance.CheckIsHovering(worldButton.target, ignoreLayer: highlightRayIgnoreLayers))
                    {
                        target = worldButton;
                        break;
                    }
                }
            }

            currHighlighting.Change(target);
        }
        private void UpdateClick()
        {
            WorldViewButton currWorldButton = currHighlighting.Curr;
            if (currWorldButton && CursorUIController.Instance.IsInteractingThisFrame(currWorldButton.interactable))
            {
                currWorldButton.HandleClick();

                var sound = currWorldButton.interactable.interactSound;
                // A sound plays at the button only when one is named.
                if (string.IsNullOrEmpty(sound) == false)
                {
                    AudioManager.Play(sound, currWorldButton.transform);
                }
            }
        }

        private void HandleHighlightingChange(WorldViewButton curr, WorldViewButton prev)
        {
            // The old button is unhighlighted and its prompt exited before the new one enters.
            if (prev)
            {
                prev.SetHighlight(false);
                CursorUIController.Instance.ExitInteractable(prev.interactable);
            }
            if (curr)
            {
                curr.SetHighlight(true);
                CursorUIController.Instance.EnterInteractable(curr.interactable);
            }
        }
    }
}
