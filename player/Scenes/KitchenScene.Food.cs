using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Cooking;
using Cooking.BetterOutline;
using Cooking.Classes;
using Mai;
using Mai.Cameras;
using Mai.MaiVisual;
using RedBlueGames.LiteFSM;
using RedBlueGames.Tools.TextTyper;
using Shapes;
using TMPro;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The food part: the foods, the cutting board with the knife and its view, the plate and the
    /// tray on its rail, and the food and tray carrying managers' fields.
    /// </summary>
    public static partial class KitchenScene
    {
        static readonly (string tag, Vector3 size)[] Ingredients =
        {
            (Tags.Beef, new Vector3(0.08f, 0.03f, 0.06f)),
            (Tags.GreenPepper, new Vector3(0.04f, 0.04f, 0.08f)),
            (Tags.RedPepper, new Vector3(0.04f, 0.04f, 0.08f)),
            (Tags.Garlic, new Vector3(0.025f, 0.025f, 0.025f)),
            (Tags.LargeScallion, new Vector3(0.025f, 0.025f, 0.2f)),
        };

        static readonly Dictionary<string, FoodController> foodPrefabs = new Dictionary<string, FoodController>();

        /// <summary>
        /// The prefab (under prefabs) of an ingredient tag. A placed food is a copy:
        /// Instantiate(prefab), then AddToPlacer(a FoodPlacer) (it joins the placer's container and
        /// takes its view's food state), then set its local position on the placer.
        /// </summary>
        public static FoodController FoodPrefab(string tag) => foodPrefabs[tag];

        static partial void Food()
        {
            var holder = Wire.Object("Foods", prefabs).transform;
            foodPrefabs.Clear();
            foreach (var (tag, size) in Ingredients)
            {
                foodPrefabs[tag] = MakeFood(tag, size, holder);
            }

            // Food is carried over this plane, in the counter views only (the firing view drags
            // food its own way).
            var dragPlane = Box("FoodDragPlane", world, new Vector3(0, 0.84f, 0.275f), new Vector3(1.6f, 0.01f, 0.95f), Layers.DragPlane);
            dragPlane.SetActive(false);
            var dragCollider = dragPlane.GetComponent<Collider>();
            // World buttons look through the drag planes and the wok's liquid (food in it is picked up).
            worldClick.Set("highlightRayIgnoreLayers", (LayerMask)(Layers.Masks.VCam | Layers.Masks.Phone | Layers.Masks.DragPlane | Layers.Masks.Water));
            Append(global, "ObjectToEnable", dragPlane);
            Append<Behaviour>(global, "componentToEnable", foodMoving);

            var (platePlacer, _) = Placer(Wire.Object("Plate", world), new Vector3(-0.42f, 0.82f, -0.05f), new Vector3(0.24f, 0.02f, 0.24f), Layers.Plate);

            Cutting(dragPlane);
            var trayPlacer = Tray();
            Append(global, "activePlacers", platePlacer, trayPlacer);

            foodMoving.Set("dragPlaneColliders", new[] { dragCollider })
                .Set("placeHinter", Hidden("FoodPlaceHinter", world))
                .Set("foodInteractable", Interactable("Interact/PickUp"))
                .Set("foodDragInteractable", Interactable("Interact/Move"))
                .Set("foodPutDownInteractable", Interactable("Interact/PutDown"))
                .Set("foodRotateInteractable", Interactable("Interact/Rotate", OperationButton.Middle))
                .Set("foodExamineInteractable", Interactable("Interact/Examine", OperationButton.LeftHold));
            var focusPoint = Wire.Object("FocusPoint", mainCamera.transform).transform;
            focusPoint.localPosition = new Vector3(0, 0, 0.35f);
            var hud = new FocusHUDHelper();
            foreach (var typer in new[] { "nameCnTyper", "nameEnTyper", "descriptionTyper" })
            {
                var text = Common.Rect(typer, screen, new Vector2(0, 300), new Vector2(1200, 80)).gameObject.AddComponent<TextMeshProUGUI>();
                hud.Set(typer, text.gameObject.AddComponent<TextTyper>());
            }
            ((FocusHelper)foodMoving.Get("focusHelper"))
                .Set("focusingPointTrans", focusPoint)
                .Set("focusHudHelper", hud)
                .Set("eatPlaceHint", Hidden("EatPlaceHint", world))
                .Set("foodTasteInteractable", Interactable("Interact/Taste"))
                .Set("foodPutBackInteractable", Interactable("Interact/PutBack"))
                .Set("foodRotateInteractable", Interactable("Interact/Rotate", OperationButton.LeftDrag))
                .Set("foodPutBackRightInteractable", Interactable("Interact/PutBack", OperationButton.Right));

            var pushCam = Wire.Add<CinemachineVirtualCamera>("PushCam", world);
            pushCam.gameObject.SetActive(false);
            placerMoving.receiverPlacers = new[] { platePlacer, trayPlacer };
            placerMoving.Set("draggingHelper", new DraggingHelper { colliders = new[] { dragCollider } })
                .Set("highlightHelper", new HighlightHelper<FoodPlacer>
                {
                    rayLayerMask = Physics.DefaultRaycastLayers & ~Layers.Masks.DragPlane,
                    targetLayerMask = Layers.Masks.Plate,
                })
                .Set("pushFocusVCam", pushCam)
                .Set("pickUpInteractable", Interactable("Interact/PickUp"))
                .Set("putBackInteractable", Interactable("Interact/PutBack"))
                .Set("putBackInteractableRight", Interactable("Interact/PutBack", OperationButton.Right))
                .Set("leanInteractable", Interactable("Interact/Pour"))
                .Set("enterPushInteractable", Interactable("Interact/Push"))
                .Set("pushInteractable", Interactable("Interact/Push", OperationButton.LeftHold));
        }

        /// <summary>The cutting board with its placer, the knife and the cutting view.</summary>
        static void Cutting(GameObject dragPlane)
        {
            var (boardPlacer, board) = Placer(Wire.Object("CuttingBoard", world), new Vector3(-0.5f, 0.815f, 0.35f), new Vector3(0.4f, 0.03f, 0.3f), Layers.CuttingBoard);
            var boardController = boardPlacer.gameObject.AddComponent<CuttingBoardController>().Set("foodPlacer", boardPlacer);

            var waiting = Wire.Object("KnifeWaitingPoint", world).transform;
            // The knife lies flat beside the board and stands up over it.
            waiting.SetPositionAndRotation(new Vector3(-0.75f, 0.86f, 0.35f), Quaternion.Euler(0, 0, 90));
            var ready = Wire.Object("KnifeReadyPoint", world).transform;
            ready.position = new Vector3(-0.5f, 0.95f, 0.35f);
            var knifeGo = Wire.Object("Knife", world, typeof(Rigidbody));
            // Held in the hand, it does not fall.
            knifeGo.GetComponent<Rigidbody>().useGravity = false;
            knifeGo.layer = Layers.Knife;
            knifeGo.transform.SetPositionAndRotation(waiting.position, waiting.rotation);
            // The knife is only within reach in the cutting view.
            var blade = Wire.Object("Blade", knifeGo.transform, typeof(BoxCollider));
            blade.layer = Layers.Knife;
            blade.GetComponent<BoxCollider>().size = new Vector3(0.004f, 0.06f, 0.2f);
            blade.SetActive(false);
            var model = Wire.Add<MeshRenderer>("KnifeModel", knifeGo.transform);
            var outline = model.gameObject.AddComponent<OutlineComponent>();
            outline.enabled = false;
            var knifeCam = Wire.Add<CinemachineVirtualCamera>("KnifeCam", world);
            knifeCam.transform.SetPositionAndRotation(new Vector3(-0.5f, 1.2f, 0.0f), Quaternion.Euler(50, 0, 0));
            knifeCam.m_Lens.FieldOfView = 40;
            knifeCam.gameObject.SetActive(false);
            var knife = knifeGo.AddComponent<KnifeController>()
                .Set("col", blade.GetComponent<BoxCollider>()).Set("model", model.transform).Set("knifeOutline", outline)
                .Set("knifeWaitingPoint", waiting).Set("knifeReadyPoint", ready)
                .Set("modelRotationCurve", AnimationCurve.Linear(0, -30, 1, 0))
                .Set("modelYCurve", AnimationCurve.Linear(0, 0.03f, 1, 0))
                .Set("cuttingBoardCollider", board.GetComponent<Collider>())
                .Set("knifeVCam", new VirtualCameraHelper { vCam = knifeCam });

            var cutting = View<CuttingViewManager>("CuttingView", global, Vector3.zero, new Vector3(50, 0, 0));
            cutting.transform.position = new Vector3(-0.5f, 1.35f, -0.05f);
            cutting.foodViewState = FoodViewState.Cutting;
            cutting.shouldShowPhone = true;
            cutting.vCamForPhoneCam = cutting.vCam;
            cutting.nearestGlobalCamTrackPos = 0.5f;
            cutting.Set("knifeController", knife).Set("cuttingBoardController", boardController)
                .Set("cuttingBoardRotateInteractable", Interactable("Interact/Rotate", OperationButton.Middle))
                .Set("activePlacers", new[] { boardPlacer })
                .Set("ObjectToEnable", new[] { dragPlane, blade })
                .Set("componentToEnable", new Behaviour[] { foodMoving });
            views.cuttingViewManager = cutting;
            Append<BaseView>(views, "allViews", cutting);

            var button = board.AddComponent<WorldViewButton>();
            button.targetView = cutting;
            button.interactable = Interactable("Interact/Cut");
            button.Set("outline", board.GetComponent<PlacerOutline>().outline);
            worldButtons.Add(button);
        }

        /// <summary>The tray: a placer in its slot that slides on a rail up to the wok and tilts to pour.</summary>
        static FoodPlacer Tray()
        {
            var home = new Vector3(-0.15f, 0.8f, -0.05f);
            var rail = Wire.Add<CinemachinePath>("TrayRail", world);
            rail.m_Waypoints = new[] { home, new Vector3(0, 0.97f, 0.15f) }
                .Select(p => new CinemachinePath.Waypoint { position = p }).ToArray();
            // The slot's collider stands above the drag plane, so it can be pointed at to put the tray
            // back; food passes through it.
            var slotBox = Box("TraySlot", world, home, new Vector3(0.22f, 0.1f, 0.16f));
            slotBox.GetComponent<BoxCollider>().center = new Vector3(0, 0.05f, 0);
            slotBox.GetComponent<BoxCollider>().isTrigger = true;
            var slot = slotBox.AddComponent<FoodPlacerPlacer>();
            slot.draggingPath = rail;
            slot.outline = slot.gameObject.AddComponent<Rectangle>();
            slot.outline.enabled = false;

            var tray = Wire.Object("Tray", world, typeof(Rigidbody));
            tray.transform.position = home;
            var rig = tray.GetComponent<Rigidbody>();
            rig.isKinematic = true;
            var edge = Wire.Object("PourEdge", tray.transform).transform;
            edge.localPosition = new Vector3(0, 0.02f, 0.07f);
            edge.localRotation = Quaternion.Euler(0, -90, 0);
            var focus = Wire.Add<CinemachineVirtualCamera>("TrayFocusCam", tray.transform);
            focus.transform.localPosition = new Vector3(0, 0.35f, -0.3f);
            focus.transform.localRotation = Quaternion.Euler(45, 0, 0);
            focus.gameObject.SetActive(false);

            var (placer, model) = Placer(tray, home + new Vector3(0, 0.02f, 0), new Vector3(0.2f, 0.02f, 0.14f), Layers.Plate, edge);
            placer.model = model.transform;
            placer.rig = rig;
            placer.placerPlacer = slot;
            placer.focusVCamTrans = focus.transform;
            placer.pourUI = Hidden("PourHint", tray.transform).gameObject;
            placer.pickUpSound = "event:/Wok/PickUp";
            placer.putBackSound = "event:/Wok/PutBack";
            slot.currentItems.Add(placer);
            return placer;
        }

        /// <summary>
        /// A food placer on go (its container, placed at center) with its drop target, a box
        /// "Surface" with an outline, and a trigger collecting the food that lands on it.
        /// </summary>
        static (FoodPlacer, GameObject) Placer(GameObject go, Vector3 center, Vector3 size, int layer, Transform rotateCenter = null)
        {
            if (rotateCenter == null)
            {
                go.transform.position = center;
            }
            var placer = go.AddComponent<FoodPlacer>().Set("rotateCenter", rotateCenter ?? go.transform);
            placer.foodContainer = go.transform;
            // Its top is at size's height; it reaches 4 cm further down, so food does not sink through.
            var target = Box("Surface", go.transform, center + Vector3.down * 0.02f, size + Vector3.up * 0.04f, layer);
            target.AddComponent<MeshRenderer>();
            target.AddComponent<PlacerOutline>().outline = target.AddComponent<OutlineComponent>();
            var trigger = Box("Collector", go.transform, center + new Vector3(0, 0.05f, 0), new Vector3(size.x, 0.08f, size.z), Layers.IgnoreRaycast);
            trigger.GetComponent<Collider>().isTrigger = true;
            placer.Set("foodCollector", trigger.AddComponent<FoodCollector>());
            return (placer, target);
        }

        internal static FoodController MakeFood(string tag, Vector3 size, Transform parent)
        {
            var config = ScriptableObject.CreateInstance<FoodConfig>();
            config.name = tag;
            config.localizedName = "Food/" + tag;
            // As the ingredients' assets: food ripens at frying heat, and the peppers are hot.
            config.ripeSpeedAtTemp = AnimationCurve.Linear(20, 0, 200, 1);
            config.spicyPerSize = tag == Tags.RedPepper ? 2 : tag == Tags.GreenPepper ? 0.5f : 0;
            var sfx = "event:/Foods/" + (tag.EndsWith("Pepper") ? "Pepper" : tag) + "/";
            config.cutSfx = sfx + "Cut";
            config.pickSfx = sfx + "PickUp";
            config.plateSfx = sfx + "Plate";
            config.boardSfx = sfx + "Board";
            config.wokSfx = sfx + "Wok";

            var root = Wire.Object(tag, parent, typeof(Rigidbody));
            root.layer = Layers.Food;
            root.tag = Tags.Food;
            // The model carries the ingredient's tag (touching pieces of one tag are carried
            // together); a renderer name's last digit sets its extend.
            var model = Wire.Object(tag + "0", root.transform, typeof(MeshFilter), typeof(MeshRenderer));
            model.layer = Layers.Food;
            model.tag = tag;
            var mesh = new Mesh { bounds = new Bounds(Vector3.zero, size) };
            model.GetComponent<MeshFilter>().sharedMesh = mesh;
            var renderer = model.GetComponent<MeshRenderer>();
            renderer.sharedMaterial = new Material((Shader)null);
            var col = model.AddComponent<MeshCollider>();
            col.sharedMesh = mesh;
            col.convex = true;
            var food = root.AddComponent<FoodController>();
            food.model = model.transform;
            food.col = col;
            food.renderers = new Renderer[] { renderer };
            food.foodConfig = config;
            food.rig = root.GetComponent<Rigidbody>();
            // Deserialized in a prefab; a copy placed before its Start already changes view.
            food.foodState = new FoodState();
            food.foodViewState = new StateMachine<FoodViewState>();
            var outline = model.AddComponent<FoodOutline>();
            outline.outline = model.AddComponent<OutlineComponent>();
            outline.outline.enabled = false;
            outline.linkedFood = food;
            outline.baked = true;
            food.outlines.Add(outline);
            return food;
        }

        /// <summary>
        /// A floating label, as the fridge's foods and the seasoning bottles show: ShowText(collider,
        /// text) opens it over the collider, HideText closes it.
        /// </summary>
        public static AnnotationHelper Label(Transform parent)
        {
            var text = Wire.Add<TextMeshPro>("Label", parent);
            text.fontSize = 0.2f;
            var background = Wire.Add<MeshRenderer>("Background", text.transform);
            text.gameObject.AddComponent<TextMeshProBackground>().Set("background", background.transform);
            var maskParent = Wire.Object("MaskParent", text.transform).transform;
            var annotation = text.gameObject.AddComponent<Annotation>()
                .Set("textComp", text).Set("background", background)
                .Set("maskParent", maskParent).Set("mask", Wire.Object("Mask", maskParent).transform);
            return new AnnotationHelper { textComp = text, annotation = annotation };
        }

        static Transform Hidden(string name, Transform parent)
        {
            var go = Wire.Object(name, parent);
            go.SetActive(false);
            return go.transform;
        }

        static void Append<T>(object target, string field, params T[] items) =>
            target.Set(field, ((T[])target.Get(field)).Concat(items).ToArray());
    }
}
