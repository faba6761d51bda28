/*
 * Types story lines when the cursor rests on an object. Hover time builds up only while the cursor
 * hovers colliderObj and is visible, the global view is active and interaction is waiting. Once
 * past the shared typer's delay, the next line from storyFile is shown. Failing any condition
 * resets the timer and hides the text. A line hidden before it finishes typing is kept and shown
 * again on the next hover instead of moving to a new one.
 */
using Cooking.ContextObjects;
using Cooking.Utilities.Constants;
using Mai;
using Mai.Extensions;
using Mai.Prototype;
using UnityEngine;
using UnityEngine.Serialization;
using UnityUtilities.Helpers;

namespace Cooking.HoverStories {
    public class HoverStoriesObject : MonoBehaviour {
        // -- Config --
        [SerializeField]
        protected Cooking.MobileSim.CSVFile storyFile;
        [FormerlySerializedAs("collider")]
        [SerializeField]
        private GameObject colliderObj;

        // -- Runtime --
        private float hoveringDuration;
        private bool isShowing;

        /// <summary>
        /// Null means the next hover fetches a new line. The typer's completion callback sets it
        /// back to null, so only a fully typed line advances the story.
        /// </summary>
        private string unfinishedLine;
        
        private void Awake() {
            this.storyFile.Load();
        }

        private void Update() {
            if (BaseCursorManager.Instance.CheckIsHovering(colliderObj)
                && BaseCursorManager.Instance.IsVisible
                && ViewsManager.Instance.globalViewManager.IsActivated
                && InteractionManager.Instance.IsWaiting) {
                this.hoveringDuration += Time.deltaTime;
                if (this.hoveringDuration > HoverStoriesTyper.Instance.hoverDelayTime) {
                    ToggleText(true);
                }
            } else {
                this.hoveringDuration = 0f;
                ToggleText(false);
            }
        }

        private void ToggleText(bool show) {
            // These two guards make repeated calls with the same value do nothing. As a result, a
            // line is fetched and typed once per hover and hidden once per exit.
            if (show && this.isShowing) {
                return;
            }

            if (!show && !this.isShowing) {
                return;
            }

            if (show) {
                this.isShowing = true;
                if (unfinishedLine == null) {
                    this.unfinishedLine = this.storyFile.GetNextLine();
                }
                
                // An empty line is not typed, but isShowing stays true until the hover ends.
                if (!this.unfinishedLine.IsNullOrEmpty()) {
                    HoverStoriesTyper.Instance.ShowText(this.unfinishedLine, () => {
                        this.unfinishedLine = null;
                    });
                }
            } else {
                this.isShowing = false;
                HoverStoriesTyper.Instance.HideText();
            }
            
        }
    }
}
