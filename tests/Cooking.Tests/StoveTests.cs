/*
 * Tests the stove corner of the kitchen: the bottles that pour seasoning into the wok's liquid,
 * the fire and its knob, and the heat shared by wok, liquid and food. Further tests cover tossing
 * the wok, burn marks, tasting and the audio manager. Click, Pour and Food are helpers built on
 * PointAt and Run; the tests that pour call VisitFridge first, and Food puts a beef on the wok
 * without the fridge. Private fields are read with Get and cast to their types, so numbers the
 * player never sees can be checked.
 */
using System.Linq;
using Cooking.Audio;
using Cooking.BetterOutline;
using Cooking.Seasoning;
using FMODUnity;
using GamePlayer;
using UnityEngine;
using Xunit;

namespace Cooking.Tests
{
    public class StoveTests : GameTest
    {
        /// <summary>On the bottles' drag plane, where a bottle leaning left pours into the wok.</summary>
        static readonly Vector3 PourPoint = new Vector3(0.27f, 1.105f, 0.35f);

        /// <summary>
        /// Looked up on every access, so after a second Boot it finds the new scene's wok.
        /// </summary>
        static FryPanController Wok => Find<FryPanController>();

        static ViewsManager Views => MonoSingleton<ViewsManager>.Instance;

        void Click(string name)
        {
            // Points at the named object and clicks it, then waits two frames for the click to
            // act.
            PointAt(name);
            Run("wait 0.2", "press Pick", "release Pick", "frames 2");
        }

        /// <summary>Takes a bottle from its stand, pours over the wok and puts it back.</summary>
        void Pour(string bottle, int seconds)
        {
            // Hovering 0.1 above the stand picks the bottle up. Holding Lean over PourPoint for
            // the given seconds pours, and pointing at the stand's x and z on the drag plane puts
            // the bottle back.
            var stand = GameObject.Find(bottle + "Stand").transform.position;
            PointAt(stand + Vector3.up * 0.1f);
            Run("frames 1", "press Pick", "release Pick");
            PointAt(PourPoint);
            Run("press Lean", $"wait {seconds}", "release Lean", "wait 1");
            PointAt(new Vector3(stand.x, PourPoint.y, stand.z));
            Run("frames 1", "press Pick", "release Pick", "frames 1");
        }

        /// <summary>A beef from the kitchen's own, resting on the wok's bottom.</summary>
        static FoodController Food() => Object.Instantiate(KitchenScene.FoodPrefab(Tags.Beef), KitchenScene.WokPosition + Vector3.up * 0.03f, Quaternion.identity);

        [Fact]
        public void FireHeatsTheWokAndTheLiquidUpToItsBoilingPointAndBothCoolWhenOff()
        {
            Boot("Kitchen");
            VisitFridge();
            var liquid = Wok.liquid;
            Pour("Oil", 1);
            Click("StoveKnob");
            // After 40 s of oil on the fire, the oil's boiling point is 230, the wok is at 195 to
            // 200 and the liquid is at least 10 below the wok.
            Run("wait 40");
            Assert.Equal(230, (float)liquid.Get("boilingTemperature"));
            Assert.InRange(Wok.temperature, 195, 200);
            Assert.InRange(liquid.temperature, 120, Wok.temperature - 10);

            // With the fire off for 30 s, the wok drops under 100 and the liquid loses at least 10
            // degrees.
            Click("StoveKnob");
            var hot = liquid.temperature;
            Run("wait 30");
            Assert.InRange(Wok.temperature, 0, 100);
            Assert.InRange(liquid.temperature, 0, hot - 10);

            // A fresh kitchen with water. It boils at 80, sits at 81 to 82 after 25 s of fire, and
            // its liquid sum falls by at least 5 but stays at 1 or more.
            Boot("Kitchen");
            VisitFridge();
            liquid = Wok.liquid;
            Pour("Water", 2);
            var water = (float)liquid.Get("liquidSum");
            Click("StoveKnob");
            Run("wait 25");
            Assert.Equal(80, (float)liquid.Get("boilingTemperature"));
            Assert.InRange(liquid.temperature, 81, 82);
            // Boiling water bubbles, drips and goes off as steam.
            Assert.True(((ParticleSystem)liquid.Get("boilBubblePS")).isPlaying && ((ParticleSystem)liquid.Get("boilDropPS")).isPlaying);
            Assert.InRange((float)liquid.Get("liquidSum"), 1, water - 5);
        }

