/*
 * Moves and animates the hand-held phone with a state machine of six states. Hiding pushes the
 * phone out of view. Folding keeps it low and shifts it with the view's scroll and the cursor's
 * height, and FoldingHover raises it while the cursor is over it. Watching brings it up with the
 * screen unlocked, Camera holds it up while the camera app runs, and Ground turns the screen off.
 * Each state sets a target on a shared smooth damper, and Update applies that target after the
 * state's update. View changes, calls routed through PhoneAPI and the OS's app callbacks drive the
 * transitions.
 */
using System;
using Cinemachine;
using Cooking.Audio;
using Cooking.MobileSim;
using DG.Tweening;
using I2.Loc;
using Mai;
using Mai.Runtime.Render;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Range = Mai.Range;

namespace Cooking.Phone
{
    public class PhoneController : MonoSingleton<PhoneController>
    {
        [SerializeField]
        protected bool debug;

        [SerializeField]
        protected Transform holdingContainer, rotationContainer;

        [SerializeField]
        protected StateMachine<PhoneState> phoneState;

        [SerializeField]
        protected Collider phoneCollider;

        [SerializeField]
        protected Camera watchingCamera;

        [SerializeField]
        protected GraphicRaycaster graphicRaycaster;

        [SerializeField]
        protected PhoneOS phoneOS;

        [SerializeField]
        protected PhoneAPI phoneAPI;

        [SerializeField]
        protected Animator animator;

        /// <summary>
        /// Animator parameter hashes, computed once and reused for every SetBool.
        /// </summary>
        private static readonly int IsWatch = Animator.StringToHash("IsWatch");
        private static readonly int IsHover = Animator.StringToHash("IsHover");

        [SerializeField] private InteractableData phoneInteractable;
        [SerializeField] private InteractableData backgroundInteractable;

        [SerializeField]
        protected Transform handTrans;

        /// <summary>
        /// Added once to the hand's starting local position in SetupHandPosition.
        /// </summary>
        [SerializeField]
        protected Vector3 handOffset = new Vector3(0.1f, 0f, 0f);

        /// <summary>
        /// movingSpeed turns view scroll speed into a sideways offset while folded. foldLocalPosZ
        /// is the folded depth, and foldHoverOffsetZ is how far hovering raises the phone.
        /// </summary>
        [SerializeField]
        protected float movingSpeed = 0.05f, foldLocalPosZ = -0.25f, foldHoverOffsetZ = 0.1f;

        /// <summary>
        /// Output range for mapping cursor height to extra depth while folded.
        /// </summary>
        [SerializeField]
        protected Range deltaYRange = new Range(0f, 0.04f);

        /// <summary>
        /// Input range for that mapping; Folding_Update sets its from to Screen.height before each
        /// map.
        /// </summary>
        protected Range screenYRange = new Range();

        [SerializeField]
        protected float hidingOffsetZ = -0.2f;

        [SerializeField]
        protected float facingTargetDistance = 0.01f;

        [SerializeField]
        protected float rotatingScale = 0.3f;

        /// <summary>
        /// Every state writes a target here, and Update moves transform.localPosition toward it
        /// each frame.
        /// </summary>
        private readonly SmoothDamper3D localPosDamper = new SmoothDamper3D(0.1f);

        protected Vector3 handOriginLocalPos;
        protected Quaternion handOriginLocalRotation;

        [SerializeField]
        protected GameObject watchingBackgroundRayBlocker;

        /// <summary>
        /// Its onChange forwards each change to the exclusive focus effect, so toggling it in
        /// SetExclusive also switches that effect.
        /// </summary>
        protected CachedValue<bool> isExclusiveWatching;

        protected CinemachineVirtualCamera baseVCam, phoneVCam;

        /// <summary>
        /// Cached so the cursor hints in Watching_Update toggle only when hover actually changes.
        /// </summary>
        protected CachedValue<bool> isHoverPhone = new CachedValue<bool>();
        protected CachedValue<bool> isHoverBackground = new CachedValue<bool>();

        protected Tweener moveToHandTweener;

