/*
 * Assembles the kitchen level at runtime by creating game objects and filling their serialized
 * fields through Wire, with no saved scene. Build runs Core first because Core fills the shared
 * static fields that the later part methods read: the world and screen roots, the prefabs root,
 * the cameras and the managers. It then runs the partial steps and finally hands the collected
 * world buttons to the click manager. Core keeps its own order: the fader exists before the scene
 * loader, the effects and the level manager take it, and the managers exist before Views passes
 * them on. The statics outlive a build, so worldButtons is cleared first and the other fields are
 * overwritten.
 */
using System.Collections.Generic;
using Cameras;
using Cinemachine;
using Cooking;
using Cooking.Audio;
using Cooking.BetterOutline;
using Cooking.Recipe;
using Cooking.Trailer;
using Cooking.Seasoning;
using I2.Loc;
using Mai;
using Mai.Prototype;
using Mai.Utils;
using Rewired.Integration.UnityUI;
using Shapes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using Yarn.Unity;

namespace GamePlayer
{
    /// <summary>
    /// Build index 1: the kitchen, where each level is played. This part holds the level, the
    /// cameras and views, the counter, the cursor, the HUD, the world clicks, the stove knob and the
    /// calendar; each other part of the game adds its objects in its own file.
    /// </summary>
    public static partial class KitchenScene
    {
        /// <summary>
        /// One row per level, indexed by level number. Level makes one LevelConfig per row, so the
        /// row count sets the level count (two here), and each tag becomes an empty object of that
        /// name under the level's foods prefab.
        /// </summary>
        static readonly string[][] LevelFoods =
        {
            new[] { Tags.Beef, Tags.GreenPepper, Tags.Garlic },
            new[] { Tags.Beef, Tags.RedPepper, Tags.LargeScallion, Tags.Garlic },
        };

        // What the parts share while the scene is built.
        public static Transform prefabs, screen, world;
        /// <summary>
        /// focusCamera is made as a child of mainCamera, so it follows every move of the main
        /// camera; both CamerasManager and EffectController are given it.
        /// </summary>
        public static Camera mainCamera, focusCamera;
        public static ViewsManager views;
        public static GlobalViewManager global;
        public static InteractionManager interaction;
        public static WorldClickManager worldClick;
        public static FoodMovingManager foodMoving;
        public static SeasoningBoxManager seasoningBoxes;
        public static FoodPlacerMovingManager placerMoving;
        public static EffectController effects;
        public static LevelManager levels;
        /// <summary>
        /// Views and the part methods add each clickable object here. The list object is readonly
        /// and static, so it lives across builds.
        /// </summary>
        public static readonly List<WorldViewButton> worldButtons = new List<WorldViewButton>();

        public static void Build()
        {
            // Without this, a second Build in the same run (BuildTrailer calls Build) would also
            // hand on the buttons of the earlier build.
            worldButtons.Clear();
            Core();
            Food();
            Stove();
            Phone();
            Chat();
            Fridge();
            // ToArray takes a snapshot, so this line has to follow every part method; a button
            // added to the list later never reaches the click manager.
            worldClick.worldButtons = worldButtons.ToArray();
            nainai.Set("wokPlacer", wokPlacer);
        }

        /// <summary>The kitchen as the trailer is shot: no cursor, a plain background.</summary>
        public static void BuildTrailer()
        {
            Build();
            // The trailer build is the full kitchen plus a TrailerController with a warm light
            // grey camera colour (0.9, 0.85, 0.8).
            Wire.Add<TrailerController>("Trailer").cameraColor = new Color(0.9f, 0.85f, 0.8f);
        }

        static partial void Food();

        static partial void Stove();

        static partial void Phone();

        static partial void Chat();

        static partial void Fridge();

