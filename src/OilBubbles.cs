/*
 * Simulates frying bubbles on the GPU for each instance and draws them as instanced meshes, with
 * bubbles clustered around the foods in touchingFoods. Start builds a private particle buffer and
 * clones the shader and material. Update sets per-frame uniforms and, on each
 * foodPositionCheckInterval tick, rebuilds up to clusterLimit clusters before dispatching and
 * drawing. The summed cooking force of those clusters drives the FMOD sizzle's FryStrength through
 * a smoothed value. OnDestroy frees the buffer and the clones.
 */
using System;
using System.Collections.Generic;
using Cooking;
using Cooking.Audio;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using FMOD.Studio;
using FMODUnity;
using Mai.Extensions;
using Mai.Prototype;
using RotaryHeart.Lib.PhysicsExtension;
using Physics = RotaryHeart.Lib.PhysicsExtension.Physics;

public class OilBubbles : MonoBehaviour
{
	/// <summary>
	/// Shared counter giving each instance its own instanceId; it is never decremented.
	/// </summary>
	private static int totalInstance = 0;
	static readonly int ParticleBuffer = Shader.PropertyToID("particleBuffer");
	static readonly int LocalToWorld = Shader.PropertyToID("_LocalToWorld");
	static readonly int WorldToLocal = Shader.PropertyToID("_WorldToLocal");

	public Material material;
	public ComputeShader computeShader;

	[SerializeField] protected Mesh mesh;

	// data
	private int instanceId;
	public int bubbleCount = 2000;

	/// <summary>
	/// Six 4-byte floats, matching the layout of Particle.
	/// </summary>
	const int SIZE_PARTICLE = 6 * 4;

	private int mComputeShaderKernelID;
	private ComputeBuffer particleBuffer;

	const int WARP_SIZE = 64;
	private int mWarpCount;

	// follow place
	private const int clusterLimit = 20;
	private const float initialSize = 0.002f;
	private int clusterCount;
	/// <summary>
	/// One Vector4 per cluster: x and y are the food's local x and z, z is its accumulated cooking
	/// force, and w is its bubble size.
	/// </summary>
	private Vector4[] clusterPositions;
	[NonSerialized] public HashSet<FoodController> touchingFoods;

	/// <summary>
	/// Maps a collider to the cluster index that claimed it, so foods already covered by a
	/// neighbour's probe are not given a cluster of their own.
	/// </summary>
	private Dictionary<Collider, int> checkedCollider;
	[FormerlySerializedAs("touchingIntervalChecker")]
	[SerializeField] protected IntervalChecker foodPositionCheckInterval;
	[SerializeField] protected IntervalChecker sizeUpdateInterval;

	public float countMultiplier = 1;

	protected EventInstance fryingSizzle;

	protected float targetOverallStrength;

	protected float overallStrength;

	struct Particle
	{
		public float life;
		public Vector2 pos;
		public float maxSize;
		public Vector2 speed;
	}

	void Start()
	{
		instanceId = totalInstance++;
		InitComputeShader();
		checkedCollider = new Dictionary<Collider, int>();
		clusterPositions = new Vector4[clusterLimit];

		for (int i = 0; i < clusterPositions.Length; i++)
		{
			clusterPositions[i].w = initialSize;
		}

		fryingSizzle = AudioManager.Play(FMODConstants.Events.Frying.FryingSizzle);
	}

	void InitComputeShader()
	{
		// 2000 bubbles give 32 groups of 64, that is 2048 threads.
		mWarpCount = Mathf.CeilToInt(bubbleCount / (float)WARP_SIZE);

		// 2. 创建 ComputeBuffer
		Particle[] data = new Particle[bubbleCount];
		for (var i = 0; i < bubbleCount; i++)
		{
			// Every particle starts with a negative life.
			data[i].life = -1f;
		}

		particleBuffer = new ComputeBuffer(bubbleCount, SIZE_PARTICLE);
		particleBuffer.SetData(data);

		// The shader and material are cloned so that each instance keeps its own buffer bindings
		// and uniforms; OnDestroy destroys the clones.
		computeShader = Instantiate(computeShader);

		// 3. 绑定到 ComputeShader & Material
		mComputeShaderKernelID = computeShader.FindKernel("CSParticle");
		computeShader.SetBuffer(mComputeShaderKernelID, "particleBuffer", particleBuffer);
		computeShader.SetFloat("deltaTime", Time.deltaTime);
		// Integer division: 2000 bubbles give 100 per cluster.
		computeShader.SetInt("particlesPerCluster", bubbleCount / clusterLimit);

		material = new Material(material);
		material.name += " Instance";
		material.SetBuffer(ParticleBuffer, particleBuffer);
	}