        private void Awake()
        {
            isExclusiveWatching = new CachedValue<bool>
            {
                onChange = (curr, prev) => Cameras.EffectController.Instance.SetExclusiveFocus(curr)
            };
            // Reparents without keeping the world pose, placing the phone at the folded depth.
            transform.SetParent(holdingContainer, false);
            transform.localPosition = new Vector3(0f, 0f, foldLocalPosZ);
            transform.localRotation = Quaternion.identity;
            phoneState = new StateMachine<PhoneState>(new IState<PhoneState>[]
            {
                new State<PhoneState>(PhoneState.Ground, Ground_Enter, Ground_Exit, Ground_Update),
                new State<PhoneState>(PhoneState.Watching, Watching_Enter, Watching_Exit, Watching_Update),
                new State<PhoneState>(PhoneState.Folding, Folding_Enter, Folding_Exit, Folding_Update),
                new State<PhoneState>(PhoneState.FoldingHover, FoldingHover_Enter, FoldingHover_Exit, FoldingHover_Update),
                new State<PhoneState>(PhoneState.Hiding, Hiding_Enter, Hiding_Exit, null),
                new State<PhoneState>(PhoneState.Camera, Camera_Enter, Camera_Exit, Camera_Update)
            });

            SetupHandPosition();
            handOriginLocalRotation = handTrans.localRotation;
            // The screen UI ignores clicks until Watching or Camera enables the raycaster.
            graphicRaycaster.enabled = false;

            // Registers this instance so calls on the PhoneAPI asset reach it.
            phoneAPI.SetPhoneController(this);
        }

        private void Start()
        {
            // Start, not Awake, picks the first state, so the OS and views have run Awake before
            // Hiding_Enter touches them; then it follows a view entered by an earlier Start.
            phoneState.Start(PhoneState.Hiding);
            HandleViewChange(false);
        }

        private void OnEnable()
        {
            // The subscription is paired with OnDisable. That method unsubscribes only while the
            // manager reports itself initialized.
            ViewsManager.Instance.onViewChanged += HandleViewChange;
        }

        private void OnDisable()
        {
            if (ViewsManager.IsInitialized)
            {
                ViewsManager.Instance.onViewChanged -= HandleViewChange;
            }
        }

        private void Update()
        {
            phoneState.Update();

            // Runs after the state update so the damper uses the target set this frame.
            transform.localPosition = localPosDamper.Update(transform.localPosition);
        }

        private void Ground_Enter(PhoneState prevState)
        {
            phoneOS.SetScreenActive(false);
            phoneOS.SetPhoneUnlock(false);
        }

        private void Ground_Exit(PhoneState nextState)
        {
            phoneOS.SetScreenActive(true);
        }

        private void Ground_Update()
        {
            if (CheckIsHoveringPhone())
            {
                if (CookInput.Player.GetButtonDown(CookAction.Interact))
                {
                    // Reparents while keeping the world pose, then eases the local rotation to
                    // identity over 0.3 s before watching.
                    transform.SetParent(holdingContainer, true);
                    transform.DOLocalRotateQuaternion(Quaternion.identity, .3f);
                    phoneState.ChangeState(PhoneState.Watching);
                }
            }
        }

        private void Watching_Enter(PhoneState prevState)
        {
            // Raises the phone to the holding container's origin.
            localPosDamper.SetTarget(Vector3.zero, 0.15f);
            phoneOS.SetPhoneUnlock(true);
            graphicRaycaster.enabled = true;
            // Blocks all interactions with this as the key; Watching_Exit unsets it.
            InteractionManager.Instance.allBlocker.Set(this);
            animator.SetBool(IsWatch, true);
            // The first look at the phone marks the save slot, which lets the fridge open.
            var slot = GameManager.DataManager.GetCurrentSlot();
            if (!slot.hasUsedPhone)
            {
                slot.hasUsedPhone = true;
                GameManager.DataManager.Save();
                ViewsManager.Instance.refrigeratorViewManager?.UpdateRefrigeratorControllerState();
            }

            Cameras.EffectController.Instance.SetBlurWithFocus(true, 0.1f, CookLayer.Phone);

            // Coming from Camera the phone is already raised, so the move-up sound is skipped,
            // matching the check in Watching_Exit.
            if (prevState != PhoneState.Camera)
            {
                AudioManager.Play(FMODConstants.Events.Phone.MoveUp, transform);
            }
        }

