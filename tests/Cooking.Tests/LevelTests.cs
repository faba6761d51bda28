/*
 * Plays a whole level of the kitchen through scripted input, once for the first level and once for
 * the second. It opens the fridge, takes each listed food to the plate, pours oil, lights the
 * stove, fries, serves and photographs the dish, then answers the chat and sticks the printed
 * photo on the fridge. Click and Carry wrap the command strings passed to Run. Assertions between
 * the steps check the plate, the chat lines, the current view and the save file.
 */
using System.IO;
using System.Linq;
using Cooking.MobileSim;
using Cooking.Serving;
using TMPro;
using UnityEngine;
using Xunit;

namespace Cooking.Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Foods to take from the fridge, indexed by the test's level argument. The plate check
        /// sorts both sides by name, so their order here does not matter.
        /// </summary>
        static readonly string[][] LevelFoods =
        {
            new[] { Tags.Beef, Tags.GreenPepper, Tags.Garlic },
            new[] { Tags.Beef, Tags.RedPepper, Tags.LargeScallion, Tags.Garlic },
        };

        /// <summary>
        /// Returns the chat lines from top to bottom. Rows are sorted by descending anchored y, so
        /// the highest row comes first and Last() is the newest line.
        /// </summary>
        static string[] Chat() => GameObject.Find("ChatScroll").GetComponent<UnityEngine.UI.ScrollRect>().content.Cast<RectTransform>()
            .OrderByDescending(r => r.anchoredPosition.y).Select(r => r.GetComponentInChildren<TMP_Text>().text).ToArray();

        /// <summary>
        /// Points at the named object, then presses and releases Pick. The pauses let the hover and
        /// the click's result settle.
        /// </summary>
        void Click(string name) => Run("mouse " + name, "wait 0.3", "press Pick", "release Pick", "wait 0.5");

        /// <summary>Carries the food onto the target; the cursor first rests on nothing, so no other hover holds the hint.</summary>
        void Carry(string food, string onto) => Run("mouse 1400 1000", "wait 0.1", "mouse " + food, "wait 0.3", "press Pick", "release Pick", "mouse " + onto, "wait 0.3", "press Pick", "release Pick", "wait 0.5");

        /// <summary>
        /// A level as a user plays it from the player: the fridge, the oil and the fire, frying,
        /// serving, Nainai eats, a photo from the chat, her evaluation and the naming, the photo
        /// picker, and the printed photo on the fridge.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void AWholeLevelFromTheFridgeToThePhotoOnTheFridge(int level)
        {
            Boot("Kitchen");
            // Level 1 is reached by loading the next level and waiting 3 s for it before the
            // fridge is opened.
            if (level == 1)
            {
                Find<LevelManager>().LoadNextLevel();
                Run("wait 3");
            }
            Click("FridgeDoor");
            // The fridge is left with Unfocus and the phone is picked up to watch. A click on the
            // background at 700,700 puts it away, and then the door is clicked twice more before
            // the foods are taken.
            Run("press Unfocus", "release Unfocus", "wait 0.5");
            Watch();
            Run("mouse 700 700", "press Pick", "release Pick", "wait 0.5");
            Click("FridgeDoor");
            Click("FridgeDoor");
            foreach (var food in LevelFoods[level])
            {
                Click(food);
            }
            Click("FridgeDoor");
            var plate = GameObject.Find("Plate").GetComponent<FoodPlacer>();
            // Clones carry a "(Clone)" suffix and one food name can appear in several groups.
            // Names are therefore stripped and de-duplicated before they are compared with the
            // list.
            Assert.Equal(LevelFoods[level].OrderBy(f => f), plate.CurrentFoodGroups.Select(f => ((Component)f).name.Replace("(Clone)", "")).Distinct().OrderBy(f => f));

            // Takes the oil bottle and holds Lean for 1.5 s to pour over the wok. It then drops
            // the bottle at screen point 1230,779.
            Run("mouse OilBottle", "wait 0.3", "press Pick", "release Pick", "mouse 1212 863", "wait 0.5", "press Lean", "wait 1.5", "release Lean", "wait 1", "mouse 1230 779", "wait 0.5", "press Pick", "release Pick", "wait 0.5");
            Click("StoveKnob");
            // Each listed food is carried to the wok once and garlic a second time. After that the
            // plate must hold no food.
            foreach (var food in LevelFoods[level].Append(Tags.Garlic))
            {
                Carry(food + "(Clone)", "WokDragPlane");
            }
            Assert.False(plate.HasFood);
            // Thirty seconds of frying. Every food then carried to the serve plate must have some
            // ripeness.
            Run("wait 30");
            foreach (var food in LevelFoods[level].Append(Tags.Garlic))
            {
                Carry(food + "(Clone)", "ServePlate");
            }
            var serve = GameObject.Find("ServePlate").GetComponent<FoodPlacer>();
            Assert.All(serve.CurrentFoodGroups, f => Assert.True(((FoodController)f).foodState.ripe > 0));

            // The bell asks for a photo first, then Nainai eats; once she has, a photo of the dish from the chat.
            Click("ServeBell");
            // The bell's photo is taken and sent, and 20 s pass. The view must then be EatingView
            // and the serve plate empty.
            Run("press Shot", "release Shot", "click CameraSend", "wait 20");
            Assert.Equal("EatingView", ViewsManager.Instance.CurrentView.name);
            Assert.False(serve.HasFood);
            Watch();
            // A second photo is taken through the camera button. The single frame lets the camera
            // app open before Shot is pressed.
            Run("click CameraButton", "frames 1", "press Shot", "release Shot", "click CameraSend", "wait 6");
            Assert.Contains("Have you finished the dish?", Chat());
            Run("click Option0", "wait 4");
            Assert.Equal(new[] { "Yes", "How does it taste?" }, Chat().TakeLast(2));
            var (names, _) = Find<ServingViewManager>().LastEvaluation.FormatResult();
            Assert.Contains(names, n => n.StartsWith("Beef with"));
            // Sends one reply per evaluated name plus one more, each choosing the first option.
            // The last chat line then differs between level 0 and level 1.
            for (int i = 0; i <= names.Count; i++)
            {
                Run("click ReplyButton", "click Option0", "wait 2");
            }
            Assert.Contains("I call it:", Chat());
            Assert.Equal(level == 0 ? "Thank you, dear. That was lovely." : "You cook better every day.", Chat().Last());
            Run("wait 4");
            Assert.True(Find<NainaiAI>().isTalkingFinished);
            Assert.True(MonoSingleton<PhoneOS>.Instance.photosApp.IsActivated);

            Run("click PhotoItem(Clone)", "wait 3");
            Assert.Equal("FridgeView", ViewsManager.Instance.CurrentView.name);
            Click("PhotoHand/Photo(Clone)");
            Click("FridgeDoor");
            // levelsPlayed in save.json counts finished levels, so after level n it reads n + 1.
            Assert.Contains($"\"levelsPlayed\": {level + 1}", File.ReadAllText(Path.Combine(dataPath, "save.json")));
            // Only after the first level: 4 s later the manager has moved on to level index 1.
            if (level == 0)
            {
                Run("wait 4");
                Assert.Equal(1, Find<LevelManager>().CurrentLevelIndex);
            }
        }
    }
}
