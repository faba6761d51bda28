/*
 * Spawns each configured food prefab at its configured position with no parent, then adds the new
 * FoodController to that config's placer, in array order.
 */
using Cooking.Serving;
using Mai;
using Mai.Extensions;
using UnityEngine;

namespace Cooking
{
    public class BowersManager : MonoSingleton<BowersManager>
    {
        public void AssignFoods(FoodPlaceConfig[] placeConfigs)
        {
            foreach (var placeConfig in placeConfigs)
            {
                placeConfig.foodPrefab.GenFromPrefab<FoodController>(null, placeConfig.position)
                    .AddToPlacer(placeConfig.placer);
            }
        }
    }
}