        [Fact]
        public void KnobTurnsInItsOwnFrameFireSwitchedBackOnAtOnceKeepsItsFlameAndOffStopsEveryFireSound()
        {
            Boot("Kitchen");
            var fire = Find<FireController>();
            var knob = GameObject.Find("StoveKnob").transform;
            // The knob is first turned to -90 about x, so the 135-degree yaw checked below has to
            // come from the child's own local rotation.
            knob.rotation = Quaternion.Euler(-90, 0, 0);
            RuntimeManager.TakePlayed();
            // Several quick toggles, first from code and then by clicks. The fire must end up on
            // with its flame showing.
            fire.ToggleFire();
            Click("StoveKnob");
            Run("press Pick", "release Pick", "press Pick", "release Pick", "wait 0.5");
            Assert.True(fire.isOn && fire.fire.activeSelf);
            Assert.InRange(Vector3.Distance(Quaternion.Euler(0, 135, 0) * Vector3.forward, knob.GetChild(0).localRotation * Vector3.forward), 0, 0.01f);

            Click("StoveKnob");
            Run("wait 0.5");
            Assert.False(fire.fire.activeSelf);
            // Exactly three FireOn sounds were started, and each must be stopped once the fire is
            // off.
            var fireOn = RuntimeManager.TakePlayed().Where(p => p.Path == "event:/Frying/FireOn").ToArray();
            Assert.Equal(3, fireOn.Length);
            Assert.All(fireOn, p => Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, p.State));
        }

        [Fact]
        public void TossingTiltsAndSlidesTheWokTurnsTheCameraAndLeavingEasesItBack()
        {
            Boot("Kitchen");
            VisitFridge();
            var wok = Wok.transform;
            // Clicking the handle switches to FryPanView and shows a virtual lid.
            Click("WokHandle");
            Assert.Equal("FryPanView", Views.CurrentView.name);
            Assert.True(GameObject.Find("VirtualLid"));
            var pitch = Camera.main.transform.eulerAngles.x;

            // PanX held for 1 s tilts the wok 10 degrees about z. PanY at 0.1 for ten frames tilts
            // it -0.5 about x and slides it 0.1 to 0.15 forward along z. Meanwhile the camera's
            // pitch drops by 1 to 10 degrees.
            Run("axis PanX 1", "wait 1", "axis PanX 0", "axis PanY 0.1", "frames 10", "axis PanY 0", "wait 1");
            Assert.Equal(10, Mathf.DeltaAngle(0, wok.eulerAngles.z), 2);
            Assert.Equal(-0.5f, Mathf.DeltaAngle(0, wok.eulerAngles.x), 1);
            Assert.InRange(wok.position.z, KitchenScene.WokPosition.z + 0.1f, KitchenScene.WokPosition.z + 0.15f);
            Assert.InRange(Camera.main.transform.eulerAngles.x, pitch - 10, pitch - 1);

            // Nothing else answers the cursor meanwhile.
            PointAt(GameObject.Find("OilBottle").transform.position + Vector3.up * 0.1f);
            Run("wait 0.2");
            Assert.False(SeasoningBoxManager.Instance.IsActivated);
            Assert.False(WorldClickManager.Instance.IsActivated);

            // Unfocus returns to FiringView with the wok back at rest, the lid gone and the
            // bottles active again.
            Run("press Unfocus", "release Unfocus", "wait 0.5");
            Assert.Equal("FiringView", Views.CurrentView.name);
            Assert.Equal(KitchenScene.WokPosition, wok.position);
            Assert.Equal(Quaternion.identity, wok.rotation);
            Assert.False(GameObject.Find("VirtualLid"));
            Assert.True(SeasoningBoxManager.Instance.IsActivated);
        }

