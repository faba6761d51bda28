/*
 * Builders for objects that several scenes share. Each helper creates a GameObject through
 * Wire.Object, adds components and returns the one callers need. The UI helpers nest through Rect:
 * Button builds a Rect with a Label inside it, and Fader builds a Rect sized to the screen. UI
 * pieces are parented to a transform, normally a Canvas's, which must exist first.
 */
using Cooking;
using I2.Loc;
using Mai.Runtime.Render;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// Objects that several scenes hold: the camera, the screen canvas with its fader, input and
    /// the event system, and a holder for prefabs (kept inactive, so they stay out of the scene).
    /// </summary>
    public static class Common
    {
        public static Camera MainCamera(Vector3 position, Quaternion rotation)
        {
            var go = Wire.Object("Main Camera");
            // The tag is what lets Camera.main find this camera, which Commands' mouse command
            // relies on.
            go.tag = "MainCamera";
            go.transform.SetPositionAndRotation(position, rotation);
            var cam = go.AddComponent<Camera>();
            cam.fieldOfView = 60;
            return cam;
        }

        public static Canvas Canvas(string name)
        {
            var go = Wire.Object(name, null, typeof(RectTransform));
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // Without a GraphicRaycaster the EventSystem cannot hit UI on this canvas, so buttons
            // would take no clicks.
            go.AddComponent<GraphicRaycaster>();
            return canvas;
        }

        public static RectTransform Rect(string name, Transform parent, Vector2 position, Vector2 size)
        {
            var rect = (RectTransform)Wire.Object(name, parent, typeof(RectTransform)).transform;
            rect.sizeDelta = size;
            rect.anchoredPosition = position;
            return rect;
        }

        /// <summary>A label whose text is the translation of a term.</summary>
        public static Text Label(string name, Transform parent, string term, Vector2 position, Vector2 size)
        {
            var text = Rect(name, parent, position, size).gameObject.AddComponent<Text>();
            // Labels don't catch raycasts, so a click on a button's text reaches the button.
            text.raycastTarget = false;
            if (term != null)
            {
                // A null term adds no Localize, leaving the text for code to fill, as Demo1's row
                // does.
                text.gameObject.AddComponent<Localize>().Term = term;
            }
            return text;
        }

        public static Button Button(string name, Transform parent, string term, Vector2 position)
        {
            var rect = Rect(name, parent, position, new Vector2(320, 80));
            rect.gameObject.AddComponent<Image>();
            var button = rect.gameObject.AddComponent<Button>();
            // The label matches the button's size and sits at its centre, covering the whole face.
            Label("Label", rect, term, Vector2.zero, new Vector2(320, 80));
            return button;
        }

        public static CameraFader Fader(Transform canvas)
        {
            // The fader is sized to the screen at build time and lets clicks through to the UI
            // beneath.
            var rect = Rect("Fader", canvas, Vector2.zero, new Vector2(Screen.width, Screen.height));
            rect.gameObject.AddComponent<Image>().raycastTarget = false;
            return rect.gameObject.AddComponent<CameraFader>();
        }

        public static void Input()
        {
            Wire.Add<CookInput>("CookInput");
            var events = Wire.Object("EventSystem");
            events.AddComponent<EventSystem>();
            // The StandaloneInputModule turns pointer and key input into the UI events that the
            // EventSystem sends.
            events.AddComponent<StandaloneInputModule>();
        }

        public static Transform Prefabs()
        {
            var holder = Wire.Object("[Prefabs]");
            // Children of an inactive holder are inactive in the hierarchy, so GameObject.Find and
            // the click command's activeInHierarchy check both skip them.
            holder.SetActive(false);
            return holder.transform;
        }
    }
}
