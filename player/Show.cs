using System.Linq;
using System.Text;
using Cooking;
using FMODUnity;
using Mai.Runtime.Render;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// Prints what the screen would show: the scene, the live view and camera, the texts on
    /// screen, the fade, and the sounds that played since the last show.
    /// </summary>
    public static class Show
    {
        public static string Screen()
        {
            var sb = new StringBuilder();
            var scene = SceneManager.GetActiveScene();
            sb.AppendLine($"scene: {scene.name} (build index {scene.buildIndex}), time {Time.time:F2} s, time scale {Time.timeScale}");
            if (MonoSingleton<ViewsManager>.Instance)
            {
                var view = MonoSingleton<ViewsManager>.Instance.CurrentView;
                sb.AppendLine("view: " + (view ? view.name : "none"));
            }
            var cam = Camera.main;
            if (cam)
            {
                sb.AppendLine($"camera: {cam.transform.position} looking {cam.transform.forward}, fov {cam.fieldOfView:F1}");
            }
            foreach (var fader in Object.FindObjectsOfType<CameraFader>())
            {
                sb.AppendLine($"fade: {fader.fade:F2}");
            }
            foreach (var button in Object.FindObjectsOfType<Button>())
            {
                sb.AppendLine($"button: {button.name} \"{Label(button.gameObject)}\"");
            }
            foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && !t.GetComponentInParent<Button>()))
            {
                sb.AppendLine($"text: {text.name} \"{text.text}\"");
            }
            foreach (var text in Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && !t.GetComponentInParent<Button>()))
            {
                sb.AppendLine($"text: {text.name} \"{text.text}\"");
            }
            foreach (var graph in Object.FindObjectsOfType<GPUGraph>())
            {
                var from = (bool)graph.Get("transitioning") ? $", morphing from {graph.Get("transitionFunction")}" : "";
                sb.AppendLine($"graph: {graph.Get("function")}{from}");
            }
            foreach (var sound in RuntimeManager.TakePlayed())
            {
                sb.AppendLine("sound: " + sound);
            }
            return sb.ToString().TrimEnd();
        }

        static string Label(GameObject go)
        {
            var text = go.GetComponentInChildren<Text>();
            if (text)
            {
                return text.text;
            }
            var tmp = go.GetComponentInChildren<TMP_Text>();
            return tmp ? tmp.text : "";
        }
    }
}