        private void Watching_Exit(PhoneState nextState)
        {
            handTrans.localRotation = handOriginLocalRotation;
            graphicRaycaster.enabled = false;
            // Every way out drops both hints, so neither stays once the phone is no longer watched.
            CursorUIController.Instance.ExitInteractable(this.phoneInteractable);
            CursorUIController.Instance.ExitInteractable(this.backgroundInteractable);
            this.isHoverPhone.Change(false);
            this.isHoverBackground.Change(false);
            InteractionManager.Instance.allBlocker.Unset(this);
            // Going to the camera, the phone stays raised, so the move-down sound is skipped.
            if (nextState != PhoneState.Camera)
            {
                AudioManager.Play(FMODConstants.Events.Phone.MoveDown, transform);
            }
            // Removes the blur and resets the focus mask to the default raycast layers.
            Cameras.EffectController.Instance.SetBlurWithFocus(false, 0.1f, Physics.DefaultRaycastLayers);
        }

        private void Watching_Update()
        {
            UpdateHandTrans();
            var isHoverPhone = NainaiCursorManager.I.CheckIsHovering(gameObject);
            // The background counts as hovered only when the cursor is off the phone and exclusive
            // mode is off, so exclusive mode stops a click away from folding the phone.
            var isHoverBackground = !isHoverPhone && !isExclusiveWatching.Value;

            // TryChange reports true only when the value differs, so each hint toggles once per
            // change.
            if (this.isHoverPhone.TryChange(isHoverPhone))
            {
                CursorUIController.Instance.ToggleInteractable(this.phoneInteractable, isHoverPhone);
            }

            if (this.isHoverBackground.TryChange(isHoverBackground))
            {
                CursorUIController.Instance.ToggleInteractable(this.backgroundInteractable, isHoverBackground);
            }

            if (isHoverBackground)
            {
                if (CookInput.Player.GetButtonDown(CookAction.Interact))
                {
                    CursorUIController.Instance.ExitInteractable(this.backgroundInteractable);
                    phoneState.ChangeState(PhoneState.Folding);
                }
            }
        }

        private void Folding_Enter(PhoneState prevState)
        {
            phoneOS.SetPhoneUnlock(false);

            handTrans.localRotation = handOriginLocalRotation;
            animator.SetBool(IsWatch, false);
        }

        private void Folding_Exit(PhoneState nextState)
        {

        }

        private void Folding_Update()
        {
            // On a hover hit, no target is set here because FoldingHover_Enter sets its own.
            if (CheckIsHoveringPhone())
            {
                phoneState.ChangeState(PhoneState.FoldingHover);
                return;
            }

            var targetLocalPos = new Vector3(0f, 0f, foldLocalPosZ);
            var scrollSpeed = ViewsManager.Instance.globalViewManager.ScrollSpeed;
            // For example, a scroll speed of 2 with movingSpeed 0.05 moves the target x to -0.1.
            targetLocalPos.x += -scrollSpeed * movingSpeed;
            // While the camera brain is blending, the cursor-height term is skipped and the depth
            // stays at foldLocalPosZ.
            if (!Cameras.CamerasManager.Brain.IsBlending)
            {
                screenYRange.from = Screen.height;
                targetLocalPos.z += Range.Map(BaseCursorManager.screenPosition.y, screenYRange, deltaYRange);
            }

            localPosDamper.target = targetLocalPos;
        }

        private void FoldingHover_Enter(PhoneState prevState)
        {
            phoneOS.SetPhoneUnlock(false);
            AudioManager.Play(FMODConstants.Events.Phone.Hover, transform);
            animator.SetBool(IsHover, true);
            // With the defaults, the hover depth is -0.25 + 0.1 = -0.15.
            localPosDamper.SetTarget(new Vector3(0f, 0f, foldLocalPosZ + foldHoverOffsetZ), .15f);
        }

        private void FoldingHover_Exit(PhoneState nextState)
        {
            animator.SetBool(IsHover, false);
        }

        private void FoldingHover_Update()
        {
            if (!CheckIsHoveringPhone())
            {
                phoneState.ChangeState(PhoneState.Folding);
            }
            else
            {
                if (CookInput.Player.GetButtonDown(CookAction.Interact))
                {
                    // With the cursor hidden, the click only logs an error and the phone stays in
                    // FoldingHover.
                    if (!BaseCursorManager.Instance.IsVisible)
                    {
                        Debug.LogError("Error: trying to unfold the phone while cursor is invisible!!");
                        return;
                    }

                    phoneState.ChangeState(PhoneState.Watching);
                }
            }
        }