        /// <summary>Interaction data as the game's assets hold it.</summary>
        public static InteractableData Interactable(string guideTerm, OperationButton button = OperationButton.Left, string sound = "")
        {
            // Created in memory, so each call gives a new asset. The guide term is also its name,
            // and the sound defaults to an empty string.
            var data = ScriptableObject.CreateInstance<InteractableData>();
            data.name = guideTerm;
            data.buttonType = button;
            data.interactGuide = guideTerm;
            data.interactSound = sound;
            return data;
        }

        /// <summary>A view with its virtual camera (inactive until the view is entered).</summary>
        public static T View<T>(string name, BaseView parent, Vector3 camPosition, Vector3 camEuler) where T : BaseView
        {
            // The view sits under world, and its camera is a child named with a Cam suffix, so
            // "TreeView" gets "TreeViewCam".
            var view = Wire.Add<T>(name, world);
            view.parentView = parent;
            var cam = Wire.Add<CinemachineVirtualCamera>(name + "Cam", view.transform);
            // The position and rotation are world values set after parenting, so where the view
            // object sits does not shift the camera.
            cam.transform.SetPositionAndRotation(camPosition, Quaternion.Euler(camEuler));
            cam.m_Lens.FieldOfView = 40;
            // Left inactive so the brain does not cut to this camera before its view is entered.
            cam.gameObject.SetActive(false);
            view.vCam = cam;
            return view;
        }

        /// <summary>A solid object of the kitchen with a box collider.</summary>
        public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, int layer = Layers.Default)
        {
            // Wire.Object parents the object with its local values kept, and the position is then
            // set in world space, so callers pass world coordinates whatever the parent. The
            // collider size is local and centred on the object.
            var go = Wire.Object(name, parent);
            go.transform.position = position;
            go.layer = layer;
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        static void Core()
        {
            // Made before anything else in the scene.
            Wire.Add<GameManager>("GameManager");
            Wire.Add<AudioManager>("AudioManager");
            // The prefabs root has to exist before Level puts each level's food objects under it.
            prefabs = Common.Prefabs();
            world = Wire.Object("Kitchen").transform;

            // Eye height 1.6 m at z −1.2, tilted 30° down. This is the same height and z as the
            // counter track in Views.
            mainCamera = Common.MainCamera(new Vector3(0, 1.6f, -1.2f), Quaternion.Euler(30, 0, 0));
            var brain = mainCamera.gameObject.AddComponent<CinemachineBrain>();
            // A cut of zero length makes every switch between virtual cameras instant rather than
            // blended.
            brain.m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.Cut, 0);
            // The outline pass draws only objects on the OutlineFood layer, using two hidden
            // shaders found by name.
            mainCamera.gameObject.AddComponent<OutlineCamera>()
                .Set("outlineMaterial", new Material(Shader.Find("Hidden/Outline")))
                .Set("shaderToRenderWith", Shader.Find("Hidden/OutlineMask"))
                .Set("targetLayer", new Layer(Layers.OutlineFood));
            focusCamera = Wire.Add<Camera>("FocusCamera", mainCamera.transform);
            Wire.Add<CamerasManager>("CamerasManager")
                .Set("mainCam", mainCamera).Set("focusCamera", focusCamera).Set("brain", brain);

            Wire.Add<CookInput>("CookInput");
            var events = Wire.Object("EventSystem");
            events.AddComponent<EventSystem>();
            // UI pointer events come through Rewired's input module and mouse source, not the
            // default module.
            events.AddComponent<RewiredPointerInputModule>();
            events.AddComponent<RewiredMouseInputSource>();

            screen = Common.Canvas("ScreenCanvas").transform;
            // One fader is shared by the scene loader, the effect controller and the level
            // manager.
            var fader = Common.Fader(screen);
            Wire.Add<SceneLoader>("SceneLoader").Set("cameraFader", fader);
            // Hud and Cursor build under screen, and Cursor also uses mainCamera, so both calls
            // follow the canvas and camera setup.
            Hud();
            Cursor();

            // The profile is built in code with the depth-of-field and vignette settings at their
            // defaults, then given to the EffectController.
            var profile = new PostProcessProfile();
            profile.AddSettings<DepthOfField>();
            profile.AddSettings<Vignette>();
            effects = Wire.Add<EffectController>("EffectController");
            effects.focusCam = focusCamera;
            effects.postProfile = profile;
            effects.Set("cameraFader", fader).Set("focusDefaultMask", (LayerMask)Layers.Masks.Default);

            Level(fader);
            Views();
            // The slab is centred at 0.75 m and is 0.1 m thick, so its top face is at 0.8 m. It is
            // 2 m wide and spans z −0.3 to 0.9.
            Box("Counter", world, new Vector3(0, 0.75f, 0.3f), new Vector3(2, 0.1f, 1.2f));
            Stovetop();
            Calendar();
        }

