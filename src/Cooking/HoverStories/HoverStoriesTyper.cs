using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityUtilities.Helpers;

namespace Cooking.HoverStories {
    /// <summary>
    /// Single shared typer for hover stories; only one line is shown at a time.
    /// </summary>
    public class HoverStoriesTyper : MonoSingleton<HoverStoriesTyper> {
        [SerializeField]
        protected TextTyper textTyper;

        public float hoverDelayTime = 1f;

        private void Awake() {
            this.textTyper.Clean();
        }

        public void ShowText(string text, System.Action onCompleted = null) {
            // The -1 is passed as the typer's print delay argument.
            this.textTyper.TypeText(text, -1f);
            // An interrupted earlier line's callback is dropped here, so it never fires for this one.
            this.textTyper.PrintCompleted.RemoveAllListeners();
            this.textTyper.PrintCompleted.AddListener(() => {
                // Removes all listeners when done, so each ShowText callback fires at most once.
                this.textTyper.PrintCompleted.RemoveAllListeners();
                onCompleted?.Invoke();
            });
            
        }

        public void HideText() {
            this.textTyper.Clean();
        }
    }
}
