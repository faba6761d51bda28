/*
 * Tracks the amount of each seasoning in the pan, derives mix fractions and a boiling point from
 * them, and renders the liquid to match. AddContent is the entry point for changes: it updates
 * totals, dilutes temperature when liquid is added, colors the surface, and calls UpdateY to
 * resize and raise the surface. Each frame, Update eases temperature toward the pan's and caps it
 * just above boiling. It then drives the boil, steam, bubble and foam effects, with boiling
 * removing water through AddContent, and periodically collects overlapping food into a set shared
 * with oilBubbles.
 */
using Mai;
using Mai.Extensions;
using MoreMountains.Tools;
using RotaryHeart.Lib.PhysicsExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cooking.Seasoning;

namespace Cooking
{
	public class Liquid : MonoBehaviour
	{
		[SerializeField]
		private bool debug = true;

		/// <summary>
		/// Maps total liquid to how far the surface rises.
		/// </summary>
		[SerializeField]
		private AnimationCurve yByContent = new AnimationCurve(new Keyframe[2]
		{
			new Keyframe(0f, 0f),
			new Keyframe(1000f, 0.06f)
		});

		/// <summary>
		/// Evaluated at the height from yByContent, not at the amount.
		/// </summary>
		[SerializeField]
		private AnimationCurve radiusByY = new AnimationCurve(new Keyframe[2]
		{
			new Keyframe(0f, 0f),
			new Keyframe(1000f, 0.06f)
		});

		public float heatTime = 20f;

		public float oilForceRate = 0.05f;

		/// <summary>
		/// Read through OilForce: 0 at 90 degrees, rising to 2 at 220.
		/// </summary>
		public AnimationCurve oilForceAtTemp = new AnimationCurve(new Keyframe[2]
		{
			new Keyframe(90f, 0f),
			new Keyframe(220f, 2f)
		});

		/// <summary>
		/// Capacity of the overlap buffer, so at most this many food colliders are seen per check.
		/// </summary>
		[SerializeField]
		protected int maxCollectedCount = 200;

		/// <summary>
		/// Awake sets every SeasoningType key to 0, so later indexing by type finds a key.
		/// </summary>
		protected Dictionary<SeasoningType, float> content = new Dictionary<SeasoningType, float>();

		[SerializeField]
		protected float boilWaterLossSpeed = 10f;

		[SerializeField]
		protected Vector2 foamSpeedBase = new Vector2(0.1f, -0.05f);

		[SerializeField]
		protected Renderer renderer;

		[SerializeField]
		protected SphereCollider col;

		protected MaterialPropertyBlock propertyBlock;

		[SerializeField]
		protected FryPanController fryPanController;

		[HideInInspector]
		public float temperatureV;

		public float temperature;

		[SerializeField]
		protected Mai.Prototype.IntervalChecker collectorCheckInterval;

		protected Collider[] touchingFoodCols;

		protected HashSet<FoodController> touchingFoods;

		/// <summary>
		/// Every non-oil amount, salt included. waterContributeSum leaves out salt, and liquidSum
		/// leaves out salt but includes oil.
		/// </summary>
		public float waterBasedSum;

		public float waterContributeSum;

		protected float liquidSum;

		public float oilPercent;

		public float saltPercent;

		public float soySaucePercent;

		public float waterInWaterishPercent;

		private float waterInTotalPercent;

		protected float originalLocalY;

		[SerializeField]
		protected GameObject particlesContainer;

		[SerializeField]
		protected ParticleSystem boilBubblePS;

		[SerializeField]
		protected ParticleSystem boilDropPS;

		[SerializeField]
		protected Curve boilBubbleSizeByTemperature;

		[SerializeField]
		protected Curve boilBubbleEmitByTemperature;

		[Space]
		[SerializeField]
		protected OilBubbles oilBubbles;

		[SerializeField]
		protected AnimationCurve oilBubblesCountByTemperature;

		[SerializeField]
		protected ParticleSystem steamPS;

		[SerializeField]
		protected AnimationCurve tempToFoam;

		[SerializeField]
		protected AnimationCurve yToFoamIntensity;

		protected float foamRotation;

		/// <summary>
		/// Set only by AddContent, so it stays 0 until the first non-salt addition.
		/// </summary>
		protected float boilingTemperature;

		/// <summary>
		/// Extra steam added by cooling from dilution. It decays by one per second and is capped at
		/// 4.
		/// </summary>
		public float steamCountdown;

		protected ConfigurableJoint hingeJoint;

