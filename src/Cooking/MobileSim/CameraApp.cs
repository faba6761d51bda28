/*
 * Runs the phone's camera as a state machine with three states: Idle while closed, Camera while
 * framing a shot, and View while reviewing it. OpenApp activates the app, and through
 * OnSetActivated that enters Camera. The shutter stores a PhotoInfo in currentPhotoInfo and
 * switches to View. From View, Send stores the photo through PhoneAPI and closes, and Retake
 * returns to Camera. The close button or the submit input closes without a photo, and CloseApp
 * invokes onClose before deactivating.
 */
using System;
using Mai;
using Mai.Runtime.Render;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.UI;
using BaseCursorManager = Mai.BaseCursorManager;
using Range = Mai.Range;
using Cooking.Audio;

namespace Cooking.MobileSim
{
    public class CameraApp : BaseApp
    {
        /// <summary>
        /// Receives the photo that was sent, or null when the app closed without sending one.
        /// </summary>
        public delegate void OnCloseCallback(PhotoInfo result);

        protected StateMachine<CameraAppState> state;
        
        [SerializeField]
        protected Phone.PhoneAPI phoneAPI;

        [SerializeField]
        protected GameObject cameraViewRoot;

        /// <summary>
        /// Field-of-view bounds. Awake also uses them as the zoom slider's minimum and maximum, and
        /// starts the slider at the widest value.
        /// </summary>
        [SerializeField]
        protected Range povRange = new Range(10f, 70f);

        [SerializeField]
        protected Camera phoneCam;

        [SerializeField]
        protected Slider phoneZoomSlider;

        [SerializeField]
        protected Transform homeButtonPoint;

        [SerializeField]
        protected GameObject photoViewRoot;

        [SerializeField]
        protected RawImage photoImage;

        [SerializeField]
        protected Button sendButton, retakeButton, closeButton;

        [SerializeField]
        protected float shotBlackFlashDuration = 0.15f;

        [SerializeField]
        protected PhotoXRay photoXRay;

        /// <summary>
        /// Asynchronous for closing the photo after the animation complete.
        /// </summary>
        public OnCloseCallback onClose;

        /// <summary>
        /// Current field of view, clamped to povRange each frame and mirrored to both the slider
        /// and phoneCam.
        /// </summary>
        protected float phoneCamPOV;
        protected RenderTexture phoneCamRT;

        protected PhotoInfo currentPhotoInfo;

        /// <summary>
        /// Set per session by OpenApp. When false, the close button is hidden and the submit input
        /// no longer closes the app.
        /// </summary>
        protected bool isSessionCloseable = true;
        protected override void Awake()
        {
            base.Awake();
            phoneCamPOV = phoneZoomSlider.value;
            phoneZoomSlider.minValue = povRange.from;
            phoneZoomSlider.maxValue = povRange.to;
            phoneZoomSlider.value = povRange.to;
            phoneCamRT = phoneCam.targetTexture;

            sendButton.onClick.AddListener(HandleSend);
            retakeButton.onClick.AddListener(HandleRetake);
            closeButton.onClick.AddListener(HandleClose);

            cameraViewRoot.SetActive(false);
            photoViewRoot.SetActive(false);
            
            // Idle has no callbacks. Camera and View are entered only through OnSetActivated, the
            // shutter and Retake.
            state = new StateMachine<CameraAppState>(new IState<CameraAppState>[]
            {
                new State<CameraAppState>(CameraAppState.Idle),
                new State<CameraAppState>(CameraAppState.Camera,
                    Camera_Enter, Camera_Exit, Camera_Update),
                new State<CameraAppState>(CameraAppState.View,
                    View_Enter, View_Exit, View_Update)
            }, CameraAppState.Idle);
        }

        private void Update()
        {
            state.Update();

            // Submit closes from either the Camera or the View state and passes a null photo, so
            // an unsent shot is dropped.
            if (this.isSessionCloseable && CookInput.Player.GetButtonDown(CookAction.UISubmit))
            {
                CloseApp();
            }
        }

