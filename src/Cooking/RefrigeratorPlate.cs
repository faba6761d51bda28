/*
 * Exposes a single food placer reference for a plate object.
 */
using UnityEngine;

namespace Cooking
{
    public class RefrigeratorPlate : MonoBehaviour
    {
        public FoodPlacer targetPlacer;
    }
}
