using Cooking;
using UnityEngine;
using Yarn.Unity;

namespace GamePlayer
{
    /// <summary>
    /// Build index 1: the kitchen, where each level is played.
    /// </summary>
    public static class KitchenScene
    {
        static readonly string[][] LevelFoods =
        {
            new[] { Tags.Beef, Tags.GreenPepper, Tags.Garlic },
            new[] { Tags.Beef, Tags.RedPepper, Tags.LargeScallion, Tags.Garlic },
        };

        public static void Build()
        {
            Wire.Add<GameManager>("GameManager");
            var prefabs = Common.Prefabs();
            Common.MainCamera(new Vector3(0, 1.6f, -1.2f), Quaternion.Euler(30, 0, 0));
            Common.Input();
            var canvas = Common.Canvas("ScreenCanvas").transform;
            var fader = Common.Fader(canvas);
            Wire.Add<SceneLoader>("SceneLoader").Set("cameraFader", fader);

            var runner = Wire.Add<DialogueRunner>("DialogueRunner");
            var fridgeFoods = Wire.Object("FridgeFoods").transform;
            var configs = new LevelConfig[LevelFoods.Length];
            for (int level = 0; level < configs.Length; level++)
            {
                var config = ScriptableObject.CreateInstance<LevelConfig>();
                config.name = "Level" + level;
                config.startView = ViewName.Global;
                config.startNode = $"Level{level}-Fridge";
                config.day = 23 + level;
                config.calendar = new Sprite();
                config.foodsPrefab = Wire.Object("Level" + level + "Foods", prefabs).transform;
                foreach (var food in LevelFoods[level])
                {
                    Wire.Object(food, config.foodsPrefab);
                }
                configs[level] = config;
            }
            Wire.Add<LevelManager>("LevelManager")
                .Set("cameraFader", fader)
                .Set("yarnRunner", runner)
                .Set("fridgeFoodContainer", fridgeFoods)
                .Set("levelConfigs", configs);
        }
    }
}
