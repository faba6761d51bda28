/*
 * Builds and plays the tasting visual. PrepareTasteEffect averages the foods' oil, salt taste and
 * soy sauce, weighted by noRipeSize. It fills the swarm's slots with seasoning line configs in
 * proportion to those averages and spends the remaining slots on per-food lines coloured by
 * ripeness. ShowEatTasteSwarms hands the list to the swarm and restarts the transition damper.
 * Update, which the owner must call because this class is not a MonoBehaviour, drives the swarm
 * and camera fader along the curves. When the damper completes, it disables the swarm, clears
 * isTasting and invokes the stored callback.
 */
using System.Collections.Generic;
using System.Linq;
using Mai;
using Mai.Pipeline;
using Mai.Ranimation;
using Mai.Runtime.Render;
using UnityEngine;
using Cooking;
using Cooking.Audio;

namespace Swarm
{
    /// <summary>
    /// Appearance of one swarm line. For food lines, debug holds the food's name.
    /// </summary>
    [System.Serializable]
    public class TasteLineConfig
    {
        public string debug;
        public Color color = Color.white;
        public float radius = 1;
        public float speed = 1;
    }
    
    [System.Serializable]
    public class TasteEffectController
    {
        #region Internal Fields
        [SerializeField]
        private bool debug;
        #endregion
        
        #region Serialized Fields

        /// <summary>
        /// Fraction of swarm slots a seasoning fills at an average value of 1. See the count
        /// example in PrepareTasteEffect.
        /// </summary>
        [SerializeField]
        protected float perSeasoningPercent = 0.15f;

        [SerializeField]
        protected float delay = .5f;

        [SerializeField]
        protected float tasteDuration = 1;

        [SerializeField]
        protected FloatingSwarm swarm;

        [SerializeField]
        protected TasteLineConfig saltLineConfig;

        [SerializeField]
        protected TasteLineConfig oilLineConfig;

        [SerializeField]
        protected TasteLineConfig sauceLineConfig;

        [SerializeField]
        protected AnimationCurve trimCurve;

        [SerializeField]
        protected AnimationCurve alphaCurve;

        [SerializeField]
        protected CameraFader cameraFader;

        [SerializeField]
        protected AnimationCurve cameraFadeCurve;

        [SerializeField]
        protected ParticleSystem eatParticle;

        [SerializeField]
        protected Transform eatParticleContainer;
        #endregion

        #region Private Fields
        protected readonly SmoothDamper tasteTransitionDamper = new SmoothDamper(2);

        /// <summary>
        /// Set in PrepareTasteEffect and cleared only when the transition in Update finishes.
        /// </summary>
        protected bool isTasting;

        public bool IsTasting => isTasting;

        protected System.Action onCompleted;
        #endregion

        protected List<TasteLineConfig> tasteLineConfigs = new();