        [Fact]
        public void BottleIsPickedUpPoursPastNinetyDegreesAndGoesBackOnItsStand()
        {
            Boot("Kitchen");
            VisitFridge();
            var box = GameObject.Find("SoySauceBottle").GetComponent<SeasoningBox>();
            var stand = box.transform.position;
            var ps = box.GetComponentInChildren<ParticleSystem>();
            PointAt(stand + Vector3.up * 0.1f);
            Run("wait 0.2");
            // Hovering outlines the bottle and offers Pick up. Once held, it follows the cursor to
            // within a millimetre of PourPoint and offers Pour.
            Assert.True(box.GetComponentInChildren<OutlineComponent>().enabled);
            Assert.Equal("Pick up", HudText(OperationButton.Left));

            RuntimeManager.TakePlayed();
            Run("press Pick", "release Pick");
            PointAt(PourPoint);
            Run("wait 0.2");
            Assert.InRange(Vector3.Distance(PourPoint, box.transform.position), 0, 0.001f);
            Assert.Equal("Pour", HudText(OperationButton.Right));
            // Holding Lean for 0.3 s does not pour yet; by 0.6 s it pours, and releasing stops it.
            // The seasoning sounds must be PickUp, PourStart and PourEnd, in that order.
            Run("press Lean", "wait 0.3");
            Assert.False(ps.isEmitting);
            Run("wait 0.3");
            Assert.True(ps.isEmitting);
            Run("release Lean", "wait 0.5");
            Assert.False(ps.isEmitting);
            Assert.Equal(new[] { "PickUp", "PourStart", "PourEnd" }, RuntimeManager.TakePlayed().Where(p => p.Path.StartsWith("event:/Seasoning")).Select(p => p.Path.Split('/').Last()));

            // The wheel leans by steps.
            Run("axis LeanDelta 1", "axis LeanDelta 0");
            Assert.True(ps.isEmitting);
            // A half step back is enough to stop the pouring.
            Run("axis LeanDelta -0.5", "axis LeanDelta 0");
            Assert.False(ps.isEmitting);

            // Putting the bottle back 0.02 off the stand's x shows a place hint. The bottle lands
            // at that spot at stand height, the put-back sound plays and nothing is left being
            // dragged.
            PointAt(new Vector3(stand.x + 0.02f, PourPoint.y, stand.z));
            Run("frames 2");
            Assert.True(GameObject.Find("PlaceHinter"));
            Run("press Pick", "release Pick", "frames 1");
            Assert.InRange(Vector3.Distance(new Vector3(stand.x + 0.02f, stand.y, stand.z), box.transform.position), 0, 0.001f);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Seasoning/Sauce/PutBack");
            Assert.Null(SeasoningBoxManager.Instance.currDragging.Curr);
        }

        [Fact]
        public void PouringIntoTheWokAddsThatSeasoningToTheLiquid()
        {
            Boot("Kitchen");
            VisitFridge();
            var liquid = Wok.liquid;
            var surface = liquid.transform.Find("Surface");
            // The surface stays hidden until something is poured.
            Assert.False(surface.GetComponent<MeshRenderer>().enabled);
            Pour("Oil", 1);
            // One second of oil gives a liquid sum between 10 and 40, all of it oil, and a surface
            // scale between 0.6 and 1.
            var oil = (float)liquid.Get("liquidSum");
            Assert.InRange(oil, 10, 40);
            Assert.Equal(1, liquid.oilPercent);
            Assert.True(surface.GetComponent<MeshRenderer>().enabled);
            var scale = surface.localScale.x;
            Assert.InRange(scale, 0.6f, 1);

            Pour("SoySauce", 1);
            // Soy sauce makes up 0.3 to 0.7 of the liquid. The boiling point mixes 230 for the oil
            // share with 80 for the rest. The surface grows, and its colour lerps from the oil
            // colour to the soy sauce colour by the soy sauce share.
            Assert.InRange(liquid.soySaucePercent, 0.3f, 0.7f);
            Assert.Equal(230 * liquid.oilPercent + 80 * (1 - liquid.oilPercent), (float)liquid.Get("boilingTemperature"), 2);
            Assert.True(surface.localScale.x > scale);
            var block = new MaterialPropertyBlock();
            surface.GetComponent<MeshRenderer>().GetPropertyBlock(block);
            var manager = SeasoningBoxManager.Instance;
            Assert.Equal(Color.Lerp(manager.oilColor, manager.soySauceColor, liquid.soySaucePercent), block.GetColor("_Color"));

            // With nothing poured, the foam goes on turning.
            Run("wait 1");
            var later = new MaterialPropertyBlock();
            surface.GetComponent<MeshRenderer>().GetPropertyBlock(later);
            Assert.NotEqual(block.GetFloat("_FoamTextureSpeedX"), later.GetFloat("_FoamTextureSpeedX"));
        }

