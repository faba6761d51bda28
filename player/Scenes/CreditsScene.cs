/*
 * Builds the credits scene: a camera at z -10 facing two posters, input, audio and cursor
 * managers, and a canvas with a text and a back button. CreditsController receives the button and
 * the text through Set by field name.
 */
using Cooking;
using Cooking.Audio;
using Mai;
using TMPro;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The credits wall: posters on layer 24 in front of the camera, the text of the hovered one
    /// and a back button.
    /// </summary>
    public static class CreditsScene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
            Common.Input();
            Wire.Add<AudioManager>("AudioManager");
            Wire.Add<BaseCursorManager>("Cursor");
            Poster("Poster1", new Vector3(-1.5f, 0, 0), "Cooking with Nainai (game)");
            Poster("Poster2", new Vector3(1.5f, 0, 0), "Nainai (grandma)");
            var canvas = Common.Canvas("CreditsCanvas").transform;
            var text = Common.Rect("CreditsText", canvas, new Vector2(0, -400), new Vector2(1600, 160)).gameObject.AddComponent<TextMeshProUGUI>();
            Wire.Add<CreditsController>("CreditsController")
                .Set("backButton", Common.Button("BackButton", canvas, "Credits/Back", new Vector2(-760, 460)))
                .Set("textComp", text);
        }

        static void Poster(string name, Vector3 position, string text)
        {
            var go = Wire.Object(name, null, typeof(SpriteRenderer), typeof(BoxCollider));
            // The layer marks what the hover raycast looks for.
            go.layer = Layers.Poster;
            go.transform.position = position;
            // The sprite has no image; the box collider gives each poster a thin 2 by 3 unit hit
            // area.
            go.GetComponent<SpriteRenderer>().sprite = new Sprite();
            go.GetComponent<BoxCollider>().size = new Vector3(2, 3, 0.01f);
            // Each poster carries its own text, which is what the scene's text shows while it is
            // hovered.
            go.AddComponent<PosterController>().text = text;
        }
    }
}
