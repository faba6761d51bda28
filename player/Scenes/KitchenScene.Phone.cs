/*
 * Builds the phone held below the main camera and the photo printer that sticks photos on the
 * fridge. Phone() stacks hand, holding container, phone and body, puts a world-space canvas on the
 * body with a head bar and four apps (messages, camera, photos, pause menu), gathers them in a
 * PhoneOS, and adds a PhoneController that moves and drives the phone. One PhoneAPI instance is
 * shared by the apps, the OS and the controller. phoneAPI, phoneOS and fridgeDoor are stored in
 * static fields for parts built later; Fridge() reads fridgeDoor, so Phone() must run before it.
 */
using Cooking;
using Cooking.Classes;
using Cooking.MobileSim;
using Cooking.Phone;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GamePlayer
{
    public static partial class KitchenScene
    {
        // For the parts built after the phone (the chat, the fridge).
        public static PhoneAPI phoneAPI;
        /// <summary>
        /// Set once the OS is built, near the end of Phone().
        /// </summary>
        public static PhoneOS phoneOS;
        /// <summary>
        /// Created here as the printer's photo target; Fridge() later re-parents it under its
        /// hinge.
        /// </summary>
        public static Transform fridgeDoor;

        /// <summary>
        /// The phone in the hand below the camera: folded at the lower right, raised right of the
        /// middle to watch (its holding container points from the one pose to the other, mostly
        /// at the camera, so a hover lifts the phone under the cursor), its OS on a world-space
        /// screen; and the printer that sticks photos on the fridge.
        /// </summary>
        static partial void Phone()
        {
            // In the global view the phone is shown with the global view's own camera.
            global.shouldShowPhone = true;
            global.vCamForPhoneCam = global.vCam;
            // The focus camera draws the phone over the main camera's picture: same lens.
            focusCamera.fieldOfView = 40;
            // One instance, passed to every app, the OS and the controller, so they all work on
            // the same data.
            phoneAPI = ScriptableObject.CreateInstance<PhoneAPI>();

            // The hand sits 0.35 in front of the main camera and slightly below its centre, so it
            // moves with the camera.
            var hand = Wire.Object("PhoneHand", mainCamera.transform).transform;
            hand.localPosition = new Vector3(0, -0.025f, 0.35f);
            var holding = Wire.Object("PhoneHolding", hand).transform;
            // LookRotation of (-0.2, 0.9, -1) turns the container's forward back towards the
            // camera, upwards and a little left.
            holding.localRotation = Quaternion.LookRotation(new Vector3(-0.2f, 0.9f, -1f));
            var phone = Wire.Object("Phone", holding);
            // The body faces the camera whatever way the holding container points.
            var body = Wire.Object("PhoneBody", phone.transform).transform;
            // The inverse cancels the holding rotation, so relative to the hand the body always
            // has identity rotation, whatever the holding container's rotation is.
            body.localRotation = Quaternion.Inverse(holding.localRotation);
            body.gameObject.layer = Layers.Phone;
            // The collider on the Phone layer is what hovering and clicking the phone hit.
            body.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.07f, 0.14f, 0.008f);
            var home = Wire.Object("HomeButton", body).transform;
            home.localPosition = new Vector3(0, -0.062f, -0.005f);

            // 360 × 640 canvas units at a scale of 0.0002 make a screen of 0.072 × 0.128 m, put
            // 0.005 out on -z, beyond the collider's half-depth of 0.004.
            var canvasRect = Common.Rect("PhoneScreen", body, Vector2.zero, new Vector2(360, 640));
            canvasRect.localPosition = new Vector3(0, 0, -0.005f);
            canvasRect.localScale = Vector3.one * 0.0002f;
            var canvas = canvasRect.gameObject.AddComponent<Canvas>();
            // The world-space canvas takes events through the focus camera, and its raycaster is
            // handed to the PhoneController.
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.worldCamera = focusCamera;
            var raycaster = canvasRect.gameObject.AddComponent<GraphicRaycaster>();

            // The head bar spans y 280 to 320, the top 40 units of the 640-tall screen, with the
            // unread badge at x = 140 on it.
            var bar = Common.Rect("HeadBar", canvasRect, new Vector2(0, 300), new Vector2(360, 40));
            var badge = Common.Rect("UnreadBadge", bar, new Vector2(140, 0), new Vector2(40, 40));
            badge.gameObject.AddComponent<Image>();
            var headBar = new HeadBarHelper()
                .Set("barBackground", bar.gameObject.AddComponent<Image>())
                .Set("clockTextComp", PhoneText("Clock", bar))
                .Set("unreadBadge", badge.gameObject)
                .Set("unreadCountTextComp", PhoneText("UnreadCount", badge));

            RectTransform root;
            // PhoneApp reassigns root for each app, so each Set chain that follows fills the
            // latest app's root.
            var messageApp = PhoneApp<MessageApp>("MessageApp", canvasRect, out root);
            messageApp.Set("messagesUI", Wire.Add<MessagesUI>("Messages", root)).Set("phoneAPI", phoneAPI);
            messageApp.background = Color.white;
            messageApp.foreground = Color.black;

            var cameraApp = PhoneApp<CameraApp>("CameraApp", canvasRect, out root);
            // Off until opened: OpenApp and CloseApp switch it.
            cameraApp.enabled = false;
            // A separate camera on the main camera, disabled, that renders into a 320 × 180
            // texture with a 24-bit depth buffer; the camera view shows that texture through a
            // RawImage.
            var phoneCam = Wire.Add<Camera>("PhoneCamera", mainCamera.transform);
            phoneCam.enabled = false;
            phoneCam.targetTexture = new RenderTexture(320, 180, 24);
            var cameraView = Common.Rect("CameraView", root, Vector2.zero, new Vector2(360, 600));
            cameraView.gameObject.AddComponent<RawImage>().texture = phoneCam.targetTexture;
            var slider = Common.Rect("ZoomSlider", cameraView, new Vector2(0, -200), new Vector2(300, 20)).gameObject.AddComponent<Slider>();
            // The zoom range is 10 to 70, starting at 40, the same value the focus camera's field
            // of view is set to above.
            slider.minValue = 10;
            slider.maxValue = 70;
            slider.value = 40;
            var photoView = Common.Rect("PhotoView", root, Vector2.zero, new Vector2(360, 600));
            // Two masks: the ray mask also has Default and Plate, which the target mask lacks;
            // BackgroundTarget is a layer index, so it is shifted into a bit.
            var xray = new PhotoXRay()
                .Set("photoRayLayerMask", (LayerMask)(Layers.Masks.Default | Layers.Masks.FryPan | Layers.Masks.Table | Layers.Masks.Food | Layers.Masks.CuttingBoard | Layers.Masks.Plate | 1 << Layers.BackgroundTarget))
                .Set("photoTargetLayerMask", (LayerMask)(Layers.Masks.FryPan | Layers.Masks.Table | Layers.Masks.Food | Layers.Masks.CuttingBoard | 1 << Layers.BackgroundTarget));
            cameraApp.Set("phoneAPI", phoneAPI).Set("cameraViewRoot", cameraView.gameObject).Set("phoneCam", phoneCam)
                .Set("phoneZoomSlider", slider).Set("homeButtonPoint", home).Set("photoViewRoot", photoView.gameObject)
                .Set("photoImage", Common.Rect("Shot", photoView, Vector2.zero, new Vector2(360, 400)).gameObject.AddComponent<RawImage>())
                .Set("sendButton", Common.Button("CameraSend", photoView, "Camera/Send", new Vector2(0, -250)))
                .Set("retakeButton", Common.Button("CameraRetake", photoView, "Camera/Retake", new Vector2(0, -160)))
                .Set("closeButton", Common.Button("CameraClose", cameraView, "Camera/Close", new Vector2(0, -260)))
                .Set("photoXRay", xray);

            var photosApp = PhoneApp<PhotosApp>("PhotosApp", canvasRect, out root);
            // The photo item template is built under prefabs at 160 × 90, the same 16:9 shape as
            // the 320 × 180 phone camera texture.
            var item = Common.Rect("PhotoItem", prefabs, Vector2.zero, new Vector2(160, 90));
            var itemController = item.gameObject.AddComponent<PhotoItemController>()
                .Set("rawImage", item.gameObject.AddComponent<RawImage>());
            photosApp.Set("phoneAPI", phoneAPI).Set("photosContainer", Common.Rect("Photos", root, Vector2.zero, new Vector2(360, 600)))
                .Set("photoItemPrefab", itemController);

            // Four pause buttons, stacked 100 units apart from y = 150 down to -150.
            var pauseMenu = PhoneApp<PauseMenuApp>("PauseMenuApp", canvasRect, out root);
            pauseMenu.Set("resumeButton", Common.Button("PauseResume", root, "Pause/Resume", new Vector2(0, 150)))
                .Set("restartButton", Common.Button("PauseRestart", root, "Pause/Restart", new Vector2(0, 50)))
                .Set("mainMenuButton", Common.Button("PauseMainMenu", root, "Pause/MainMenu", new Vector2(0, -50)))
                .Set("resetSave", Common.Button("PauseResetSave", root, "Pause/ResetSave", new Vector2(0, -150)));

            // The OS lives on the canvas object and gets the canvas, the shared API, the head bar
            // and all four apps.
            phoneOS = canvasRect.gameObject.AddComponent<PhoneOS>();
            phoneOS.Set("screenCanvas", canvas).Set("phoneAPI", phoneAPI).Set("headBarHelper", headBar);
            phoneOS.messageApp = messageApp;
            phoneOS.cameraApp = cameraApp;
            phoneOS.photosApp = photosApp;
            phoneOS.pauseMenuApp = pauseMenu;

            // The controller goes on the Phone object between the holding container and the body;
            // its two Interactables give the prompts for using the phone and for putting it away.
            phone.AddComponent<PhoneController>()
                .Set("holdingContainer", holding).Set("handTrans", hand).Set("watchingCamera", focusCamera)
                .Set("facingTargetDistance", 0.5f)
                .Set("graphicRaycaster", raycaster).Set("phoneOS", phoneOS).Set("phoneAPI", phoneAPI)
                .Set("animator", phone.AddComponent<Animator>())
                .Set("phoneInteractable", Interactable("Phone/Use"))
                .Set("backgroundInteractable", Interactable("Phone/PutAway"));

            // The printer: photos come up in the hand, and stick on the fridge door behind the drag plane.
            var photoHand = Wire.Object("PhotoHand", mainCamera.transform).transform;
            // The photo hand sits right of and below the middle of the view, closer to the camera
            // than the phone.
            photoHand.localPosition = new Vector3(0.12f, -0.2f, 0.5f);
            // A 0.4 × 0.5 door, 2 cm thick, on the Fridge layer; Fridge() hinges it at x = -0.55.
            fridgeDoor = Box("FridgeDoor", world, new Vector3(-0.35f, 1f, 1.3f), new Vector3(0.4f, 0.5f, 0.02f), Layers.Fridge).transform;
            // The drag plane stands 0.02 in front of the door (z 1.28 against 1.3), is 0.8 × 0.8
            // and 1 mm thick, and sits on IgnoreRaycast; the printer's DraggingHelper is given
            // only this collider.
            var dragPlane = Box("PhotoDragPlane", world, new Vector3(-0.35f, 1f, 1.28f), new Vector3(0.8f, 0.8f, 0.001f), Layers.IgnoreRaycast);
            var photo = Box("Photo", prefabs, Vector3.zero, new Vector3(0.1f, 0.07f, 0.002f));
            Wire.Add<MeshRenderer>("Picture", photo.transform).sharedMaterial = new Material((Shader)null);
            // Created with no parent, unlike the other objects here.
            Wire.Add<PhotoPrinter>("PhotoPrinter")
                .Set("photoHandTrans", photoHand).Set("photoFridgeTrans", fridgeDoor)
                .Set("draggingHelper", new DraggingHelper { colliders = new Collider[] { dragPlane.GetComponent<Collider>() } })
                .Set("photoPrefab", photo);
        }

        /// <summary>
        /// Adds the app under parent, gives it a 360 × 600 root rect that is also stored as its
        /// "root", and returns that rect through root so the caller can fill it.
        /// </summary>
        static T PhoneApp<T>(string name, Transform parent, out RectTransform root) where T : BaseApp
        {
            var app = Wire.Add<T>(name, parent);
            root = Common.Rect(name + "Root", app.transform, Vector2.zero, new Vector2(360, 600));
            app.Set("root", root.gameObject);
            return app;
        }

        /// <summary>
        /// A 120 × 40 TextMeshPro text, used for the clock and the unread count.
        /// </summary>
        static TMP_Text PhoneText(string name, Transform parent)
            => Common.Rect(name, parent, Vector2.zero, new Vector2(120, 40)).gameObject.AddComponent<TextMeshProUGUI>();
    }
}