        private void Hiding_Enter(PhoneState prevState)
        {
            phoneOS.SetScreenActive(false);
            phoneOS.SetPhoneUnlock(false);
            // With the defaults, the hiding depth is -0.25 + -0.2 = -0.45.
            localPosDamper.SetTarget(new Vector3(0f, 0f, foldLocalPosZ + hidingOffsetZ), .1f);
        }

        private void Hiding_Exit(PhoneState nextState)
        {
            phoneOS.SetScreenActive(true);

        }

        private void Camera_Enter(PhoneState prevState)
        {
            graphicRaycaster.enabled = true;
            handTrans.localRotation = Quaternion.identity;
            // Setting both the target and the position makes the phone snap up instead of easing.
            localPosDamper.target = Vector3.zero;
            transform.localPosition = Vector3.zero;
            this.baseVCam = ViewsManager.Instance.CurrentView.vCam;
            this.phoneVCam = ViewsManager.Instance.CurrentView.vCamForPhoneCam;
            // The phone's virtual camera takes the base camera's pose and is then activated.
            // Camera_Exit copies the pose back so the base camera continues from where the phone
            // camera ended.
            phoneVCam.transform.localPosition = baseVCam.transform.localPosition;
            phoneVCam.transform.localRotation = baseVCam.transform.localRotation;
            phoneVCam.gameObject.SetActive(true);
            animator.SetBool(IsWatch, true);

            if (prevState != PhoneState.Watching)
            {
                AudioManager.Play(FMODConstants.Events.Phone.MoveUp, transform);
            }
        }

        private void Camera_Exit(PhoneState nextState)
        {
            handTrans.localRotation = handOriginLocalRotation;
            baseVCam.transform.localPosition = phoneVCam.transform.localPosition;
            baseVCam.transform.localRotation = phoneVCam.transform.localRotation;
            // When both references are the same object it stays active, since deactivating it
            // would also remove the base camera.
            if (baseVCam != phoneVCam)
            {
                phoneVCam.gameObject.SetActive(false);
            }
        }

        private void Camera_Update()
        {

        }

        private Vector3 GetHandWorldPos()
        {
            var z = handOriginLocalPos.z;
            // Uses the hand's original local depth as the perspective depth.
            return BaseCursorManager.Instance.GetPerspectiveWorldPosition(z);
        }

        public void OpenCamera(CameraApp.OnCloseCallback onClose = null, bool closeable = true)
        {
            // The Camera state is entered before the app opens. On close, the phone returns to
            // Watching before the caller's callback runs.
            phoneState.ChangeState(PhoneState.Camera);
            phoneOS.OpenCamera(result =>
            {
                phoneState.ChangeState(PhoneState.Watching);
                onClose?.Invoke(result);
            }, closeable);
        }

        /// <summary>
        /// Gets photo sent from other app (Messages/Mails)
        /// </summary>
        public void OpenPhotoSelectApp(PhotosApp.OnSelectCallback onSelect)
        {
            Debug.Log("Open photo select app");
            // Watching while choosing; after a selection the phone folds, then onSelect runs.
            phoneState.ChangeState(PhoneState.Watching);
            phoneOS.OpenPhotos(result =>
            {
                phoneState.ChangeState(PhoneState.Folding);
                onSelect?.Invoke(result);
            });
        }

        /// <summary>
        /// Pausing is now done with phone.
        /// </summary>
        public void OpenPauseMenu()
        {
            phoneState.ChangeState(PhoneState.Watching);
            phoneOS.OpenPauseMenu();
        }

        /// <summary>
        /// Sends photo from message app if it was opened.
        /// </summary>
        public void SendPhoto(Action onSent = null, bool closeable = true)
        {
            phoneOS.messageApp.SendPhoto(onSent, closeable);
        }

