/*
 * Applies a localized print delay to the TextTyper on the same object, and applies it again on
 * every localization change while the component is enabled.
 */
using RedBlueGames.Tools.TextTyper;
using UnityEngine;

namespace Cooking{
    public class TyperLocalize : MonoBehaviour{
        [SerializeField] protected I2.Loc.LocalizedString speedStr;
        [SerializeField] protected TextTyper textTyper;

        void Awake(){
            textTyper = GetComponent<TextTyper>();
        }

        public void OnEnable(){
            // Removing before adding prevents a second subscription when OnEnable runs again.
            I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
            I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;

            OnLocalize();
        }

        public void OnDisable(){
            I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        void OnLocalize(){
            // Text that fails to parse leaves the current delay unchanged.
            if(float.TryParse(speedStr, out var value)){
                textTyper.PrintDelaySetting = value;
            }
        }
    }
}
