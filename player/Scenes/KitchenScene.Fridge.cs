/*
 * Builds the fridge and the serving table when the kitchen scene is set up. Fridge() places the
 * fridge view and a root object, and hangs the door (fridgeDoor, created by Phone(), so Phone()
 * must run first or this throws) on a hinge that FridgeDoorClips turns whenever the animator's
 * DoorOpen flag changes. It then prepares every level's fridge foods, wires a
 * RefrigeratorController to the door, the open camera, the hand slots and the foods, and hands it
 * to the view. Serving() is then called and builds the serving plate, rice pot, eating table and
 * bell; it sets views.serveViewManager, which the last step of Fridge() reads.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Cooking;
using Cooking.BetterOutline;
using Cooking.Refrigerator;
using Cooking.Serving;
using Mai;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The fridge part: the fridge and its view, the level's foods inside and the hand they are
    /// picked into; the serving plate with its bell and view, and Nainai's table in the eating view.
    /// </summary>
    public static partial class KitchenScene
    {
        /// <summary>
        /// Maps an ingredient tag to the hand slot it takes; FridgeFood looks tags up with the
        /// indexer, so a tag missing here throws KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<string, SlotType> FridgeSlots = new Dictionary<string, SlotType>
        {
            { Tags.Beef, SlotType.LargeSquare }, { Tags.GreenPepper, SlotType.Small }, { Tags.RedPepper, SlotType.Small },
            { Tags.Garlic, SlotType.Small }, { Tags.LargeScallion, SlotType.LongThin },
        };

        /// <summary>
        /// The door's animator controller as its clips play: DoorOpen swings the door on its
        /// hinge, and the clip's event (OnOpen, OnClose) goes to the animator's object.
        /// </summary>
        public class FridgeDoorClips : MonoBehaviour
        {
            /// <summary>
            /// Set by Fridge() to the root's Animator, whose DoorOpen bool is polled.
            /// </summary>
            public Animator animator;
            /// <summary>
            /// The pivot object; turning it swings the door, which is parented under it.
            /// </summary>
            public Transform hinge;
            /// <summary>
            /// The last DoorOpen value seen, so each change is acted on once.
            /// </summary>
            bool open;

            void Update()
            {
                // Acts only on a change: false to true turns the hinge to 90° about y and sends
                // OnOpen; true to false turns it back to 0 and sends OnClose.
                if (animator.GetBool("DoorOpen") != open)
                {
                    open = !open;
                    hinge.localRotation = Quaternion.Euler(0, open ? 90 : 0, 0);
                    animator.SendMessage(open ? "OnOpen" : "OnClose");
                }
            }
        }

        static partial void Fridge()
        {
            // The view's camera is also the one the phone uses while this view is active.
            var view = View<RefrigeratorView>("FridgeView", global, new Vector3(-0.35f, 1.05f, 0.4f), Vector3.zero);
            view.shouldShowPhone = true;
            view.vCamForPhoneCam = view.vCam;
            views.refrigeratorViewManager = view;

            // The phone part's door (the printer's board) hangs on a hinge at its left edge.
            var root = Wire.Object("Fridge", world, typeof(Animator), typeof(RefrigeratorAnimationEventReceiver));
            root.transform.position = new Vector3(-0.35f, 1f, 1.45f);
            var hinge = Wire.Object("FridgeHinge", root.transform).transform;
            // The door box is 0.4 wide and centred at x = -0.35, so the hinge at x = -0.55 sits on
            // its left edge; SetParent keeps world position, so the door stays put and now rotates
            // about that edge.
            hinge.position = fridgeDoor.position - new Vector3(0.2f, 0, 0);
            fridgeDoor.SetParent(hinge, true);
            // Clicking the closed door enters the fridge view.
            WorldButton(fridgeDoor.gameObject, view, "Interact/Look");
            var animator = root.GetComponent<Animator>();
            var clips = root.AddComponent<FridgeDoorClips>();
            clips.animator = animator;
            clips.hinge = hinge;

            // The close-up camera used while the door is open, kept inactive here and handed to
            // the controller as openVCam.
            var openCam = Wire.Add<CinemachineVirtualCamera>("FridgeOpenCam", root.transform);
            openCam.transform.position = new Vector3(-0.35f, 1f, 0.6f);
            openCam.m_Lens.FieldOfView = 40;
            openCam.gameObject.SetActive(false);
            // Root of the selection hand and the stomach sprite, inactive until the controller
            // shows it.
            var selection = Wire.Object("FoodSelection", openCam.transform).transform;
            selection.gameObject.SetActive(false);
            var hand = Wire.Object("FridgeHand", selection).transform;
            hand.localPosition = new Vector3(0, -0.12f, 0.4f);
            var stomach = Wire.Add<SpriteRenderer>("Stomach", selection).transform;
            stomach.localPosition = new Vector3(0.2f, -0.15f, 0.5f);
            // An x scale of 0 gives the stomach sprite no width at first.
            stomach.localScale = new Vector3(0, 1, 1);

            // Copies are lifted 0.1 above these targets on the plate and fall onto it.
            var plate = world.Find("Plate").GetComponent<FoodPlacer>();
            // Four hand slots, one per slot type in this order. On the hand, x = -0.09 + 0.06i
            // gives -0.09, -0.03, 0.03, 0.09; on the plate, x = -0.06 + 0.04i gives -0.06, -0.02,
            // 0.02, 0.06, and z alternates 0.05, -0.05 with i % 2, so neighbouring copies do not
            // line up.
            var slots = new[] { SlotType.LargeSquare, SlotType.Small, SlotType.LongThin, SlotType.LongFat }.Select((type, i) => new HandSlot
            {
                type = type,
                parent = hand,
                localPosition = new Vector3(-0.09f + 0.06f * i, 0, 0),
                localRotation = Quaternion.identity,
                targetFoodPlacer = plate,
                targetLocalPosition = new Vector3(-0.06f + 0.04f * i, 0.03f, 0.05f - 0.1f * (i % 2)),
                targetLocalRotation = Quaternion.identity,
            }).ToArray();

            // The shared container for fridge foods, moved to the fridge root.
            var container = (Transform)levels.Get("fridgeFoodContainer");
            container.position = root.transform.position;
            // Every level's foods are prepared, not only the current level's; i restarts at 0 for
            // each level.
            foreach (var config in (LevelConfig[])levels.Get("levelConfigs"))
            {
                int i = 0;
                foreach (Transform food in config.foodsPrefab)
                {
                    // This layer is the one the food select helper's target layer is set to below,
                    // so these colliders are what it hits.
                    food.gameObject.layer = Layers.FridgeFood;
                    food.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.08f;
                    // Garlic becomes a group of two cloves at x = ±0.02 under a new Model child,
                    // each clove a RefrigeratorFood of its own, and the group takes a Small slot.
                    if (food.name == Tags.Garlic)
                    {
                        var model = Wire.Object("Model", food).transform;
                        var cloves = new[] { -0.02f, 0.02f }.Select(x => FridgeFood(Wire.Object(Tags.Garlic, model), Tags.Garlic, x)).ToArray();
                        food.gameObject.AddComponent<RefrigeratorFoodGroup>().Set("foods", cloves).Set("model", model).Set("slotType", SlotType.Small);
                    }
                    else
                    {
                        // Any other food is a single RefrigeratorFood; the x that FridgeFood sets
                        // is replaced by the grid position on the next line.
                        FridgeFood(food.gameObject, food.name, 0);
                    }
                    // Lays foods on a two-column grid 0.2 apart; i is read by i % 2 before i++
                    // runs, so both terms use the same i: 0 → (-0.1, -0.1), 1 → (0.1, -0.1), 2 →
                    // (-0.1, 0.1).
                    food.localPosition = new Vector3(-0.1f + 0.2f * (i % 2), -0.1f + 0.2f * (i++ / 2), 0);
                }
            }

            var controller = root.AddComponent<RefrigeratorController>();
            // Only its view turns it on.
            controller.isActivated = false;
            // The same Interactable is passed again as doorClosedInteractable, so the prompt
            // before opening is "Interact/Open".
            controller.interactable = Interactable("Interact/Open");
            ((FoodSelectHelper<IRefrigeratorFood>)controller.Get("foodSelectHelper")).targetColliderLayer = new Layer(Layers.FridgeFood);
            // Hands the controller everything built above; the hand helper gets one template
            // holding the four slots and the hand transform.
            controller.Set("animator", animator).Set("door", fridgeDoor.gameObject).Set("openVCam", openCam)
                .Set("fridgeContainer", root.transform).Set("foodContainer", container).Set("foodSelectionRoot", selection.gameObject)
                .Set("refrigeratorHandHelper", new RefrigeratorHandHelper
                {
                    handSlotsTemplates = new List<HandSlotTemplate> { new HandSlotTemplate { slots = slots } },
                    handTrans = hand,
                })
                .Set("stomachSpriteTrans", stomach).Set("annotationHelper", Label(root.transform))
                .Set("doorClosedInteractable", controller.interactable)
                .Set("doorOpenedInteractable", Interactable("Interact/Close"))
                .Set("foodChooseInteractable", Interactable("Choose"));
            view.Set("refrigeratorController", controller);
            // Registered with the world buttons like the door and the bell.
            worldButtons.Add(controller);

            // Serving() sets views.serveViewManager, which the next line adds to allViews, so it
            // must run first.
            Serving();
            Append<BaseView>(views, "allViews", view, views.serveViewManager);
        }

        /// <summary>A fridge food of the ingredient tag: a model with its outline, the copy it puts on the plate.</summary>
        static RefrigeratorFood FridgeFood(GameObject go, string tag, float x)
        {
            // FridgeFood only sets x; the caller places the rest. It adds a Model child with a
            // MeshRenderer and a disabled outline, a slot type from FridgeSlots, and targetFood
            // from FoodPrefab(tag), the copy that goes on the plate.
            go.transform.localPosition = new Vector3(x, 0, 0);
            var model = Wire.Object("Model", go.transform, typeof(MeshRenderer));
            var outline = model.AddComponent<OutlineComponent>();
            outline.enabled = false;
            var food = go.AddComponent<RefrigeratorFood>()
                .Set("model", model.transform).Set("outline", outline)
                .Set("slotType", FridgeSlots[tag]).Set("rotationRange", new Vector3(5, 10, 5));
            food.targetFood = FoodPrefab(tag);
            return food;
        }

        /// <summary>
        /// The serving plate in front of the bottles (behind them it would be hidden and out of reach)
        /// with the bell that serves it, the rice
        /// pot, and Nainai's table (her plate and rice bowl) in the eating view.
        /// </summary>
        static void Serving()
        {
            // A 0.24 × 0.24 plate surface on the Table layer; the placer and its surface both
            // carry the ServePlate tag, and the placer joins global's active placers.
            var (placer, surface) = Placer(Wire.Object("ServePlate", world), new Vector3(0.45f, 0.82f, -0.15f), new Vector3(0.24f, 0.02f, 0.24f), Layers.Table);
            placer.tag = surface.tag = Tags.ServePlate;
            Append(global, "activePlacers", placer);
            // Steam, chopsticks and bowl start hidden here and are handed to the serving view
            // below; the rice pot itself stays visible.
            var plateSteam = Particles("FoodPlateSteam", placer.transform, true).gameObject;
            plateSteam.SetActive(false);
            var chopsticks = Wire.Object("Chopsticks", world, typeof(MeshRenderer));
            chopsticks.transform.position = new Vector3(0.62f, 0.83f, -0.15f);
            chopsticks.SetActive(false);
            var pot = Wire.Object("RicePot", world, typeof(MeshRenderer));
            pot.transform.position = new Vector3(0.7f, 0.88f, 0.6f);
            var potSteam = Particles("RicePotSteam", pot.transform, true).gameObject;
            potSteam.SetActive(false);

            // The eating view also shows the phone, through its own camera.
            var eating = views.eatingViewManager;
            eating.shouldShowPhone = true;
            eating.vCamForPhoneCam = eating.vCam;
            var eatingPlate = Wire.Object("EatingPlate", world, typeof(MeshRenderer)).transform;
            eatingPlate.position = new Vector3(0, 0.84f, 1.1f);
            var bowl = Wire.Object("RiceBowl", world, typeof(MeshRenderer)).transform;
            bowl.position = new Vector3(0.25f, 0.84f, 1.1f);
            // Three Rice objects under the bowl, passed on as "rices".
            var rices = Enumerable.Range(0, 3).Select(i => Wire.Object("Rice", bowl, typeof(MeshRenderer))).ToArray();
            var bowlSteam = Particles("RiceBowlSteam", bowl, true).gameObject;
            bowlSteam.SetActive(false);
            bowl.gameObject.SetActive(false);

            // The serve camera sits 0.4 in front of the plate on z and 0.43 above it, pitched 45°
            // down.
            var serve = View<ServingViewManager>("ServeView", global, new Vector3(0.45f, 1.25f, -0.55f), new Vector3(45, 0, 0));
            serve.Set("foodPlacer", placer).Set("ricePotSteam", potSteam).Set("riceBowlSteam", bowlSteam)
                .Set("foodPlateSteam", plateSteam).Set("chopsticks", chopsticks).Set("eatingPlate", eatingPlate)
                .Set("ricePlate", bowl).Set("rices", rices).Set("nainaiAI", nainai)
                .Set("foodEatTimesRange", new Range(3, 5)).Set("eatDurationRange", new Range(0.5f, 1));
            views.serveViewManager = serve;
            // Nainai gets the serving view and the plate, the reverse of the view's nainaiAI link.
            nainai.Set("servingView", serve).Set("servePlacer", placer);

            // A 6 cm box bell on the plate's x, behind it on z; pressing it opens the serving
            // view.
            var bell = Box("ServeBell", world, new Vector3(0.45f, 0.87f, 0.03f), new Vector3(0.06f, 0.06f, 0.06f)).AddComponent<ServingViewButton>();
            bell.targetView = serve;
            bell.interactable = Interactable("Interact/Serve");
            worldButtons.Add(bell);
        }
    }
}