        [Fact]
        public void AddingToTheLiquidDilutesSaltAndHeatAndSteamsWhenHot()
        {
            Boot("Kitchen");
            var liquid = Wok.liquid;
            // Adds 50 water at 80, then 50 oil. The result is half oil, with a boiling point of
            // 230 * 0.5 + 80 * 0.5 = 155, a temperature halved to 40 and a steam countdown of 3.
            liquid.AddContent(SeasoningType.Water, 50);
            liquid.temperature = 80;
            liquid.AddContent(SeasoningType.Oil, 50);
            Assert.Equal(0.5f, liquid.oilPercent);
            Assert.Equal(155, (float)liquid.Get("boilingTemperature"));
            Assert.Equal(40, liquid.temperature);
            Assert.Equal(3, liquid.steamCountdown);

            // Salt leaves the liquid sum at 100 and the oil share at 0.5, but it counts on the
            // water side: of the 60 waterish units, salt is 10/60 and water 50/60.
            liquid.AddContent(SeasoningType.Salt, 10);
            Assert.Equal(100, (float)liquid.Get("liquidSum"));
            Assert.Equal(10f / 60, liquid.saltPercent, 4);
            Assert.Equal(0.5f, liquid.oilPercent);
            Assert.Equal(50f / 60, liquid.waterInWaterishPercent, 4);
        }

        [Fact]
        public void FiringViewOutlinesFoodInTheWokPickHoldsItAboveTheWokAndReleasedItDropsBack()
        {
            Boot("Kitchen");
            // Over the wok the hint is Cook, and a click opens FiringView.
            PointAt(KitchenScene.WokPosition + new Vector3(0.1f, 0, 0.1f));
            Run("wait 0.2");
            Assert.Equal("Cook", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "frames 1");
            Assert.Equal("FiringView", Views.CurrentView.name);

            var food = Food();
            PointAt(food.transform.position);
            Run("frames 2");
            // A food in the wok is outlined on hover. While Pick is held it follows the cursor to
            // 0.15 above the wok, kinematic and a trigger. On release it is solid and dynamic
            // again and settles 0.015 above the wok's position.
            Assert.True(food.outlines[0].outline.enabled);
            Run("press Pick", "frames 1");
            var above = KitchenScene.WokPosition + new Vector3(0.05f, 0.15f, -0.05f);
            PointAt(above);
            Run("frames 2");
            Assert.InRange(Vector3.Distance(above, food.transform.position), 0, 0.001f);
            Assert.True(food.rig.isKinematic && food.col.isTrigger);
            Run("release Pick", "frames 1");
            Assert.False(food.rig.isKinematic || food.col.isTrigger);
            Run("wait 0.5");
            Assert.Equal(KitchenScene.WokPosition.y + 0.015f, food.transform.position.y, 3);
        }

