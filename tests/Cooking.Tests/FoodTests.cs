/*
 * Plays the kitchen's food handling through scripted pointer, button and axis input, and checks
 * the result through scene objects and private fields read by name. Food is hovered and outlined
 * by kind, carried as a group and put on placers. It is also cut with the knife, slid and poured
 * from the tray into the wok, examined and bitten, and cooked in hot liquid. Placers evaluate
 * their contents, and labels open over colliders in the current language. Played sound events are
 * drained with RuntimeManager.TakePlayed before an action, so later checks see only the sounds
 * that action made. Each fact boots its own Kitchen.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Cooking.BetterOutline;
using Cooking.Phone;
using FMODUnity;
using GamePlayer;
using Mai;
using UnityEngine;
using Xunit;

namespace Cooking.Tests
{
    public class FoodTests : GameTest
    {
        /// <summary>
        /// Matches spawned foods by prefab name plus the (Clone) suffix and sorts them by x, so
        /// index 0 is the leftmost. Cut halves, which carry -L or -U after that name, are not
        /// matched.
        /// </summary>
        static FoodController[] Foods(string name) =>
            Object.FindObjectsOfType<FoodController>().Where(f => f.name == name + "(Clone)").OrderBy(f => f.transform.position.x).ToArray();

        /// <summary>
        /// Walks up from the named object to its FoodPlacer, so either a placer or one of its
        /// children can be named.
        /// </summary>
        static FoodPlacer Placer(string name) => GameObject.Find(name).GetComponentInParent<FoodPlacer>();

        /// <summary>
        /// A component counts as outlined when its GameObject is in OutlineCamera's private
        /// outlineObjects list.
        /// </summary>
        static bool Outlined(Component c) => ((List<GameObject>)OutlineCamera.Instance.Get("outlineObjects")).Contains(c.gameObject);

        /// <summary>
        /// The phone's state is the current state ID of PhoneController's private LiteFSM state
        /// machine.
        /// </summary>
        static PhoneState Phone => ((RedBlueGames.LiteFSM.StateMachine<PhoneState>)PhoneController.Instance.Get("phoneState")).CurrentStateID;

        void EnterCuttingView()
        {
            // At the board's corner, beside any food on it.
            PointAt(GameObject.Find("CuttingBoard").transform.position + new Vector3(0.15f, 0.015f, -0.1f));
            // The short waits let the hover register before the click and let the view change
            // finish before the check. The check fails if the click picked up food instead.
            Run("wait 0.2", "press Pick", "release Pick", "wait 0.2");
            Assert.Equal("CuttingView", ViewsManager.Instance.CurrentView.name);
        }

        /// <summary>Points at the knife in the cutting view (whose camera follows the cursor) and takes it up.</summary>
        Transform TakeKnife()
        {
            var knife = GameObject.Find("Knife").transform;
            PointAt(knife.position);
            Run("wait 0.3");
            PointAt(knife.position);
            // Drains the played sounds so that later checks see only what follows taking the
            // knife, such as the cut sound.
            RuntimeManager.TakePlayed();
            Run("wait 0.1", "press Pick", "release Pick", "wait 0.6");
            return knife;
        }

        [Fact]
        public void HoveredFoodOutlinesItsTouchingKindAndIsCarriedOntoAPlacer()
        {
            Boot("Kitchen");
            VisitFridge();
            FillPlate();
            var garlic = Foods("Garlic");
            var beef = Foods("Beef")[0];
            PointAt(garlic[0].transform.position);
            Run("wait 0.2");
            // Hovering one garlic outlines every garlic but not the beef.
            Assert.All(garlic, g => Assert.True(Outlined(g.model)));
            Assert.False(Outlined(beef.model));
            Assert.Equal("Pick up", HudText(OperationButton.Left));

            // Drains earlier sounds so the count below includes only the pick-up and put-down
            // sounds.
            RuntimeManager.TakePlayed();
            // Holding Rotate for three frames turns the DraggingGroup to 40 degrees about y,
            // within 1 degree.
            Run("press Pick", "release Pick", "axis Rotate 1", "frames 3", "axis Rotate 0");
            Assert.All(garlic, g => Assert.Equal("DraggingGroup", g.transform.parent.name));
            // While carried, each garlic is kinematic, has a trigger collider and has no placer.
            Assert.All(garlic, g => Assert.True(g.rig.isKinematic && g.col.isTrigger && !g.currentPlacer));
            Assert.Equal(40, GameObject.Find("DraggingGroup").transform.eulerAngles.y, 1);
            Assert.False(Outlined(garlic[0].model));

            var board = GameObject.Find("CuttingBoard");
            PointAt(board.transform.position);
            Run("wait 0.2");
            Assert.True(board.GetComponentInChildren<PlacerOutline>().outline.enabled);
            Assert.Equal("Put down", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "frames 2");
            Assert.All(garlic, g => Assert.Same(board.GetComponent<FoodPlacer>(), g.currentPlacer));
            // Put down, each garlic is parented to the board and physics acts on it again.
            Assert.All(garlic, g => Assert.True(g.transform.parent == board.transform && !g.rig.isKinematic && !g.col.isTrigger));
            Assert.All(garlic, g => Assert.Equal(FoodViewState.Cutting, g.foodViewState.CurrentStateID));
            Assert.False(board.GetComponentInChildren<PlacerOutline>().outline.enabled);
            var sounds = RuntimeManager.TakePlayed().Select(p => p.Path).ToArray();
            // Exactly two garlic pick-up events must have played, along with the board's landing
            // sound.
            Assert.Equal(2, sounds.Count(p => p == "event:/Foods/Garlic/PickUp"));
            Assert.Contains("event:/Foods/Garlic/Board", sounds);
            Run("wait 0.5");
            // Each garlic must settle at the board's y plus 0.015 plus 0.0125, within a
            // millimetre. For a board at y 0.85 that is 0.8775.
            Assert.All(garlic, g => Assert.Equal(board.transform.position.y + 0.015f + 0.0125f, g.transform.position.y, 0.001f));

            // Off the food no hint of the carrying stays.
            PointAt(new Vector3(-0.3f, 0.84f, -0.18f));
            Run("wait 0.2");
            Assert.Null(HudText(OperationButton.Left));
        }

        [Fact]
        public void TheKnifeTakenUpCutsTheFoodUnderItInTwoAndGoesBack()
        {
            Boot("Kitchen");
            var board = Placer("CuttingBoard");
            // The beef sits at the board's centre and the garlic 0.16 to the right, so the first
            // chop reaches only the beef.
            var beef = Put(Tags.Beef, board, new Vector3(0, 0.033f, 0));
            var garlic = Put(Tags.Garlic, board, new Vector3(0.16f, 0.028f, 0));
            EnterCuttingView();
            var knife = TakeKnife();
            Assert.Equal(GameObject.Find("KnifeReadyPoint").transform.position, knife.position);
            Assert.Equal("KnifeCam", ((CinemachineVirtualCamera)Find<CinemachineBrain>().ActiveVirtualCamera).name);
            // Holding the knife hides the phone, and putting the knife down moves it to Folding.
            Assert.Equal(PhoneState.Hiding, Phone);
            Assert.Equal("Chop", HudText(OperationButton.Left));
            Assert.Equal("Put down", HudText(OperationButton.Right));

            // Holding KnifeDown for five frames chops, and the destroyed beef then tests false
            // through Unity's object bool conversion.
            Run("axis KnifeDown 1", "frames 5", "axis KnifeDown 0", "frames 2");
            Assert.False(beef);
            var halves = Object.FindObjectsOfType<FoodController>().Where(f => f.name.StartsWith("Beef(Clone)-")).OrderBy(f => f.name).ToArray();
            // Sorted by name, the -L half comes first, and it must lie at the smaller x.
            Assert.Equal(new[] { "Beef(Clone)-L", "Beef(Clone)-U" }, halves.Select(h => h.name));
            Assert.All(halves, h => Assert.Same(board, h.currentPlacer));
            Assert.All(halves, h => Assert.Equal(0.95f, h.foodState.blood, 2));
            Assert.True(halves[1].transform.position.x > halves[0].transform.position.x);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Foods/Beef/Cut");
            // Holding KnifeX at 10 for a second carries the knife to its limit at x -0.34, over
            // the garlic.
            Run("axis KnifeX 10", "wait 1", "axis KnifeX 0");
            Assert.Equal(-0.34f, knife.position.x, 3);
            // At the board's right end nothing lifts the knife off the food.
            Assert.Equal(GameObject.Find("KnifeReadyPoint").transform.position.y, knife.position.y, 3);
            Run("axis KnifeDown 1", "frames 5", "axis KnifeDown 0", "frames 2");
            Assert.False(garlic);
            // Past a tall food, over the empty end, the knife comes down to the ready height.
            var scallion = Put(Tags.LargeScallion, board, new Vector3(-0.12f, 0.115f, 0.11f));
            // Rotated 90 degrees about x, the scallion stands taller than the beef and garlic.
            scallion.transform.rotation = Quaternion.Euler(90, 0, 0);
            // Holding KnifeX at -10 for 2 s carries the knife to its other limit at -0.66, past
            // the scallion.
            Run("axis KnifeX -10", "wait 2", "axis KnifeX 0");
            Assert.Equal(-0.66f, knife.position.x, 3);
            Assert.Equal(GameObject.Find("KnifeReadyPoint").transform.position.y, knife.position.y, 3);

            Run("press Unfocus", "release Unfocus", "wait 0.5");
            // Unfocus sends the knife to its waiting point and clears the left-button hint.
            Assert.Equal(GameObject.Find("KnifeWaitingPoint").transform.position, knife.position);
            Assert.Equal(PhoneState.Folding, Phone);
            Assert.Null(HudText(OperationButton.Left));
        }

        [Fact]
        public void ATurnedOffCarrierPutsTheGroupBackWhereItCameFrom()
        {
            Boot("Kitchen");
            VisitFridge();
            FillPlate();
            var beef = Foods("Beef")[0];
            var start = beef.transform.position;
            PointAt(start);
            Run("wait 0.1", "press Pick", "release Pick");
            PointAt("CuttingBoard");
            Run("wait 0.2");
            Assert.NotEqual(start, beef.transform.position);
            Assert.Equal("Put down", HudText(OperationButton.Left));

            // Blocking all interaction through allBlocker ends the carry, which must return the
            // beef to its start on the plate with physics restored.
            InteractionManager.Instance.allBlocker.Set(InteractionManager.Instance);
            Run("wait 0.5");
            Assert.Equal(start, beef.transform.position);
            Assert.Same(Placer("Plate"), beef.currentPlacer);
            Assert.False(beef.rig.isKinematic);
            // No put-down hint stays once the carrying has ended.
            Assert.Null(HudText(OperationButton.Left));
        }

        [Fact]
        public void LeftWhileTheKnifeGoesBackTheCuttingViewKeepsNoHintAndNoHold()
        {
            Boot("Kitchen");
            EnterCuttingView();
            Assert.Equal("Rotate", HudText(OperationButton.Middle));
            TakeKnife();
            // The second Unfocus arrives while the knife is still going back and must still leave
            // the cutting view, with no Rotate hint left.
            Run("press Unfocus", "release Unfocus", "press Unfocus", "release Unfocus", "wait 0.5");
            Assert.Equal("GlobalView", ViewsManager.Instance.CurrentView.name);
            Assert.Null(HudText(OperationButton.Middle));

            // Switching to the tree view afterwards and moving the pointer to the screen's edge
            // must keep the tree view.
            ViewsManager.Instance.ChangeView(ViewsManager.Instance.treeViewManager);
            Run("mouse 1920 540", "wait 0.5");
            Assert.Equal("TreeView", ViewsManager.Instance.CurrentView.name);
        }

        [Fact]
        public void TheTraySlidesOnItsRailPushesTiltsToPourIntoTheWokAndGoesBack()
        {
            Boot("Kitchen");
            VisitFridge();
            var tray = Placer("Tray");
            var home = tray.transform.position;
            var beef = Put(Tags.Beef, tray, new Vector3(0, 0.045f, 0));
            // Picked up and put down again, as carried food the beef may move to another placer.
            PointAt(beef.transform.position);
            Run("wait 0.2", "press Pick", "release Pick", "wait 0.2", "press Pick", "release Pick", "wait 0.5");
            // After the pick-up and put-down the beef is still on the tray.
            Assert.Same(tray, beef.currentPlacer);
            // Pointing at the tray beside the beef picks up the tray, not the food.
            PointAt(home + new Vector3(0.07f, 0.03f, 0));
            Run("wait 0.2");
            Assert.Equal("Pick up", HudText(OperationButton.Left));
            RuntimeManager.TakePlayed();
            Run("press Pick", "release Pick");
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Wok/PickUp");

            // Past the rail's end the tray stands over the wok's front.
            var end = new Vector3(0.3f, 0.845f, -0.05f);
            PointAt(end);
            Run("wait 0.2");
            Assert.Equal(new Vector3(0, 0.97f, 0.15f), tray.transform.position);
            Assert.Equal("Pour", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "press Pick", "release Pick");
            PointAt(beef.transform.position);
            Run("press Pick", "frames 2");
            var p0 = beef.transform.position;
            var screen = Camera.main.WorldToScreenPoint(beef.transform.position);
            // The drag goes 30 pixels right of the beef's screen point and is formatted with the
            // invariant culture, so the coordinates always use a dot.
            Run(System.FormattableString.Invariant($"mouse {screen.x + 30} {screen.y}"), "frames 3", "release Pick");
            Assert.True(beef.transform.position.x > p0.x);
            // Off the tray and back onto it at the beef, the push starts there anew.
            Run("wait 0.5");
            PointAt(tray.transform.position + new Vector3(-0.08f, 0.01f, -0.05f));
            // A push that leaves the tray and comes back onto it at the beef must start again from
            // there, so the beef does not jump.
            Run("press Pick", "frames 2", "mouse 1900 100", "frames 2");
            var p1 = beef.transform.position;
            PointAt(p1);
            Run("frames 3", "release Pick");
            Assert.Equal(0, (beef.transform.position - p1).magnitude, 3);

            // Tilted, the tray pours the beef into the wok, whose collector takes it.
            Run("press Unfocus", "release Unfocus", "frames 2");
            PointAt(end);
            // Holding MouseX for a second tilts the tray, and the beef slides off into the wok's
            // placer.
            Run("wait 0.2", "press Pick", "release Pick", "axis MouseX 1", "wait 1", "axis MouseX 0", "wait 1");
            // Mathf.DeltaAngle maps the euler angle into -180..180, so a tilt compares by sign;
            // 350 would read as -10.
            Assert.Equal(10, Mathf.DeltaAngle(0, tray.transform.eulerAngles.x), 1);
            Assert.Same(KitchenScene.wokPlacer, beef.currentPlacer);
            Assert.InRange(beef.transform.position.y, 0.9f, 0.92f);
            // The wok's landing sound must carry a CollisionSpeed above 0.5.
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Foods/Beef/Wok" && p.Parameters["CollisionSpeed"] > 0.5f);

            // The first Unfocus levels the tray and the second sends it home, where the slot's
            // FoodPlacerPlacer lists it again.
            Run("press Unfocus", "release Unfocus", "wait 1");
            Assert.Equal(0, Mathf.DeltaAngle(0, tray.transform.eulerAngles.x), 1);
            Run("press Unfocus", "release Unfocus", "frames 2");
            Assert.Equal(0, (home - tray.transform.position).magnitude, 4);
            Assert.Contains(tray, GameObject.Find("TraySlot").GetComponent<FoodPlacerPlacer>().currentItems);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Wok/PutBack");
        }

        [Fact]
        public void FoodOnceCarriedMovesToThePlacerItEntersAndThePlacerEvaluatesIt()
        {
            Boot("Kitchen");
            VisitFridge();
            FillPlate();
            var beef = Foods("Beef")[0];
            var garlic = Foods("Garlic")[0];
            PointAt(beef.transform.position);
            Run("wait 0.1", "press Pick", "release Pick");
            PointAt("CuttingBoard");
            Run("wait 0.1", "press Pick", "release Pick", "frames 2");
            Assert.Same(Placer("CuttingBoard"), beef.currentPlacer);

            // Pushed or poured, each lands in the tray's collector.
            var tray = Placer("Tray");
            var drop = tray.transform.Find("Collector").position;
            // The foods are moved straight into the tray's collector instead of being pushed or
            // poured.
            beef.transform.position = drop;
            garlic.transform.position = drop + new Vector3(0.05f, 0, 0);
            Run("frames 6");
            Assert.Same(tray, beef.currentPlacer);
            Assert.Same(tray.transform, beef.transform.parent);
            // Never carried, the garlic leaves the plate and the tray does not take it.
            Assert.Null(garlic.currentPlacer);

            // Evaluate reads the tray's current contents, and the beef's frameRate is checked
            // alongside the result.
            var evaluation = tray.Evaluate();
            Assert.Equal(0.144f, evaluation.size, 4);
            Assert.Equal(2, beef.frameRate);
        }

        [Fact]
        public void ExaminedFoodTurnsWithTheCursorIsBittenAndTastedThenCarriedOn()
        {
            Boot("Kitchen");
            VisitFridge();
            FillPlate();
            var beef = Foods("Beef")[0];
            PointAt(beef.transform.position);
            Run("wait 0.1", "press Pick", "release Pick");
            PointAt("CuttingBoard");
            Run("wait 0.2");
            var group = beef.transform.parent;

            // Examine moves the carried group under FocusPoint and offers Put back on the right
            // button.
            Run("press Examine", "release Examine", "wait 0.4");
            Assert.Same(GameObject.Find("FocusPoint").transform, group.parent);
            Assert.Equal("Put back", HudText(OperationButton.Right));

            PointAt(beef.transform.position);
            var turn = group.rotation;
            // Dragging from 900,500 to 850,480 with Pick held turns the group.
            Run("press Pick", "mouse 900 500", "mouse 850 480", "release Pick");
            Assert.NotEqual(turn, group.rotation);

            PointAt(beef.transform.position);
            // Clicking the beef in the close-up bites it: the beef is destroyed, only its -L half
            // stays in the group, and the description typer shows its taste.
            Run("wait 0.1", "press Pick", "release Pick", "wait 2");
            Assert.False(beef);
            var left = group.GetComponentsInChildren<FoodController>();
            Assert.Equal(new[] { "Beef(Clone)-L" }, left.Select(f => f.name));
            Assert.Equal("Cold Not Spicy Bland Raw Beef", GameObject.Find("descriptionTyper").GetComponent<TMPro.TMP_Text>().text);

            // Unfocus returns the group to the FoodMovingManager, still dragging and with Move as
            // the hint.
            Run("press Unfocus", "release Unfocus", "wait 0.5");
            Assert.Equal("FoodMovingManager", group.parent.name);
            Assert.True(InteractionManager.Instance.FoodMovingManager.IsDragging);
            Assert.Equal("Move", HudText(OperationButton.Left));

            // Examined again, the close-up opens again, and is left.
            Run("press Examine", "release Examine", "wait 0.4");
            Assert.Same(GameObject.Find("FocusPoint").transform, group.parent);
            Run("press Unfocus", "release Unfocus", "wait 0.5");

            // Put down, the half leaves no carrying hint behind.
            PointAt(Placer("Tray").transform.position);
            Run("wait 0.2", "press Pick", "release Pick");
            PointAt(new Vector3(0.1f, 0.845f, -0.05f));
            Run("wait 0.2");
            // The half ends on the tray, and pointing away leaves no left-button hint.
            Assert.Same(Placer("Tray"), left[0].currentPlacer);
            Assert.Null(HudText(OperationButton.Left));
        }

        [Fact]
        public void FoodInTheHotWokCooksTakesItsSeasoningAndGivesItsWater()
        {
            Boot("Kitchen");
            var liquid = Find<Liquid>();
            // Oil, soy sauce and salt are added at 210 degrees, and garlic spawned at the liquid's
            // position cooks there for two seconds.
            liquid.AddContent(Seasoning.SeasoningType.Oil, 100);
            liquid.AddContent(Seasoning.SeasoningType.SoySauce, 10);
            liquid.AddContent(Seasoning.SeasoningType.Salt, 20);
            liquid.temperature = 210;
            var water = liquid.waterContributeSum;
            RuntimeManager.TakePlayed();
            var garlic = Object.Instantiate(KitchenScene.FoodPrefab(Tags.Garlic), liquid.transform.position, Quaternion.identity);
            Run("wait 2");
            var state = garlic.foodState;
            // The garlic warms to between 150 and the liquid's 210.
            Assert.InRange(state.temperature, 150, 210);
            Assert.True(state.oil > 0 && state.salt > 0 && state.soySauce > 0);
            Assert.True(state.blood < 1 && state.ripe > 0 && state.shrink < 1);
            // The liquid's water total must rise as the garlic gives up water.
            Assert.True(liquid.waterContributeSum > water);
            // The model's x scale follows shrink, to three places.
            Assert.Equal(state.shrink, garlic.model.localScale.x, 3);
            // The green channel of the colour in the property block drops below 0.9 as the garlic
            // cooks.
            Assert.True(garlic.matPropBlock.GetColor("_Color").g < 0.9f);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Foods/Garlic/Wok");
        }

        [Fact]
        public void ALabelOpensOverItsColliderInTheCurrentLanguageAndCloses()
        {
            Boot("Kitchen");
            AnnotationHelper label = null;
            EngineHost.Build(() => label = KitchenScene.Label(null));
            var config = KitchenScene.FoodPrefab(Tags.GreenPepper).foodConfig;
            FillPlate();
            var beef = Foods("Beef")[0];
            var maskParent = label.annotation.transform.Find("MaskParent");
            var bounds = beef.col.bounds;
            // The label gets the beef's collider but the green pepper's localized name, so
            // position comes from the collider and text from the string.
            label.ShowText(beef.col, $"{config.localizedName}");
            Run("wait 0.4");
            Assert.Equal("Green\n\npepper", label.textComp.text);
            // The text opens over the collider's right side at centre x plus 0.9 of the
            // half-width, 0.06 above its top, centred in z. A collider centred at x 0 with extents
            // 0.05 gives x 0.045.
            Assert.Equal(new Vector3(bounds.center.x + bounds.extents.x * 0.9f, bounds.max.y + 0.06f, bounds.center.z), label.textComp.transform.position);
            var background = label.annotation.transform.Find("Background").localScale.y;
            // The mask stands 0.2 taller than the background, to four places.
            Assert.Equal(background + 0.2f, maskParent.localScale.y, 4);

            I2.Loc.LocalizationManager.CurrentLanguageCode = "zh-CN";
            label.ShowText(beef.col, $"{config.localizedName}");
            Run("wait 0.4");
            Assert.Equal("青椒", label.textComp.text);
            // Chinese text uses line spacing -10, and switching back to English resets it to 0
            // without another ShowText.
            Assert.Equal(-10, label.textComp.lineSpacing);
            I2.Loc.LocalizationManager.CurrentLanguageCode = "en-US";
            Assert.Equal(0, label.textComp.lineSpacing);

            label.HideText();
            Run("wait 0.2");
            // Hiding collapses the mask to zero height within 0.2 s.
            Assert.Equal(0, maskParent.localScale.y);
        }
    }
}
