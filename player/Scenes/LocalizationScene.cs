using Cooking.Localization;
using I2.Loc;
using UnityEngine;
using UnityUtilities.Helpers;

namespace GamePlayer
{
    /// <summary>
    /// The localization samples: I2's example scripts, and a link whose address follows the
    /// language. The language changes every 3 s, or by the two buttons.
    /// </summary>
    public static class LocalizationScene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
            Common.Input();
            var canvas = Common.Canvas("Canvas").transform;
            // Registered before the labels read their translations.
            Wire.Add<GlobalParametersExample>("GlobalParameters");
            Common.Label("Winner", canvas, "Sample/Winner", new Vector2(0, 300), new Vector2(1000, 80));
            var color = Common.Label("PlayerColor", canvas, "Sample/PlayerColor", new Vector2(0, 200), new Vector2(1000, 80));
            color.GetComponent<Localize>().LocalizeEvent.AddListener(color.gameObject.AddComponent<CallbackNotification>().OnModifyLocalization);
            var link = Wire.Object("Homepage", canvas, typeof(OpenUrl));
            link.AddComponent<LinkLocalize>().Set("url", (LocalizedString)"Links/Homepage");
            var change = Wire.Add<Example_ChangeLanguage>("ChangeLanguage");
            Common.Button("English", canvas, "Sample/English", new Vector2(-200, -100)).onClick.AddListener(() => change.SetLanguage("en-US"));
            Common.Button("Chinese", canvas, "Sample/Chinese", new Vector2(200, -100)).onClick.AddListener(() => change.SetLanguage("zh-CN"));
            Wire.Add<ToggleLanguage>("ToggleLanguage");
            Wire.Add<RegisterBundlesManager>("BundlesManager");
        }
    }
}
