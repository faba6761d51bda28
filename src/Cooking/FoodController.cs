/*
 * Drives one piece of food through its whole life in the kitchen scene. Each frame it advances the
 * food's state through its FoodConfig and pushes colour, oil, shrink and extend values to the
 * renderers via one shared MaterialPropertyBlock. It exchanges water, oil, salt and soy sauce with
 * any Liquid it is inside, and decides whether the Burnable should burn from the liquid or from a
 * hot pan. Collision and trigger callbacks record what the food is touching, and Update and
 * FixedUpdate act on those records. Dragging, placing and WrapModel tie the food to placers and to
 * a freshly built wrapper object.
 */
using Mai;
using Mai.Clone;
using Mai.Extensions;
using Cooking.Audio;
using Cooking.BetterOutline;
using Cooking.Seasoning;
using RedBlueGames.LiteFSM;
using System.Collections.Generic;
using UnityEngine;

namespace Cooking
{
    [SelectionBase]
    public class FoodController : MonoBehaviour, IHighlightable, IDraggable
    {
        #region Fileds

        /// <summary>
        /// Serialized flag that nothing in this class reads.
        /// </summary>
        [SerializeField] protected bool debug;

        [Header("Render")]
        [SerializeField] public List<FoodOutline> outlines = new List<FoodOutline>();

        public Transform model;

        public FoodConfig foodConfig;
        public StateMachine<FoodViewState> foodViewState;
        public FoodState foodState;

        public Collider col;
        public FoodPlacer currentPlacer;

        [Header("Fry")]
        [SerializeField] protected FryPanController touchingPan;
        /// <summary>
        /// Point and normal of the first contact with the pan; UpdateBurnable uses them as the burn
        /// site.
        /// </summary>
        protected Vector3 touchingPanPosition;
        protected Vector3 touchingPanNormal;

        /// <summary>
        /// Liquid volume the food is currently inside, or null; every liquid exchange and the oil
        /// impulse depend on it.
        /// </summary>
        [SerializeField] protected Liquid touchingLiquid;

        [SerializeField]
        public Renderer[] renderers;
        /// <summary>
        /// One block shared by all renderers and handed to the Burnable in StartBurnable.
        /// </summary>
        public MaterialPropertyBlock matPropBlock;
        /// <summary>
        /// Must be set to true again every frame by whoever wants the highlight, because Update
        /// clears it after reading.
        /// </summary>
        public bool isHighlightingThisFrame;
        protected bool isHighlightingLastFrame;

        public bool CanAutoPlaced { get; set; }

        /// <summary>
        /// Sent unchanged to the shader's _FrameRate property.
        /// </summary>
        public int frameRate;
        /// <summary>
        /// Water released by the food that has not yet reached a liquid; it builds up while out of
        /// liquid and is flushed on the next frame in liquid.
        /// </summary>
        public float waterOutput;
        protected FryPanController fryPanController;

        public Burnable burnable;
        public Cuttable cuttable;

        public Rigidbody rig;
        /// <summary>
        /// Holds the sleep threshold saved by SetEnableSleep(false) so it can be restored later.
        /// </summary>
        float previousSleepThreshold;

        /// <summary>
        /// Shader property IDs are looked up once and reused, so no string lookups happen per
        /// frame.
        /// </summary>
        static readonly int _Color = Shader.PropertyToID("_Color");
        static readonly int _Saturation = Shader.PropertyToID("_Saturation");
        static readonly int _Lightness = Shader.PropertyToID("_Lightness");
        static readonly int _Extend = Shader.PropertyToID("_Extend");
        static readonly int _Shrink = Shader.PropertyToID("_Shrink");
        static readonly int _OilExtend = Shader.PropertyToID("_OilExtend");
        static readonly int _FrameRate = Shader.PropertyToID("_FrameRate");
        static readonly int _OilAlpha = Shader.PropertyToID("_OilAlpha");

        #endregion

        #region Unity

