/*
 * Builds one text report of the running game's state by searching the live scene for objects of
 * known types and printing one line per object found. Several values are private fields read by
 * name through Wire.Get, so renaming those fields makes the report throw. Most sections print
 * nothing when no matching object exists, and the phone, view and camera lines are guarded so that
 * scenes without them still report.
 */
using System.Collections.Generic;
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
    /// screen, the fade, the wok and the foods, and the sounds that played since the last show.
    /// </summary>
    public static class Show
    {
        public static string Screen()
        {
            var sb = new StringBuilder();
            var scene = SceneManager.GetActiveScene();
            sb.AppendLine($"scene: {scene.name} (build index {scene.buildIndex}), time {Time.time:F2} s, time scale {Time.timeScale}");
            // Only the kitchen creates a ViewsManager, so this line is skipped in other scenes.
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
            var phone = MonoSingleton<Cooking.Phone.PhoneController>.Instance;
            if (phone)
            {
                var os = MonoSingleton<Cooking.MobileSim.PhoneOS>.Instance;
                // Reads the controller's private state machine and casts it to the LiteFSM type to
                // get the current state.
                var state = ((RedBlueGames.LiteFSM.StateMachine<Cooking.Phone.PhoneState>)phone.Get("phoneState")).CurrentStateID;
                // Lists only the apps whose IsActivated is true.
                var apps = Object.FindObjectsOfType<Cooking.MobileSim.BaseApp>().Where(a => a.IsActivated).Select(a => a.name);
                sb.AppendLine($"phone: {state}, screen {(((Canvas)os.Get("screenCanvas")).enabled ? "on" : "off")}, "
                    + $"{(os.IsPhoneState(Cooking.MobileSim.PhoneOSState.Awake) ? "unlocked" : "locked")}, apps open: {string.Join(", ", apps)}");
            }
            foreach (var fader in Object.FindObjectsOfType<CameraFader>())
            {
                sb.AppendLine($"fade: {fader.fade:F2}");
            }
            foreach (var button in Object.FindObjectsOfType<Button>())
            {
                sb.AppendLine($"button: {button.name} \"{Label(button.gameObject)}\"");
            }
            // Texts inside a button are skipped because each button already prints its own label
            // above.
            foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && !t.GetComponentInParent<Button>()))
            {
                sb.AppendLine($"text: {text.name} \"{text.text}\"");
            }
            foreach (var text in Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && !t.GetComponentInParent<Button>()))
            {
                sb.AppendLine($"text: {text.name} \"{text.text}\"");
            }
            foreach (var link in Object.FindObjectsOfType<UnityUtilities.Helpers.OpenUrl>())
            {
                sb.AppendLine($"link: {link.name} {link.url}");
            }
            foreach (var pan in Object.FindObjectsOfType<FryPanController>())
            {
                var l = pan.liquid;
                // Liquid amount and the set of touching foods come from private fields; the fry
                // strength is read from the OilBubbles child.
                sb.AppendLine($"wok: at {pan.transform.position} turned {pan.transform.eulerAngles}, {pan.temperature:F0} °C, liquid {l.Get("liquidSum"):F1} at {l.temperature:F0} °C (oil {l.oilPercent:F2}, soy sauce {l.soySaucePercent:F2}, salt {l.saltPercent:F2})"
                    + $", {((HashSet<FoodController>)l.Get("touchingFoods")).Count} foods in it, fry strength {l.GetComponentInChildren<OilBubbles>().Get("overallStrength"):F2}");
            }
            foreach (var food in Object.FindObjectsOfType<FoodController>())
            {
                var s = food.foodState;
                var marks = (List<BurnPointInfo>)food.burnable.Get("burnPoints");
                sb.AppendLine($"food: {food.name} at {food.transform.position} on {(food.currentPlacer ? food.currentPlacer.name : "nothing")}, {s.temperature:F0} °C, oil {s.oil:F2}, "
                    + $"{marks.Count} burn marks (deepest {(marks.Count > 0 ? marks.Max(m => m.progress) : 0):F3})");
            }
            foreach (var parameter in RuntimeManager.globalParameters)
            {
                sb.AppendLine($"sound parameter: {parameter.Key} = {parameter.Value}");
            }
            foreach (var graph in Object.FindObjectsOfType<GPUGraph>())
            {
                // The "morphing from" part is added only while the graph's private transitioning
                // flag is true.
                var from = (bool)graph.Get("transitioning") ? $", morphing from {graph.Get("transitionFunction")}" : "";
                sb.AppendLine($"graph: {graph.Get("function")}{from}");
            }
            foreach (var sound in RuntimeManager.TakePlayed())
            {
                sb.AppendLine("sound: " + sound);
            }
            // Removes the newline left by the final AppendLine.
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Prefers a legacy Text child, falls back to TextMeshPro, and gives "" when the button has
        /// neither.
        /// </summary>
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
