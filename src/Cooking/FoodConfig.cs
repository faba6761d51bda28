/*
 * Holds tunable per-food data as an asset: physics settings for each view state, sound events,
 * names, and the curves that drive cooking. UpdateFoodState advances one food's state by a time
 * step. It reduces blood first, then computes ripeness from the reduced blood, derives shrink from
 * both, clamps the values, and returns a bleed score. Other helpers compute per-step amounts for
 * cut blood loss, seasoning, oil uptake and burn strength. ApplyViewConfig copies the StateConfig
 * matching the food's current view state onto its rigidbody and collider. Most rates are
 * multiplied by timeScale.
 */
using FMODUnity;
using I2.Loc;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Physics values applied to a food's rigidbody and collider while it is in one view state.
    /// </summary>
    [System.Serializable]
    public class StateConfig
    {
        public PhysicMaterial physicMaterial;
        public float mass = 10;
        public float drag = 10;
        public float angularDrag = 10;
    }
        
    //可以放一些类似于静态表格的信息（比如名字、肉类过度加工可能本体消失，转变成另一种食材）
    [CreateAssetMenu(fileName = "FoodConfig", menuName = "Cooking/FoodConfig", order = 0)]
    public class FoodConfig : ScriptableObject
    {
        public StateConfig inBowlStateConfig = new StateConfig();
        public StateConfig cuttingStateConfig = new StateConfig();
        public StateConfig fryingStateConfig = new StateConfig();
        public float sizeFactor = 1;
        public float extendPerUnit = 0.5f; // 单位大小食材扩张量
        public float spicyPerSize; // 单位大小注入多少辣度
        [Tooltip("Water on surface, will move to wok once hit liquid")]
        public float surfaceWaterPerSize;
        public float cutBloodLossPercent = 0.05f;//每次切割掠夺食材多少血液
        public float minCutSize = 0.01f; // 最小能被下一次切割的
        public float timeScale = 0.1f; // 时间整体加速度，方便调整数值

        // 上面影响食材物理表现的数值配置

        #region info

        [EventRef]
        public string cutSfx;
        [EventRef]
        public string plateSfx;
        [EventRef]
        public string boardSfx;
        [EventRef]
        public string wokSfx;
        [EventRef]
        public string pickSfx;

        public string displayName;
        public LocalizedString localizedName;
        public string nameCn;
        [Multiline]
        public string description;

        #endregion

        #region ripe bloodLoss

        /// <summary>
        /// Maps ripeness 0..1 to a size factor, so a fully ripe piece scales to 0.85. shrinkAtBlood
        /// keeps the scale at 1 up to blood 1 and raises it toward 1.2 at blood 1.5.
        /// </summary>
        public AnimationCurve shrinkAtRipe = new AnimationCurve(new Keyframe[] {
            new Keyframe(0,1),
            new Keyframe(1,0.85f)
        });

        public AnimationCurve shrinkAtBlood = new AnimationCurve(new Keyframe[] {
            new Keyframe(0,1),
            new Keyframe(1,1),
            new Keyframe(1.5f,1.2f)
        });

        public AnimationCurve ripeSpeedAtTemp = new AnimationCurve(new Keyframe[] {
            new Keyframe(20,0),
            new Keyframe(200,1,0.08f,0.08f)
        });

        /// <summary>
        /// The product of three curves and timeScale. For example, at 200 degrees, blood 1 and size
        /// 0, the result is 1 × 1 × 1 × 0.1 = 0.1 ripeness per second; at 20 degrees it is 0.
        /// </summary>
        private float GetRipeSpeed(float temp, float water, float size)
        {
            return ripeSpeedAtTemp.Evaluate(temp) * ripeSpeedAtBlood.Evaluate(water) * ripeSpeedAtSize.Evaluate(size) * timeScale;
        }
        public AnimationCurve ripeSpeedAtBlood = new AnimationCurve(new Keyframe[] {
            new Keyframe(0,1),
            new Keyframe(1,1)
        });
        public AnimationCurve ripeSpeedAtSize = new AnimationCurve(new Keyframe[] {
            new Keyframe(0,1),
            new Keyframe(0.2f,0.1f)
        });
        public AnimationCurve bloodLossSpeedAtTemp = new AnimationCurve(new Keyframe[] {
            new Keyframe(20,0.01f),
            new Keyframe(200,0.5f)
        });

        /// <summary>
        /// At 200 degrees, size 0 and blood 1, the result is 0.5 × 1 × 1.3 × 0.1 = 0.065 blood per
        /// second.
        /// </summary>
        private float GetBloodLossSpeed(float temp, float size, float blood)
        {
            return bloodLossSpeedAtTemp.Evaluate(temp) * bloodLossSpeedAtSize.Evaluate(size) * bloodLossSpeedAtBlood.Evaluate(blood) * timeScale;
        }
        public AnimationCurve bloodLossSpeedAtSize = new AnimationCurve(new Keyframe[] {
            new Keyframe(0,1),
            new Keyframe(0.2f,0.1f)
        });
        public AnimationCurve bloodLossSpeedAtBlood = new AnimationCurve(new Keyframe[] {
            new Keyframe(0.2f,0.1f),
            new Keyframe(1,1.3f)
        });
        /// <summary>
        /// Upper clamp applied to blood after each update.
        /// </summary>
        public float bloodMax = 1.2f; // 血液量默认为1

        // 上面是成熟度血量相关计算曲线数值

        #endregion

        #region Render

        public Color32 originColor = Color.white; // 生的颜色
        public Color32 fullRipeColor = Color.red; // 全熟的颜色
        public float noBloodSaturationLoss = 0.3f;
        public float noBloodLightnessGain = 0.25f;
        public Gradient ripeLineGradient;
        #endregion

        #region leak

        //input：bloodPerSize 单位体积流血量 * size * leakSpeed 出血量
        // output：this.lossedBlood
        public float bloodPerSize = 2000; //血量每单位大小的量

        #endregion

        #region burn

        //input：基于temp设置默认的这样一串要求曲线
        // output：focused的heat 如何影响 burnLevel
        public float getTempTimePerSize = 40; // 被点到多久后会变得特别热
        /// <summary>
        /// Temperatures up to 120 give no burning; at 200 the curve gives 0.3, which
        /// GetBurnStrength scales by timeScale to 0.03.
        /// </summary>
        public AnimationCurve burnStrengthAtTemp = new AnimationCurve(new Keyframe[] {
            new Keyframe(120,0),
            new Keyframe(200,0.3f)
        });

        public float GetBurnStrength(float temp)
        {
            return burnStrengthAtTemp.Evaluate(temp) * timeScale;
        }

        #endregion

        #region seasoning and oil

        public const float seasoningSpeed = 0.01f;//调味瓶倒一次调味料的长度，时间预计2秒
        /// <summary>
        /// 通过温度、体积、流速计算一次加了多少油
        /// </summary>
        public AnimationCurve oilSpeedAtTemp = new AnimationCurve(new Keyframe[] {
            new Keyframe(50, 0.01f),
            new Keyframe(200, 0.1f)
        });

        public AnimationCurve oilSpeedAtSize = new AnimationCurve(new Keyframe[] {//食材体积较大时，与锅的接触面积更大
            new Keyframe(0,1),
            new Keyframe(0.2f,0.01f)
        });
        /// <summary>
        ///一滴油 换算成 拉伸倍率的数值
        /// </summary>
        public float oilExtendMax = 4; // 最大膨胀倍率
        public float oilAlphaMax = 1; // 最大alpha是1 

        public float sauceColorInfluence = 1;

        public float lineRadius = 0.005f;
        public float lineSpeed = 1;

        #endregion

        #region update
        //调用情景：更新食材状态
        public float UpdateFoodState(FoodState foodState, float dt)
        {
            // Reads the current values from foodState and writes ripe, blood and shrink back into
            // it.
            float temp = foodState.temperature;
            float noRipeSize = foodState.noRipeSize;

            float blood = foodState.blood;
            // Blood loss is computed from the old blood value and applied first, so ripening below
            // sees the reduced blood.
            blood -= GetBloodLossSpeed(temp, noRipeSize, blood) * dt;//ripenessChangeDelta基于受热情况
            float ripe = foodState.ripe + GetRipeSpeed(temp, blood, noRipeSize) * dt;
            // Shrink is evaluated from the unclamped ripe and blood values, before the clamps on
            // the next two lines.
            float shrink = shrinkAtRipe.Evaluate(ripe) * shrinkAtBlood.Evaluate(blood); // 成熟度->收缩
            ripe = Mathf.Clamp01(ripe);
            blood = Mathf.Clamp(blood, 0f, bloodMax);

            // Measured against the clamped blood. For example, a drop of 0.0065 blood at
            // noRipeSize 0.1 gives a score of 0.0065 × 0.1 × 2000 = 1.3.
            float lossBlood = foodState.blood - blood;
            foodState.blood = blood;

            foodState.ripe = ripe;
            foodState.shrink = shrink;
            //输出一个score，血量差*质量（剩余体积）*bloodPerSize==leakScore，表示这一次更新过后肉销毁的程度，用于后面描绘肉身上的出血纹理
            return lossBlood * noRipeSize * bloodPerSize;
        }

        /// <summary>
        /// Removes cutBloodLossPercent of the current blood from foodState and returns a bleed
        /// score. With blood 1 and noRipeSize 0.1, blood becomes 0.95 and the score is 0.1 × 2000 ×
        /// 0.05 = 10.
        /// </summary>
        public float GetCutBloodLoss(FoodState foodState)
        {
            float blood = foodState.blood;
            float noRipeSize = foodState.noRipeSize;
            float lossBlood = blood * cutBloodLossPercent;
            foodState.blood = blood - lossBlood;
            return noRipeSize * bloodPerSize * lossBlood;
        }

        public float GetSeasoning(float curr, float target, float temp, float dt)
        {
            // Moves curr toward target by a fraction that grows with temperature. At 80 degrees
            // and dt 0.1, the fraction is (1 + 0.2) × 0.1 / 5 = 0.024. Lerp clamps the fraction,
            // so the result never overshoots target.
            return Mathf.Lerp(curr, target, (temp / 80 + 0.2f) * dt / 5f);
        }

        /// <summary>
        /// 根据油温，食物大小，一滴油得出的效果计算应该这样
        /// </summary>
        public float GetAddOilStep(float temp, float size, float liquidOilPercent, float dt) // 通过每个周期所有油滴的平均效果 liquidOilPercent
        {
            // Oil taken up in this step: the temperature and size curves scaled by the share of
            // oil in the liquid and by dt.
            return oilSpeedAtTemp.Evaluate(temp) * oilSpeedAtSize.Evaluate(size) * liquidOilPercent * dt;
        }

        /// <summary>
        /// Any view state not listed falls back to the in-bowl settings.
        /// </summary>
        public StateConfig GetStateConfig(FoodViewState state)
        {
            switch (state)
            {
                case FoodViewState.InBowl:
                    return inBowlStateConfig;
                case FoodViewState.Cooking:
                    return fryingStateConfig;
                case FoodViewState.Cutting:
                    return cuttingStateConfig;
            }
            return inBowlStateConfig;
        }

        /// <summary>
        /// Must run whenever the food's view state changes, because it copies mass, drag, angular
        /// drag and physic material from that state's config.
        /// </summary>
        public void ApplyViewConfig(FoodController foodController)
        {
            FoodViewState foodViewStateId = foodController.foodViewState.CurrentStateID;
            StateConfig config = GetStateConfig(foodViewStateId);
            var rig = foodController.rig;
            rig.mass = config.mass;
            rig.drag = config.drag;
            rig.angularDrag = config.angularDrag;
            foodController.col.material = config.physicMaterial;
        }
        #endregion
    }
}
