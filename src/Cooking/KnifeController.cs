/*
 * Drives a knife that the player picks up, slides over a cutting board and presses down to cut
 * food. A top-level state machine covers waiting, the tweened moves to and from the ready pose,
 * and cutting mode. Inside cutting mode a second machine tracks whether the blade is hovering,
 * descending, or has just finished a cut. Update only samples input into fields; FixedUpdate turns
 * those fields into a target position clamped to the board, drives the Rigidbody by velocity, and
 * then runs the cutting state. Food under the blade is gathered when a descent starts and is cut
 * when the blade reaches the board top, while the camera follows the knife's x position.
 */
using System.Collections.Generic;
using DG.Tweening;
using BzKovSoft.ObjectSlicerSamples;
using MoreMountains.Tools;
using Mai;
using Mai.Cameras;
using Mai.Clone;
using Mai.Extensions;
using Cooking.Audio;
using Cooking.Phone;
using RedBlueGames.LiteFSM;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;
using UnityEngine.Serialization;
using Rewired;
using Physics = RotaryHeart.Lib.PhysicsExtension.Physics;

namespace Cooking
{
    /// <summary>
    /// 控制一把菜刀
    /// </summary>
    [SelectionBase]
    public class KnifeController : MonoBehaviour
    {
        #region Const

        /// <summary>
        /// Layer mask and Rewired action ids used by the box casts and input reads below.
        /// </summary>
        private const int CutFoodLayerMask = Layers.Masks.Food;
        private const int KnifeDownAxis = RewiredConsts.Action.KnifeDown;
        private const int KnifeXAxis = RewiredConsts.Action.KnifeX;
        private const int KnifeRotationYAxis = RewiredConsts.Action.Rotate;
        private const int DetectKnifeAction = RewiredConsts.Action.Pick;
        private const int KnifeZAxis = RewiredConsts.Action.KnifeZ;

        #endregion

        #region Inspector

        [SerializeField]
        protected bool debug = default;

        [SerializeField]
        protected BoxCollider col = default;

        [SerializeField]
        protected Transform model = default;

        /// <summary>
        /// 刀的边框
        /// </summary>
        [SerializeField]
        protected Behaviour knifeOutline = default;

        [SerializeField]
        protected Transform knifeWaitingPoint = default;
        [SerializeField]
        protected Transform knifeReadyPoint = default;

        /// <summary>
        /// 刀切进去轴的旋转曲线
        /// </summary>
        [FormerlySerializedAs("rotationCurve")]
        [SerializeField]
        protected AnimationCurve modelRotationCurve = default;

        /// <summary>
        /// 刀从板上碰到物体时，Z 方向延伸曲线
        /// </summary>
        [SerializeField]
        protected AnimationCurve modelYCurve = default;

        /// <summary>
        /// 卉板滑动的范围
        /// </summary>
        [SerializeField]
        protected Collider cuttingBoardCollider = default;

        /// <summary>
        /// 开始时是否有激活刀
        /// </summary>
        [SerializeField]
        protected bool isActive = true;

        /// <summary>
        /// 刀转 x 角度最大
        /// </summary>
        [SerializeField]
        protected float cuttingMaxAngle = 75f;

        /// <summary>
        /// Smallest size on any single axis that still lets food be cut, checked in CanFoodBeCut.
        /// </summary>
        [SerializeField]
        protected float minCuttableExtend = 0.001f;

        /// <summary>
        /// 转动腕部关节从上到下的起始高度
        /// </summary>
        [SerializeField]
        protected float rotateStartY = 1.2f;

        /// <summary>
        /// 结束高度
        /// </summary>
        [SerializeField]
        protected float rotateEndY = 0.7f;

        /// <summary>
        /// Y 转动缩放
        /// </summary>
        [SerializeField]
        protected float yRotateScale = 1f;

        /// <summary>
        /// Turns a per-frame axis reading into a displacement, which CuttingMode_Update divides by
        /// deltaTime to get a velocity.
        /// </summary>
        [SerializeField]
        protected float knifeXScale = 0.0004f;

        [SerializeField]
        protected float knifeZScale = 0.0008f;

        /// <summary>
        /// 下压后水平方向最大变动
        /// </summary>
        [SerializeField]
        protected float downMaxXDelta = 0.003f;