        public void Vibrate(float level = 1f)
        {
            AudioManager.Play(FMODConstants.Events.Phone.Message.Vibrate, transform);
            
            const float duration = .4f;
            // Only while Folding is the phone nudged forward by half the hover offset (-0.25 +
            // 0.05 = -0.2). After 0.4 s it goes back to foldLocalPosZ, but only if it is still
            // folding, so another state's target is left alone.
            if (phoneState.IsNow(PhoneState.Folding))
            {
                localPosDamper.SetTarget(new Vector3(0f, 0f, foldLocalPosZ + foldHoverOffsetZ / 2f), 0.1f);
                Timer.Register(duration, () =>
                {
                    if (phoneState.IsNow(PhoneState.Folding))
                    {
                        localPosDamper.target = new Vector3(0f, 0f, foldLocalPosZ);    
                    }
                });
            }
            // The hand shake runs in every state, with an amplitude of 0.005 × level on x and y.
            handTrans.DOShakePosition(duration, new Vector3(.005f, .005f, 0f) * level);
        }

        /// <summary>
        /// Change phone state by external script.
        /// </summary>
        public void ChangePhoneState(PhoneState phoneState)
        {
            this.phoneState.ChangeState(phoneState);
        }

        public void RevealPhone()
        {
            // Does nothing unless the phone is hiding and the cursor is visible.
            if (phoneState.IsNow(PhoneState.Hiding) && BaseCursorManager.Instance.IsVisible)
            {
                phoneState.ChangeState(PhoneState.Folding);
            }
        }

        public void HidePhone()
        {
            phoneState.ChangeState(PhoneState.Hiding);
        }

        public void SetExclusive(bool toExclusive)
        {
            isExclusiveWatching.Change(toExclusive);
            // Toggles the back blocker with this as the key, as CameraApp does when it activates.
            ViewsManager.Instance.backBlocker.Toggle(this, toExclusive);
        }

        private void SetupHandPosition()
        {
            handOriginLocalPos = handTrans.localPosition;
            handOriginLocalPos += handOffset;
            // The offset origin also gives the depth used by GetHandWorldPos and UpdateHandTrans.
            handTrans.localPosition = handOriginLocalPos;
        }

        /// <summary>
        /// Sets phone state based on whether the view has phone.
        /// </summary>
        private void HandleViewChange(bool keepPhone)
        {
            // Keeping the phone, or lying on the ground, ignores view changes. Otherwise the phone
            // folds if the view shows it and hides if not, and a missing current view changes
            // nothing.
            if (keepPhone || phoneState.CurrentStateID == PhoneState.Ground)
            {
                return;
            }

            var currentView = ViewsManager.Instance.CurrentView;
            if (currentView)
            {
                this.phoneState?.ChangeState((currentView.shouldShowPhone) ? PhoneState.Folding : PhoneState.Hiding);
            }
        }

        private void UpdateHandTrans()
        {
            // The target is the cursor's perspective point at handOriginLocalPos.z ×
            // facingTargetDistance. The blend starts each frame from the rest rotation, so it
            // never accumulates; with rotatingScale 0.3 the hand turns 30% of the way toward
            // facing the target.
            var targetPos = BaseCursorManager.Instance.GetPerspectiveWorldPosition(handOriginLocalPos.z * facingTargetDistance);
            var targetRotation = GetLookQuaternion(targetPos);
            handTrans.rotation = Quaternion.Lerp(handTrans.parent.rotation * handOriginLocalRotation, targetRotation, rotatingScale);
        }

        private bool CheckIsHoveringPhone()
        {
            // Casts a ray one unit long from watchingCamera through the cursor, hitting only the
            // Phone layer.
            return Physics.Raycast(BaseCursorManager.GetPerspectiveRay(watchingCamera), 1f, CookLayer.Phone);
        }

        /// <summary>
        /// This creates the quaternion that make the hand-phone face towards the target position.
        /// </summary>
        private Quaternion GetLookQuaternion(Vector3 position, bool isBack = false)
        {
            // forward runs from the target to the hand, so the rotation's z axis points away from
            // the target; isBack reverses it.
            var forward = handTrans.position - position;
            if (isBack)
            {
                forward *= -1;
            }

            // Two cross products give an up vector perpendicular to forward that stays in the
            // plane of forward and world up.
            var right = Vector3.Cross(Vector3.up, forward);
            var up = Vector3.Cross(forward, right);

            return Quaternion.LookRotation(forward, up);
        }
    }
}
