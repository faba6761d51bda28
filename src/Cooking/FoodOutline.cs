/*
 * Gives a food mesh a toggleable outline. Baking adds a disabled OutlineComponent, links the
 * outline to its parent food and group, and registers it with the food's outline list.
 */
using Cooking.BetterOutline;
using Mai.Extensions;
using UnityEngine;

namespace Cooking
{
    public class FoodOutline : MonoBehaviour, IOutliner
    {
        public FoodController linkedFood;
        public FoodGroup linkedFoodGroup;
        public OutlineComponent outline;

        public bool baked;

        private void Start()
        {
            // The baked flag keeps Start from baking an outline again when it was prepared in
            // advance.
            if (!baked)
            {
                Bake();
            }
        }

        public void Bake()
        {
            if (outline == null)
            {
                outline = gameObject.AddComponent<OutlineComponent>();
            }
            outline.enabled = false;

            if (linkedFood == null)
            {
                // A FoodController must exist on this object or a parent, or the next line throws.
                linkedFood = GetComponentInParent<FoodController>();
            }
            linkedFood.outlines.Add(this);

            if (linkedFoodGroup == null)
            {
                linkedFoodGroup = GetComponentInParent<FoodGroup>();
            }

            gameObject.layer = Layers.Food;
            baked = true;
        }

        public void ToggleOutline(bool enable)
        {
            outline.enabled = enable;
        }
    }
}