        /// <summary>
        /// How far below the board top a full press takes the knife, so a full press passes below
        /// groundY, where Falling registers the cut.
        /// </summary>
        [SerializeField]
        protected float depthIntoTable = 0.1f;

        /// <summary>
        /// Virtual camera that is enabled in cutting mode. Only the x of its target follows the
        /// knife; y and z keep their values from Awake.
        /// </summary>
        [SerializeField]
        protected VirtualCameraHelper knifeVCam = default;

        /// <summary>
        /// 刀与食物的最下端必须相障多少
        /// </summary>
        [SerializeField]
        private float knifeFoodMinDistance = 0.05f;

        /// <summary>
        /// 切割后暂缓水平移动，以确定切割完成
        /// </summary>
        [SerializeField]
        protected float pauseXAfterCutting = 0.1f;

        /// <summary>
        /// 在手柄上移动刀的倍增
        /// </summary>
        [SerializeField]
        protected float controllerSensitivity = 8f;

        #endregion

        #region Fields

        /// <summary>
        /// 移动刀时记录摄像机位置
        /// </summary>
        protected Vector3 knifeVCamTargetPos;

        /// <summary>
        /// 相机跟随时位置的偏移
        /// </summary>
        protected Vector3 knifeVCamFollowOffset;

        /// <summary>
        /// 刀的朝向与食物切割方向不同时导致刀超过食物移动的范围
        /// 下一次有刀向下的操作时需要被额外移动来补上这段距离
        /// </summary>
        protected float xDebt;

        /// <summary>
        /// 上一帧刀垂直方向是否正在移动
        /// </summary>
        protected bool isVerticalMoving;

        /// <summary>
        /// 上一帧刀下沉深度是否正增加
        /// </summary>
        protected bool isFalling;

        /// <summary>
        /// 刀处于什么主状态
        /// </summary>
        protected StateMachine<KnifeState> knifeState;

        /// <summary>
        /// 刀处于什么切割状态
        /// </summary>
        protected StateMachine<CuttingState> cuttingState;

        /// <summary>
        /// 刀身的顶部与食物顶部齐平时，食物的高度
        /// </summary>
        protected float touchingY;

        /// <summary>
        /// 在这一高度之上停止向下移动
        /// </summary>
        protected float topY;

        /// <summary>
        /// 刀身不伸出时(下沉超过深度 0.1)顶部 y 坐标
        /// </summary>
        protected float minTopY;

        /// <summary>
        /// 初始角度，用于变换时复原
        /// </summary>
        protected Vector3 initialModelRotation;

        /// <summary>
        /// 初始位置，用于变换时复原
        /// </summary>
        protected Vector3 initialPosition;

        /// <summary>
        /// 当前的初始角度
        /// </summary>
        protected Vector3 currentModelRotation;

        /// <summary>
        /// 当前的位置
        /// </summary>
        protected Vector3 currentPosition;

        /// <summary>
        /// X 坐标范围
        /// </summary>
        protected Range xRange;

        /// <summary>
        /// Z 坐标范围
        /// </summary>
        protected Range zRange;

        /// <summary>
        /// 初始刚体约束，用于变换后复原
        /// </summary>
        protected RigidbodyConstraints initialRigConstraints;

        /// <summary>
        /// 记录刀累计旋转的角度
        /// </summary>
        protected float knifeRotationYDeg;

        /// <summary>
        /// Horizontal speeds in units per second, computed from input in Update and applied in
        /// FixedUpdate.
        /// </summary>
        private float knifeXV;
        private float knifeZV;

        /// <summary>
        /// 刀下压的力度
        /// </summary>
        private float knifeDown;

        /// <summary>
        /// 此帧的下压力度变化
        /// </summary>
        private float knifeDownDelta;

        /// <summary>
        /// 切割后下落到顶部的时间
        /// </summary>
        protected float timeSinceCutting;
        #endregion

        #region Unity Methods

