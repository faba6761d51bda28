/*
 * Keeps the sibling OpenUrl component's url set to the localized string. It refreshes on enable
 * and on each localize event while enabled.
 */
using I2.Loc;
using UnityEngine;
using UnityUtilities.Helpers;

namespace Cooking.Localization
{
    public class LinkLocalize : MonoBehaviour {
        
        // -- Cache --
        [SerializeField]
        protected LocalizedString url;

        protected OpenUrl openUrl;

        private void Awake() {
            this.openUrl = GetComponent<OpenUrl>();
        }

        public void OnEnable() {
            // Removing before adding stops the handler from being registered twice if OnEnable
            // runs again.
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        public void OnDisable() {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        public void OnLocalize() {
            this.openUrl.url = this.url.ToString();
        }
    }
}
