/*
 * Serializable cooking state of one piece of food: ripeness, oil, seasoning, temperature, size and
 * blood. It can be cloned so a copy evolves independently.
 */
using Mai.Clone;
using System;
using UnityEngine;

namespace Cooking
{
    [Serializable]
    public class FoodState : IClone<FoodState>
    {
        // not inspectable
        public float temperatureChangeSpeed;
        public Vector3 noRipeSize3D;
        public float radius;

        // inspectable
        [Header("0 - 1")]
        public float ripe;

        public float oil;
        public float salt;
        public float soySauce;
        public bool hasCut = false;

        public float temperature = 20f;
        public float noRipeSize = 0.1f;
        public float noRipeArea = 0.1f;
        public float shrink = 1f;
        public float blood = 1f;

        /// <summary>
        /// Current size after shrinking; noRipeSize 2 with shrink 0.8 gives 1.6.
        /// </summary>
        public float Size => noRipeSize * shrink;
        /// <summary>
        /// Soy sauce counts half as salty as salt.
        /// </summary>
        public float SaltTaste => salt + soySauce * 0.5f;

        public FoodState Clone()
        {
            // A shallow copy is enough because every field is a value type.
            return (FoodState)MemberwiseClone();
        }
    }
}