        static void Hud()
        {
            // An 1800 × 120 strip whose centre is 440 units below the canvas centre.
            var hud = Common.Rect("Hud", screen, new Vector2(0, -440), new Vector2(1800, 120));
            var operations = new SerializedDictionary<OperationButton, OperationGuideGroup>();
            int i = 0;
            // The order of this array sets the slot each hint gets.
            foreach (var button in new[] { OperationButton.Left, OperationButton.LeftHold, OperationButton.Right, OperationButton.Middle, OperationButton.LeftDrag })
            {
                // x = −720 + 360·i gives Left −720, LeftHold −360, Right 0, Middle 360 and
                // LeftDrag 720. The 340-wide hints leave 20-unit gaps and span −890 to 890, inside
                // the 1800 strip.
                var root = Common.Rect(button + "Hint", hud, new Vector2(-720 + 360 * i++, 0), new Vector2(340, 60));
                var text = Common.Rect(button + "Text", root, Vector2.zero, new Vector2(340, 60)).gameObject.AddComponent<TextMeshProUGUI>();
                // Keyed by button, so HudController can find the hint for each operation.
                operations[button] = new OperationGuideGroup { root = root.gameObject, textComp = text };
            }
            Wire.Add<HudController>("HudController", hud)
                .Set("operations", operations)
                .Set("holdText", (LocalizedString)"UI/Hold");
        }

        static void Cursor()
        {
            // A RectTransform places the cursor in canvas space.
            var cursor = Wire.Object("Cursor", screen, typeof(RectTransform));
            // Each call adds a new Disc child. HoldingRing and ClickRing are therefore made twice
            // under the same names: one pair goes to the UI controller and one to the manager.
            Disc Disc(string name) => Wire.Add<Disc>(name, cursor.transform);
            // Created with new, not added to an object, and reaches the manager only through its
            // cursorUIController field.
            var ui = new CursorUIController();
            ui.Set("handRenderer", Wire.Add<SpriteRenderer>("Hand", cursor.transform))
                .Set("chopsticksRenderer", Wire.Add<SpriteRenderer>("Chopsticks", cursor.transform))
                .Set("holdingRing", Disc("HoldingRing"))
                .Set("clickRing", Disc("ClickRing"))
                .Set("tempSensorInterval", new IntervalChecker { interval = 0.2f })
                .Set("tempLines", new Line[0])
                .Set("tempToColorGradient", new Gradient())
                .Set("tempToAlphaCurve", AnimationCurve.Linear(0, 0, 1, 1));
            // The manager casts its rays from mainCamera. Temperature is sampled every 0.2 s, and
            // the linear curve maps 0 to 0 and 1 to 1.
            Wire.Add<NainaiCursorManager>("CursorManager")
                .Set("rayCamera", mainCamera)
                .Set("cursorVisual", cursor.transform)
                .Set("smallDot", Disc("SmallDot"))
                .Set("mainCircle", Disc("MainCircle"))
                .Set("holdingRing", Disc("HoldingRing"))
                .Set("clickRing", Disc("ClickRing"))
                .Set("cursorUIController", ui)
                .Set("tempSensorInterval", new IntervalChecker { interval = 0.2f })
                .Set("tempToColorGradient", new Gradient())
                .Set("tempToAlphaCurve", AnimationCurve.Linear(0, 0, 1, 1));
        }

