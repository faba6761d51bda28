/*
 * Builds the title screen in code: a game manager, a camera and input, then a canvas holding the
 * title label and three buttons that are handed to the TitleController by field name. A scene
 * loader fades through a fader placed on that same canvas.
 */
using Cooking;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// Build index 0: the title with its start, exit and language buttons.
    /// </summary>
    public static class TitleScene
    {
        public static void Build()
        {
            Wire.Add<GameManager>("GameManager");
            Common.MainCamera(new Vector3(0, 1, -10), Quaternion.identity);
            Common.Input();
            var canvas = Common.Canvas("TitleCanvas").transform;
            Common.Label("Title", canvas, "Title/Name", new Vector2(0, 300), new Vector2(800, 120));
            var title = Wire.Add<TitleController>("TitleController");
            title.Set("startButton", Common.Button("StartButton", canvas, "Title/Start", new Vector2(0, 60)));
            title.Set("exitButton", Common.Button("ExitButton", canvas, "Title/Exit", new Vector2(0, -60)));
            title.Set("toggleLangButton", Common.Button("LanguageButton", canvas, "Title/Language", new Vector2(0, -180)));
            Wire.Add<SceneLoader>("SceneLoader").Set("cameraFader", Common.Fader(canvas));
        }
    }
}
