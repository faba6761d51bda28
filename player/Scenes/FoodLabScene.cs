using Cooking;
using Cooking.BetterOutline;
using Cooking.FoodLab;
using Cooking.Seasoning;
using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The food lab: two foods floating in front of the camera, each with a plane cutter through
    /// its middle.
    /// </summary>
    public static class FoodLabScene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0, 0.3f, -0.6f), Quaternion.Euler(25, 0, 0));
            // Every food reads these in its Awake and Update; the firing view stays off.
            var firing = Wire.Object("FiringView");
            firing.SetActive(false);
            Wire.Add<ViewsManager>("ViewsManager").firingViewManager = firing.AddComponent<FiringViewManager>();
            Wire.Add<SeasoningBoxManager>("SeasoningBoxManager").enabled = false;
            var config = ScriptableObject.CreateInstance<FoodConfig>();
            var foods = new[] { Food("Beef", new Vector3(-0.15f, 0, 0), config), Food("Garlic", new Vector3(0.15f, 0, 0), config) };
            Wire.Add<FoodLabManager>("FoodLabManager").foods = foods;
            foreach (var food in foods)
            {
                Wire.Add<PlaneCutter>("PlaneCutter").transform.position = food.transform.position;
            }
        }

        static FoodController Food(string name, Vector3 position, FoodConfig config)
        {
            var root = Wire.Object(name, null, typeof(Rigidbody));
            root.layer = Layers.Food;
            root.transform.position = position;
            var model = Wire.Object("Model", root.transform, typeof(MeshFilter), typeof(MeshRenderer));
            model.layer = Layers.Food;
            var mesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 0.1f) };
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
            // Baked as in the prefab, so the halves copy a ready outline.
            var outline = model.AddComponent<FoodOutline>();
            outline.outline = model.AddComponent<OutlineComponent>();
            outline.outline.enabled = false;
            outline.linkedFood = food;
            outline.baked = true;
            food.outlines.Add(outline);
            return food;
        }
    }
}