        [Fact]
        public void FoodCarriedIntoHotOilSinksStaysFriesWithBubblesAndBurnMarksThatDeepen()
        {
            Boot("Kitchen");
            // Oil and soy sauce heat for 20 s before the garlic is put on the cutting board and
            // carried onto the wok's drag plane.
            VisitFridge();
            Pour("Oil", 1);
            Pour("SoySauce", 1);
            var liquid = Wok.liquid;
            Click("StoveKnob");
            Run("wait 20");
            var garlic = Put(Tags.Garlic, GameObject.Find("CuttingBoard").GetComponent<FoodPlacer>(), new Vector3(0, 0.03f, 0));
            PointAt(garlic.transform.position);
            Run("wait 0.2", "press Pick", "release Pick");
            PointAt("WokDragPlane");
            RuntimeManager.TakePlayed();
            Run("wait 0.2", "press Pick", "release Pick", "wait 1");
            // The landing plays the garlic's wok sound with a positive collision speed, and the
            // liquid lists the garlic among the foods it touches.
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Foods/Garlic/Wok" && p.Parameters["CollisionSpeed"] > 0);
            var touching = (System.Collections.Generic.HashSet<FoodController>)liquid.Get("touchingFoods");
            Assert.Contains(garlic, touching);

            // The oil's pushes lift it and it falls back: it stays in the liquid and fries.
            var marks = (System.Collections.Generic.List<BurnPointInfo>)garlic.burnable.Get("burnPoints");
            Run("wait 20");
            Assert.Contains(garlic, touching);
            // After 20 more seconds the garlic still touches the liquid and lies within 0.05 above
            // the wok. Its temperature is between 100 and the liquid's, it has taken up oil and
            // soy sauce, and the sizzle's FryStrength is positive.
            Assert.InRange(garlic.transform.position.y, KitchenScene.WokPosition.y, KitchenScene.WokPosition.y + 0.05f);
            Assert.InRange(garlic.foodState.temperature, 100, liquid.temperature);
            Assert.True(garlic.foodState.oil > 0 && garlic.foodState.soySauce > 0);
            var sizzle = (FMOD.Studio.EventInstance)Find<OilBubbles>().Get("fryingSizzle");
            Assert.True(sizzle.data.Parameters["FryStrength"] > 0);
            // There are between 1 and 10 burn marks, and the deepest one deepens over the next
            // second. The renderer's _BurnPointLength must equal the mark count.
            Assert.InRange(marks.Count, 1, 10);
            var depth = marks.Max(m => m.progress);
            Run("wait 1");
            Assert.True(marks.Max(m => m.progress) > depth);
            var block = new MaterialPropertyBlock();
            garlic.renderers[0].GetPropertyBlock(block);
            Assert.Equal(marks.Count, block.GetInt("_BurnPointLength"));

            // Fried, it is no longer raw: not to the taste in the close-up, nor on the serve plate.
            PointAt(garlic.transform.position);

            // Pick and then Examine open the close-up, and picking the garlic there shows a
            // description that ends with Garlic and does not say Raw.
            Run("wait 0.2", "press Pick", "release Pick", "press Examine", "release Examine", "wait 0.4");
            PointAt(garlic.transform.position);
            Run("wait 0.1", "press Pick", "release Pick", "wait 2");
            var taste = GameObject.Find("descriptionTyper").GetComponent<TMPro.TMP_Text>().text;
            Assert.EndsWith(" Garlic", taste);
            Assert.DoesNotContain("Raw", taste);
            Run("press Unfocus", "release Unfocus", "wait 0.5");
            // Once carried onto the serve plate, the garlic gives the plate's evaluation a
            // ripeness from 0.1 to 1.
            PointAt("ServePlate");
            Run("wait 0.2", "press Pick", "release Pick", "wait 0.5");
            Assert.InRange(GameObject.Find("ServePlate").GetComponent<FoodPlacer>().Evaluate().ripe, 0.1f, 1);
        }

        [Fact]
        public void BurnMarksMergeOnlyWithinATenthAndStopAtTen()
        {
            Boot("Kitchen");
            var food = Food();
            var marks = (System.Collections.Generic.List<BurnPointInfo>)food.burnable.Get("burnPoints");
            // A mark is added at local x 0.2. After 14 s of fire there are two marks and the added
            // one still has progress 0, so the new burn did not merge into it.
            marks.Add(new BurnPointInfo { localPosition = new Vector3(0.2f, -0.03f, 0), localDirection = Vector3.up });
            Click("StoveKnob");
            Run("wait 14");
            Assert.Equal(2, marks.Count);
            Assert.Equal(0, marks[0].progress);

            marks.Clear();
            // Ten marks 1 unit apart are already present. After another second there are still
            // ten.
            for (int i = 0; i < 10; i++)
            {
                marks.Add(new BurnPointInfo { localPosition = new Vector3(1 + i, 0, 0), localDirection = Vector3.up });
            }
            Run("wait 1");
            Assert.Equal(10, marks.Count);
        }

