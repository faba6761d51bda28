// Stand-in for I2 Localization (I2.Loc.Localize): puts its term's translation into the text
// component beside it on enable and on each language change; LocalizeEvent may edit MainTranslation.
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public static string MainTranslation;

        public string Term;
        public UnityEvent LocalizeEvent = new UnityEvent();

        public void OnEnable()
        {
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
            string translation = LocalizationManager.GetTranslation(Term);
            LocalizationManager.ApplyLocalizationParams(ref translation);
            MainTranslation = translation;
            LocalizeEvent?.Invoke();
            if (MainTranslation == null)
            {
                return;
            }
            // Only TMP_Text and UI.Text get the text here. I2 Localization's Localize also drives
            // other targets, such as images.
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null)
            {
                tmp.text = MainTranslation;
                return;
            }
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                text.text = MainTranslation;
            }
        }
    }
}
