/*
 * Wires the title screen buttons. Start loads scene index 1 through SceneLoader with a 0.5
 * argument, exit quits the application, and the language button switches between two languages.
 */
using Mai;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cooking
{
    public class TitleController : MonoBehaviour
    {
        [SerializeField] protected Button startButton;
        [SerializeField] protected Button exitButton;
        [SerializeField] protected Button toggleLangButton;

        private void Start()
        {
            startButton.onClick.AddListener(HandleStart);
            exitButton.onClick.AddListener(HandleExit);
            toggleLangButton.onClick.AddListener(HandleToggleLang);
        }

        private void HandleStart()
        {
            SceneLoader.Instance.LoadScene(1, 0.5f);
        }

        private void HandleExit()
        {
            Application.Quit();
        }
        
        private void HandleToggleLang()
        {
            // Only en-US switches to zh-CN; zh-CN or any other code switches to en-US.
            if (I2.Loc.LocalizationManager.CurrentLanguageCode == "en-US")
            {
                I2.Loc.LocalizationManager.CurrentLanguageCode = "zh-CN";
            }
            else
            {
                I2.Loc.LocalizationManager.CurrentLanguageCode = "en-US";
            }
        }
    }
}