        private void Camera_Enter(CameraAppState prevState)
        {
            phoneCam.enabled = true;
            cameraViewRoot.SetActive(true);
            BaseCursorManager.Instance.lockCursor = true;
            // Locks the cursor and moves it to where the focus camera sees the home button point.
            BaseCursorManager.Instance.ResetScreenPosition(Cameras.CamerasManager.FocusCamera.WorldToScreenPoint(homeButtonPoint.position));
        }

        private void Camera_Exit(CameraAppState nextState)
        {
            phoneCam.enabled = false;
            cameraViewRoot.SetActive(false);
            BaseCursorManager.Instance.lockCursor = false;
        }

        private void Camera_Update()
        {
            // The zoom axis is subtracted, so positive input narrows the view. For example, 70
            // with input 5 gives 65, and 65 with input -20 gives 85, which is clamped to 70.
            phoneCamPOV -= CookInput.Player.GetAxis(CookAction.CameraZoom);
            phoneCamPOV = povRange.Clamp(phoneCamPOV);
            phoneZoomSlider.value = phoneCamPOV;
            phoneCam.fieldOfView = phoneCamPOV;

            if (CookInput.Player.GetButtonDown(CookAction.CameraShutter))
            {
                TakePhoto();
                // The capture must come first because View_Enter reads currentPhotoInfo.texture.
                state.ChangeState(CameraAppState.View);
            }
        }

        private void View_Enter(CameraAppState prevState)
        {
            photoViewRoot.SetActive(true);
            photoImage.texture = currentPhotoInfo.texture;
            // The photo is first shown tinted black, and after shotBlackFlashDuration (0.15 s by
            // default) the white tint shows it unchanged, giving a shutter flash.
            photoImage.color = Color.black;
            AudioManager.Play(FMODConstants.Events.Phone.Camera.Shot, null);
            Timer.Register(shotBlackFlashDuration, () =>
            {
                photoImage.color = Color.white;
            });
        }

        private void View_Exit(CameraAppState nextState)
        {
            photoViewRoot.SetActive(false);
        }

        private void View_Update()
        {

        }

        public void OpenApp(OnCloseCallback onClose, bool closeable = true)
        {
            this.onClose = onClose;
            IsActivated = true;
            // Enabling lets Update poll input; CloseApp disables it again.
            enabled = true;
            closeButton.gameObject.SetActive(closeable);
            this.isSessionCloseable = closeable;
        }

        protected void CloseApp(PhotoInfo photo = null)
        {
            // The callback runs while the app is still active, before the state machine drops back
            // to Idle.
            onClose?.Invoke(photo);
            IsActivated = false;
            enabled = false;
        }

        protected override void OnSetActivated(bool toActive)
        {
            // Activating always starts a fresh Camera state. Deactivating returns to Idle, which
            // runs Camera_Exit or View_Exit to hide the views and unlock the cursor.
            state.ChangeState(toActive ? CameraAppState.Camera : CameraAppState.Idle);
            ViewsManager.Instance.backBlocker.Toggle(this, toActive);
        }

        public void TakePhoto()
        {
            // ScanCamera builds the PhotoInfo, and its texture is then set from the render texture
            // cached from phoneCam in Awake.
            currentPhotoInfo = photoXRay.ScanCamera(phoneCam);
            currentPhotoInfo.texture = Screenshot.CaptureRenderTextureLinear(phoneCamRT, phoneCam);
        }

        private void ConfirmPhoto()
        {
            Screenshot.SaveToFile(currentPhotoInfo.texture, $"Photo_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png");
        }

        private void HandleSend()
        {
            phoneAPI.SavePhoto(currentPhotoInfo);
            CloseApp(currentPhotoInfo);
        }

        private void HandleRetake()
        {
            // Cleared before returning to Camera; the next shutter press sets a new one.
            currentPhotoInfo = null;
            state.ChangeState(CameraAppState.Camera);
        }

        private void HandleClose()
        {
            CloseApp();
        }
    }
}
