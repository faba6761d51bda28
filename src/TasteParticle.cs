/*
 * Draws circleCount instanced copies of a generated circle fan, one per buffer particle. Each
 * particle is given a radius between outerCircleRadius and innerCircleRadius, a percent and a
 * random saturated color. Start builds the mesh, buffer, shader clone and material clone, then
 * sizes the target camera's render texture to the screen. Update dispatches the kernel and pushes
 * every colour and shape field to the material each frame, so changes made in the inspector take
 * effect at once.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class TasteParticle : MonoBehaviour
{
	private static int totalInstance = 0;
	static readonly int ParticleBuffer = Shader.PropertyToID("particleBuffer");
	static readonly int EndColor = Shader.PropertyToID("_EndColor");
	static readonly int Color = Shader.PropertyToID("_Color");

	public Material material;
	public ComputeShader computeShader;
	public Camera targetCamera;

	// data
	private int instanceId;
	public int circleCount = 300;

	/// <summary>
	/// Number of triangles in the generated fan.
	/// </summary>
	[SerializeField] public int circleSegmentCount = 64;
	[SerializeField] public float outerCircleRadius = 1f;
	[SerializeField] public float innerCircleRadius = 0.2f;
	[SerializeField] public float noiseStrength = .1f;
	[SerializeField] public float radiusTimeDistance = -2.5f;
	[SerializeField] public float segmentScale = 2;
	[SerializeField] public float maxAlpha;
	public Color32 startColor;
	public Color32 midColor;
	public Color32 endColor;

	[SerializeField] protected Mesh mesh;

	struct Particle
	{
		public float radius;
		public float percent;
		public Color color;
	}

	/// <summary>
	/// 4 bytes for radius, 4 for percent and 16 for Color.
	/// </summary>
	const int SIZE_PARTICLE = 24; //radius(4) + percent(4) + Color(16)

	private int mComputeShaderKernelID;
	private ComputeBuffer particleBuffer;

	const int WARP_SIZE = 64;
	private int mWarpCount;

	void Start()
	{
		// Replaces any serialized mesh with a generated one, which OnDestroy later destroys.
		mesh = GenerateCircleMesh();
		instanceId = totalInstance++;
		InitComputeShader();

		RenderTexture particleTexture = targetCamera.targetTexture;
		particleTexture.width = Screen.width;
		particleTexture.height = Screen.height;
	}

	void InitComputeShader()
	{
		mWarpCount = Mathf.CeilToInt(circleCount / (float)WARP_SIZE);

		// 2. 创建 ComputeBuffer
		Particle[] testData = new Particle[circleCount];
		for (int i = 0; i < circleCount; i++)
		{
			// i = 0 gives percent 1 and the outer radius; with 300 circles the last one gets
			// 1/300, close to the inner radius.
			var percent = 1 - (float)i / circleCount;
			testData[i].radius = Mathf.Lerp(innerCircleRadius, outerCircleRadius, percent);
			testData[i].percent = percent;
			// Any hue with saturation from 0.7 to 1.
			testData[i].color = Random.ColorHSV(0, 1, .7f, 1);
		}

		particleBuffer = new ComputeBuffer(circleCount, SIZE_PARTICLE);
		particleBuffer.SetData(testData);

		// Cloned so that each instance binds its own buffer; OnDestroy destroys the clone.
		computeShader = Instantiate(computeShader);

		// 3. 绑定到 ComputeShader & Material
		mComputeShaderKernelID = computeShader.FindKernel("CSParticle");
		computeShader.SetBuffer(mComputeShaderKernelID, "particleBuffer", particleBuffer);

		material = new Material(material);
		material.name += " Instance";
		material.SetBuffer(ParticleBuffer, particleBuffer);
	}

	private void OnDestroy()
	{
		if (particleBuffer != null)
		{
			particleBuffer.Release();
			particleBuffer = null;
			Destroy(computeShader);
			Destroy(material);
			Destroy(mesh);
		}
	}

	void Update()
	{
		computeShader.SetInt("instanceId", instanceId);

		computeShader.Dispatch(mComputeShaderKernelID, mWarpCount, 1, 1);

		material.SetColor(Color, startColor);
		material.SetColor("_MidColor", midColor);
		material.SetColor(EndColor, endColor);
		material.SetFloat("_NoiseStrength", noiseStrength);
		material.SetFloat("_RadiusTimeDistance", radiusTimeDistance);
		material.SetFloat("_SegmentScale", segmentScale);
		material.SetFloat("_MaxAlpha", maxAlpha);
		material.SetMatrix("_LocalToWorld", transform.localToWorldMatrix);
		material.SetMatrix("_WorldToLocal", transform.worldToLocalMatrix);

		var bounds = new Bounds(Vector3.zero, Vector3.one * 100);
		// Uses the fixed 100-unit bounds centred on the world origin, with shadows off and on this
		// object's layer.
		Graphics.DrawMeshInstancedProcedural(
			mesh, 0, material, bounds, circleCount, null, ShadowCastingMode.Off, false,
			gameObject.layer
		);
	}

	private Mesh GenerateCircleMesh()
	{
		// The centre plus circleSegmentCount + 1 rim points; the last rim point is at -2π, the
		// same place as the first, which closes the fan.
		var circlePointCount = circleSegmentCount + 2;
		var indexCount = circleSegmentCount * 3;

		Mesh mesh = new Mesh();
		var vertices = new System.Collections.Generic.List<Vector3>(circlePointCount);
		int[] triangles = new int[indexCount];

		float angleStep = 2 * Mathf.PI / circleSegmentCount;
		float angle = 0f;

		// 初始化：圆心 + 第一个外圈顶点
		vertices.Add(Vector3.zero); // 添加圆心
		// With 4 segments this adds rim points at 0, -90, -180, -270 and -360 degrees and builds
		// the triangles (0,1,2), (0,2,3), (0,3,4) and (0,4,5).
		for (int i = 1; i < circlePointCount; ++i) // 添加外圈顶点, 注意这里最后一个点特殊处理，需要连接起始位置
		{
			vertices.Add(new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)));
			angle -= angleStep;

			if (i > 1) // 从第二个外圈开始填充三角形
			{
				var triangleIndex = (i - 2) * 3;
				triangles[triangleIndex + 0] = 0; // 圆心
				triangles[triangleIndex + 1] = i - 1; // 上一个外圈顶点
				triangles[triangleIndex + 2] = i; // 当前外圈顶点
			}
		}

		// 设置顶点和三角形数据
		mesh.SetVertices(vertices);
		mesh.SetIndices(triangles, MeshTopology.Triangles, 0);
		mesh.RecalculateBounds();

		return mesh;
	}

	/// <summary>
	/// Builds one mesh of concentric rings: a centre fan of radius radius / circleCount, then
	/// circleCount - 1 rings, each joined to the ring inside it by two triangles per segment. Ring
	/// k (counting from 0) starts at vertex 1 + k × (segments + 1) and has radius step × (k + 1),
	/// so with radius 1 and 4 circles the rings lie at 0.25, 0.5, 0.75 and 1.
	/// </summary>
	private Mesh GenerateCirclesMesh(float radius = 1f)
	{
		var mesh = new Mesh();

		var vertices = new System.Collections.Generic.List<Vector3>((circleSegmentCount + 1) * circleCount + 1);
		// The fan needs 3 indices per segment, and each outer ring needs 6 per segment.
		int[] triangles = new int[circleSegmentCount * 3 + (circleCount - 1) * circleSegmentCount * 6];
		float angleStep = 2 * Mathf.PI / circleSegmentCount;
		float angle = 0f;

		float circleStep = radius / circleCount;

		// 初始化：圆心 + 第一个外圈顶点
		vertices.Add(Vector3.zero); // 添加圆心
		for (int i = 1; i <= circleSegmentCount + 1; ++i)
		{
			vertices.Add(new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * circleStep);
			angle -= angleStep;

			if (i > 1) // 从第二个外圈开始填充三角形
			{
				var triangleIndex = (i - 2) * 3;
				triangles[triangleIndex + 0] = 0; // 圆心
				triangles[triangleIndex + 1] = i - 1; // 上一个外圈顶点
				triangles[triangleIndex + 2] = i; // 当前外圈顶点
			}
		}

		for (int circle = 1; circle < circleCount; circle++) //外部大圆有Circles - 1个
		{
			angle = 0;
			for (int i = 0; i <= circleSegmentCount; i++)
			{
				// 计算当前顶点的角度并安全地更新
				vertices.Add(new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * circleStep * (circle + 1));
				angle -= angleStep;

				if (i > 0) // 从第二个外圈开始填充三角形
				{
					// Skips past the fan's indices and those of the earlier rings, then 6 indices
					// for each quad.
					int idx = circleSegmentCount * 3 + (circle - 1) * circleSegmentCount * 6 + (i - 1) * 6;
					triangles[idx] = 1 + (circle - 1) * (circleSegmentCount + 1) + i;
					triangles[idx + 1] = 1 + (circle - 1) * (circleSegmentCount + 1) + (i - 1);
					triangles[idx + 2] = 1 + circle * (circleSegmentCount + 1) + (i - 1);
					triangles[idx + 3] = 1 + (circle - 1) * (circleSegmentCount + 1) + i;
					triangles[idx + 4] = 1 + circle * (circleSegmentCount + 1) + (i - 1);
					triangles[idx + 5] = 1 + circle * (circleSegmentCount + 1) + i;
				}
			}
		}

		mesh.SetVertices(vertices);
		mesh.SetIndices(triangles, MeshTopology.Triangles, 0);
		mesh.RecalculateBounds();

		return mesh;
	}
}
