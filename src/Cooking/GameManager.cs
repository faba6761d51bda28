/*
 * Holds global event hooks and data access, and keeps the manager alive across scenes. On the
 * first instance it limits resolution, creates the events and data manager, and can reset the
 * levels-played counter. Each frame it applies the speed-up key and publishes unscaled time to
 * shaders.
 */
using System;
using UnityEngine;
using Yarn.Unity;
using DG.Tweening;
using Mai;
using I2.Loc;
using Yarn;
using YarnSpinner = Yarn.Unity;
using UnityEngine.Events;

namespace Cooking
{
    public class Events
    {
        public Action onOpenFridge;
        public Action onCloseFridge;
        public Action<PhotoInfo> onReceivePhoto;
        public Action<string> onReceiveEmoji;
    }

    public class GameManager : MonoSingleton<GameManager>
    {
        [SerializeField] bool resetLevelOnStart = true;
        public static Events Events;
        public static DataManager DataManager;
        public KeyCode speedUpKey = KeyCode.Equals;
        public float speedUpTimeScale = 10;

        public int maxWidth = 2880;
        public int maxHeight = 1800;
        private static readonly int _GlobalUnscaledTime = Shader.PropertyToID("_GlobalUnscaledTime");

        private void Awake()
        {
            // Returns early for a duplicate instance, so the statics are only set up once.
            if (DontDestroyOnLoadAndStopIfMeReturnTrue())
            {
                return;
            }

            ScreenHelper.LimitScreenResolution(maxWidth, maxHeight);

            Events = new Events();
            DataManager = new DataManager();

            if (resetLevelOnStart)
            {
                // With resetLevelOnStart on, the current slot's levels-played count is zeroed and
                // saved on every launch.
                DataManager.GetCurrentSlot().levelsPlayed = 0;
                DataManager.Save();
            }
        }

        void Update()
        {
            if (Input.GetKey(speedUpKey))
            {
                // Time scale is written every frame, so it returns to 1 as soon as the key is
                // released and any other time scale setting is replaced.
                Time.timeScale = speedUpTimeScale;
            }
            else
            {
                Time.timeScale = 1;
            }

            // Shaders get unscaled time, which keeps running when timeScale changes.
            Shader.SetGlobalFloat(_GlobalUnscaledTime, Time.unscaledTime);
        }
    }
}
