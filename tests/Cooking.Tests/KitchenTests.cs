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
        ViewsManager Views => MonoSingleton<ViewsManager>.Instance;

        [Fact]
        public void LevelStartsFromItsConfigAndTheNextLevelFollows()
        {
            Boot("Kitchen");
            var levels = Find<LevelManager>();
            Assert.Equal(0, levels.CurrentLevelIndex);
            Assert.Equal("Level0-Fridge", Find<Yarn.Unity.DialogueRunner>().startNode);
            var foods = GameObject.Find("FridgeFoods").transform.Cast<Transform>().Select(t => t.name);
            Assert.Equal(new[] { Tags.Beef, Tags.Garlic, Tags.GreenPepper }, foods.OrderBy(n => n));
            Assert.Equal("GlobalView", Views.CurrentView.name);

            levels.LoadNextLevel();
            Run("wait 3");
            Assert.Contains("\"levelsPlayed\": 1", File.ReadAllText(Path.Combine(dataPath, "save.json")));
            Assert.Equal(1, Find<LevelManager>().CurrentLevelIndex);
            Assert.Equal("Level1-Fridge", Find<Yarn.Unity.DialogueRunner>().startNode);
            Assert.Equal(4, GameObject.Find("FridgeFoods").transform.childCount);
        }

        [Fact]
        public void WorldButtonHighlightsEntersItsViewAndBackReturns()
        {
            Boot("Kitchen");
            var tree = GameObject.Find("Tree");
            PointAt(tree.transform.position);
            Run("wait 0.2");
            Assert.True(tree.GetComponent<OutlineComponent>().enabled);
            Assert.Equal("Look", HudText(OperationButton.Left));

            Run("press Pick", "release Pick", "frames 2");
            Assert.Equal("TreeView", Views.CurrentView.name);
            Assert.Equal("TreeViewCam", ((CinemachineVirtualCamera)Find<CinemachineBrain>().ActiveVirtualCamera).name);
            Run("wait 0.2");
            Assert.Equal("Back", HudText(OperationButton.Right));

            Views.backBlocker.Set(Views);
            Run("press Unfocus", "release Unfocus");
            Assert.Equal("TreeView", Views.CurrentView.name);

            Views.backBlocker.Unset(Views);
            Run("press Unfocus", "release Unfocus");
            Assert.Equal("GlobalView", Views.CurrentView.name);
            Assert.Equal(0.2f, Find<CMDollyCart>().m_Position, 3);
        }

        [Fact]
        public void GlobalViewScrollsAtTheScreenEdgesWithinItsTrack()
        {
            Boot("Kitchen");
            var cart = Find<CMDollyCart>();
            Run("wait 1");
            Assert.Equal(1, cart.m_Position);

            Run("mouse 1915 540", "wait 1");
            Assert.InRange(cart.m_Position, 1.1f, 1.6f);
            Run("wait 5");
            Assert.Equal(cart.m_Path.PathLength, cart.m_Position);

            Run("mouse 960 540", "axis CameraX -1", "wait 1");
            Assert.InRange(cart.m_Position, 1.4f, 1.6f);
        }

        [Fact]
        public void HudShowsAHintOnlyFromItsOwnerAfterTheDebounce()
        {
            Boot("Kitchen");
            var hud = HudController.Instance;
            hud.SetOperation(OperationButton.LeftHold, true, this, "Turn");
            Run("frames 3");
            Assert.False(GameObject.Find("LeftHoldHint"));
            Run("wait 0.1");
            Assert.Equal("Hold: Turn", HudText(OperationButton.LeftHold));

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
            var interaction = InteractionManager.Instance;
            Assert.True(WorldClickManager.Instance.IsActivated);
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
            Assert.Equal(135, knob.transform.Find("KnobModel").localEulerAngles.y, 1);
            Assert.Equal(200, fire.temperature);
            Assert.True(fire.fire.activeSelf);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path.EndsWith("FireOn"));
            Assert.Equal("Off", HudText(OperationButton.Left));

            Run("press Pick", "release Pick", "wait 0.5");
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
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => calendar.transform.GetChild(i).gameObject.activeSelf));
            Run("wait 0.4");
            Assert.True(calendar.transform.GetChild(2).gameObject.activeSelf);

            Run("click NextDayButton", "wait 3");
            Assert.False(calendar);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.False(GameObject.Find("Calendar").transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