        #region Public Methods
        public void PrepareTasteEffect(FoodController[] foods)
        {
            isTasting = true;
            tasteLineConfigs.Clear();
            var count = swarm.instanceCount;

            var saltTasteRef = 0f;
            var oilRef = 0f;
            var sauceRef = 0f;
            var totalSize = 0f;


            // Each seasoning is summed as value times size, then divided by the total size below
            // to give a size-weighted average.
            foreach (var food in foods)
            {
                var state = food.foodState;
                var size = state.noRipeSize;
                
                totalSize += size;
                oilRef += state.oil * size;
                saltTasteRef += state.SaltTaste * size;
                sauceRef += state.soySauce * size;
            }
            var oil = 0f;
            var saltTaste = 0f;
            var sauce = 0f;
            var oilCount = 0;
            var saltCount = 0;
            var sauceCount = 0;

            // With no foods, or all sizes zero, no seasoning lines are added and the averages stay
            // 0.
            if (totalSize != 0)
            {
                oil = oilRef / totalSize;
                saltTaste = saltTasteRef / totalSize;
                sauce = sauceRef / totalSize;

                // For example, 1000 instances, 0.15 and an oil average of 0.4 give CeilToInt(60) =
                // 60 oil lines. Rounding up gives any positive average at least one line.
                oilCount = Mathf.CeilToInt(count * perSeasoningPercent * oil);
                saltCount = Mathf.CeilToInt(count * perSeasoningPercent * saltTaste);
                sauceCount = Mathf.CeilToInt(count * perSeasoningPercent * sauce);

                tasteLineConfigs.AddRange(Enumerable.Repeat(oilLineConfig, oilCount));
                tasteLineConfigs.AddRange(Enumerable.Repeat(saltLineConfig, saltCount));
                tasteLineConfigs.AddRange(Enumerable.Repeat(sauceLineConfig, sauceCount));
            }

            // Slots left for food lines. If the seasoning counts exceed count, this is negative
            // and the food loop adds no lines.
            var lineCount = count - oilCount - saltCount - sauceCount;
            var realLineCount = 0;
            foreach (var food in foods)
            {
                var state = food.foodState;
                var config = food.foodConfig;

                // Each food gets a share of lineCount by size, rounded up, so the total can exceed
                // lineCount by up to one per food. For example, sizes 1 and 2 with lineCount 100
                // give 34 + 67 = 101.
                var foodLineCount = Mathf.CeilToInt(state.noRipeSize / totalSize * lineCount);
                for (int i = 0; i < foodLineCount; i++)
                {
                    // Ripeness is jittered by ±0.1 and clamped to 0..1 before the gradient lookup,
                    // so one food's lines vary slightly in colour.
                    tasteLineConfigs.Add(new TasteLineConfig()
                    {
                        color = config.ripeLineGradient.Evaluate(Mathf.Clamp01(state.ripe + Random.Range(-0.1f, 0.1f))), 
                        radius = config.lineRadius, 
                        speed = config.lineSpeed, 
                        debug = food.name
                    });
                }

                realLineCount += foodLineCount;
            }
            // realLineCount counts only the food lines, not the seasoning lines.
            Debug.Log($"Total count particle: {realLineCount}"); 
            cameraFader.FadeTo(1, 0.12f);
        }

        public void PlayEatEffect()
        {
            // The eat particle is spawned at the container's local origin.
            GeneratorHelper.GenFromPrefab(eatParticle, eatParticleContainer, Vector3.zero, true);
            AudioManager.Play(FMODConstants.Events.Taste.Eat);
        }

        public void ShowEatTasteSwarms(System.Action onCompleted)
        {
            // Only one callback is kept, so a second call before completion replaces the first.
            this.onCompleted = onCompleted;
            tasteTransitionDamper.Reset(0, 1, tasteDuration);
            swarm.ResetParticles(tasteLineConfigs);
            swarm.enabled = true;
        }
        
        public void Update(float dt)
        {
            // Once the damper completes, this does nothing until ShowEatTasteSwarms resets it.
            if (!tasteTransitionDamper.IsCompleted)
            {
                var transitionT = tasteTransitionDamper.Update();
                // Lerp(10, -1, t) = 10 - 11t, so the force crosses zero near t = 10/11 ≈ 0.91 and
                // ends at -1.
                swarm.attractorForce = Mathf.Lerp(10, -1, transitionT); // 先吸引到原点
                swarm.trim = trimCurve.Evaluate(transitionT);
                swarm.maxAlpha = alphaCurve.Evaluate(transitionT);
                cameraFader.fade = cameraFadeCurve.Evaluate(transitionT);

                // The completion check comes after the curves are applied, so the final values are
                // set before the swarm is disabled and the callback runs.
                if (tasteTransitionDamper.IsCompleted)
                {
                    swarm.enabled = false;
                    isTasting = false;
                    onCompleted?.Invoke();
                }
            }
        }
        #endregion
    }
}