        private void Awake()
        {
            // The original constraints are saved so that CuttingMode_Enter can restore them after
            // Start and CuttingMode_Exit have frozen the body.
            rig = GetComponent<Rigidbody>();
            initialRigConstraints = rig.constraints;
            boundsExtends = col.size / 2;
            // The top-height probe uses a box 0.02 wider in x and z than the blade, so food just
            // beside the blade also raises topY.
            posDetectExtends = boundsExtends;
            posDetectExtends.x += 0.02f;
            posDetectExtends.z += 0.02f;

            // 初始化刀的状态
            knifeState = new StateMachine<KnifeState>(new[]
            {
                new State<KnifeState>(KnifeState.Inactive),
                new State<KnifeState>(KnifeState.WaitingMode, WaitingMode_Enter, null, WaitingMode_Update),
                new State<KnifeState>(KnifeState.ToWaiting, ToWaiting_Enter),
                new State<KnifeState>(KnifeState.ToCutting, ToCutting_Enter),
                new State<KnifeState>(KnifeState.CuttingMode, CuttingMode_Enter, CuttingMode_Exit, CuttingMode_Update, CuttingMode_FixedUpdate)
            }, KnifeState.WaitingMode);

            // 初始化切割状态
            cuttingState = new StateMachine<CuttingState>(new[]
            {
                new State<CuttingState>(CuttingState.NotTouching, null, null, null, NotTouching_FixedUpdate),
                new State<CuttingState>(CuttingState.Falling, Falling_Enter, Falling_Exit, null, Falling_FixedUpdate),
                new State<CuttingState>(CuttingState.AfterCutting, AfterCutting_Enter, AfterCutting_Exit, null, AfterCutting_FixedUpdate),
            }, CuttingState.NotTouching);

            knifeVCam.Initialize();
            knifeVCamTargetPos = knifeVCam.CurrentPosition;
            // The offset is measured against the ready point, which is where the knife sits when
            // cutting begins.
            knifeVCamFollowOffset = knifeVCam.CurrentPosition - knifeReadyPoint.position;
        }

        private void Start()
        {
            initialModelRotation = currentModelRotation = knifeReadyPoint.eulerAngles;
            initialPosition = currentPosition = knifeReadyPoint.position;
            // The body stays frozen outside cutting mode, so only the tweens move the knife there.
            rig.constraints = RigidbodyConstraints.FreezeAll;

            // 计算砧板范围
            var bounds = cuttingBoardCollider.bounds;
            // Keeps the knife 0.04 in from the board's x edges and 0.05 in from its z edges.
            xRange = new Range(bounds.min.x + 0.04f, bounds.max.x - 0.04f);
            zRange = new Range(bounds.min.z + 0.05f, bounds.max.z - 0.05f);
            groundY = bounds.max.y;

            // The ready height serves both as the resting top and as the floor for topY, so food
            // can only raise that value.
            minTopY = topY = currentPosition.y;
        }

        private void Update()
        {
            knifeState.Update();
        }

        private void FixedUpdate()
        {
            knifeState.FixedUpdate();
        }

        #endregion

        #region Knife

        public Vector3 RightSideNormal => transform.right;

        public Vector3 Down => -transform.up;

        private void WaitingMode_Enter(KnifeState prevState)
        {
            NainaiCursorManager.I.IsVisible = true;
        }

        /// <summary>
        /// Hovering highlights the knife, and a Pick press while hovering starts the move to the
        /// ready pose.
        /// </summary>
        private void WaitingMode_Update()
        {
            if (!InteractionManager.Instance.isKnifeClickEnabled)
            {
                return;
            }

            if (NainaiCursorManager.I.CheckIsHovering(gameObject))
            {
                knifeOutline.enabled = true;

                if (CookInput.Player.GetButtonDown(DetectKnifeAction))
                {
                    knifeOutline.enabled = false;
                    knifeState.ChangeState(KnifeState.ToCutting);
                }
            }
            else
            {
                knifeOutline.enabled = false;
            }
        }

