/*
 * Keeps the Yarn TextLineProvider's language code in step with I2's current language. It converts
 * through RegionLangMap on enable and on each localize event, so zh-CN becomes zh-Hans and
 * unlisted codes pass through unchanged.
 */
using I2.Loc;
using UnityEngine;
using Yarn.Unity;

namespace Cooking.Localization
{
    public class LocalizeLineProvider : MonoBehaviour {
        // -- Cache --
        private TextLineProvider textLineProvider;
        
        private void Awake() {
            textLineProvider = GetComponent<TextLineProvider>();
        }

        public void OnEnable() {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }
        
        public void OnDisable() {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }
        
        public void OnLocalize() {
            textLineProvider.textLanguageCode = RegionLangMap.GetYarnFromI2(LocalizationManager.CurrentLanguageCode);
        }
    }
}
