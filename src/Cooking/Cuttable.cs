/*
 * Lets a piece of food be sliced by a plane and replaces it with two wrapped halves. Cut records
 * the time, callback and plane normal, then starts an asynchronous slice through the base class.
 * The slicer later calls OnSliceFinished, which wraps the halves as food objects and destroys the
 * original. It also temporarily limits physics depenetration so overlapping pieces separate
 * slowly, then invokes the stored callback. Because the callback and normal are kept in fields, a
 * second Cut issued before the first one finishes replaces both.
 */
using System.Collections;
using BzKovSoft.ObjectSlicer;
using Cooking.Audio;
using DG.Tweening;
using UnityEngine;

namespace Cooking
{
    public class Cuttable : BzSliceableObjectBase
    {
        public FoodController foodController;
        protected FoodConfig foodConfig;
        protected FoodState foodState;

        public delegate void CutCallback(FoodController[] foods, BzSliceTryResult sliceResult);
        protected float lastCuttingTime = 0;
        protected CutCallback callback;
        protected Vector3 currentCuttingNormal;

        void Awake()
        {
            // Slicing runs asynchronously, so results arrive through OnSliceFinished rather than
            // from Slice itself.
            asynchronously = true;
        }

        void Start()
        {
            foodConfig = foodController.foodConfig;
            foodState = foodController.foodState;
            // The first renderer's shared material is used for the newly exposed cut faces.
            defaultSliceMaterial = foodController.renderers[0].sharedMaterial;
        }

        #region cut
        public void Cut(Vector3 position, Vector3 rightSideNormal, CutCallback callback = null)
        {
            float time = Time.timeSinceLevelLoad;
            // Two cuts within 0.01 s of level time only produce a warning; the second cut still
            // goes ahead.
            if (time - lastCuttingTime < 0.01f)
            {
                Debug.LogWarning($"Repeat cutting happened on {foodController}", gameObject);
            }

            lastCuttingTime = time;
            this.callback = callback;
            currentCuttingNormal = rightSideNormal;
            // The plane passes through the given position with rightSideNormal as its normal, and
            // only the food's renderers are sliced.
            Slice(new Plane(rightSideNormal, position), null, foodController.renderers);
        }

        protected override void OnSliceFinished(BzSliceTryResult result)
        {
            Debug.Log($"Slice {foodController.name} finished: {result.sliced}");
            // foods is null when slicing failed, so the callback receives null in that case and
            // must check result.sliced.
            FoodController[] foods = WrapResults(result);
            if (result.sliced)
            {
                //If has been sliced, smooth foods
                SmoothDepenetration(foods);
            }
            else
            {
                //If sliced failed
                SmoothDepenetration(foodController);
            }
            
            callback?.Invoke(foods, result);
        }
        
        /// <summary>
        /// On success, each half is placed under the original's parent, wrapped as a FoodController
        /// derived from the original, and renamed with -U (positive side) or -L (negative side). It
        /// is then pushed 0.0004 units along or against the cut normal to open a small gap. Either
        /// entry of the returned two-element array is null if that half was not produced. The
        /// original controller is disabled before it is destroyed.
        /// </summary>
        private FoodController[] WrapResults(BzSliceTryResult result)
        {
            if (result.sliced)
            {
                var negObject = result.outObjectNeg;
                var posObject = result.outObjectPos;
                var parent = foodController.transform.parent;
                FoodController upFoodController = null;
                FoodController lowFoodController = null;

                if (posObject)
                {
                    posObject.transform.parent = parent;
                    upFoodController = FoodController.WrapModel(posObject, foodController);
                    upFoodController.name = foodController.name + "-U";
                    upFoodController.OnGeneratedFromCut();
                    upFoodController.transform.position += currentCuttingNormal * 0.0004f;
                }
                if (negObject)
                {
                    negObject.transform.parent = parent;
                    lowFoodController = FoodController.WrapModel(negObject, foodController);
                    lowFoodController.name = foodController.name + "-L";
                    lowFoodController.OnGeneratedFromCut();
                    lowFoodController.transform.position -= currentCuttingNormal * 0.0004f;
                }
                
                if (upFoodController)
                    upFoodController.foodState.hasCut = true;
                if (lowFoodController)
                    lowFoodController.foodState.hasCut = true;
                foodController.enabled = false;
                Destroy(foodController.gameObject);

                return new FoodController[] { upFoodController, lowFoodController};
            }

            return null;
        }

        public void SmoothDepenetration(FoodController[] foods)
        {
            // Always builds a two-element array; a null half leaves its slot null, and the
            // coroutine skips that slot.
            Rigidbody[] rigids = new Rigidbody[2];
            rigids[0] = foods[0]?.rig;
            rigids[1] = foods[1]?.rig;
            StartCoroutine(SmoothDepenetrationCO(rigids));
        }

        public void SmoothDepenetration(FoodController food)
        {
            StartCoroutine(SmoothDepenetrationCO(food.rig));
        }

        public void PlayCutFX()
        {
            // Logs an error instead of playing when the config has no cut sound event set.
            if (!string.IsNullOrEmpty(foodConfig.cutSfx))
            {
                AudioManager.Play(foodConfig.cutSfx, transform);
            }
            else
            {
                Debug.LogError($"{foodController.name} has no cutting sfx", foodConfig);
            }
        }
        #endregion

        /// <summary>
        /// For one second, each rigidbody's maxDepenetrationVelocity is lowered to 0.01, then the
        /// saved values are restored. This makes overlapping pieces drift apart rather than jump.
        /// </summary>
        public static IEnumerator SmoothDepenetrationCO(Rigidbody[] rigids)
        {

            float[] maxVelocitys = new float[rigids.Length];
            for (int i = 0; i < rigids.Length; i++)
            {
                var rigid = rigids[i];
                if (rigid == null)
                {
                    continue;
                }
                maxVelocitys[i] = rigid.maxDepenetrationVelocity;
                rigid.maxDepenetrationVelocity = 0.01f;
            }

            yield return new WaitForSeconds(1);

            for (int i = 0; i < rigids.Length; i++)
            {
                var rigid = rigids[i];
                if (rigid == null)
                {
                    continue;
                }
                rigid.maxDepenetrationVelocity = maxVelocitys[i];
            }
        }

        /// <summary>
        /// Same as the array version for a single body. The null check is repeated after the wait
        /// because the object may have been destroyed in the meantime.
        /// </summary>
        public static IEnumerator SmoothDepenetrationCO(Rigidbody rigid)
        {

            float maxVelocity = 0;
            if (rigid == null)
                yield break;

            maxVelocity = rigid.maxDepenetrationVelocity;
            rigid.maxDepenetrationVelocity = 0.01f;

            yield return new WaitForSeconds(1);

            if (rigid == null)
                yield break;

            rigid.maxDepenetrationVelocity = maxVelocity;
        }
    }
}
