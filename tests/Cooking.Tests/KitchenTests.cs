/*
 * Checks the kitchen's shared machinery through player commands. This covers level loading and the
 * saved progress count, hover hints and the HUD's owner and delay rules, view changes under the
 * back blocker, edge scrolling on the camera dolly, interaction blockers, the stove knob, the
 * calendar, cursor gesture detection, the blur and focus effects, and camera aiming. Each test
 * boots a scene, advances time with "wait" or "frames", and then reads component state directly.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using Cooking.BetterOutline;
using FMODUnity;
using GamePlayer;
using Mai;
using Mai.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Cooking.Tests
{
    public class KitchenTests : GameTest
    {
        /// <summary>
        /// The instance is looked up on every read, so it stays correct after a scene reload.
        /// </summary>
        ViewsManager Views => MonoSingleton<ViewsManager>.Instance;

        [Fact]
        public void LevelStartsFromItsConfigAndTheNextLevelFollows()
        {
            Boot("Kitchen");
            var levels = Find<LevelManager>();
            Assert.Equal(0, levels.CurrentLevelIndex);
            Assert.Equal("Level0-Start", Find<Yarn.Unity.DialogueRunner>().startNode);
            var foods = GameObject.Find("FridgeFoods").transform.Cast<Transform>().Select(t => t.name);
            // The names are sorted so that the comparison ignores the order of the children under
            // FridgeFoods.
            Assert.Equal(new[] { Tags.Beef, Tags.Garlic, Tags.GreenPepper }, foods.OrderBy(n => n));
            Assert.Equal("GlobalView", Views.CurrentView.name);

            // Loading the next level reloads the scene within three seconds, so LevelManager and
            // DialogueRunner are found again rather than reused.
            levels.LoadNextLevel();
            Run("wait 3");
            Assert.Contains("\"levelsPlayed\": 1", File.ReadAllText(Path.Combine(dataPath, "save.json")));
            Assert.Equal(1, Find<LevelManager>().CurrentLevelIndex);
            Assert.Equal("Level1-Start", Find<Yarn.Unity.DialogueRunner>().startNode);
            // Level 1's config puts four foods in the fridge, against three for level 0.
            Assert.Equal(4, GameObject.Find("FridgeFoods").transform.childCount);
        }

        [Fact]
        public void MouseOntoANamedObjectShowsItsHint()
        {
            Boot("Title");
            Run("click StartButton", "wait 2", "mouse FridgeDoor", "wait 0.3");
            // "show" returns a text dump of the screen, in which the left hint text must read
            // Look.
            Assert.Contains("text: LeftText \"Look\"", Run("show"));
            // An unknown name produces an error string rather than an exception.
            Assert.Equal("no active object named Nothing", Run("mouse Nothing"));
        }

        [Fact]
        public void WorldButtonHighlightsEntersItsViewAndBackReturns()
        {
            Boot("Kitchen");
            var tree = GameObject.Find("Tree");
            PointAt("Tree");
            Run("wait 0.2");
            // Hovering for 0.2 s turns on the tree's outline and its Look hint.
            Assert.True(tree.GetComponent<OutlineComponent>().enabled);
            Assert.Equal("Look", HudText(OperationButton.Left));

            Run("press Pick", "release Pick", "frames 2");
            Assert.Equal("TreeView", Views.CurrentView.name);
            Assert.Equal("TreeViewCam", ((CinemachineVirtualCamera)Find<CinemachineBrain>().ActiveVirtualCamera).name);
            Run("wait 0.2");
            // The Back hint appears on the right button only after a short wait in the new view.
            Assert.Equal("Back", HudText(OperationButton.Right));

            // While the blocker is set with Views as owner, Unfocus is ignored; unsetting it with
            // the same owner lets Back work again.
            Views.backBlocker.Set(Views);
            Run("press Unfocus", "release Unfocus");
            Assert.Equal("TreeView", Views.CurrentView.name);

            Views.backBlocker.Unset(Views);
            Run("press Unfocus", "release Unfocus");
            Assert.Equal("GlobalView", Views.CurrentView.name);
            // Returning from the tree view leaves the dolly cart at position 0.2.
            Assert.Equal(0.2f, Find<CMDollyCart>().m_Position, 3);
        }

        [Fact]
        public void GlobalViewScrollsAtTheScreenEdgesWithinItsTrack()
        {
            Boot("Kitchen");
            var cart = Find<CMDollyCart>();
            Run("wait 1");
            // One second after boot, the cart rests at position 1.
            Assert.Equal(1, cart.m_Position);

            // A cursor 5 pixels from the right edge, judged by the 960 540 centre used below,
            // scrolls forward into 1.1–1.6 within one second. The cart stops at the path's full
            // length and goes no further.
            Run("mouse 1915 540", "wait 1");
            Assert.InRange(cart.m_Position, 1.1f, 1.6f);
            Run("wait 5");
            Assert.Equal(cart.m_Path.PathLength, cart.m_Position);

            // With the cursor centred, the CameraX axis at -1 moves the cart back, and after one
            // second it ends between 1.4 and 1.6.
            Run("mouse 960 540", "axis CameraX -1", "wait 1");
            Assert.InRange(cart.m_Position, 1.4f, 1.6f);
        }

        [Fact]
        public void HudShowsAHintOnlyFromItsOwnerAfterTheDebounce()
        {
            Boot("Kitchen");
            var hud = HudController.Instance;
            hud.SetOperation(OperationButton.LeftHold, true, this, "Turn");
            // After three frames the hint is still hidden; it appears only after the 0.1 s delay,
            // with the hold button's "Hold: " prefix.
            Run("frames 3");
            Assert.False(GameObject.Find("LeftHoldHint"));
            Run("wait 0.1");
            Assert.Equal("Hold: Turn", HudText(OperationButton.LeftHold));

            // A clear request from a different owner is ignored; only the owner that set the hint
            // can remove it.
            hud.SetOperation(OperationButton.LeftHold, false, hud, "");
            Run("wait 0.2");
            Assert.Equal("Hold: Turn", HudText(OperationButton.LeftHold));
            hud.SetOperation(OperationButton.LeftHold, false, this, "");
            Run("wait 0.2");
            Assert.Null(HudText(OperationButton.LeftHold));
        }

        [Fact]
        public void EachBlockerTurnsItsManagerOff()
        {
            Boot("Kitchen");
            // Until the first fridge visit, food, bottles and trays stay blocked, so the fridge is
            // visited before checking blockers.
            VisitFridge();
            var interaction = InteractionManager.Instance;
            Assert.True(WorldClickManager.Instance.IsActivated);
            // The world-click blocker turns off only world clicks, while the all-blocker also
            // stops food moving. Both are unset with the same owner that set them.
            interaction.worldClickBlocker.Set(interaction);
            Run("frames 1");
            Assert.False(WorldClickManager.Instance.IsActivated);
            Assert.True(interaction.FoodMovingManager.IsActivated);
            interaction.allBlocker.Set(interaction);
            Run("frames 1");
            Assert.False(interaction.FoodMovingManager.IsActivated);
            interaction.worldClickBlocker.Unset(interaction);
            interaction.allBlocker.Unset(interaction);
            Run("frames 1");
            Assert.True(WorldClickManager.Instance.IsActivated);

            // While food is carried, the world clicks, the bottles and the trays are off.
            FillPlate();
            PointAt("Garlic(Clone)");
            // Picking up a garlic clone starts a drag, and while it is carried the world clicks,
            // the seasoning boxes and the trays are all off.
            Run("wait 0.2", "press Pick", "release Pick", "frames 1");
            Assert.True(interaction.FoodMovingManager.IsDragging);
            Assert.False(WorldClickManager.Instance.IsActivated);
            Assert.False(Find<Seasoning.SeasoningBoxManager>().IsActivated);
            Assert.False(Find<FoodPlacerMovingManager>().isActivated);
        }

        [Fact]
        public void StoveKnobTurnsTheFireOnAndOff()
        {
            Boot("Kitchen");
            var knob = GameObject.Find("StoveKnob");
            var fire = Find<FireController>();
            RuntimeManager.TakePlayed();
            PointAt(knob.transform.position);
            Run("wait 0.2");
            Assert.Equal("Ignite", HudText(OperationButton.Left));

            Run("press Pick", "release Pick", "wait 0.5");
            // Igniting turns the knob model to 135 degrees, sets the fire to 200, shows it, and
            // plays a sound whose path ends with FireOn.
            Assert.Equal(135, knob.transform.Find("KnobModel").localEulerAngles.y, 1);
            Assert.Equal(200, fire.temperature);
            Assert.True(fire.fire.activeSelf);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path.EndsWith("FireOn"));
            Assert.Equal("Off", HudText(OperationButton.Left));

            Run("press Pick", "release Pick", "wait 0.5");
            // A second press returns the knob to 0, sets the temperature to 0, hides the fire, and
            // plays the FireOff sound.
            Assert.Equal(0, knob.transform.Find("KnobModel").localEulerAngles.y, 1);
            Assert.Equal(0, fire.temperature);
            Assert.False(fire.fire.activeSelf);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path.EndsWith("FireOff"));
        }

        [Fact]
        public void CalendarDrawsItsLinesAndTheNextDayReloads()
        {
            Boot("Kitchen");
            var calendar = GameObject.Find("Calendar");
            PointAt(calendar.transform.position);
            Run("press Pick", "release Pick", "wait 0.2");
            // After 0.2 s only the first of three child lines is shown; the third is on by 0.6 s.
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => calendar.transform.GetChild(i).gameObject.activeSelf));
            Run("wait 0.4");
            Assert.True(calendar.transform.GetChild(2).gameObject.activeSelf);

            // The next-day button reloads the scene: the old calendar is destroyed, so Unity's
            // check reads false, and the new calendar starts with its first line hidden.
            Run("click NextDayButton", "wait 3");
            Assert.False(calendar);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.False(GameObject.Find("Calendar").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void CursorTellsShortPressLongPressAndDragApart()
        {
            Boot("Kitchen");
            var cursor = CursorUIController.Instance;
            // Builds one test interactable each for tap, long press and drag.
            var tap = KitchenScene.Interactable("Tap");
            var hold = KitchenScene.Interactable("Hold", OperationButton.LeftHold);
            var drag = KitchenScene.Interactable("Drag", OperationButton.LeftDrag);
            tap.defaultCursor = new Sprite();
            cursor.EnterInteractable(tap);
            Run("frames 1");
            // Entering an interactable shows its default cursor sprite on the Hand renderer after
            // one frame.
            Assert.Same(tap.defaultCursor, GameObject.Find("Hand").GetComponent<SpriteRenderer>().sprite);
            Run("press Pick");
            Assert.True(cursor.IsInteractingThisFrame(tap));
            Run("release Pick");

            cursor.EnterInteractable(hold);
            // A long press is not reported after 0.3 s but is reported within the next 30 frames,
            // and a held press is never also reported as a tap.
            Run("press Pick", "wait 0.3");
            Assert.False(cursor.IsInteractingThisFrame(hold));
            bool longPress = false;
            for (int i = 0; i < 30 && !longPress; i++)
            {
                Run("frames 1");
                longPress = cursor.IsInteractingThisFrame(hold);
            }
            Assert.True(longPress);
            Assert.False(cursor.IsInteractingThisFrame(tap));
            Run("release Pick");

            // The hold target leaves while the button is held: the press ends as a tap.
            Run("press Pick", "frames 2");
            // Removing the hold target mid-press makes the release report a tap even after 0.6 s
            // held.
            cursor.ExitInteractable(hold);
            Run("wait 0.6", "release Pick");
            Assert.True(cursor.IsInteractingThisFrame(tap));

            // The hold target is removed before entering the drag target.
            cursor.ExitInteractable(hold);
            cursor.EnterInteractable(drag);
            // Moving to 965 does not start a drag, but moving on to 975 does, so the drag
            // threshold is crossed between those two moves.
            Run("press Pick", "mouse 965 540");
            Assert.False(cursor.IsDragStartThisFrame(drag));
            Run("mouse 975 540");
            Assert.True(cursor.IsDragStartThisFrame(drag));
            Run("release Pick");
            Assert.True(cursor.IsDragEndThisFrame(drag));
        }

        [Fact]
        public void BlurAndExclusiveFocusReachTheirEndValuesAndUndo()
        {
            Boot("Kitchen");
            var effects = MonoSingleton<Cameras.EffectController>.Instance;
            effects.postProfile.TryGetSettings<UnityEngine.Rendering.PostProcessing.DepthOfField>(out var dof);
            effects.postProfile.TryGetSettings<UnityEngine.Rendering.PostProcessing.Vignette>(out var vignette);
            Run("wait 3");
            // Over 0.5 s, focusing on the Food layer enables depth of field at focal length 300,
            // sets the vignette roundness to 0.9, and makes the focus camera render Default plus
            // Food; turning it off restores the earlier values.
            effects.SetBlurWithFocus(true, 0.5f, Layers.Masks.Food);
            Run("wait 0.6");
            Assert.True(dof.active);
            Assert.Equal(300, dof.focalLength.value);
            Assert.Equal(0.9f, vignette.roundness.value, 4);
            Assert.Equal(Layers.Masks.Default | Layers.Masks.Food, effects.focusCam.cullingMask);
            effects.SetBlurWithFocus(false, 0.5f);
            Run("wait 0.6");
            Assert.False(dof.active);
            Assert.Equal(1, dof.focalLength.value);
            Assert.Equal(Layers.Masks.Default, effects.focusCam.cullingMask);

            var cam = GameObject.Find("DollyCart").GetComponentInChildren<CinemachineVirtualCamera>();
            // Exclusive focus widens the dolly camera's field of view from 40 to 45 and raises the
            // fader to 0.8; undoing it returns both.
            effects.SetExclusiveFocus(true);
            Run("wait 1");
            Assert.Equal(45, cam.m_Lens.FieldOfView, 2);
            Assert.Equal(0.8f, Find<Mai.Runtime.Render.CameraFader>().fade, 2);
            effects.SetExclusiveFocus(false);
            Run("wait 1");
            Assert.Equal(40, cam.m_Lens.FieldOfView, 2);
            Assert.Equal(0, Find<Mai.Runtime.Render.CameraFader>().fade, 2);
        }

        [Fact]
        public void TreeViewCameraAimsWhereTheCursorIs()
        {
            Boot("Kitchen");
            // Mathf.DeltaAngle turns the Euler angle into a signed offset from 0. Placing the
            // cursor at the right edge or at the 960 0 edge tilts the camera 10 degrees on that
            // axis.
            Views.ChangeView(Views.treeViewManager);
            Run("mouse 1920 540", "wait 2");
            var yaw = Camera.main.transform.eulerAngles.y;
            Assert.Equal(10, Mathf.DeltaAngle(0, yaw), 0);
            Run("mouse 960 0", "wait 2");
            Assert.Equal(10, Mathf.DeltaAngle(0, Camera.main.transform.eulerAngles.x), 0);
        }

        [Fact]
        public void RecipePaperOpensItsViewAndTrailerHidesTheCursor()
        {
            Boot("Kitchen");
            PointAt("RecipePaper");
            Run("wait 0.2");
            Assert.Equal("Read", HudText(OperationButton.Left));
            Run("press Pick", "release Pick");
            Assert.Equal("RecipeView", Views.CurrentView.name);
            var dot = GameObject.Find("HintDot").transform;
            Run("wait 0.5");
            // The hint dot pulses as 1 + 0.1*sin(time), so its scale is checked against the
            // current Time.time.
            Assert.Equal(1 + Mathf.Sin(Time.time) * 0.1f, dot.localScale.x, 4);

            // Booting the Trailer scene within the same test hides the cursor and sets a fixed
            // camera background colour.
            Boot("Trailer");
            Run("frames 2");
            Assert.False(MonoSingleton<BaseCursorManager>.Instance.IsVisible);
            Assert.Equal(new Color(0.9f, 0.85f, 0.8f), Camera.main.backgroundColor);
        }
    }
}
