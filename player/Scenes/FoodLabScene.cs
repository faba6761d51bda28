using Cooking;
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
            var foods = new[] { KitchenScene.MakeFood(Tags.Beef, Vector3.one * 0.1f, null), KitchenScene.MakeFood(Tags.Garlic, Vector3.one * 0.1f, null) };
            foods[0].transform.position = new Vector3(-0.15f, 0, 0);
            foods[1].transform.position = new Vector3(0.15f, 0, 0);
            Wire.Add<FoodLabManager>("FoodLabManager").foods = foods;
            foreach (var food in foods)
            {
                Wire.Add<PlaneCutter>("PlaneCutter").transform.position = food.transform.position;
            }
        }
    }
}