        /// <summary>
        /// Tweens to the waiting point over 0.3 s, then plays the deactivate sound and a wobble
        /// before switching to WaitingMode. The phone and cursor are shown at once, without waiting
        /// for the tween to finish.
        /// </summary>
        private void ToWaiting_Enter(KnifeState prevState)
        {
            // Killing any running tweens first stops an unfinished transition from fighting this
            // one or firing its own completion callback.
            transform.DOKill();
            var duration = 0.3f;
            transform.DOLocalMove(knifeWaitingPoint.localPosition, duration)
                .SetEase(Ease.InQuad);
            transform.DOLocalRotateQuaternion(knifeWaitingPoint.localRotation, duration)
                .SetEase(Ease.InQuad)
                .OnComplete(()=> 
                {
                    AudioManager.Play(FMODConstants.Events.Knife.Deactive, transform);
                    
                    var tilt = 5f;
                    transform.DOPunchRotation(new Vector3(tilt, 0, tilt), 0.5f, 10, 0.4f);

                    knifeState.ChangeState(KnifeState.WaitingMode);
                });

            Debug.Log("Reveal phone");
            knifeVCam.SetActive(false);
            NainaiCursorManager.I.IsVisible = true;

            PhoneController.Instance.RevealPhone();
        }

        private void ToCutting_Enter(KnifeState prevState)
        {
            NainaiCursorManager.I.IsVisible = false;
            // Same kill as in ToWaiting_Enter, so only this 0.5 s move to the ready pose can
            // complete and enter CuttingMode.
            transform.DOKill();

            AudioManager.Play(FMODConstants.Events.Knife.Active, transform);

            transform.DOLocalMove(knifeReadyPoint.localPosition, 0.5f);
            transform.DOLocalRotateQuaternion(knifeReadyPoint.localRotation, 0.5f)
                .OnComplete(()=>
                {
                    knifeState.ChangeState(KnifeState.CuttingMode);
                });

            knifeVCamTargetPos.x = currentPosition.x + knifeVCamFollowOffset.x;
            knifeVCam.SetActive(true, knifeVCamTargetPos);

            Debug.Log("Hide phone");
            PhoneController.Instance.HidePhone();
        }

        private void CuttingMode_Enter(KnifeState prevState)
        {
            isActive = true;
            cuttingState.ChangeState(CuttingState.NotTouching);
            NainaiCursorManager.I.IsVisible = false;
            // Restoring the saved constraints lets the velocity set in UpdatePosition actually
            // move the body.
            rig.constraints = initialRigConstraints;
        }

        private void CuttingMode_Exit(KnifeState nextState)
        {
            isActive = false;
            cuttingState.ChangeState(CuttingState.NotTouching);
            // 退出时重置刀的位置
            currentPosition = initialPosition;
            // Both the tracked target and the transform snap back to the ready pose, and the turn
            // accumulator is cleared, so the next session starts from a known pose.
            transform.position = initialPosition;
            transform.eulerAngles = initialModelRotation;

            rig.constraints = RigidbodyConstraints.FreezeAll;
            knifeRotationYDeg = 0;
            this.StopWatch("CuttingState");
        }

        private void CuttingMode_Update()
        {
            // Dividing by deltaTime turns a per-frame input amount into a speed that
            // UpdatePosition multiplies back by fixedDeltaTime. For example, a reading of 10 with
            // scale 0.0004 is 0.004 per frame; at 60 fps that is 0.24 per second, or 0.0048 per 50
            // Hz physics step.
            knifeXV = CookInput.Player.GetAxis(KnifeXAxis) * knifeXScale / Time.deltaTime;
            knifeZV = CookInput.Player.GetAxis(KnifeZAxis) * knifeZScale / Time.deltaTime;
            knifeDown = CookInput.Player.GetAxis(KnifeDownAxis);
            knifeDownDelta = CookInput.Player.GetAxisDelta(KnifeDownAxis);

            // When the X axis comes from a controller, both horizontal speeds are scaled by
            // controllerSensitivity.
            if (CookInput.IsController(KnifeXAxis))
            {
                knifeXV *= controllerSensitivity;
                knifeZV *= controllerSensitivity;
            }

            cuttingState.Update();
            
            knifeVCamTargetPos.x = currentPosition.x + knifeVCamFollowOffset.x;
            knifeVCam.SetTargetPosition(knifeVCamTargetPos);
            knifeVCam.Update();

            this.Watch("CuttingState", cuttingState.CurrentStateID);
        }

        private void CuttingMode_FixedUpdate()
        {
            // The state handlers run after UpdatePosition, so they test the target height computed
            // in this same step.
            UpdatePosition();
            UpdateYRotation();
            UpdateModelXRotation();
            cuttingState.FixedUpdate();
            col.isTrigger = knifeDownDelta != 0;    // 下压时让它成为 Trigger，以防和 CharacterController 冲突
        }

