/*
 * Drives the phone the player holds in the kitchen through its states: hidden, folded, hovered and
 * watched. The tests check the state machine, the blockers, the camera effects, the sounds
 * recorded by the audio runtime and the save file. The static properties read the phone
 * controller's and phone OS's singletons and their private fields on every access, so each
 * assertion sees current values. Further tests cover the unread badge, the camera app's scan and
 * returned photo, the gallery, the printed photo on the fridge and the pause menu reached through
 * the Menu action.
 */
using System.IO;
using Cinemachine;
using Cooking.MobileSim;
using Cooking.Phone;
using FMODUnity;
using GamePlayer;
using Mai;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Cooking.Tests
{
    public class PhoneTests : GameTest
    {
        // The middle of the folded phone, where a user aims at it.
        const string OnFoldedPhone = "mouse Phone";
        /// <summary>
        /// A point over no object. Clicking there folds a watched phone again unless exclusive mode
        /// is on.
        /// </summary>
        const string OnBackground = "mouse 700 700";

        static PhoneController Phone => MonoSingleton<PhoneController>.Instance;
        static PhoneOS OS => MonoSingleton<PhoneOS>.Instance;
        /// <summary>
        /// Reads the current state id of the controller's private phoneState state machine.
        /// </summary>
        static PhoneState State => ((StateMachine<PhoneState>)Phone.Get("phoneState")).CurrentStateID;
        /// <summary>
        /// The screen counts as on while the OS's screenCanvas is enabled.
        /// </summary>
        static bool ScreenOn => ((Canvas)OS.Get("screenCanvas")).enabled;

        /// <summary>Picks the folded phone up to watch, as the player does.</summary>
        new void Watch()
        {
            // Hides the base Watch so that every call here also proves the phone reached Watching.
            base.Watch();
            Assert.Equal(PhoneState.Watching, State);
        }

        [Fact]
        public void PhoneFoldsInItsViewsRisesUnderTheCursorAndIsWatched()
        {
            Boot("Kitchen");
            // Turning the camera sideways brings the phone out folded, slid left of its rest
            // position by more than 0.01.
            Run("axis CameraX 1", "wait 0.3");
            Assert.Equal(PhoneState.Folding, State);
            Assert.True(Phone.transform.localPosition.x < -0.01f);
            // Clears the recorded sounds so that the hover below is counted on its own. Exactly
            // one hover sound must play.
            RuntimeManager.TakePlayed();
            Run("axis CameraX 0", OnFoldedPhone, "wait 1");
            Assert.Equal(PhoneState.FoldingHover, State);
            Assert.Single(RuntimeManager.TakePlayed(), p => p.Path == "event:/Phone/Hover");

            // Picking the hovered phone raises it to watch. All other interaction is blocked,
            // depth of field turns on and the focus camera renders only the Default and Phone
            // layers.
            Run("press Pick", "release Pick", "wait 0.5");
            Assert.Equal(PhoneState.Watching, State);
            Assert.True(Find<InteractionManager>().allBlocker.IsBlocked);
            var effects = MonoSingleton<Cameras.EffectController>.Instance;
            effects.postProfile.TryGetSettings<DepthOfField>(out var dof);
            Assert.True(dof.active);
            Assert.Equal(Layers.Masks.Default | Layers.Masks.Phone, effects.focusCam.cullingMask);
            var hand = GameObject.Find("PhoneHand").transform;
            var look = hand.localRotation;
            // Moving the cursor must turn the hand, shifting its forward vector by more than 0.05.
            Run("mouse 200 900", "frames 1");
            Assert.True((look * Vector3.forward - hand.localRotation * Vector3.forward).magnitude > 0.05f);

            // Over the background the left hint offers Put away. Pick then folds the phone and
            // lifts both the blocker and the depth of field.
            Run(OnBackground, "frames 1");
            Assert.Equal("Put away", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "wait 0.5");
            Assert.Equal(PhoneState.Folding, State);
            Assert.False(Find<InteractionManager>().allBlocker.IsBlocked);
            Assert.False(dof.active);

            // Switching to the tree view hides the phone, and the global view brings back the
            // folded state. HidePhone hides it and also switches the screen off.
            var views = MonoSingleton<ViewsManager>.Instance;
            views.ChangeView(views.treeViewManager);
            Run("frames 1");
            Assert.Equal(PhoneState.Hiding, State);
            views.ChangeView(views.globalViewManager);
            Run("frames 1");
            Assert.Equal(PhoneState.Folding, State);
            Phone.HidePhone();
            Run("wait 0.5");
            Assert.Equal(PhoneState.Hiding, State);
            Assert.False(ScreenOn);
        }

        [Fact]
        public void ExclusiveWatchingWidensTheViewAndBlocksFoldingAndBack()
        {
            Boot("Kitchen");
            Watch();
            // In exclusive mode a background click does not fold the phone, Back is blocked and
            // the dolly camera's field of view widens to 45. Turning exclusive off eases the view
            // back to 40 within a second and lets a click fold the phone again.
            Phone.SetExclusive(true);
            Run(OnBackground, "wait 1", "press Pick", "release Pick", "frames 2");
            Assert.Equal(PhoneState.Watching, State);
            Assert.True(MonoSingleton<ViewsManager>.Instance.backBlocker.IsBlocked);
            var cam = GameObject.Find("DollyCart").GetComponentInChildren<CinemachineVirtualCamera>();
            Assert.Equal(45, cam.m_Lens.FieldOfView, 1);

            Phone.SetExclusive(false);
            Run("wait 1");
            Assert.Equal(40, cam.m_Lens.FieldOfView, 1);
            Assert.False(MonoSingleton<ViewsManager>.Instance.backBlocker.IsBlocked);
            Run("press Pick", "release Pick", "frames 2");
            Assert.Equal(PhoneState.Folding, State);
        }

        [Fact]
        public void VibratingShakesTheHand()
        {
            Boot("Kitchen");
            Run("wait 1");
            var hand = GameObject.Find("PhoneHand").transform;
            // The hand's rest position. The hand must be off it 0.2 s after Vibrate and exactly
            // back on it one second later.
            var rest = hand.localPosition;
            RuntimeManager.TakePlayed();
            Phone.Vibrate();
            Run("wait 0.2");
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Phone/Message/Vibrate");
            Assert.NotEqual(rest, hand.localPosition);
            Run("wait 1");
            Assert.Equal(rest, hand.localPosition);
        }

        [Fact]
        public void TheOSLocksWhenFoldedCountsUnreadMessagesAndFollowsTheOpenApp()
        {
            Boot("Kitchen");
            // Shortly after boot the screen is on, the OS is asleep and no badge shows. Two
            // received messages bring the badge up with a count of 2.
            Run("wait 0.3");
            Assert.True(ScreenOn);
            Assert.True(OS.IsPhoneState(PhoneOSState.Sleep));
            var badge = GameObject.Find("HeadBar").transform.Find("UnreadBadge").gameObject;
            Assert.False(badge.activeSelf);
            OS.messageApp.onReceiveNewMessage();
            OS.messageApp.onReceiveNewMessage();
            Assert.True(badge.activeSelf);
            Assert.Equal("2", GameObject.Find("UnreadCount").GetComponent<TMPro.TMP_Text>().text);

            // Watching wakes the OS, which clears the badge. A message received while awake does
            // not bring the badge back.
            Run(OnFoldedPhone, "wait 0.3", "press Pick", "release Pick", "wait 0.5");
            Assert.True(OS.IsPhoneState(PhoneOSState.Awake));
            Assert.False(badge.activeSelf);
            OS.messageApp.onReceiveNewMessage();
            Assert.False(badge.activeSelf);

            // The header bar takes the open app's background colour: the camera's first, then the
            // message app's once the camera closes.
            var bar = GameObject.Find("HeadBar").GetComponent<Image>();
            Phone.OpenCamera();
            Assert.Equal(OS.cameraApp.background, bar.color);
            Run("click CameraClose");
            Assert.Equal(OS.messageApp.background, bar.color);
        }

        [Fact]
        public void CameraZoomsShootsScansAndHandsBackThePhoto()
        {
            Boot("Kitchen");
            Watch();
            var results = new System.Collections.Generic.List<PhotoInfo>();
            // Each sent photo is appended to results. A cancel later appends null, which is read
            // as results[1].
            Phone.OpenCamera(results.Add);
            Run("frames 1");
            var homePoint = Cameras.CamerasManager.FocusCamera.WorldToScreenPoint(GameObject.Find("HomeButton").transform.position);
            // With the camera open, moving the mouse to 100,100 still leaves the cursor within a
            // pixel of the home button's screen point.
            Run("mouse 100 100", "frames 2");
            Assert.True((new Vector2(homePoint.x, homePoint.y) - BaseCursorManager.screenPosition).magnitude < 1);
            Run("mouse 960 540");

            var phoneCam = (Camera)OS.cameraApp.Get("phoneCam");
            var slider = GameObject.Find("ZoomSlider").GetComponent<Slider>();
            // One second of zooming out stops at a field of view of 70. Ten frames of zooming in
            // bring it to about 60, and the slider shows the same value.
            Run("axis Zoom -1", "wait 1");
            Assert.Equal(70, phoneCam.fieldOfView);
            Run("axis Zoom 1", "frames 10", "axis Zoom 0", "wait 0.5");
            Assert.InRange(phoneCam.fieldOfView, 59, 61);
            Assert.Equal(phoneCam.fieldOfView, slider.value);

            // Targets where the 4x4 scan's rays go: the wok on the left half, the board upper
            // right, the serve plate lower right, and three foods held in front of them.
            GameObject Target(string name, int layer, float distance, int i0, int j0, int i1, int j1)
            {
                // Builds a box around the points at the given distance along the rays through
                // cells i0..i1 by j0..j1. The bounds start as the first cell's point and grow to
                // take in every other cell's point.
                var bounds = new Bounds(phoneCam.ViewportPointToRay(R(i0, j0)).GetPoint(distance), Vector3.zero);
                for (int i = i0; i <= i1; i++)
                {
                    for (int j = j0; j <= j1; j++)
                    {
                        bounds.Encapsulate(phoneCam.ViewportPointToRay(R(i, j)).GetPoint(distance));
                    }
                }
                // Padding of 0.02 on each axis gives the near-flat set of ray points some depth
                // and a margin, so every ray through those cells hits the box.
                return KitchenScene.Box(name, null, bounds.center, bounds.size + Vector3.one * 0.02f, layer);
            }
            // Centre of cell (i, j) of the 4x4 grid in viewport units. For example, i = 0 gives
            // 0.125 and i = 3 gives 0.875.
            Vector2 R(int i, int j) => new Vector2(0.125f + 0.25f * i, 0.125f + 0.25f * j);
            // The wok covers 8 of the 16 cells and the board and plate 4 each. The sent photo
            // reports these as 0.5, 0.25 and 0.25.
            Target("TestWok", Layers.FryPan, 0.6f, 0, 0, 1, 3);
            Target("TestBoard", Layers.CuttingBoard, 0.6f, 2, 2, 3, 3);
            var plate = Target("TestPlate", Layers.Table, 0.6f, 2, 0, 3, 1);
            plate.tag = Tags.ServePlate;
            var placer = plate.AddComponent<FoodPlacer>();
            FoodController Food(int i, int j, FoodPlacer on, float size)
            {
                // Each food is a one-cell box at 0.57, nearer than the targets at 0.6. Its
                // collider is resized to the given size and it gets a kinematic body.
                var go = Target("TestFood", Layers.Food, 0.57f, i, j, i, j);
                go.GetComponent<BoxCollider>().size = Vector3.one * size;
                go.AddComponent<Rigidbody>().isKinematic = true;
                var food = go.AddComponent<FoodController>();
                food.col = go.GetComponent<Collider>();
                food.model = go.transform;
                food.foodConfig = ScriptableObject.CreateInstance<FoodConfig>();
                food.currentPlacer = on;
                return food;
            }
            // Sets up one food on the plate's placer and two on no placer, the third of size 0.01
            // and marked as cut. The photo counts 3 foods, 1 small, 2 off any plate and 1 in the
            // serve plate.
            Food(3, 0, placer, 0.04f);
            Food(3, 3, null, 0.04f);
            var piece = Food(0, 3, null, 0.01f);
            Run("frames 1");
            piece.foodState.hasCut = true;

            RuntimeManager.TakePlayed();
            // The shot shows black at once with the shot sound, and white 0.2 s later. A retake
            // followed by a second shot and Send hands back exactly one photo.
            Run("press Shot", "release Shot");
            var shot = GameObject.Find("Shot").GetComponent<RawImage>();
            Assert.Equal(Color.black, shot.color);
            Assert.Contains(RuntimeManager.TakePlayed(), p => p.Path == "event:/Phone/Camera/Shot");
            Run("wait 0.2");
            Assert.Equal(Color.white, shot.color);
            Run("click CameraRetake", "press Shot", "release Shot", "click CameraSend");
            var info = Assert.Single(results);
            Assert.Equal((0.5f, 0.25f, 0.25f), (info.wokPercent, info.cuttingBoardPercent, info.servePlatePercent));
            Assert.Equal((3, 1, 2, 1), (info.foodCount, info.smallSizeCount, info.noPlateFoodCount, info.foodsInServe));
            // The photo records the field of view it was taken at and carries a texture. It also
            // lands in the photos app, and the phone stays watched.
            Assert.Equal(phoneCam.fieldOfView, info.FOV);
            Assert.NotNull(info.texture);
            Assert.True(OS.photosApp.HasPhotos);
            Assert.Equal(PhoneState.Watching, State);

            Phone.OpenCamera(results.Add);
            // Submitting the UI in the camera cancels it. The callback gets null, the phone stays
            // watched and the cursor is unlocked.
            Run("frames 1", "press UISubmit", "release UISubmit");
            Assert.Null(results[1]);
            Assert.Equal(PhoneState.Watching, State);
            Assert.False(BaseCursorManager.Instance.lockCursor);
        }

        [Fact]
        public void GalleryListsEachPhotoOnceAndAClickHandsItBack()
        {
            Boot("Kitchen");
            // Saves two photos straight through the phone's private API, keeping the first texture
            // for the identity check.
            var api = (PhoneAPI)Phone.Get("phoneAPI");
            var first = new Texture2D(2, 2);
            api.SavePhoto(new PhotoInfo { texture = first });
            api.SavePhoto(new PhotoInfo { texture = new Texture2D(2, 2) });
            Texture2D picked = null;
            Phone.OpenPhotoSelectApp(t => picked = t);
            Run("frames 1");
            Assert.Equal(PhoneState.Watching, State);
            var photos = GameObject.Find("Photos").transform;
            Assert.Equal(2, photos.childCount);
            // Clicking the first item hands back the first saved texture, folds the phone and
            // closes the gallery.
            Run("click PhotoItem(Clone)", "frames 1");
            Assert.Same(first, picked);
            Assert.Equal(PhoneState.Folding, State);
            Assert.False(OS.photosApp.IsActivated);

            // Reopening still lists two items, so earlier items are not listed again. Hovering the
            // phone shows Use, and after the pick the hint is gone.
            Phone.OpenPhotoSelectApp(t => picked = t);
            Run("frames 1");
            Assert.Equal(2, photos.childCount);
            Run("wait 0.5", "mouse Phone", "wait 0.2");
            Assert.Equal("Use", HudText(OperationButton.Left));
            Run("click PhotoItem(Clone)", "wait 0.2");
            Assert.Null(HudText(OperationButton.Left));
        }

        [Fact]
        public void PrintedPhotoIsDraggedTurnedAndStuckOnTheFridgeAndStaysThere()
        {
            Boot("Kitchen");
            var printer = MonoSingleton<PhotoPrinter>.Instance;
            bool placed = false;
            printer.onPhotoPlaced += () => placed = true;
            // 1.1 s after printing, the 4x3 photo sits in the photo hand at a local height of
            // 0.16.
            printer.PrintPhoto(new Texture2D(4, 3));
            Run("wait 1.1");
            var photo = GameObject.Find("PhotoHand").transform.GetChild(0);
            Assert.Equal(0.16f, photo.localPosition.y, 3);

            // Picks the photo up, carries it 0.1 right of the door's centre and turns it with
            // Rotate for two frames. Before it is dropped it is already parented to the door and
            // tilted.
            PointAt(photo.position);
            Run("press Pick", "release Pick");
            var door = GameObject.Find("FridgeDoor").transform;
            PointAt(door.position + new Vector3(0.1f, 0, 0));
            Run("axis Rotate 1", "frames 2", "axis Rotate 0");
            Assert.Same(door, photo.parent);
            Assert.NotEqual(0, photo.eulerAngles.z);
            Run("press Pick", "release Pick");
            Assert.True(placed);
            // Once dropped it lies at door.z - 0.01 - 0.0016 = door.z - 0.0116. It is written to a
            // single png that save.json refers to.
            Assert.Equal(door.position.z - 0.01f - 0.0016f, photo.position.z, 4);
            var save = File.ReadAllText(Path.Combine(dataPath, "save.json"));
            Assert.Single(Directory.GetFiles(dataPath, "*.png"));
            Assert.Contains(".png", save);

            // A second photo is dragged and placed too; photos saved within a second keep their own files.
            printer.PrintPhoto(new Texture2D(2, 2));
            Run("wait 1.1");
            var second = GameObject.Find("PhotoHand").transform.GetChild(0);
            PointAt(second.position);
            Run("press Pick", "release Pick");
            PointAt(door.position + new Vector3(-0.1f, 0, 0));
            Run("frames 1", "press Pick", "release Pick");
            Assert.Same(door, second.parent);
            // Two more photos added straight to the save slot in the same instant still give four
            // png files, one per photo.
            var slot = GameManager.DataManager.GetCurrentSlot();
            slot.AddPhoto(new Texture2D(2, 2), Vector3.zero, Quaternion.identity);
            slot.AddPhoto(new Texture2D(2, 2), Vector3.zero, Quaternion.identity);
            Assert.Equal(4, Directory.GetFiles(dataPath, "*.png").Length);

            // After booting again, the first photo on the door comes back with its 4-pixel-wide
            // texture and without a collider.
            Boot("Kitchen");
            Run("frames 1");
            var stuck = GameObject.Find("FridgeDoor").transform.GetChild(0);
            Assert.Equal(4, stuck.GetChild(0).GetComponent<Renderer>().material.mainTexture.width);
            Assert.Null(stuck.GetComponent<Collider>());
        }

        [Fact]
        public void ThePhoneActionOpensThePauseMenuWhoseButtonsResumeRestartResetAndQuit()
        {
            Boot("Kitchen");
            // Menu raises the phone to watch with the pause menu open, and Resume closes the menu.
            Run("press Menu", "release Menu", "frames 1");
            Assert.Equal(PhoneState.Watching, State);
            Assert.True(OS.pauseMenuApp.IsActivated);
            Run("click PauseResume");
            Assert.False(OS.pauseMenuApp.IsActivated);

            var levels = Find<LevelManager>();
            // Restart fades the camera while the same LevelManager lives on for a moment. 1.5 s
            // later a new LevelManager has replaced it.
            Run("press Menu", "release Menu", "frames 1", "click PauseRestart", "wait 0.3");
            Assert.True(Find<Mai.Runtime.Render.CameraFader>().fade > 0.3f);
            Assert.Same(levels, Find<LevelManager>());
            Run("wait 1.5");
            Assert.NotSame(levels, Find<LevelManager>());

            // With one level marked as played, Reset Save writes levelsPlayed 0 and returns to
            // level index 0.
            GameManager.DataManager.GetCurrentSlot().levelsPlayed = 1;
            Run("press Menu", "release Menu", "frames 1", "click PauseResetSave", "wait 2");
            Assert.Contains("\"levelsPlayed\": 0", File.ReadAllText(Path.Combine(dataPath, "save.json")));
            Assert.Equal(0, Find<LevelManager>().CurrentLevelIndex);

            // Main Menu leaves the kitchen for the Title scene.
            Run("press Menu", "release Menu", "frames 1", "click PauseMainMenu", "wait 2");
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheFirstLookAtThePhoneMarksTheSaveSlot()
        {
            Boot("Kitchen");
            // The flag starts false, is set by the first Watch and is written to save.json.
            Assert.False(GameManager.DataManager.GetCurrentSlot().hasUsedPhone);
            Watch();
            Assert.True(GameManager.DataManager.GetCurrentSlot().hasUsedPhone);
            Assert.Contains("\"hasUsedPhone\": true", File.ReadAllText(Path.Combine(dataPath, "save.json")));
        }

        [Fact]
        public void AfterAClickToFoldTheFoldHintReturnsAndThePhoneScreenTakesNoClicks()
        {
            Boot("Kitchen");
            // Opens the pause menu while the cursor is on the background, so Put away is offered.
            // After the fold the hint changes, and Run reports that PauseResume took no click.
            Run(OnBackground, "press Menu", "release Menu", "wait 0.3");
            Assert.Equal("Put away", HudText(OperationButton.Left));
            Run("press Pick", "release Pick", "wait 0.5");
            Assert.Equal(PhoneState.Folding, State);
            Assert.NotEqual("Put away", HudText(OperationButton.Left));
            Assert.Equal("PauseResume took no click", Run("click PauseResume"));

            // Opening the menu again brings back the Put away hint.
            Run("press Menu", "release Menu", "wait 0.3");
            Assert.Equal("Put away", HudText(OperationButton.Left));
        }
    }
}
