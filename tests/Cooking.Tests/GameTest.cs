using System;
using System.IO;
using GamePlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cooking.Tests
{
    /// <summary>
    /// Starts the player at a scene with the save in a fresh temporary folder, and drives it with
    /// the player's own commands.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "cooking-tests-" + Guid.NewGuid().ToString("N"));
        readonly Commands commands = new Commands();

        protected GameTest()
        {
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        }

        protected void Boot(string scene) => Game.Boot(scene);

        protected string Run(params string[] lines)
        {
            string output = null;
            foreach (var line in lines)
            {
                output = commands.Run(line);
            }
            return output;
        }

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>Moves the mouse onto a world position, as seen by the main camera.</summary>
        protected void PointAt(Vector3 world)
        {
            var p = Camera.main.WorldToScreenPoint(world);
            Run(FormattableString.Invariant($"mouse {p.x} {p.y}"));
        }

        /// <summary>Moves the mouse onto the named active object, as a user does.</summary>
        protected void PointAt(string name) => Run("mouse " + name);

        /// <summary>
        /// Looks into the fridge and back: until a level's first visit there the fridge view keeps
        /// food, bottles and trays blocked.
        /// </summary>
        protected void VisitFridge()
        {
            PointAt("FridgeDoor");
            Run("wait 0.2", "press Pick", "release Pick", "frames 2", "press Unfocus", "release Unfocus", "frames 2");
        }

        /// <summary>Puts a copy of the ingredient on the placer, as the fridge puts its foods on the plate.</summary>
        protected static FoodController Put(string tag, FoodPlacer placer, Vector3 at)
        {
            var food = UnityEngine.Object.Instantiate(KitchenScene.FoodPrefab(tag));
            food.AddToPlacer(placer);
            food.transform.localPosition = at;
            return food;
        }

        /// <summary>Brings up the folded phone and picks it up to read, as the player does.</summary>
        protected void Watch() => Run("wait 0.3", "mouse Phone", "wait 0.3", "press Pick", "release Pick", "wait 0.5");

        /// <summary>Beef and two touching garlic cloves come to rest on the plate, as from the fridge.</summary>
        protected void FillPlate()
        {
            var plate = GameObject.Find("Plate").GetComponent<FoodPlacer>();
            foreach (var (tag, x) in new[] { (Tags.Beef, -0.06f), (Tags.Garlic, 0.04f), (Tags.Garlic, 0.065f) })
            {
                Put(tag, plate, new Vector3(x, 0.04f, 0));
            }
            Run("wait 0.5");
        }

        protected static string HudText(OperationButton button)
        {
            var root = GameObject.Find(button + "Hint");
            return root ? root.GetComponentInChildren<TMPro.TMP_Text>().text : null;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(dataPath, true);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