        static void Level(Mai.Runtime.Render.CameraFader fader)
        {
            // One dialogue runner serves every level.
            var runner = Wire.Add<DialogueRunner>("DialogueRunner");
            var fridgeFoods = Wire.Object("FridgeFoods", world).transform;
            var configs = new LevelConfig[LevelFoods.Length];
            for (int level = 0; level < configs.Length; level++)
            {
                var config = ScriptableObject.CreateInstance<LevelConfig>();
                config.name = "Level" + level;
                config.startView = ViewName.Global;
                // For example, level 0 starts at node "Level0-Start".
                config.startNode = $"Level{level}-Start";
                // Level 0 is day 23 and level 1 is day 24.
                config.day = 23 + level;
                config.calendar = new Sprite();
                // The foods "prefab" is a live object under the prefabs root, holding one empty
                // child per food tag.
                config.foodsPrefab = Wire.Object("Level" + level + "Foods", prefabs).transform;
                foreach (var food in LevelFoods[level])
                {
                    Wire.Object(food, config.foodsPrefab);
                }
                configs[level] = config;
            }
            levels = Wire.Add<LevelManager>("LevelManager")
                .Set("cameraFader", fader)
                .Set("yarnRunner", runner)
                .Set("fridgeFoodContainer", fridgeFoods)
                .Set("levelConfigs", configs);
        }

