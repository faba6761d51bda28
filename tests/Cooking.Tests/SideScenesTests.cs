/*
 * Runs the smaller scenes that sit beside the kitchen: credits, a localization sample, the food
 * lab, a GPU graph and an infinite scroll demo. Each test checks what the scene shows, either
 * through the text that the show command returns or through its objects and components directly.
 * One test calls the function library directly without booting any scene.
 */
using System;
using System.Linq;
using Cooking.FoodLab;
using GamePlayer;
using Mopsicus.InfiniteScroll;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Cooking.Tests
{
    public class SideScenesTests : GameTest
    {
        [Fact]
        public void HoveringAPosterBringsItForwardWithItsSoundAndTextUntilAnotherTakesOver()
        {
            Boot("Credits");
            var first = GameObject.Find("Poster1").transform;
            var second = GameObject.Find("Poster2").transform;
            var home = first.position;

            // Hovering the first poster brings it 0.01 nearer along z, shows its credit text and
            // plays the hover sound.
            var screen = Run("mouse 820 540", "wait 0.4", "show");
            Assert.Contains("text: CreditsText \"Cooking with Nainai <size=0.3>(game)</size>\"", screen);
            Assert.Contains("sound: event:/Phone/Hover", screen);
            Assert.Equal(home.z - 0.01f, first.position.z, 5);

            // Off every poster the last one stays, and coming back to it plays nothing.
            screen = Run("mouse 960 100", "wait 0.2", "mouse 820 540", "wait 0.2", "show");
            Assert.Contains("(game)", screen);
            Assert.DoesNotContain("sound:", screen);

            // The second poster takes over: the first goes back to its exact place and the second
            // moves forward by 0.01.
            screen = Run("mouse 1100 540", "wait 0.4", "show");
            Assert.Contains("text: CreditsText \"Nainai <size=0.3>(grandma)</size>\"", screen);
            Assert.Contains("sound: event:/Phone/Hover", screen);
            Assert.Equal(home, first.position);
            Assert.Equal(home.z - 0.01f, second.position.z, 5);
        }

        [Fact]
        public void TheToggleSampleSwitchesTheLanguageEveryThreeSeconds()
        {
            Boot("Localization");
            // The text switches language every 3 s: English at 1 s, the other language at 3.1 s
            // and English again at 6.1 s.
            Assert.Contains("text: PlayerColor \"Your color is Red\"", Run("wait 1", "show"));
            Assert.Contains("text: PlayerColor \"你的颜色是红色\"", Run("wait 2.1", "show"));
            Assert.Contains("text: PlayerColor \"Your color is Red\"", Run("wait 3", "show"));
        }

        [Fact]
        public void FoodLabFloatsTheFoodsAndCutsEachInTwoHalvesPartedAlongTheCutter()
        {
            Boot("FoodLab");
            // Foods ignore collisions with each other, and every food starts without gravity.
            Assert.True(Physics.GetIgnoreLayerCollision(Layers.Food, Layers.Food));
            Assert.All(Find<FoodLabManager>().foods, f => Assert.False(f.rig.useGravity));

            // Three frames later each food has been cut into an upper (-U) and a lower (-L) half,
            // still floating and marked as cut.
            Run("frames 3");
            var foods = UnityEngine.Object.FindObjectsOfType<FoodController>();
            Assert.Equal(new[] { "Beef-L", "Beef-U", "Garlic-L", "Garlic-U" }, foods.Select(f => f.name).OrderBy(n => n));
            var upper = GameObject.Find("Beef-U").GetComponent<FoodController>();
            var lower = GameObject.Find("Beef-L").GetComponent<FoodController>();
            // The two beef halves end up 0.0808 apart along x.
            Assert.Equal(0.0808f, upper.transform.position.x - lower.transform.position.x, 4);
            Assert.All(foods, f => Assert.False(f.rig.useGravity));
            Assert.All(foods, f => Assert.True(f.foodState.hasCut));
        }

        [Fact]
        public void GPUGraphStepsThroughItsFunctionsMorphingBetweenThem()
        {
            Boot("GPUGraph");
            Assert.Contains("graph: Wave", Run("show"));

            // At 1.5 s the graph is about halfway into MultiWave, with the shader's transition
            // progress between 0.4 and 0.6. By 2.1 s the morph is over.
            Assert.Contains("graph: MultiWave, morphing from Wave", Run("wait 1.5", "show"));
            var shader = (ComputeShader)Find<GPUGraph>().Get("computeShader");
            Assert.InRange(shader.properties.floats[Shader.PropertyToID("_TransitionProgress")], 0.4f, 0.6f);
            // The points span -1 to 1, inside the draw bounds.
            Assert.Equal(2, shader.properties.floats[Shader.PropertyToID("_Step")] * (int)Find<GPUGraph>().Get("resolution"), 4);

            Assert.EndsWith("graph: MultiWave", Run("wait 0.6", "show"));
            // Five functions of two seconds each: after Torus comes Wave again.
            Assert.EndsWith("graph: Wave", Run("wait 8", "show"));
        }

        [Fact]
        public void RandomNextFunctionIsAnyOtherOne()
        {
            foreach (FunctionLibrary.FunctionName name in Enum.GetValues(typeof(FunctionLibrary.FunctionName)))
            {
                // For each name, 200 draws must between them hit every other name and never the
                // name itself.
                var picks = Enumerable.Range(0, 200).Select(_ => FunctionLibrary.GetRandomFunctionNameOtherThan(name)).Distinct();
                Assert.Equal(Enum.GetValues(typeof(FunctionLibrary.FunctionName)).Cast<FunctionLibrary.FunctionName>().Where(n => n != name), picks.OrderBy(n => n));
            }
        }

        [Fact]
        public void InfiniteScrollSampleFillsEachRowWithItsIndexAt150High()
        {
            Boot("Demo1");
            var content = Find<ScrollRect>().content;
            // The demo fills 100 rows. Row 42 shows its index, is 150 high and sits at -(10 + 42 *
            // 152) = -6394, so rows follow each other every 152 units below a top offset of 10.
            Assert.Equal(100, content.childCount);
            var row = (RectTransform)content.GetChild(42);
            Assert.Equal("42", row.GetComponentInChildren<Text>().text);
            Assert.Equal(150, row.sizeDelta.y);
            Assert.Equal(-(10 + 42 * 152), row.anchoredPosition.y);
        }
    }
}
