using System;
using Cooking.FoodPlacers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cooking
{
    // Data model which contains most data of a level, but some object are not stored here
    // such as both cutting board and fire must be in scene hierarchy
    [CreateAssetMenu(fileName = "LevelConfig", menuName = "Cooking/LevelConfig", order = 0)]
    public class LevelConfig : ScriptableObject
    {
        public ViewName startView;
        public DateTime startTime;

        public string startNode;

        // Daily
        public Sprite calendar;

        // FoodDragging
        public Transform foodsPrefab;

        public void Initialize()
        {
            // Year is fixed; the seconds are random in 0-53 each time the level starts.
            this.startTime = new DateTime(2020, month, day, hour, min, Random.Range(0, 54));
        }

        
        public int month = 1;
        public int day = 23;
        public int hour = 12;
        public int min = 24;
    }

    [Serializable]
    public class FoodPlaceConfig
    {
        public FoodController foodPrefab;
        public FoodPlacer placer;
        public Vector3 position;
    }
}
