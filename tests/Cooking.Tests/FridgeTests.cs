/*
 * Exercises the refrigerator and serving flow end to end in the Kitchen scene by driving the mouse
 * and buttons with player commands, then reading views, animator flags, cameras, sounds, dialogue
 * nodes and plate contents. The static properties look their objects up again on every read, so
 * they follow scene reloads and destroyed objects. Boot records each started dialogue node into
 * nodes, which the tests compare through nodes.Last(). OpenFridge writes the save slot's phone
 * flag before clicking, because test two shows that flag decides whether the door responds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using Cooking.MobileSim;
using Cooking.Phone;
using Cooking.Serving;
using FMODUnity;
using GamePlayer;
using I2.Loc;
using RedBlueGames.LiteFSM;
using UnityEngine;
using Xunit;
using Yarn.Unity;

namespace Cooking.Tests
{
    public class FridgeTests : GameTest
    {
        static ViewsManager Views => MonoSingleton<ViewsManager>.Instance;
        static RefrigeratorController Fridge => Find<RefrigeratorController>();
        /// <summary>
        /// Reads the private "state" field through Get and casts it to the state machine, so
        /// renaming that field or changing its type breaks every test that reads State.
        /// </summary>
        static RefrigeratorState State => ((StateMachine<RefrigeratorState>)Fridge.Get("state")).CurrentStateID;
        static bool DoorOpen => Fridge.GetComponent<Animator>().GetBool("DoorOpen");
        static Transform Door => GameObject.Find("FridgeDoor").transform;
        /// <summary>
        /// Transform.Find with a plain name looks only at direct children of FridgeFoods, so a food
        /// that has moved to the hand is no longer found here.
        /// </summary>
        static Transform Food(string name) => GameObject.Find("FridgeFoods").transform.Find(name);
        /// <summary>
        /// Returns the live list from the placer, so counts taken earlier must be saved in a local,
        /// as test two does before closing.
        /// </summary>
        static List<IDraggable> Plate => GameObject.Find("Plate").GetComponent<FoodPlacer>().CurrentFoodGroups;
        static FoodPlacer ServePlate => GameObject.Find("ServePlate").GetComponent<FoodPlacer>();

        /// <summary>
        /// xUnit builds a new test instance per test, so this list starts empty each time and holds
        /// node names in the order they started.
        /// </summary>
        readonly List<string> nodes = new List<string>();

        /// <summary>
        /// The 0.2 s wait lets the hover register, since highlights and hints appear only after it;
        /// the two frames let the release take effect before any assertion runs.
        /// </summary>
        void Click(Vector3 at)
        {
            PointAt(at);
            Run("wait 0.2", "press Pick", "release Pick", "frames 2");
        }

        void Boot()
        {
            Boot("Kitchen");
            // The listener is attached only after booting, so only nodes that start from here on
            // are recorded.
            Find<DialogueRunner>().onNodeStart.AddListener(nodes.Add);
        }

        /// <summary>Goes to the fridge and clicks its door, with the phone used as the save says.</summary>
        void OpenFridge(bool phoneUsed = true)
        {
            // Set before the first click, because with false the door stays in the Close state
            // until the phone has been looked at, as test two shows.
            GameManager.DataManager.GetCurrentSlot().hasUsedPhone = phoneUsed;
            // The first click moves from the global view into FridgeView; the second click, on the
            // same door, opens it, and the 0.3 s wait lets the opening advance.
            Click(Door.position);
            Assert.Equal("FridgeView", Views.CurrentView.name);
            Click(Door.position);
            Run("wait 0.3");
        }

        /// <summary>
        /// Places a prefab copy directly onto the serving plate's placer at a local position.
        /// </summary>
        static FoodController Put(string tag, Vector3 at) => Put(tag, ServePlate, at);

        [Fact]
        public void OpenedFridgeGivesItsFoodsIntoTheHandAndClosingPutsThemOnThePlate()
        {
            Boot();
            // Draining the played sounds here means the later Contains checks see only events
            // caused after boot.
            RuntimeManager.TakePlayed();
            Assert.Empty(Plate);
            // The plate's spots turned a quarter: the garlic's two cloves keep their layout, turned with them.
            var helper = (RefrigeratorHandHelper)Fridge.Get("refrigeratorHandHelper");
            foreach (var slot in helper.handSlotsTemplates[0].slots)
            {
                slot.targetLocalRotation = Quaternion.Euler(0, 90, 0);
            }
            OpenFridge();
            Assert.True(DoorOpen);
            Assert.Equal("FridgeOpenCam", CinemachineCore.Instance.PickLive().name);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Fridge/Open");
            Assert.Equal("Level0-Fridge", nodes.Last());

            var beef = Food(Tags.Beef);
            PointAt(beef.position);
            Run("wait 0.2");
            Assert.True(((Behaviour)beef.GetComponent<RefrigeratorFood>().Get("outline")).enabled);
            Assert.Equal("Choose", HudText(OperationButton.Left));
            Assert.Equal("Beef", Fridge.GetComponentInChildren<TMPro.TMP_Text>().text);
            Run("press Pick", "release Pick", "wait 0.4");
            Assert.Equal("FridgeHand", beef.parent.name);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Foods/Beef/Plate");
            var stomach = GameObject.Find("Stomach").transform;
            // Taking the beef fills the Stomach bar to one third of its width, and putting it back
            // returns the bar to zero.
            Assert.Equal(1 / 3f, stomach.localScale.x, 3);
            PointAt(beef.position);
            Run("wait 0.2");
            Assert.Equal("Put back", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "wait 0.4");
            Assert.Equal("FridgeFoods", beef.parent.name);
            Assert.Equal(0, stomach.localScale.x, 3);

            // Garlic is Small too: with the pepper in the Small slot it takes the next kind, LongThin.
            var garlic = Food(Tags.Garlic);
            Click(Food(Tags.GreenPepper).position);
            Click(garlic.position);
            // With the pepper already in the hand, the garlic lands at local x 0.03; on a fresh
            // hand in test two it lands at -0.03.
            Assert.Equal(0.03f, garlic.localPosition.x, 3);
            PointAt(Door.position);
            Run("wait 0.2");
            Assert.Equal("Close", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "frames 2");
            Assert.Equal("GlobalView", Views.CurrentView.name);
            Assert.False(DoorOpen);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Fridge/Close");
            // Closing turns the hand's foods into clones on the plate: the single garlic becomes
            // two clones and the pepper one. The names are sorted so the comparison does not
            // depend on placement order.
            Assert.Equal(new[] { "Garlic(Clone)", "Garlic(Clone)", "GreenPepper(Clone)" }, Plate.Select(f => ((Component)f).name).OrderBy(n => n));
            // Unity's overloaded == reports a destroyed object as null, so this shows the hand's
            // garlic was destroyed.
            Assert.True(garlic == null);
            var cloves = Plate.Select(f => ((Component)f).transform).Where(t => t.name == "Garlic(Clone)").ToArray();
            var apart = cloves[0].localPosition - cloves[1].localPosition;
            // Rounded to hundredths, the cloves differ by 0 in x and 0.04 in z. The absolute value
            // is taken because either clove may come first in the list.
            Assert.Equal((0, 0.04f), (Mathf.Round(apart.x * 100) / 100, Mathf.Round(Mathf.Abs(apart.z) * 100) / 100));
            // Right after closing, the dialogue is still on Level0-Fridge; within one second it
            // moves on to Level0-Cooking.
            Assert.Equal("Level0-Fridge", nodes.Last());
            Run("wait 1");
            Assert.Equal("Level0-Cooking", nodes.Last());
            // Dropped onto the plate, they rest on it.
            Assert.All(Plate, f => Assert.InRange(((Component)f).transform.position.y, 0.84f, 0.855f));
        }

        [Fact]
        public void TheDoorWaitsForThePhoneLeavingOpenClosesItAndTheNextVisitHasAFreshHand()
        {
            Boot();
            OpenFridge(phoneUsed: false);
            // With the phone marked unused, both door clicks leave the state machine in Close.
            Assert.Equal(RefrigeratorState.Close, State);

            // The first look at the phone lets the door work.
            Watch();
            Run("mouse 700 700", "press Pick", "release Pick", "wait 0.5");
            Click(Door.position);
            Run("wait 0.3");
            Assert.Equal(RefrigeratorState.Open, State);
            // The count is saved because Plate is read live, so the check after leaving can
            // confirm exactly one food was added.
            int onPlate = Plate.Count;
            Click(Food(Tags.GreenPepper).position);
            // Left with the cursor on a food, the fridge lets go of its highlight and hint.
            var beef = Food(Tags.Beef);
            PointAt(beef.position);
            // Unfocus leaves the fridge while the beef is still hovered, which is the case where
            // the outline and hint must be released.
            Run("wait 0.2", "press Unfocus", "release Unfocus", "frames 2");
            Assert.False(((Behaviour)beef.GetComponent<RefrigeratorFood>().Get("outline")).enabled);
            Assert.Equal("GlobalView", Views.CurrentView.name);
            Assert.False(DoorOpen);
            // GameObject.Find sees only active objects, so false here means the open camera has
            // been deactivated.
            Assert.False(GameObject.Find("FridgeOpenCam"));
            // Moving the cursor away and waiting shows that no left hint is left behind.
            Run("mouse 1400 1000", "wait 0.3");
            Assert.Null(HudText(OperationButton.Left));
            Assert.Equal("GreenPepper(Clone)", ((Component)Plate.Last()).name);
            Assert.Equal(onPlate + 1, Plate.Count);
            Run("wait 1");
            Assert.Equal((RefrigeratorState.Close, "Level0-Cooking"), (State, nodes.Last()));

            OpenFridge();
            // On the second visit the fridge is not activated until a food is taken from the fresh
            // hand.
            Assert.False(Fridge.isActivated);
            var garlic = Food(Tags.Garlic);
            Click(garlic.position);
            Assert.Equal(-0.03f, garlic.localPosition.x, 3);
            Assert.True(Fridge.isActivated);
        }

        [Fact]
        public void ServedDishIsEatenAndThePrintedPhotoOnTheFridgeStartsTheNextLevel()
        {
            Boot();
            var serve = (ServingViewManager)Views.serveViewManager;
            // Lays out eleven beef pieces in rows of three: x is 0.08*(i%3-1), giving -0.08, 0 or
            // 0.08, and z is 0.06*(i/3)-0.09, giving rows at -0.09, -0.03, 0.03 and 0.09. Items
            // i=9 and i=10 fill only two places in the last row.
            var foods = Enumerable.Range(0, 11).Select(i => Put(Tags.Beef, new Vector3(0.08f * (i % 3 - 1), 0.05f, 0.06f * (i / 3) - 0.09f))).ToList();
            var chopsticks = (GameObject)serve.Get("chopsticks");
            Run("frames 2");
            // After two frames, both steam effects and the chopsticks are active, with the
            // chopsticks still beyond -0.2 in z.
            Assert.True(GameObject.Find("FoodPlateSteam") && GameObject.Find("RicePotSteam") && chopsticks.activeSelf);
            Assert.True(chopsticks.transform.position.z < -0.2f);
            Run("wait 2");
            // Within two seconds the chopsticks slide to z -0.15 and every piece settles at height
            // 0.845.
            Assert.Equal(-0.15f, chopsticks.transform.position.z, 3);
            Assert.All(foods, f => Assert.Equal(0.845f, f.transform.position.y, 3));
            Run("wait 3");
            Assert.Equal("Level0-AfterCooking", nodes.Last());

            // With a photo taken the bell serves at once.
            ((PhoneAPI)MonoSingleton<PhoneController>.Instance.Get("phoneAPI")).SavePhoto(new PhotoInfo { texture = new Texture2D(2, 2) });
            var plate = ServePlate.transform;
            Click(GameObject.Find("ServeBell").transform.position);
            Assert.Equal("ServeView", Views.CurrentView.name);
            // The size of the last evaluation equals eleven times one piece's unripe size, since
            // every piece comes from the same prefab state.
            Assert.Equal(11 * foods[0].foodState.noRipeSize, serve.LastEvaluation.size, 3);
            // Serving holds the all-blocker, so no other interaction runs during the view change.
            Assert.True(InteractionManager.Instance.allBlocker.IsBlocked);
            Run("wait 1");
            Assert.Equal("EatingView", Views.CurrentView.name);
            Assert.False(GameObject.Find("EatingPlate"));
            // In EatingView the serving plate is moved to a fixed world position, and no separate
            // EatingPlate object is active.
            Assert.Equal(new Vector3(0, 0.84f, 1.1f), plate.position);
            // Draining the sounds first means that only the eating sounds from the next 13 s are
            // counted.
            RuntimeManager.TakePlayed();
            Run("wait 13");
            var rices = (GameObject[])serve.Get("rices");
            // Concatenating as Object lets Unity's destroyed-object null check cover both the
            // foods and the rice.
            Assert.All(foods.Concat<Object>(rices), f => Assert.True(f == null));
            int bites = RuntimeManager.TakePlayed().Count(p => p.Path == "event:/Taste/Eat");
            // Each bite plays one eat event and adds one child under EatParticles, so the two
            // counts must match.
            Assert.InRange(bites, 6, 9);
            Assert.Equal(bites, GameObject.Find("EatParticles").transform.childCount);
            Assert.All(new[] { "FoodPlateSteam", "RiceBowlSteam" }, n => Assert.False(GameObject.Find(n).GetComponent<ParticleSystem>().isEmitting));

            // Once Nainai has finished talking the phone's photos open; the chosen one is printed at the fridge.
            Find<DialogueRunner>().StartDialogue("Level0-AfterServing");
            Run("wait 4");
            Assert.True(MonoSingleton<PhoneOS>.Instance.photosApp.IsActivated);
            Run("click PhotoItem(Clone)", "wait 2");
            Assert.Equal("FridgeView", Views.CurrentView.name);
            // The printed photo is the first child of PhotoHand; the next click targets a point
            // 0.1 to the side of the door's centre.
            Click(GameObject.Find("PhotoHand").transform.GetChild(0).position);
            Click(Door.position + new Vector3(0.1f, 0, 0));
            Run("wait 3");
            // The save file on disk and a freshly found LevelManager both show that the next level
            // was reached.
            Assert.Contains("\"levelsPlayed\": 1", File.ReadAllText(Path.Combine(dataPath, "save.json")));
            Assert.Equal(1, Find<LevelManager>().CurrentLevelIndex);
        }

        [Fact]
        public void WithoutAPhotoTheBellFirstAsksForOneThroughThePhone()
        {
            Boot();
            var bell = GameObject.Find("ServeBell").transform.position;
            PointAt(bell);
            Run("wait 0.2");
            Assert.Equal("Serve", HudText(OperationButton.Left));
            // With no saved photo, the bell keeps the global view and opens the phone's camera app
            // instead of serving.
            Click(bell);
            Assert.Equal("GlobalView", Views.CurrentView.name);
            Assert.True(MonoSingleton<PhoneOS>.Instance.cameraApp.IsActivated);
            // Shooting and sending a photo passes through ServeView into EatingView within four
            // seconds.
            Run("press Shot", "release Shot", "click CameraSend", "wait 4");
            Assert.Equal(("ServeView", "EatingView"), (Views.PreviousView.name, Views.CurrentView.name));
        }

        [Fact]
        public void EvaluationWeighsThePlateBySizeAndWordsTheDishInTheCurrentLanguage()
        {
            Boot();
            // Two pieces of beef, one of the scene's red pepper: beef is the main ingredient, named once.
            var beef = new[] { Put(Tags.Beef, Vector3.zero), Put(Tags.Beef, Vector3.zero) };
            var pepper = Put(Tags.RedPepper, Vector3.zero);
            Run("frames 1");
            foreach (var piece in beef)
            {
                // Each beef piece has a size of 0.15, so both pieces together weigh 0.3 against
                // the pepper's 0.1.
                piece.foodState = new FoodState { noRipeSize = 0.15f, temperature = 60, salt = 0.6f, soySauce = 0.4f, oil = 0.5f, blood = 0.2f, ripe = 1 };
            }
            pepper.foodState = new FoodState { noRipeSize = 0.1f, temperature = 20, oil = 0.1f, blood = 1, ripe = 1 };
            var e = ServePlate.Evaluate();
            Assert.Equal(2, e.foodResults.Count);
            // Size is the sum 0.15+0.15+0.1=0.4, and several values are averages weighted by size.
            // Temperature is (0.3*60+0.1*20)/0.4=50, soy sauce is 0.3*0.4/0.4=0.3, oil is
            // (0.3*0.5+0.1*0.1)/0.4=0.4, and blood is (0.3*0.2+0.1*1)/0.4=0.4. All values are
            // rounded to thousandths.
            Assert.Equal(new[] { 0.4f, 50, 0.6f, 0.5f, 0.3f, 0.4f, 0.4f, 1 }, new[] { e.size, e.temperature, e.salt, e.spicy, e.soySauce, e.oil, e.blood, e.ripe }.Select(v => Mathf.Round(v * 1000) / 1000));

            var (left, right) = e.FormatResult();
            // The left and right lists pair up entry by entry; the dish name has no right
            // counterpart, so that slot holds null.
            Assert.Equal(new[] { "Spicy", "Salty", "Well-done", "Stir-fried", "Beef with Red pepper", "For 3 People" }, left);
            Assert.Equal(new[] { "Mildly Spicy", "Very Salty", "Medium-well", "Roasted", null, "For 2 People" }, right);
            // The language is restored before the assertions run, so a failing assertion cannot
            // leave the following tests in Chinese.
            LocalizationManager.CurrentLanguageCode = "zh-CN";
            (left, right) = e.FormatResult();
            LocalizationManager.CurrentLanguageCode = "en-US";
            // In Chinese the serving count comes first, and the dish name is split into separate
            // entries for the pepper, the cooking method and the beef.
            Assert.Equal(new[] { "三人份", "辣", "咸", "全熟", "红椒", "炒", "牛肉" }, left);
            Assert.Equal(new[] { "两人份", "微辣", "很咸", "七分熟", null, "烤", null }, right);
        }
    }
}