		protected Rigidbody rig;

		protected ParticleSystem.MainModule bubblePSMain;

		protected ParticleSystem.EmissionModule bubblePSEmit;

		protected ParticleSystem.MainModule dropPSMain;

		protected ParticleSystem.EmissionModule steamPSEmit;

		protected float originParticleContainerLocalY;

		private static readonly int _Color = Shader.PropertyToID("_Color");

		private static readonly int _FoamThreshold = Shader.PropertyToID("_FoamThreshold");

		private static readonly int _FoamMaskIntensity = Shader.PropertyToID("_FoamMaskIntensity");

		private static readonly int _FoamTextureSpeedX = Shader.PropertyToID("_FoamTextureSpeedX");

		private static readonly int _FoamTextureSpeedY = Shader.PropertyToID("_FoamTextureSpeedY");

		public float OilForce => oilForceAtTemp.Evaluate(temperature);

		public Vector3 Up => transform.up;

		private void Awake()
		{
			propertyBlock = new MaterialPropertyBlock();
			content = new Dictionary<SeasoningType, float>();
			foreach (SeasoningType value in Enum.GetValues(typeof(SeasoningType)))
			{
				content[value] = 0f;
			}
			touchingFoodCols = new Collider[maxCollectedCount];
			touchingFoods = new HashSet<FoodController>();
			// The same set instance is handed over, so each collection pass is visible to
			// oilBubbles.
			oilBubbles.touchingFoods = touchingFoods;
			hingeJoint = GetComponent<ConfigurableJoint>();
			rig = GetComponent<Rigidbody>();
			originalLocalY = hingeJoint.anchor.y;
			bubblePSMain = boilBubblePS.main;
			bubblePSEmit = boilBubblePS.emission;
			dropPSMain = boilDropPS.main;
			steamPSEmit = steamPS.emission;
			originParticleContainerLocalY = particlesContainer.transform.localPosition.y;
		}

		private void Update()
		{
			temperature = Mathf.SmoothDamp(temperature, fryPanController.temperature, ref temperatureV, heatTime);
			// The cap sits 1 above boiling, so temperature can still exceed boilingTemperature and
			// trigger boiling. With no oil, boiling is 80 and the cap is 81.
			temperature = Mathf.Min(boilingTemperature + 1f, temperature);
			UpdateLiquidRender();
			// Check runs first on every frame, so the interval keeps advancing even when the pan
			// is empty.
			if (collectorCheckInterval.Check(Time.deltaTime) && liquidSum > 0f)
			{
				float searchRadius = renderer.transform.localScale.x * 0.2f;
				Bounds bounds = col.bounds;
				int overlapCount = RotaryHeart.Lib.PhysicsExtension.Physics.OverlapSphereNonAlloc(bounds.center, searchRadius, touchingFoodCols, Layers.Masks.Food, PreviewCondition.Editor, 0.1f, Color.cyan);
				touchingFoods.Clear();
				for (int i = 0; i < overlapCount; i++)
				{
					// The HashSet keeps one entry per food even when several of its colliders
					// overlap.
					FoodController food = touchingFoodCols[i].attachedRigidbody.GetComponent<FoodController>();
					touchingFoods.Add(food);
				}
			}
		}

		private void UpdateLiquidRender()
		{
			float deltaTime = Time.deltaTime;
			// The surface is hidden when there is no liquid.
			renderer.enabled = liquidSum != 0f;
			if (temperature > boilingTemperature)
			{
				if (!boilBubblePS.isPlaying)
				{
					boilBubblePS.Play();
				}
				// Drop particles only play while there is water in the water-based mix.
				if (waterInWaterishPercent == 0f && boilDropPS.isPlaying)
				{
					boilDropPS.Stop();
				}
				if (waterInWaterishPercent > 0f && !boilDropPS.isPlaying)
				{
					boilDropPS.Play();
				}
				// Removal is capped by the remaining water, so the amount never goes below zero.
				// At 10 per second and 0.016 s, 0.16 is removed.
				AddContent(SeasoningType.Water, -Mathf.Min(content[SeasoningType.Water], boilWaterLossSpeed * deltaTime));
			}
			else
			{
				if (boilBubblePS.isPlaying)
				{
					boilBubblePS.Stop();
				}
				if (boilDropPS.isPlaying)
				{
					boilDropPS.Stop();
				}
			}
			bubblePSMain.startSizeMultiplier = boilBubbleSizeByTemperature.Get(temperature);
			bubblePSEmit.rateOverTimeMultiplier = boilBubbleEmitByTemperature.Get(temperature);
			oilBubbles.countMultiplier = oilBubblesCountByTemperature.Evaluate(temperature);
			steamCountdown = Mathf.Max(0f, steamCountdown - deltaTime);
			// For example, with boiling at 80 and temperature at 81: (81 − 48) / 20 = 1.65. The
			// countdown is added, and the total is scaled by the water fraction.
			steamPSEmit.rateOverTimeMultiplier = (Mathf.Max(0f, temperature - boilingTemperature * 0.6f) / 20f + steamCountdown) * waterInTotalPercent;
			propertyBlock.SetFloat(_FoamThreshold, tempToFoam.Evaluate(temperature));
			// foamRotation grows by 10 per second and rotates the base foam speed vector.
			foamRotation += Time.deltaTime * 10f;
			Vector2 foamSpeed = foamSpeedBase.MMRotate(foamRotation);
			propertyBlock.SetFloat(_FoamTextureSpeedX, foamSpeed.x);
			propertyBlock.SetFloat(_FoamTextureSpeedY, foamSpeed.y);
			renderer.SetPropertyBlock(propertyBlock);
		}

