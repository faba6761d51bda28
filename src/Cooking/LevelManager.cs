using Mai;
using Mai.Runtime.Render;
using QFSW.QC;
using UnityEngine;
using Yarn.Unity;

namespace Cooking
{
    // Manage several level, level-wise data save and load and transition.
    public class LevelManager : MonoSingleton<LevelManager>
    {
        // Intro
        [SerializeField] protected CameraFader cameraFader;
        
        // FoodDragging
        [SerializeField] protected int levelIndex;
        [SerializeField] protected DialogueRunner yarnRunner;
        [SerializeField] protected Transform fridgeFoodContainer;

        [SerializeField] protected LevelConfig[] levelConfigs;

        public float CurrentLevelTime => Time.timeSinceLevelLoad;
        public int CurrentLevelIndex => levelIndex;
        public LevelConfig CurrentLevelConfig => levelConfigs[levelIndex];

        private void Awake()
        {
            // Level index equals the number of levels played in the save slot, so the config array
            // must be long enough for every played count.
            levelIndex = GameManager.DataManager.GetCurrentSlot().levelsPlayed;
            
            CurrentLevelConfig.Initialize();

            yarnRunner.startNode = CurrentLevelConfig.startNode;
            
            GeneratorHelper.ClearChildren(fridgeFoodContainer);
            LoadFoods(CurrentLevelConfig.foodsPrefab);
        }

        #region Loading & Content Progress

        public void LoadNextLevel()
        {
            // The save is written before the scene is loaded so the new scene reads the
            // incremented count.
            GameManager.DataManager.GetCurrentSlot().levelsPlayed++; // do not use levelIndex becouse LoadScene will exit after coroutine inited
            GameManager.DataManager.Save();
            
            LoadScene();
        }

        /// <summary>
        /// Load scene is more waiting for the local scenario to play to a certain stage
        /// </summary>
        /// <returns>
        /// When LoadScene is called, the scene does not immediately exit. It exits when the video has completely played and the screen is completely black.
        /// </returns>
        public Coroutine LoadScene()
        {
            return SceneLoader.Instance.LoadScene(1f);
        }

        /// <summary>
        /// Load a scene by build index.
        /// </summary>
        /// <param name="index"> build index of a scene
        /// -1: Go to next level in  build index order. </param>
        /// <returns>
        /// When LoadScene is called, the scene does not immediately exit. It exits when the video has completely played and the screen is completely black.
        /// </returns>
        public Coroutine LoadScene(int index, float duration)
        {
            return SceneLoader.Instance.LoadScene(index, duration);
        }

        #endregion

        /// <summary>
        /// These methods can be operated on other levels or data, used for special events.
        /// </summary>
        public System.DateTime GetCurrentTime()
        {
            // Game clock is the config start time plus seconds since the scene loaded.
            return CurrentLevelConfig.startTime.AddMilliseconds(this.CurrentLevelTime * 1000);
        }

        #region PrefabGen
        void LoadFoods(Transform foodsPrefab)
        {
            Transform foods = GeneratorHelper.GenFromPrefab(foodsPrefab, fridgeFoodContainer);
            // Children are moved back to front because reparenting removes them from foods and
            // shifts the indices.
            for (int i = foods.childCount - 1; i >= 0; i--)
            {
                foods.GetChild(i).SetParent(fridgeFoodContainer, worldPositionStays: false);
            }
            Destroy(foods.gameObject);
        }
        #endregion
    }
}
