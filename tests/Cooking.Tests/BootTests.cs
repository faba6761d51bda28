/*
 * Boots the game from its Title scene and checks how it starts up. After one frame a save file
 * with zero levels played is on disk. The GameManager and its static Events object survive a scene
 * load as a single instance, and holding Equals runs time ten times faster. The start button fades
 * out before it loads build index 1 at level 0, the exit button sets Game.Quit, and the language
 * button switches between en-US and zh-CN.
 */
using System.IO;
using System.Linq;
using GamePlayer;
using Mai.Runtime.Render;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Cooking.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void BootWritesTheSaveAndKeepsOneGameManagerAcrossLoads()
        {
            Boot("Title");
            Run("frames 1");
            // The save is checked as raw JSON text, so the key, colon, space and value must match
            // the writer's formatting exactly.
            var save = File.ReadAllText(Path.Combine(dataPath, "save.json"));
            Assert.Contains("\"levelsPlayed\": 0", save);
            var manager = Find<GameManager>();
            var events = GameManager.Events;

            SceneManager.LoadScene(1);
            Run("frames 2");

            // After build index 1 loads, exactly one GameManager exists, it is the object found
            // before the load, and the static Events object was not replaced.
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            Assert.True(manager == Find<GameManager>());
            Assert.Same(events, GameManager.Events);
        }

        [Fact]
        public void HoldingEqualsSpeedsTheGameUp()
        {
            Boot("Title");
            Run("key Equals");
            Assert.Equal(10, Time.timeScale);
            Run("keyup Equals");
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void StartFadesToBlackThenLoadsTheKitchenWhichFadesIn()
        {
            Boot("Title");
            Run("wait 3");
            var fader = Find<CameraFader>();
            Assert.Equal(0, fader.fade);

            // Timeline from the click: at 0.4 s the title scene is still active and the fade is
            // between 0.7 and 0.99, at 0.6 s the fade is full, at 1.4 s the title is still loaded,
            // and by 1.6 s build index 1 is active.
            Run("click StartButton", "wait 0.4");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.InRange(fader.fade, 0.7f, 0.99f);

            Run("wait 0.2");
            Assert.Equal(1, fader.fade);
            Run("wait 0.8");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

            Run("wait 0.2");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            var levels = Find<LevelManager>();
            Assert.Equal(0, levels.CurrentLevelIndex);
            Assert.Equal("Level0-Start", Find<Yarn.Unity.DialogueRunner>().startNode);
            // The kitchen has its own CameraFader, which starts fully black, is part-way clear at
            // 1.5 s and fully clear by 3 s.
            var kitchenFader = Find<CameraFader>();
            Assert.Equal(1, kitchenFader.fade);
            Run("wait 1.5");
            Assert.InRange(kitchenFader.fade, 0.01f, 0.99f);
            Run("wait 1.5");
            Assert.Equal(0, kitchenFader.fade);
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            Boot("Title");
            Run("click ExitButton");
            Assert.True(Game.Quit);
        }

        [Fact]
        public void LanguageButtonTogglesBetweenEnglishAndChinese()
        {
            Boot("Title");
            Run("frames 1");
            Assert.Contains("text: Title \"Cooking with Nainai\"", Run("show"));

            Run("click LanguageButton");
            Assert.Equal("zh-CN", I2.Loc.LocalizationManager.CurrentLanguageCode);
            Assert.Equal("和奶奶一起做饭", GameObject.Find("Title").GetComponent<Text>().text);

            Run("click LanguageButton");
            Assert.Equal("en-US", I2.Loc.LocalizationManager.CurrentLanguageCode);
        }
    }
}