		public void AddContent(SeasoningType type, float value)
		{
			// A zero change is ignored, so no recompute or redraw happens.
			if (value == 0f)
			{
				return;
			}
			content[type] += value;
			// Salt dissolves and adds no liquid volume.
			if (type != SeasoningType.Salt)
			{
				float oldLiquidSum = liquidSum;
				liquidSum += value;
				if (liquidSum != 0f)
				{
					soySaucePercent = content[SeasoningType.SoySauce] / liquidSum;
					oilPercent = content[SeasoningType.Oil] / liquidSum;
					waterInTotalPercent = content[SeasoningType.Water] / liquidSum;
					// The boiling point blends linearly between 80 and 230 by oil fraction. For
					// example, 25% oil gives 57.5 + 60 = 117.5.
					boilingTemperature = oilPercent * 230f + (1f - oilPercent) * 80f;
					float oldTemperature = temperature;
					// Added liquid dilutes heat in proportion. For example, going from 100 to 200
					// drops 80 to 40, and steam gains (80 − 40) / 2 = 20, clamped to 3. Removal
					// raises the temperature, and its negative drop adds no steam.
					temperature *= oldLiquidSum / liquidSum;
					steamCountdown += Mathf.Clamp((oldTemperature - temperature) / 2f, 0f, 3f);
					steamCountdown = Mathf.Clamp(steamCountdown, 0f, 4f);
				}
			}
			if (type != SeasoningType.Oil)
			{
				waterBasedSum += value;
				if (type != SeasoningType.Salt)
				{
					waterContributeSum += value;
				}
				// With no water-based content, both fractions are zeroed instead of divided.
				if (waterBasedSum != 0f)
				{
					saltPercent = content[SeasoningType.Salt] / waterBasedSum;
					waterInWaterishPercent = content[SeasoningType.Water] / waterBasedSum;
				}
				else
				{
					saltPercent = (waterInWaterishPercent = 0f);
				}
			}
			// The soy sauce share of the liquid blends the surface from oil color to soy sauce
			// color.
			float t = ((liquidSum == 0f) ? 0f : (content[SeasoningType.SoySauce] / liquidSum));
			propertyBlock.SetColor(_Color, Color.Lerp(SeasoningBoxManager.Instance.oilColor, SeasoningBoxManager.Instance.soySauceColor, t));
			renderer.SetPropertyBlock(propertyBlock);
			UpdateY();
		}

		private void UpdateY()
		{
			float y = yByContent.Evaluate(liquidSum);
			// The joint anchor's y moves by the height, and the particle container rises by the
			// height scaled by this transform's y scale.
			hingeJoint.anchor = hingeJoint.anchor.GetSetY(originalLocalY - y);
			particlesContainer.transform.SetLocalPositionY(originParticleContainerLocalY + y * transform.localScale.y);
			float radius = radiusByY.Evaluate(y);
			renderer.transform.localScale = new Vector3(radius, 1f, radius);
			// Uses the same 0.2 factor as the food search radius in Update.
			col.radius = 0.2f * radius;
			// Wakes the body so it responds to the moved anchor even when asleep.
			rig.WakeUp();
			propertyBlock.SetFloat(_FoamMaskIntensity, yToFoamIntensity.Evaluate(y));
		}
	}
}
