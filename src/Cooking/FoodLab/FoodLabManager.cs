/*
 * On Awake, turns off gravity on every listed food's rigidbody and disables collisions between
 * objects on the food layer, so the foods float without pushing each other.
 */
using Shapes;
using UnityEngine;
using UnityUtilities;
using UnityUtilities.Helpers;

namespace Cooking.FoodLab {
    public class FoodLabManager : MonoBehaviour {
        public FoodController[] foods;

        private void Awake() {
            foreach (var food in this.foods) {
                food.rig.useGravity = false;
            }
            Physics.IgnoreLayerCollision(Layers.Food, Layers.Food);
        }

        private void Setup() {
            this.foods = FindObjectsOfType<FoodController>();
        }
    }
}
