/*
 * Runs the simulated phone as a singleton. It registers itself with PhoneAPI, keeps a Sleep/Awake
 * state machine that starts in Sleep, ticks the head bar every frame, and opens apps on request.
 * While the phone sleeps, each new message adds one to the head bar's unread count, and unlocking
 * clears that count. The camera and photos apps switch the head bar to themselves and, when
 * closed, call the caller's callback before switching the head bar back to the message app.
 */
using Cooking.MobileSim;
using Cooking.Phone;
using Cooking.Utilities.Constants;
using DG.Tweening;
using DimensionLib;
using Mai;
using Mai.Extensions;
using Mai.Prototype;
using RedBlueGames.LiteFSM;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.MobileSim {
    public class PhoneOS : MonoSingleton<PhoneOS> {
        [SerializeField]
        protected Canvas screenCanvas;
        [SerializeField]
        protected BaseApp[] apps;
        [SerializeField]
        protected PhoneAPI phoneAPI;
        public MessageApp messageApp;
        public CameraApp cameraApp;
        public PhotosApp photosApp;
        public PauseMenuApp pauseMenuApp;
        [SerializeField]
        protected HeadBarHelper headBarHelper;
        [SerializeField]
        protected TMP_Text timeTextComp;
        protected IntervalChecker clockUpdateInterval;
        protected int currActiveAppIndex;
        protected StateMachine<PhoneOSState> state;
        
        private void Awake() {
            phoneAPI.SetPhoneOS(this);
            // Sleep has no handlers and Awake has an update handler only. The machine is built
            // here but entered only in Start.
            this.state = new StateMachine<PhoneOSState>(
                new State<PhoneOSState>(PhoneOSState.Sleep),
                new State<PhoneOSState>(PhoneOSState.Awake, Awake_Update)
            );
            headBarHelper.Awake();
        }

        private void Start() {
            state.Start(PhoneOSState.Sleep);
        }

        /// <summary>
        /// The subscription lasts only while the component is enabled, so messages that arrive
        /// while it is disabled are not counted.
        /// </summary>
        private void OnEnable() {
            messageApp.onReceiveNewMessage += HandleNewMessage;
        }

        private void OnDisable() {
            messageApp.onReceiveNewMessage -= HandleNewMessage;
        }

        private void Update() {
            state.Update();
            this.headBarHelper.Update(Time.deltaTime);
        }

        private void Awake_Update() {
        }
        
        public void SetScreenActive(bool toActive) {
            this.screenCanvas.enabled = toActive;
        }

        public void SetPhoneUnlock(bool toUnlock) {
            // Unlocking wakes the OS and locking puts it to sleep, where new messages count as unread.
            this.state.ChangeState(toUnlock ? PhoneOSState.Awake : PhoneOSState.Sleep);

            if (toUnlock) {
                ResetUnreadMessageCount();
            }
        }

        /// <summary>
        /// closeable is passed straight to the camera app. On close, the head bar returns to the
        /// message app rather than to whichever app was shown before.
        /// </summary>
        public void OpenCamera(CameraApp.OnCloseCallback onClose = null, bool closeable = true) {
            this.headBarHelper.HandleSwitchApp(cameraApp);
            this.cameraApp.OpenApp(x => {
                onClose?.Invoke(x);
                this.headBarHelper.HandleSwitchApp(this.messageApp);
            }, closeable);
        }

        public void OpenPhotos(PhotosApp.OnSelectCallback onSelect = null) {
            this.headBarHelper.HandleSwitchApp(this.photosApp);
            this.photosApp.OpenApp(x => {
                onSelect?.Invoke(x);
                this.headBarHelper.HandleSwitchApp(this.messageApp);
            });
        }

        public void OpenPauseMenu() {
            this.pauseMenuApp.OpenApp();
        }

        public bool IsPhoneState(PhoneOSState phoneOSState) {
            return this.state.IsNow(phoneOSState);
        }

        public void ResetUnreadMessageCount() {
            this.headBarHelper.ResetMessageCount();
        }

        private void HandleNewMessage() {
            // A message counts as unread only while the phone sleeps; messages arriving while it
            // is awake add nothing.
            if (state.CurrentStateID == PhoneOSState.Sleep) {
                this.headBarHelper.AddMessageCount(1);
            }
        }
    }
}