	void Update()
	{
		var deltaTime = Time.deltaTime;
		computeShader.SetInt("instanceId", instanceId);
		computeShader.SetFloat("deltaTime", deltaTime);
		computeShader.SetFloat("time", Time.timeSinceLevelLoad);
		// A countMultiplier of 1 gives 0.2 and a countMultiplier of 0 gives 0.5.
		computeShader.SetFloat("maxLife", (1 - countMultiplier) * .3f + .2f);

		if (foodPositionCheckInterval.Check(deltaTime))
		{
			UpdateFollowPositions();
			computeShader.SetFloat("positionsCount", clusterCount);
			computeShader.SetVectorArray("positions", clusterPositions);
		}

		computeShader.Dispatch(mComputeShaderKernelID, mWarpCount, 1, 1);

		material.SetMatrix(LocalToWorld, transform.localToWorldMatrix);
		material.SetMatrix(WorldToLocal, transform.worldToLocalMatrix);
		var bounds = new Bounds(Vector3.zero, Vector3.one * 100);
		Graphics.DrawMeshInstancedProcedural(
			mesh, 0, material, bounds, bubbleCount, null, ShadowCastingMode.Off, false,
			gameObject.layer
		);

		// Moves about deltaTime of the remaining gap each frame, which smooths sudden changes in
		// strength.
		overallStrength = Mathf.Lerp(overallStrength, targetOverallStrength, deltaTime);
		fryingSizzle.setParameterByName("FryStrength", overallStrength);
		this.Watch("TargetFryStrength", targetOverallStrength);
		this.Watch("FryStrength", overallStrength);
	}

	private void OnDestroy()
	{
		if (particleBuffer != null)
		{
			particleBuffer.Release();
			particleBuffer = null;
			Destroy(computeShader);
			Destroy(material);
		}
	}

	private void UpdateFollowPositions()
	{
		clusterCount = 0;
		targetOverallStrength = 0;

		Transform myTransform = transform;
		Vector3 right = myTransform.right;
		Vector3 up = myTransform.up;
		Collider[] overlapResults = new Collider[3];
		checkedCollider.Clear();

		foreach (var food in touchingFoods)
		{
			Collider childCollider = food.col;
			if (!checkedCollider.ContainsKey(childCollider))
			{
				Bounds bounds = childCollider.bounds;

				var center = bounds.center;
				var size = clusterPositions[clusterCount].w;
				// Uses 0.3 when the slot's stored size is zero.
				size = size == 0 ? .3f : size;

				var localPos = transform.InverseTransformPoint(center);
				clusterPositions[clusterCount].x = localPos.x;
				// The food's local z is stored as y, so clusters lie in the object's local x-z
				// plane.
				clusterPositions[clusterCount].y = localPos.z;

				// Advances the size timer by one position-check interval, because this code runs
				// only on position checks.
				if (sizeUpdateInterval.Check(foodPositionCheckInterval.interval))
				{
					int testDegree = 0;
					var radius = initialSize;
					Vector3 testPoint = right * radius;

					var boundVolume = bounds.SizeVolumeXYZ();
					int hitCount = 0;
					// Moves a 0.006 sphere probe outward from the food centre, 0.016 further and
					// 110 degrees further round at each step, until the probe leaves the food's
					// own collider or the radius reaches 0.1.
					while (radius < .1f)
					{
						var overlapCount = Physics.OverlapSphereNonAlloc(
							center + testPoint, 0.006f,
							overlapResults, Layers.Masks.Food,
							PreviewCondition.Editor, 0.05f, Color.magenta
						);

						bool containsSelf = false;
						for (int i = 0; i < overlapCount; i++)
						{
							Collider col = overlapResults[i];
							if (col == childCollider)
							{
								containsSelf = true;
								continue;
							}

							// Overlapping colliders no larger than this food, plus a 0.01 margin,
							// count as hits and are claimed by this cluster.
							if (col.bounds.SizeVolumeXYZ() < boundVolume + .01f)
							{
								checkedCollider[col] = clusterCount;
								hitCount++;
							}
						}

						if (!containsSelf) break;

						radius += .016f;
						testDegree += 110;
						testPoint = Quaternion.Euler(up * testDegree) * right * radius;
					}

					// With 8 hits the multiplier is 22, so if the probe first misses the food at
					// radius 0.05 the size is 1.1.
					var multiplier = 20 + Mathf.Clamp(hitCount / 4.0f, 0, 5);
					size = radius * multiplier;
				}

				checkedCollider[childCollider] = clusterCount;
				clusterPositions[clusterCount].w = size;

				// Force grows by 0.1 on each check, capped at 80% of size scaled by
				// countMultiplier.
				var cookingForce = Mathf.Clamp(clusterPositions[clusterCount].z + .1f, 0, size * .8f* countMultiplier);
				clusterPositions[clusterCount].z = cookingForce;
				targetOverallStrength += cookingForce;

				clusterCount++;
				if (clusterCount >= clusterLimit)
				{
					Debug.LogWarning("Reached bubble cluster limitation");
					break;
				}
			}
		}

		// 确保足够的计算点
		for (int i = clusterCount; i < clusterLimit; i++)
		{
			clusterPositions[i].z = 0;
			clusterPositions[i].w = initialSize;
		}

		// 将size转换为从0到1的
		if (clusterCount != 0)
		{
			// Two clusters with force 0.5 each sum to 1, then divided by 11 give about 0.09.
			targetOverallStrength /= (clusterLimit + clusterCount) / 2.0f;
		}

		this.Watch("clusterCount", clusterCount);
	}
}