        static void Views()
        {
            // The four managers are made first because both the interaction manager and the global
            // view are given all of them.
            foodMoving = Wire.Add<FoodMovingManager>("FoodMovingManager");
            seasoningBoxes = Wire.Add<SeasoningBoxManager>("SeasoningBoxManager");
            placerMoving = Wire.Add<FoodPlacerMovingManager>("FoodPlacerMovingManager");
            worldClick = Wire.Add<WorldClickManager>("WorldClickManager");
            // The OR of the two masks makes highlight rays pass through the VCam and Phone layers.
            worldClick.Set("highlightRayIgnoreLayers", (LayerMask)(Layers.Masks.VCam | Layers.Masks.Phone));
            interaction = Wire.Add<InteractionManager>("InteractionManager")
                .Set("foodMovingManager", foodMoving).Set("seasoningBoxManager", seasoningBoxes)
                .Set("worldClickManager", worldClick).Set("foodPlacerMovingManager", placerMoving);

            // The counter track: the global view's camera rides a dolly cart along it.
            var path = Wire.Add<CinemachinePath>("CounterTrack", world);
            // Two waypoints 2 m apart along x, at the main camera's height and z, both with
            // tangent (0.5, 0, 0), so the track runs straight from x −1 to x 1.
            path.m_Waypoints = new[]
            {
                new CinemachinePath.Waypoint { position = new Vector3(-1, 1.6f, -1.2f), tangent = new Vector3(0.5f, 0, 0) },
                new CinemachinePath.Waypoint { position = new Vector3(1, 1.6f, -1.2f), tangent = new Vector3(0.5f, 0, 0) },
            };
            var cart = Wire.Add<CMDollyCart>("DollyCart", world);
            cart.m_Path = path;
            cart.m_Position = 1;
            // Made at the origin and then parented to the cart with local values kept, so the
            // global camera sits on the cart and rides with it. Its rotation is taken relative to
            // the cart.
            global = View<GlobalViewManager>("GlobalView", null, Vector3.zero, new Vector3(30, -90, 0));
            global.vCam.transform.SetParent(cart.transform, false);
            global.nearestGlobalCamTrackPos = -1;
            // The global view gets the same four managers as the interaction manager, plus the
            // cart and mouse scrolling.
            global.Set("foodMovingManager", foodMoving).Set("seasoningBoxManager", seasoningBoxes)
                .Set("worldClickManager", worldClick).Set("foodPlacerMovingManager", placerMoving)
                .Set("cmDollyCart", cart).Set("enableMouseScroll", true);

            var tree = View<BaseView>("TreeView", global, new Vector3(-0.8f, 1.4f, 0.2f), Vector3.zero);
            tree.nearestGlobalCamTrackPos = 0.2f;
            // A 0.4 × 1.5 × 0.4 box centred at y 1.2, so it spans heights 0.45 to 1.95 m.
            var treeButton = Box("Tree", world, new Vector3(-0.8f, 1.2f, 1f), new Vector3(0.4f, 1.5f, 0.4f)).AddComponent<WorldViewButton>();
            treeButton.targetView = tree;
            treeButton.interactable = Interactable("Interact/Look");
            Wire.Add<MeshRenderer>("TreeModel", treeButton.transform);
            // Added disabled and handed to the button's outline field.
            var outline = treeButton.gameObject.AddComponent<OutlineComponent>();
            outline.enabled = false;
            treeButton.Set("outline", outline);
            worldButtons.Add(treeButton);

            var aim = tree.vCam.gameObject.AddComponent<CMScreenBasedRotation>();
            aim.Set("horizontalDistance", 20f).Set("verticalDistance", 20f);

            var recipe = View<BaseView>("RecipeView", global, new Vector3(0.4f, 1.2f, 0.6f), new Vector3(10, 0, 0));
            // A 1 cm thin box works as a world button: it gets a target view and interaction data
            // and joins the list.
            var paper = Box("RecipePaper", world, new Vector3(0.4f, 1.0f, 1.4f), new Vector3(0.2f, 0.3f, 0.01f)).AddComponent<RecipePaper>();
            paper.targetView = recipe;
            paper.interactable = Interactable("Interact/Read");
            worldButtons.Add(paper);

            // No parent view. The camera sits at z 2 and is turned 180° to look back toward the
            // counter.
            var eating = View<BaseView>("EatingView", null, new Vector3(0, 1.2f, 2), new Vector3(20, 180, 0));
            views = Wire.Add<ViewsManager>("ViewsManager");
            views.globalViewManager = global;
            views.treeViewManager = tree;
            views.eatingViewManager = eating;
            // The recipe view is reachable only through this list; the other three also have their
            // own fields.
            views.Set("allViews", new BaseView[] { global, tree, recipe, eating });
        }

        static void Stovetop()
        {
            // A 6 cm knob at z −0.3, on the counter's front edge. Its box spans heights 0.82 to
            // 0.88, just above the 0.8 m top.
            var knob = Box("StoveKnob", world, new Vector3(0.3f, 0.85f, -0.3f), new Vector3(0.06f, 0.06f, 0.04f));
            var model = Wire.Object("KnobModel", knob.transform).transform;
            var bolt = knob.AddComponent<BoltController>();
            bolt.model = model;
            // The fire holds the knob's BoltController and an empty Flame child.
            var fire = Wire.Add<FireController>("Fire", world);
            fire.bolt = bolt;
            fire.fire = Wire.Object("Flame", fire.transform);
        }

        static void Calendar()
        {
            var calendar = Box("Calendar", world, new Vector3(0.7f, 1.0f, 1.2f), new Vector3(0.3f, 0.4f, 0.02f));
            // Three lines, each made inactive.
            var lines = new GameObject[3];
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = Wire.Object("NextLine" + i, calendar.transform);
                lines[i].SetActive(false);
            }
            // Set returns the controller, so nextDayButton can be assigned to it afterwards.
            var controller = calendar.AddComponent<CalendarController>().Set("nextLines", lines);
            Wire.Add<HintDot>("HintDot", calendar.transform);
            controller.nextDayButton = Common.Button("NextDayButton", screen, "Calendar/NextDay", new Vector2(700, -300));
        }
    }
}