        [Fact]
        public void TastingEatsFadesShowsTheTasteSwarmAndEnds()
        {
            Boot("Kitchen");
            var food = Food();
            Run("frames 1");
            // A beef with 0.4 oil, 0.2 salt and 0.2 soy sauce, left for 2 s before tasting.
            food.foodState.oil = 0.4f;
            food.foodState.salt = 0.2f;
            food.foodState.soySauce = 0.2f;
            var effects = Cameras.EffectController.Instance;
            var swarm = Find<Swarm.FloatingSwarm>();
            var fader = Find<Mai.Runtime.Render.CameraFader>();
            Run("wait 2");
            RuntimeManager.TakePlayed();

            // Tasting starts with one eat particle, the eat sound, a full fade and the swarm off.
            // A second later the swarm is on and the fade is partway.
            effects.StartTasting(new[] { food }, food.transform.position);
            Run("wait 0.2");
            Assert.True(effects.IsTasting());
            Assert.Equal(1, GameObject.Find("EatParticles").transform.childCount);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Taste/Eat");
            Assert.Equal(1, fader.fade);
            Assert.False(swarm.enabled);

            Run("wait 1");
            Assert.True(swarm.enabled);
            // 1000 lines in all: oil 0.4 * 150 = 60, saltiness (0.2 + 0.1) * 150 = 45, soy sauce
            // 0.2 * 150 = 30, and the food's own 865.
            var lines = (System.Collections.Generic.List<Swarm.TasteLineConfig>)swarm.Get("lines");
            // 15% of the lines per unit of oil, saltiness (salt and half the soy sauce) and soy sauce; the food has the rest.
            Assert.Equal(new[] { 60, 45, 30, 865 }, new[] { "oil", "salt", "sauce", food.name }.Select(d => lines.Count(l => l.debug == d)));
            Assert.InRange(swarm.attractorForce, -1, 10);
            Assert.InRange(fader.fade, 0.1f, 0.9f);

            // By 1.9 s tasting is over and the fade is gone. The taste particle camera renders at
            // the screen's width.
            Run("wait 0.7");
            Assert.False(swarm.enabled);
            Assert.False(effects.IsTasting());
            Assert.Equal(0, fader.fade);
            Assert.Equal(Screen.width, Find<TasteParticle>().targetCamera.targetTexture.width);
        }

        [Fact]
        public void AudioManagerPlaysAtTheGivenTransformAndMTogglesTheMusic()
        {
            Boot("Kitchen");
            var knob = GameObject.Find("StoveKnob").transform;
            RuntimeManager.TakePlayed();
            // Both calls record the knob's position, and the call by path also carries its
            // CollisionSpeed of 2.
            AudioManager.Play("event:/Taste/Eat", "CollisionSpeed", 2, knob);
            AudioManager.Play(new System.Guid("7b6ee0a4-7997-4393-ab48-fb06547aa3af"), knob);
            var played = RuntimeManager.TakePlayed();
            Assert.Equal(new[] { "event:/Taste/Eat", "event:/Frying/FireOff" }, played.Select(p => p.Path));
            Assert.Equal(2, played[0].Parameters["CollisionSpeed"]);
            Assert.All(played, p => Assert.Equal(knob.position, p.Position));

            // Each press of M toggles the global MusicVolume, first to 0 and then back to 1.
            Run("key M", "keyup M");
            Assert.Equal(0, RuntimeManager.globalParameters["MusicVolume"]);
            Run("key M", "keyup M");
            Assert.Equal(1, RuntimeManager.globalParameters["MusicVolume"]);
        }

        [Fact]
        public void FoodCarriedIntoTheWokTakesTheCookingState()
        {
            Boot("Kitchen");
            VisitFridge();
            FillPlate();
            var garlic = Object.FindObjectsOfType<FoodController>().Where(f => f.name.StartsWith("Garlic")).ToArray();
            PointAt(garlic[0].transform.position);
            Run("wait 0.2", "press Pick", "release Pick");
            // The point over the wok's middle on the plane food is carried on.
            PointAt(GameObject.Find("Wok").transform.position + Vector3.up * 0.08f);
            Run("wait 0.2", "press Pick", "release Pick", "frames 2");
            var wok = GameObject.Find("WokPlacer").GetComponent<FoodPlacer>();
            // Every garlic found, not only the one pointed at, must end on the wok's placer and in
            // the Cooking view state.
            Assert.All(garlic, g => Assert.Same(wok, g.currentPlacer));
            Assert.All(garlic, g => Assert.Equal(FoodViewState.Cooking, g.foodViewState.CurrentStateID));
        }
    }
}
