/*
 * Builds the cooking station around WokPosition. Stove() moves the fire under the wok and builds
 * the wok as a thick bottom, four walls, a handle and a hidden lid. It adds a FryPanController
 * with its liquid, the firing view and the tossing view, the wok's food placer and a drag plane
 * above the rim, then calls Bottles() and Taste(). WorldButton and Particles are shared helpers
 * also used by the fridge and serving parts. Stove() reads views' allViews and replaces it with a
 * longer array, and it publishes the placer as the static wokPlacer.
 */
using System.Collections.Generic;
using Cooking;
using Cooking.BetterOutline;
using Cooking.Classes;
using Cooking.Seasoning;
using Shapes;
using Swarm;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The stove part: the wok (a bottom and four sides) over the fire with its liquid, the firing
    /// and tossing views, the seasoning bottles on their stands, and the taste effect.
    /// </summary>
    public static partial class KitchenScene
    {
        /// <summary>
        /// Centre of the wok's cooking surface; the fire, the walls, both views and the drag plane
        /// are placed from it.
        /// </summary>
        public static readonly Vector3 WokPosition = new Vector3(0, 0.9f, 0.35f);

        /// <summary>
        /// Set at the end of the wok setup; the local of the same name inside Stove() hides it
        /// until then.
        /// </summary>
        public static FoodPlacer wokPlacer;

        static partial void Stove()
        {
            var fire = world.Find("Fire").GetComponent<FireController>();
            // The fire sits 0.1 below the cooking surface.
            fire.transform.position = WokPosition + Vector3.down * 0.1f;

            var rest = Wire.Object("WokRest", world).transform;
            rest.position = WokPosition;
            // Its bottom is thick, so food pushed down into it is pushed back up.
            var wok = Box("Wok", rest, WokPosition, new Vector3(0.36f, 0.1f, 0.36f), Layers.PanColliderForFood);
            // A 0.1-tall box with its centre 0.05 down has its top face exactly at WokPosition's y
            // (0.9), so the surface the food lies on is the centre line.
            wok.GetComponent<BoxCollider>().center = new Vector3(0, -0.05f, 0);
            wok.AddComponent<Rigidbody>().isKinematic = true;
            // Its sides keep the food in when it is tossed.
            for (int i = 0; i < 4; i++)
            {
                // The four walls face 0°, 90°, 180° and 270° about y; (0, 0.03, 0.17) rotated puts
                // each one 0.17 out, and at 0.02 thick its outer face is at 0.18, the edge of the
                // 0.36 bottom; it is 0.06 tall, from y 0.9 to 0.96.
                var side = Quaternion.Euler(0, 90 * i, 0);
                Box("WokSide", wok.transform, WokPosition + side * new Vector3(0, 0.03f, 0.17f), new Vector3(0.36f, 0.06f, 0.02f), Layers.PanColliderForFood)
                    .transform.rotation = side;
            }
            // The handle sits on the FryPan layer and reaches from the wok's -x edge at 0.18 out
            // to 0.30.
            var handle = Box("WokHandle", wok.transform, WokPosition + new Vector3(-0.24f, 0.04f, 0), new Vector3(0.12f, 0.03f, 0.04f), Layers.FryPan);
            // The lid floats 0.2 above the surface and starts inactive; it is handed to the pan as
            // virtualLid.
            var lid = Box("VirtualLid", wok.transform, WokPosition + Vector3.up * 0.2f, new Vector3(0.36f, 0.02f, 0.36f), Layers.PanColliderForFood);
            lid.SetActive(false);
            // Centre the pan rotates about, 0.5 above the wok rest.
            var center = Wire.Object("WokRotateCenter", rest).transform;
            center.localPosition = Vector3.up * 0.5f;
            var pan = wok.AddComponent<FryPanController>();
            pan.fire = fire;
            pan.liquid = Liquid(wok.transform, pan);

            // The firing camera looks down at 60° from 0.55 above and 0.3 in front of the wok.
            var firing = View<FiringViewManager>("FiringView", global, WokPosition + new Vector3(0, 0.55f, -0.3f), new Vector3(60, 0, 0));
            firing.fryPanController = pan;
            // The phone comes along, so the wok can be shown to Nainai close up.
            firing.shouldShowPhone = true;
            firing.vCamForPhoneCam = firing.vCam;
            firing.Set("pickUpYOffset", 0.15f);
            // Unlike the other views, which hang under global, the tossing view is created under
            // the firing view.
            var tossing = View<FryPanViewManager>("FryPanView", firing, WokPosition + new Vector3(0, 0.45f, -0.45f), new Vector3(45, 0, 0));
            tossing.fryPanController = pan;
            pan.Set("rotateCenter", center).Set("vCamTrans", tossing.vCam.transform)
                .Set("vCamAim", Wire.Object("WokAim", wok.transform).transform).Set("virtualLid", lid);
            views.firingViewManager = firing;
            // Rebuilds allViews from its current array with the two new views added; the cast
            // throws if allViews is not a BaseView[].
            views.Set("allViews", new List<BaseView>((BaseView[])views.Get("allViews")) { firing, tossing }.ToArray());
            // A thin 0.32 × 0.32 surface on the FryPan layer, passed the wok transform as well.
            var (wokPlacer, _) = Placer(Wire.Object("WokPlacer", wok.transform), WokPosition, new Vector3(0.32f, 0.002f, 0.32f), Layers.FryPan, wok.transform);
            wokPlacer.tag = Tags.FryPan;
            // Food in the wok lies beside it, not under it: hovered, it is picked up, not the wok.
            wokPlacer.foodContainer = rest;
            tossing.foodViewState = FoodViewState.Cooking;
            // In the tossing view the wok is the only active placer.
            tossing.Set("activePlacers", new[] { wokPlacer });
            // Publishes the local to the static field of the same name.
            KitchenScene.wokPlacer = wokPlacer;
            // Food is carried over the wok on a plane above its rim.
            var wokDragPlane = Box("WokDragPlane", world, WokPosition + Vector3.up * 0.08f, new Vector3(0.4f, 0.01f, 0.4f), Layers.DragPlane);
            // Its top is at 0.98 (0.9 + 0.08), above the wall tops at 0.96; it starts inactive and
            // is added to global's ObjectToEnable and to foodMoving's drag colliders.
            wokDragPlane.SetActive(false);
            Append(global, "ObjectToEnable", wokDragPlane);
            Append(foodMoving, "dragPlaneColliders", wokDragPlane.GetComponent<Collider>());
            // The handle opens the tossing view; the wok itself opens the firing view.
            WorldButton(handle, tossing, "Interact/Toss");
            WorldButton(wok, firing, "Interact/Cook");

            Bottles();
            Taste();
        }

        /// <summary>
        /// Adds a WorldViewButton that opens view with the given prompt and registers it in
        /// worldButtons; the fridge door uses it too.
        /// </summary>
        static void WorldButton(GameObject go, BaseView view, string term)
        {
            var button = go.AddComponent<WorldViewButton>();
            button.targetView = view;
            button.interactable = Interactable(term);
            worldButtons.Add(button);
        }

        /// <summary>
        /// main is a module handle, so setting playOnAwake through the local changes ps itself.
        /// </summary>
        static ParticleSystem Particles(string name, Transform parent, bool playOnAwake)
        {
            var ps = Wire.Add<ParticleSystem>(name, parent);
            var main = ps.main;
            main.playOnAwake = playOnAwake;
            return ps;
        }

        /// <summary>
        /// Builds the liquid object under the wok: kinematic, on the Water layer, with a
        /// zero-radius trigger sphere and a joint. It has three particle systems; only the steam
        /// plays on awake. radiusByY runs from 0.6 at y 0 to 1 at y 0.06, so y 0.03 gives 0.8.
        /// oilBubblesCountByTemperature runs from 0 at 90 to 1 at 220, so 155 gives 0.5.
        /// </summary>
        static Liquid Liquid(Transform wok, FryPanController pan)
        {
            var go = Wire.Object("Liquid", wok, typeof(Rigidbody), typeof(ConfigurableJoint));
            go.layer = Layers.Water;
            go.GetComponent<Rigidbody>().isKinematic = true;
            var col = go.AddComponent<SphereCollider>();
            col.isTrigger = true;
            col.radius = 0;
            var container = Wire.Object("LiquidParticles", go.transform);
            var bubbles = Wire.Add<OilBubbles>("OilBubbles", container.transform);
            bubbles.material = new Material((Shader)null);
            bubbles.computeShader = new ComputeShader();
            bubbles.Set("mesh", new Mesh());
            return go.AddComponent<Liquid>()
                .Set("renderer", Wire.Add<MeshRenderer>("Surface", go.transform))
                .Set("col", col)
                .Set("fryPanController", pan)
                .Set("particlesContainer", container)
                .Set("boilBubblePS", Particles("BoilBubbles", container.transform, false))
                .Set("boilDropPS", Particles("BoilDrops", container.transform, false))
                .Set("steamPS", Particles("Steam", container.transform, true))
                .Set("oilBubbles", bubbles)
                .Set("radiusByY", AnimationCurve.Linear(0, 0.6f, 0.06f, 1))
                .Set("oilBubblesCountByTemperature", AnimationCurve.Linear(90, 0, 220, 1));
        }

        /// <summary>Oil, soy sauce, salt and water on their stands right of the wok.</summary>
        static void Bottles()
        {
            // One drag plane, 1 × 0.8 at height 1.1 on IgnoreRaycast, serves all bottles; the
            // place hinter starts hidden, and pouring is on the right button.
            var plane = Box("BottleDragPlane", world, new Vector3(0.2f, 1.1f, 0.35f), new Vector3(1, 0.01f, 0.8f), Layers.IgnoreRaycast);
            var hinter = Wire.Object("PlaceHinter", world);
            hinter.SetActive(false);
            seasoningBoxes.Set("draggingHelper", new DraggingHelper { colliders = new Collider[] { plane.GetComponent<Collider>() } })
                .Set("placeHinter", hinter.transform)
                .Set("seasoningPickInteractable", Interactable("Interact/PickUp"))
                .Set("seasoningPourInteractable", Interactable("Interact/Pour", OperationButton.Right));
            // Sounds are indexed together with types, so Water, at index 3, uses the "Sauce" sound
            // set; stands fall at x = 0.25 + 0.08i, that is 0.25, 0.33, 0.41 and 0.49.
            var sounds = new[] { "Oil", "Sauce", "Salt", "Sauce" };
            var types = new[] { SeasoningType.Oil, SeasoningType.SoySauce, SeasoningType.Salt, SeasoningType.Water };
            for (int i = 0; i < types.Length; i++)
            {
                var at = new Vector3(0.25f + 0.08f * i, 0.9f, 0.1f);
                var stand = Wire.Add<SeasoningBoxPlacer>(types[i] + "Stand", world);
                stand.transform.position = at;
                // A 0.02-thick stand top whose upper face is at 0.9, where the bottle stands.
                Box("StandTop", stand.transform, at + Vector3.down * 0.01f, new Vector3(0.08f, 0.02f, 0.08f), Layers.SeasoningBoxPlacer);
                var ring = Wire.Add<Disc>("Outline", stand.transform);
                ring.enabled = false;
                stand.Set("outline", ring);

                var box = Wire.Add<SeasoningBox>(types[i] + "Bottle", world);
                box.transform.position = at;
                box.seasoningType = types[i];
                // The bottle collider runs from 0.9 to 1.1, so its top reaches the height of the
                // bottle drag plane.
                Box("BottleCollider", box.transform, at + Vector3.up * 0.1f, new Vector3(0.06f, 0.2f, 0.06f), Layers.SeasoningBox);
                var model = Wire.Object("Model", box.transform, typeof(MeshRenderer)).transform;
                var outline = model.gameObject.AddComponent<OutlineComponent>();
                outline.enabled = false;
                // The bottle turns about a point 0.1 up, the middle of its collider.
                box.rotateCenter = Wire.Object("RotateCenter", box.transform).transform;
                box.rotateCenter.localPosition = Vector3.up * 0.1f;
                // The spout: particles leave along the bottle's up and fall onto the wok.
                var ps = Particles("Pour", model, true);
                // The spout is at the bottle top; Euler(-90, 0, 0) turns the emitter's +z onto the
                // bottle's +y.
                ps.transform.localPosition = Vector3.up * 0.2f;
                ps.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                var main = ps.main;
                // Particles leave at 0.5 under full gravity for up to 1 s, 200 per second.
                main.startSpeed = 0.5f;
                main.startLifetime = 1;
                main.gravityModifier = 1;
                var emission = ps.emission;
                emission.rateOverTime = 200;
                var collision = ps.collision;
                collision.enabled = true;
                // They hit only the wok's PanColliderForFood parts and send collision messages;
                // with no bounce and a lifetime loss of 1, each particle dies on its first hit.
                collision.collidesWith = Layers.Masks.PanColliderForFood;
                collision.sendCollisionMessages = true;
                collision.bounce = 0;
                collision.lifetimeLoss = 1;
                // For i = 0 this gives "event:/Seasoning/Oil/", and so
                // "event:/Seasoning/Oil/PickUp" for the pick-up sound.
                var sound = "event:/Seasoning/" + sounds[i] + "/";
                box.Set("model", model).Set("outline", outline).Set("ps", ps)
                    .Set("leanSpeedByAngle", AnimationCurve.Constant(0, 100, 150))
                    .Set("leanAngleByAxis", AnimationCurve.Linear(0, 0, 1, 100))
                    .Set("pickUpSound", sound + "PickUp").Set("putBackSound", sound + "PutBack")
                    .Set("pourStartSound", sound + "PourStart").Set("pourEndSound", sound + "PourEnd");
            }
        }

        /// <summary>The effect of tasting: the eat particle, the swarm of taste lines and the fade.</summary>
        static void Taste()
        {
            // The swarm hangs on the main camera, disabled until the taste effect uses it.
            var swarm = Wire.Add<FloatingSwarm>("TasteSwarm", mainCamera.transform)
                .Set("_template", ScriptableObject.CreateInstance<TubeTemplate>())
                .Set("_material", new Material((Shader)null));
            swarm.enabled = false;
            // The eat particle is a template under prefabs that plays once for 0.5 s; it goes to
            // the TasteEffectController in effects with the swarm, the fader, three line colours
            // and the curves, where alpha rises from 0 to 1 at 0.5 and falls back to 0, and the
            // camera fade goes from 1 to 0.
            var eat = Particles("EatParticle", prefabs, true);
            var main = eat.main;
            main.loop = false;
            main.duration = 0.5f;
            ((TasteEffectController)effects.Get("tasteEffectController"))
                .Set("swarm", swarm)
                .Set("cameraFader", effects.Get("cameraFader"))
                .Set("oilLineConfig", new TasteLineConfig { color = Color.yellow, debug = "oil" })
                .Set("saltLineConfig", new TasteLineConfig { color = Color.white, debug = "salt" })
                .Set("sauceLineConfig", new TasteLineConfig { color = new Color(0.4f, 0.2f, 0.1f), debug = "sauce" })
                .Set("trimCurve", AnimationCurve.Linear(0, 0, 1, 1))
                .Set("alphaCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)))
                .Set("cameraFadeCurve", AnimationCurve.Linear(0, 1, 1, 0))
                .Set("eatParticle", eat)
                .Set("eatParticleContainer", Wire.Object("EatParticles", mainCamera.transform).transform);

            // Circles drawn into a texture of their own camera; the effect holds it unused.
            var cam = Wire.Add<Camera>("TasteParticleCamera", mainCamera.transform);
            // A 1 × 1 render texture with no depth buffer.
            cam.targetTexture = new RenderTexture(1, 1, 0);
            var circles = Wire.Add<TasteParticle>("TasteParticle", cam.transform);
            circles.material = new Material((Shader)null);
            circles.computeShader = new ComputeShader();
            circles.targetCamera = cam;
            // The circles are stored on effects as tasteParticle and draw through the camera
            // above.
            effects.Set("tasteParticle", circles);
        }
    }
}
