/*
 * Turns one camera view into a PhotoInfo summary. CameraCast fills a table of hit objects with
 * their hit counts over a resolution-by-resolution grid, and each hit object is sorted by layer.
 * Coverage of the wok, cutting board and serve plate is stored as a fraction of the grid, and food
 * is counted by cut state, size and placer. The result is logged as JSON and returned.
 */
using System;
using System.Collections.Generic;
using Cooking.Serving;
using Mai;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Plain data filled by ScanCamera. The fields ending in Percent are fractions from 0 to 1 of
    /// the cast grid, and the Count fields are numbers of distinct food objects.
    /// </summary>
    public class PhotoInfo
    {
        public Texture2D texture;
        public float FOV;
        
        public bool isWokInside;
        public float wokPercent;
        
        public bool isCuttingBoardInside;
        public float cuttingBoardPercent;

        public int foodCount;
        public int smallSizeCount;
        public int noPlateFoodCount;
        public int uncutFoodCount;
        public bool isServePlateInside;
        public float servePlatePercent;

        public int foodsInServe;
    }
    
    [Serializable]
    public class PhotoXRay
    {
        
        [SerializeField] protected int resolution = 4;
        [SerializeField] protected LayerMask photoRayLayerMask;
        [SerializeField] protected LayerMask photoTargetLayerMask;
        [SerializeField] protected float smallSize = 0.004f;

        /// <summary>
        /// Reused across scans and cleared at the start of each one, so results never carry over
        /// between photos.
        /// </summary>
        private Dictionary<GameObject, CameraCastInfo> rayResult = new();
        public PhotoInfo ScanCamera(Camera camera)
        {
            var info = new PhotoInfo
            {
                FOV = camera.fieldOfView
            };
            rayResult.Clear();
            CameraCast.CastAll(camera, rayResult, photoRayLayerMask, photoTargetLayerMask, 3, 0.1f, resolution);
            
            // The default resolution of 4 gives 16 cells, so an object hit in 4 cells scores 0.25.
            float totalPixel = resolution * resolution;
            foreach (var castInfo in rayResult.Values)
            {
                var obj = castInfo.gameObject;
                switch (castInfo.gameObject.layer)
                {
                    case Layers.Wok:
                        info.isWokInside = true;
                        // If more than one object is on this layer, the one read last overwrites
                        // the fraction.
                        info.wokPercent = castInfo.hitBoxes / totalPixel;
                        break;
                    case Layers.CuttingBoard:
                        info.isCuttingBoardInside = true;
                        info.cuttingBoardPercent = castInfo.hitBoxes / totalPixel;
                        break;
                    case Layers.Food:
                        var food = castInfo.collider.attachedRigidbody.GetComponent<FoodController>();
                        var foodState = food.foodState;
                        info.foodCount++;
                        if (!foodState.hasCut)
                        {
                            info.uncutFoodCount++;
                        }
                        // Only cut foods count as small, so an uncut food is never also counted in
                        // smallSizeCount.
                        if (foodState.hasCut && foodState.noRipeSize < smallSize)
                        {
                            info.smallSizeCount++;
                        }
                        // A food with a placer not tagged as the serve plate is counted in
                        // foodCount but in neither of these two counts.
                        if (food.currentPlacer == null)
                        {
                            info.noPlateFoodCount++;
                        }else if (food.currentPlacer.CompareTag(Tags.ServePlate))
                        {
                            info.foodsInServe++;
                        }

                        break;
                    case Layers.Table:
                        // Table-layer objects count only when tagged as the serve plate. Other
                        // tables are ignored.
                        if (obj.CompareTag(Tags.ServePlate))
                        {
                            info.isServePlateInside = true;
                            info.servePlatePercent = castInfo.hitBoxes / totalPixel;
                        }
                        break;
                    case Layers.BackgroundTarget:
                        break;
                }
            }

            // The true argument makes the JSON indented, for readability in the watch and the log.
            string json = JsonUtility.ToJson(info ,true);
            this.Watch("Info", json);
            Debug.Log(json);
            return info;
        }
    }
}