        private void Awake()
        {
            // The pan is taken from the view manager singleton, so it must exist before any food
            // wakes; oil impulses push along this pan's up axis.
            fryPanController = ViewsManager.Instance.firingViewManager.fryPanController;
            // Needs the Rigidbody already attached; WrapModel adds the Rigidbody before adding
            // this component for that reason.
            rig = GetComponent<Rigidbody>();
            matPropBlock = new MaterialPropertyBlock();

            // The Burnable is only disabled here and is wired and enabled in StartBurnable, after
            // fields set by WrapModel are in place.
            AwakeBurnable();
            AwakeCuttable();
        }

        private void Start()
        {
            // State and view machine may already be supplied by WrapModel or the inspector;
            // defaults are created only when they are missing.
            if (foodState == null)
            {
                foodState = new FoodState();
            }

            if (foodViewState == null)
            {
                foodViewState = new StateMachine<FoodViewState>();
            }

            foreach (var outline in outlines)
            {
                outline.outline.ResetRenders(renderers);
            }

            ApplyViewConfig();
            // Subscribed after the first ApplyViewConfig, so later view changes re-apply the
            // config through the handler.
            foodViewState.onChange += HandleViewStateChange;

            StartBurnable();
            StartCuttable();

            // Sizes are taken from world-space collider bounds. For a 0.1 cube: noRipeSize =
            // 0.001*1000 = 1 and noRipeArea = (0.1*0.2 + 0.01)*100 = 3, each multiplied by
            // sizeFactor; radius is the smallest side, 0.1.
            var size = col.bounds.size;
            foodState.noRipeSize3D = size;
            foodState.noRipeSize = size.x * size.y * size.z * 1000 * foodConfig.sizeFactor;
            foodState.noRipeArea = (size.x * (size.y + size.z) + size.z * size.y) * 100 * foodConfig.sizeFactor;
            foodState.radius = Mathf.Min(size.x, size.y, size.z);

            // The initial surface water scales with size and waits in waterOutput until the food
            // touches a liquid.
            waterOutput += foodConfig.surfaceWaterPerSize * foodState.noRipeSize;
            // Runs one Update immediately, so material values and state are applied before the
            // first rendered frame.
            Update();
        }

        private void Update()
        {
            foodViewState.Update();

            // State is advanced before UpdateLiquid, so water released this frame is flushed to
            // the liquid in the same frame.
            UpdateFoodState();
            RenderFoodState();
            UpdateLiquid();
            UpdateBurnable();

            // The highlight is edge-triggered: SetHighlight runs only when the flag differs from
            // last frame. It switches off one frame after callers stop setting the flag.
            if (isHighlightingLastFrame != isHighlightingThisFrame)
            {
                SetHighlight(isHighlightingThisFrame);
                isHighlightingLastFrame = isHighlightingThisFrame;
            }
            isHighlightingThisFrame = false;

            foreach (Renderer renderer in renderers)
            {
                // The last character of the renderer name picks the extend step; "Slice3" gives 3
                // * extendPerUnit. A non-digit fails TryParse and yields 0.
                int.TryParse(renderer.name.Substring(renderer.name.Length - 1), out int num_name);
                matPropBlock.SetFloat(_Extend, num_name * foodConfig.extendPerUnit); 
                // The block also carries the colour and oil values written by RenderFoodState
                // earlier in this Update.
                renderer.SetPropertyBlock(matPropBlock);
            }
        }

        void FixedUpdate()
        {
            foodViewState.FixedUpdate();

            FixedUpdateFoodState();
            // Oil impulses only happen while the food is in the Cooking view.
            if (foodViewState.CurrentStateID == FoodViewState.Cooking)
            {
                FixedUpdateOilMoving();
            }
        }
        #endregion

        #region Collide

