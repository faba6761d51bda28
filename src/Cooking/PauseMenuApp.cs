/*
 * Pause menu that wires its four buttons in Start. Resume closes the menu, restart reloads the
 * active scene through SceneLoader, main menu loads build index 0, and reset clears progress
 * before reloading. OpenApp and CloseApp toggle both IsActivated and the component's enabled flag.
 */
using Cooking.MobileSim;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class PauseMenuApp : BaseApp
    {
        [SerializeField] protected Button resumeButton;
        [SerializeField] protected Button restartButton;
        [SerializeField] protected Button mainMenuButton;

        [SerializeField] protected Button resetSave;
        
        protected override void OnSetActivated(bool toActive)
        {
            
        }

        private void Start()
        {
            resumeButton.onClick.AddListener(HandleResume);
            restartButton.onClick.AddListener(HandleRestart);
            mainMenuButton.onClick.AddListener(HandleMainMenu);
            resetSave.onClick.AddListener(HandleResetSave);
        }

        private void HandleResume()
        {
            CloseApp();
        }

        private void HandleRestart()
        {
            SceneLoader.Instance.LoadScene(0.5f);
        }

        private void HandleMainMenu()
        {
            LevelManager.Instance.LoadScene(0, 0.5f);
        }

        private void HandleResetSave()
        {
            // Only the played-level count of the current slot is zeroed. It is saved before the
            // reload so the new scene reads the cleared value.
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = 0;
            GameManager.DataManager.Save();
            SceneLoader.Instance.LoadScene(0.5f);
        }

        public void OpenApp()
        {
            IsActivated = true;
            enabled = true;
        }

        public void CloseApp()
        {
            IsActivated = false;
            enabled = false;
        }
    }
}