        private void UpdateModelXRotation()
        {
            var y = transform.position.y;
            // With the default heights, t maps 1.2 to 0 and 0.7 to 1 and is clamped; at y 0.95, t
            // is 0.5. The same t drives both the tilt curve and the model's z offset.
            var t = Mathf.InverseLerp(rotateStartY, rotateEndY, y);
            currentModelRotation.x = modelRotationCurve.Evaluate(t);
            model.localRotation = Quaternion.Euler(currentModelRotation);

            model.SetLocalPositionZ(modelYCurve.Evaluate(t));
        }

        private void UpdateYRotation()
        {
            // Turning is only allowed while the blade is above the food, and the total angle is
            // held between -90 and 0 degrees.
            if (cuttingState.CurrentStateID == CuttingState.NotTouching)
            {
                var rotationY = CookInput.Player.GetAxis(KnifeRotationYAxis);
                rotationY *= yRotateScale;
                knifeRotationYDeg += rotationY;
                knifeRotationYDeg = Mathf.Clamp(knifeRotationYDeg, -90, 0);
                transform.localEulerAngles = transform.localEulerAngles.GetSetY(knifeRotationYDeg);
            }
        }

        private void UpdatePosition()
        {
            this.Watch("KnifeDownDelta", knifeDownDelta);
            isFalling = knifeDownDelta > 0;
            isVerticalMoving = knifeDownDelta != 0;

            var x = knifeXV * Time.fixedDeltaTime;
            var z = knifeZV * Time.fixedDeltaTime;

            // For pauseXAfterCutting seconds after a cut the knife cannot slide. While it is
            // pressed down, each step is limited to downMaxXDelta in both x and z.
            if (cuttingState.CurrentStateID == CuttingState.AfterCutting && timeSinceCutting < pauseXAfterCutting)
            {
                x = 0;
                z = 0;
            }
            else if (knifeDown > 0)
            {
                x = Mathf.Clamp(x, -downMaxXDelta, downMaxXDelta);
                z = Mathf.Clamp(z, -downMaxXDelta, downMaxXDelta);
            }

            // A press of 0 holds the knife at topY, and a press of 1 takes it depthIntoTable below
            // the board top. Mathf.Lerp clamps the press to 0..1. For example, topY 1.0, groundY
            // 0.8, depth 0.1 and press 0.5 give 0.85.
            var y = Mathf.Lerp(topY, groundY - depthIntoTable, knifeDown);

            switch (cuttingState.CurrentStateID)
            {
                case CuttingState.NotTouching:
                case CuttingState.AfterCutting:
                    currentPosition.x += x;
                    currentPosition.z += z;
                    currentPosition.y = y;
                    break;
                // While falling only the height follows the press, so x and z stay where the
                // descent began.
                case CuttingState.Falling:
                    currentPosition.y = y;
                    break;
            }

            currentPosition.x = xRange.Clamp(currentPosition.x);
            currentPosition.z = zRange.Clamp(currentPosition.z);

            // Setting the velocity to the gap divided by the step moves the body onto the clamped
            // target in one physics step.
            rig.velocity = (currentPosition - rig.position) / Time.fixedDeltaTime;
        }

        private void NotTouching_FixedUpdate()
        {
            // 试图移到食物上
            if (knifeDownDelta > 0)
            {
                cuttingState.ChangeState(CuttingState.Falling);
                return;
            }

            // 通过射线确定能下到哪
            topY = minTopY;
            // The cast starts 0.3 above the knife and reaches 0.5 down, using the widened extents.
            // A hit lifts topY to the food's top plus knifeFoodMinDistance; no hit leaves topY at
            // the ready height.
            if (Physics.BoxCast(transform.position + Vector3.up * 0.3f, posDetectExtends, Vector3.down, out var hit, transform.localRotation, 0.5f, CutFoodLayerMask, PreviewCondition.Editor))
            {
                touchingY = hit.point.y;
                topY = touchingY + knifeFoodMinDistance;
            }

            // Max keeps topY from dropping below the ready height, even when the hit point lies
            // under it.
            topY = Mathf.Max(minTopY, topY);
        }

