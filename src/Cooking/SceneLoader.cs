/*
 * Fades the camera in at startup and loads scenes behind a fade-out. LoadScene starts a coroutine
 * that holds scene activation until the fader is fully black and one more second has passed, then
 * lets the scene switch.
 */
using System.Collections;
using DG.Tweening;
using Mai;
using Mai.Runtime.Render;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cooking
{
    public class SceneLoader : MonoSingleton<SceneLoader>
    {
        [SerializeField] protected CameraFader cameraFader;
        
        private void Awake()
        {
        }

        private void Start()
        {
            // At the game start, keep black
            cameraFader.FadeTo(1);
            // The screen is forced black first and starts fading in half a second later, with 2 as
            // the fade duration.
            Timer.Register(0.5f, () =>
            {
                cameraFader.FadeTo(0,2);
            });
            
        }

        public Coroutine LoadScene(float duration = 1)
        {
            
            // Without an index, the active scene's build index is used, so this overload reloads
            // the current scene.
            int index = GetCurrentSceneIndex();
            return StartCoroutine(DoLoadScene(index, duration));
        }

        public Coroutine LoadScene(int index, float duration)
        {
            return StartCoroutine(DoLoadScene(index, duration));
        }
        
        private IEnumerator DoLoadScene(int sceneIndex, float duration = 1)
        {
            var asyncOpt = SceneManager.LoadSceneAsync(sceneIndex);
            // Loading proceeds in the background, but the switch waits until the flag is set after
            // the fade.
            asyncOpt.allowSceneActivation = false;
            cameraFader.FadeTo(1,duration);
            // Activation waits for the fader to report full black, then one extra second, so the
            // switch is never visible.
            yield return new WaitUntil(()=>cameraFader.fade>=1);
            yield return new WaitForSeconds(1);
            asyncOpt.allowSceneActivation = true;
            while(!asyncOpt.isDone)
            {
                yield return null;
            }
            yield return null;
        }

        public static int GetCurrentSceneIndex()
        {
            return SceneManager.GetActiveScene().buildIndex;
        }
    }
}