        private void OnCollisionEnter(Collision other)
        {
            float speed = other.relativeVelocity.magnitude;
            // Switches on the layer of the collider that was hit; the relative speed drives the
            // "CollisionSpeed" parameter of each impact sound.
            switch (other.collider.gameObject.layer)
            {
                case Layers.PanColliderForFood:
                    touchingPan = other.gameObject.GetComponent<FryPanController>();
                    // Only the first contact point is recorded.
                    ContactPoint contact = other.GetContact(0);
                    touchingPanPosition = contact.point;
                    touchingPanNormal = contact.normal;

                    AudioManager.Play(foodConfig.wokSfx, "CollisionSpeed", speed, transform);
                    break;
                case Layers.CuttingBoard:
                    AudioManager.Play(foodConfig.boardSfx, "CollisionSpeed", speed, transform);
                    break;
                case Layers.Plate:
                    AudioManager.Play(foodConfig.plateSfx, "CollisionSpeed", speed, transform);
                    break;
                default:
                    break;
            }
        }

        private void OnCollisionExit(Collision other)
        {
            // Any exit from a pan-layer collider clears the pan, even if it belongs to another
            // pan.
            if (other.collider.gameObject.layer == Layers.PanColliderForFood)
            {
                touchingPan = null;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == Layers.Water)
            {
                touchingLiquid = other.GetComponent<Liquid>();
                // Entering a liquid gives an immediate burst: AddOil with 2.5, which it halves to
                // 1.25, and seasoning with 0.2. touchingLiquid must be set first because both read
                // it.
                AddOil(2.5f);
                AddSeasoningContent(0.2f);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Cleared only when the exiting collider belongs to the recorded liquid, so leaving an
            // overlapping second liquid keeps the current one.
            if (other.gameObject.layer == Layers.Water && touchingLiquid != null && touchingLiquid.gameObject == other.gameObject)
            {
                touchingLiquid = null;
            }
        }

        private void OnDestroy()
        {
            if (currentPlacer)
            {
                // Passes false here, while RemoveFromPlacer passes true.
                currentPlacer.OnRemoveFood(this, false);
            }
        }
        #endregion

        #region View Change
        private void HandleViewStateChange(FoodViewState curr, FoodViewState prev)
        {
            ApplyViewConfig();
        }

        public void ApplyViewConfig()
        {
            foodConfig.ApplyViewConfig(this);
        }
        #endregion

        #region Food State

        private void UpdateFoodState()
        {
            // The config returns the water released this step, which is added to the unflushed
            // total.
            waterOutput += foodConfig.UpdateFoodState(foodState, Time.deltaTime);
        }

        private void RenderFoodState()
        {
            // food color
            var color = foodConfig.originColor;
            // Ripeness is unclamped, so ripe above 1 pushes the colour past fullRipeColor. The soy
            // sauce tint is clamped; soySauce 0.5 with influence 0.4 gives t = 0.2.
            color = Color32.LerpUnclamped(color, foodConfig.fullRipeColor, foodState.ripe);
            color = Color32.Lerp(color, SeasoningBoxManager.Instance.soySauceColor, foodState.soySauce * 1 * foodConfig.sauceColorInfluence);
            matPropBlock.SetColor(_Color, color);

            // saturation & lightness
            matPropBlock.SetFloat(_Saturation, 1 + (foodState.blood - 1) * foodConfig.noBloodSaturationLoss);
            matPropBlock.SetFloat(_Lightness, 1 + (1 - foodState.blood) * foodConfig.noBloodLightnessGain);
            matPropBlock.SetFloat(_Shrink, foodState.shrink);
            // Oil 0 gives -0.2 and oil 1 gives oilExtendMax - 0.2.
            matPropBlock.SetFloat(_OilExtend, foodState.oil * foodConfig.oilExtendMax - 0.2f);
            // Alpha averages oil and ripeness; oil 1 with ripe 0 gives half of oilAlphaMax.
            matPropBlock.SetFloat(_OilAlpha, (foodState.oil * 0.5f + foodState.ripe * 0.5f) * foodConfig.oilAlphaMax);
            matPropBlock.SetFloat(_FrameRate, frameRate);
        }

        private void FixedUpdateFoodState()
        {
            // Shrink scales the child model uniformly, not this root, so the root transform keeps
            // its own scale.
            model.localScale = Vector3.one * foodState.shrink;
        }
        #endregion

        #region Cuttable
        private void AwakeCuttable()
        {

        }

        private void StartCuttable()
        {
            cuttable = model.GetComponentSafely<Cuttable>();
            // Gives the Cuttable a link back so cut pieces can reach this controller.
            cuttable.foodController = this;
        }
        #region Call By Cuttable
        public void Cut(Vector3 position, Vector3 rightSideNormal, Cuttable.CutCallback callback = null)
        {
            cuttable.Cut(position, rightSideNormal, callback);
        }

        public void PlayCutFX()
        {
            cuttable.PlayCutFX();
        }

        public void OnGeneratedFromCut()
        {
            // A piece produced by a cut adds its blood loss to the water that will be released
            // into the next liquid.
            waterOutput += foodConfig.GetCutBloodLoss(foodState);
        }
        #endregion
        #endregion
        #region Fry
        private void UpdateLiquid()
        {
            if (touchingLiquid)
            {
                float dt = Time.deltaTime;
                // Temperature eases toward the liquid's temperature with a smoothing time
                // proportional to noRipeSize, so bigger food heats more slowly.
                foodState.temperature = Mathf.SmoothDamp(foodState.temperature, touchingLiquid.temperature, ref foodState.temperatureChangeSpeed, foodState.noRipeSize * foodConfig.getTempTimePerSize);
                AddSeasoningContent(dt);
                AddOil(dt);
                // All accumulated water moves into the liquid, and the counter is then reset.
                touchingLiquid.AddContent(SeasoningType.Water, waterOutput);
                waterOutput = 0;
            }
            else
            {
                // Outside a liquid the temperature eases toward 0 at the same size-based rate.
                foodState.temperature = Mathf.SmoothDamp(foodState.temperature, 0, ref foodState.temperatureChangeSpeed, foodState.noRipeSize * foodConfig.getTempTimePerSize);
            }
        }

        private void FixedUpdateOilMoving()
        {
            if (touchingLiquid && RandomHelper.GetRandomRateResult(touchingLiquid.oilForceRate))
            {
                // The push follows the pan's up axis, jittered by up to 0.2 in any direction, and
                // only fires when the random rate check passes in this physics step.
                var randomVec = fryPanController.transform.up + Random.insideUnitSphere * 0.2f; // offset
                rig.AddForce(randomVec * touchingLiquid.OilForce, ForceMode.Impulse);
            }
        }

        private void AddOil(float dt)
        {
            // Soy sauce counts as half oil here; oil 0.3 with soy 0.2 gives 0.4.
            float oilPersentOn = touchingLiquid.oilPercent + touchingLiquid.soySaucePercent / 2;

            float addStep = foodConfig.GetAddOilStep(foodState.temperature, foodState.Size, oilPersentOn, dt / 2);
            float oilBefore = foodState.oil;
            // Oil stays in 0..1 and the step is recomputed from the clamped result. With oil 0.95
            // and step 0.1, oil becomes 1, and the liquid loses only 0.05, so the total is
            // conserved. A negative step returns oil to the liquid.
            foodState.oil = Mathf.Clamp01(foodState.oil + addStep);
            addStep = foodState.oil - oilBefore;
            touchingLiquid.AddContent(SeasoningType.Oil, -addStep);
        }

        private void AddSeasoningContent(float dt)
        {
            var saltBefore = foodState.salt;
            var sauceBefore = foodState.soySauce;

            foodState.salt = foodConfig.GetSeasoning(foodState.salt, touchingLiquid.saltPercent, foodState.temperature, dt);
            foodState.soySauce = foodConfig.GetSeasoning(foodState.soySauce, touchingLiquid.soySaucePercent, foodState.temperature, dt);

            // The liquid receives the negative of what the food absorbed, so gains in the food are
            // taken from the liquid and losses are added to it.
            touchingLiquid.AddContent(SeasoningType.Salt, saltBefore - foodState.salt);
            touchingLiquid.AddContent(SeasoningType.SoySauce, sauceBefore - foodState.soySauce);
        }

        private void AwakeBurnable()
        {
            burnable = gameObject.GetComponentSafely<Burnable>();
            burnable.enabled = false;
        }

        private void StartBurnable()
        {
            // The Burnable draws with the same model, collider, renderers and property block, so
            // its values share that block with this class.
            burnable.model = model;
            burnable.collider = col;
            burnable.renderers = renderers;
            burnable.matPropBlock = matPropBlock;

            burnable.enabled = true;
        }

        private void UpdateBurnable()
        {
            // A liquid above 120 takes priority over a hot pan. When neither is hot, burning is
            // stopped every frame.
            if (touchingLiquid && touchingLiquid.temperature > 120)
            {
                Vector3 center = col.bounds.center;
                Vector3 vec = touchingLiquid.Up;
                // create a fire
                center -= vec * 3;
                Vector3 burnPoint = col.ClosestPoint(center);

                burnable.ActiveBurning(burnPoint, touchingLiquid.Up, foodConfig.GetBurnStrength(touchingLiquid.temperature));
            }
            else if (touchingPan && touchingPan.temperature > 120)
            {
                burnable.ActiveBurning(touchingPanPosition, touchingPanNormal, foodConfig.GetBurnStrength(touchingPan.temperature));
            }
            else
            {
                burnable.DeactiveBurning();
            }
        }
        #endregion
        #region Interface IDraggable

        public void SetHighlight(bool enable)
        {
            foreach (var outline in outlines)
            {
                outline.ToggleOutline(enable);
            }
        }

        public Vector3 Position => transform.position;

        public void OnStartDragging()
        {
            // While dragged, physics is paused and the collider becomes a trigger so the food does
            // not push other objects. It also leaves its placer and cannot be auto-placed.
            rig.SetActive(false, false);
            col.isTrigger = true;
            CanAutoPlaced = false;

            RemoveFromPlacer();
            AudioManager.Play(foodConfig.pickSfx, transform);
        }

        public void OnEndDragging(IFoodPlacer placer = null, RaycastHit rayHit = default)
        {
            rig.SetActive(true, false);
            col.isTrigger = false;
            CanAutoPlaced = true;

            // A null placer is allowed and just leaves the food unplaced.
            AddToPlacer(placer, rayHit);
        }
        #endregion

        public void SetBottomPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        public void SetContainer(Transform container)
        {
            // Checks that the transform still exists. The world pose is kept when the food is
            // reparented.
            if (transform)
            {
                transform.SetParent(container, true);
            }
        }

        public void ChangeView(FoodViewState state)
        {
            foodViewState.ChangeState(state);
        }

        public void RemoveFromPlacer()
        {
            if (currentPlacer)
            {
                currentPlacer.OnRemoveFood(this, true);
            }
            // Cleared even when there was no placer.
            currentPlacer = null;
        }

        public void AddToPlacer(IFoodPlacer placer = null, RaycastHit rayHit = default)
        {
            // The placer must be null or a FoodPlacer; any other IFoodPlacer makes this cast
            // throw.
            currentPlacer = (FoodPlacer)placer;
            if (currentPlacer)
            {
                currentPlacer.OnPlaceFood(this, rayHit);
            }
        }

        public void SetEnableSleep(bool enable)
        {
            // Calls should alternate. Two disables in a row cache 0, and enabling before any
            // disable also restores 0.
            if (enable)
            {
                rig.sleepThreshold = previousSleepThreshold; // revert to the previous value
            }
            else
            {
                previousSleepThreshold = rig.sleepThreshold; // cache the current value
                // A threshold of 0 keeps the body from ever going to sleep.
                rig.sleepThreshold = 0;
            }
        }

        /// <summary>
        /// Builds a new root with the model's name, on the Food layer and tag, in the model's old
        /// place in the hierarchy (same parent, pose and sibling index). The model is moved under
        /// it at zero local pose, then the root gets a convex collider, a Rigidbody and a
        /// controller, optionally copying state from another food.
        /// </summary>
        public static FoodController WrapModel(GameObject model, FoodController from = null)
        {
            Transform target = model.transform;
            var obj = new GameObject(model.name)
            {
                layer = Layers.Food,
                tag = Tags.Food,
            };
            var trans = obj.transform;
            trans.SetParent(target.parent, false);
            trans.localPosition = target.localPosition;
            trans.localRotation = target.localRotation;
            trans.SetSiblingIndex(target.GetSiblingIndex());
            target.SetParent(trans, false);
            target.localPosition = Vector3.zero;
            target.localRotation = Quaternion.identity;

            var targetModel = FindRenderableModel(target);

            // Reuses the first enabled MeshCollider on the model itself; otherwise it adds one and
            // takes its mesh from the first renderable descendant.
            var meshCollider = GetFirstEnabledMeshCollider(model);
            if (!meshCollider)
            {
                meshCollider = model.AddComponent<MeshCollider>();
                if (meshCollider.sharedMesh == null || targetModel != target)
                {
                    meshCollider.sharedMesh = targetModel.GetComponent<MeshFilter>().sharedMesh;
                }
                // Convex is required for a MeshCollider moved by a non-kinematic Rigidbody.
                meshCollider.convex = true;
            }
            // The Rigidbody is added before the controller, so Awake, which runs during
            // AddComponent, can find it.
            var rig = obj.AddComponent<Rigidbody>();
            var res = obj.AddComponent<FoodController>();

            res.model = target;
            res.col = meshCollider;
            if (from)
            {
                // The copy starts in the source's view state, shares its config and gets its own
                // state object, so later changes do not affect the source.
                res.foodViewState = new StateMachine<FoodViewState>(from.foodViewState.CurrentStateID);
                res.foodConfig = from.foodConfig;
                res.foodState = from.foodState.Clone();

                var fromRig = from.rig;
                rig.collisionDetectionMode = fromRig.collisionDetectionMode;
                rig.velocity = fromRig.velocity;
                rig.angularVelocity = fromRig.angularVelocity;

                if (from.currentPlacer != null)
                {
                    // Places the copy in the source's placer. This runs before renderers and
                    // outlines are assigned below.
                    res.OnEndDragging(from.currentPlacer);
                }
            }
            else
            {
                Debug.LogError("FoodController needs a copy source");
            }

            // These fields are set right after AddComponent, so Start sees them.
            res.renderers = GetEnabledMeshRendererInChildren(model);
            var outline = model.GetComponentSafely<FoodOutline>();
            outline.linkedFood = res;
            res.outlines.Add(outline);

            return res;
        }

        private static Transform FindRenderableModel(Transform trans)
        {
            // Walks only the first-child chain and returns null if no MeshRenderer lies on it.
            if (trans.TryGetComponent<MeshRenderer>(out var _))
            {
                return trans;
            }

            if (trans.childCount > 0)
            {
                return FindRenderableModel(trans.GetChild(0));
            }
            return null;
        }

        private static MeshCollider GetFirstEnabledMeshCollider(GameObject target)
        {
            var colliders = target.GetComponents<MeshCollider>();
            foreach (var col in colliders)
            {
                if (col.enabled)
                {
                    return col;
                }
            }
            return null;
        }

        private static MeshRenderer[] GetEnabledMeshRendererInChildren(GameObject target)
        {
            var meshRenderers = target.GetComponentsInChildren<MeshRenderer>();
            int insertPos = 0;
            // Compacts enabled renderers to the front in place, then trims the array; [A on, B
            // off, C on] becomes [A, C].
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                var meshRenderer = meshRenderers[i];
                if (meshRenderer.enabled)
                {
                    meshRenderers[insertPos] = meshRenderer;
                    insertPos += 1;
                }
            }
            System.Array.Resize(ref meshRenderers, insertPos);
            return meshRenderers;
        }

        private static void BurnFoods(float temp = 200)
        {
            // Sets every FoodController in the scene to the given temperature, 200 by default;
            // UpdateLiquid then eases it back toward 0 or toward the liquid's temperature.
            var foodControllers = FindObjectsOfType<FoodController>();
            foreach (var foodController in foodControllers)
            {
                foodController.foodState.temperature = temp;
            }
        }
    }
}