        private void Falling_Enter(CuttingState prevState)
        {
            Debug.Log(boundsExtends);
            // Food is gathered only once, at the start of the descent and with a blade-sized box,
            // so anything that ends up under the blade later is not cut in this stroke.
            foreach (var hit in Physics.BoxCastAll(transform.position, boundsExtends, Vector3.down, transform.localRotation, 0.5f, CutFoodLayerMask, PreviewCondition.Editor, 2, Color.yellow))
            {
                var food = hit.rigidbody.gameObject.GetComponent<FoodController>();
                if (CanFoodBeCut(food))
                {
                    PrepareObjectToBeCut(food);
                }   
            }
        }

        private bool CanFoodBeCut(FoodController food)
        {
            var state = food.foodState;

            // 通过食物的指定切割尺寸判断
            if (state.noRipeSize > food.foodConfig.minCutSize)
                return true;

            // 通过切割拍摄判断一个方向的尺寸大于切割尺寸即可切割
            var trueSize = state.noRipeSize3D;
            if (trueSize.x >= minCuttableExtend || trueSize.y >= minCuttableExtend || trueSize.z >= minCuttableExtend)
                return true;

            return false;
        }

        private void Falling_FixedUpdate()
        {
            var y = currentPosition.y;

            // Rising back to topY cancels the descent without cutting. Reaching the board top cuts
            // every collected, enabled food along the plane through the knife position, using the
            // knife's right side as the normal. If nothing was collected, a plain chop sound plays
            // instead. With topY 1.0, groundY 0.8 and depth 0.1, this needs a press of at least
            // two thirds.
            if (y >= topY)
            {
                cuttingState.ChangeState(CuttingState.NotTouching);
            }
            else if (y <= groundY)
            {
                if (coCuttingTargets.Count > 0)
                {
                    foreach (var food in coCuttingTargets)
                    {
                        if (food && food.enabled)
                        {
                            food.Cut(transform.position, RightSideNormal, null);
                            food.PlayCutFX();
                        }
                    }
                }
                else
                {
                    AudioManager.Play(FMODConstants.Events.Knife.Cut, transform);
                }

                // The cut is registered once, because the state leaves Falling at once and
                // Falling_Exit clears the targets.
                cuttingState.ChangeState(CuttingState.AfterCutting);
            }
        }

        private void Falling_Exit(CuttingState nextState)
        {
            // Clearing on every exit, including a cancelled descent, means each new descent
            // collects its targets afresh.
            ClearCoCuttingTarget();
            afterCuttingTargets.Clear();
        }

        private void AfterCutting_Enter(CuttingState prevState)
        {
            timeSinceCutting = 0;
        }

        private void AfterCutting_FixedUpdate()
        {
            timeSinceCutting += Time.fixedDeltaTime;
            // 回到顶部
            if (currentPosition.y > groundY)
            {
                cuttingState.ChangeState(CuttingState.NotTouching);
            }
        }

        private void AfterCutting_Exit(CuttingState nextState)
        {
            timeSinceCutting = 0;
        }

        #endregion

        private void ClearCoCuttingTarget()
        {
            foreach (var food in coCuttingTargets)
            {
                ResetNotCutObject(food);
            }

            coCuttingTargets.Clear();
            coCuttingGameObject.Clear();
        }

        private void PrepareObjectToBeCut(FoodController food)
        {
            // The list keeps targets in the order found, while the set mirrors it by GameObject.
            coCuttingTargets.Add(food);
            coCuttingGameObject.Add(food.gameObject);
        }

        private void ResetNotCutObject(FoodController food)
        {
        }

        /// <summary>
        /// Exposes the top-level machine so other code can read or change the knife's mode.
        /// </summary>
        public StateMachine<KnifeState> KnifeStateMachine => knifeState;

        protected readonly List<FoodController> afterCuttingTargets = new List<FoodController>();

        protected readonly List<FoodController> coCuttingTargets = new List<FoodController>();

        protected readonly HashSet<GameObject> coCuttingGameObject = new HashSet<GameObject>();
        /// <summary>
        /// Board top height, set in Start; reaching it while Falling counts as a cut.
        /// </summary>
        protected float groundY;
        protected Rigidbody rig;
        /// <summary>
        /// Half the blade collider's size, used by the descent cast.
        /// </summary>
        protected Vector3 boundsExtends;
        protected Vector3 posDetectExtends;
    }
}
