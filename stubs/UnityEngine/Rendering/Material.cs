// Stand-in for the Unity engine (UnityEngine.Shader, Material, MaterialPropertyBlock): shader
// properties are held by id (Shader.PropertyToID gives a stable int per name); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Values set on a material, a property block or the global shader state, by property id.</summary>
    internal sealed class ShaderProperties
    {
        public Dictionary<int, float> floats = new Dictionary<int, float>();
        public Dictionary<int, Color> colors = new Dictionary<int, Color>();
        public Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        public Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        public Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        public Dictionary<int, float[]> floatArrays = new Dictionary<int, float[]>();
        public Dictionary<int, Vector4[]> vectorArrays = new Dictionary<int, Vector4[]>();
        public Dictionary<int, ComputeBuffer> buffers = new Dictionary<int, ComputeBuffer>();

        public void Clear()
        {
            floats.Clear();
            colors.Clear();
            vectors.Clear();
            matrices.Clear();
            textures.Clear();
            floatArrays.Clear();
            vectorArrays.Clear();
            buffers.Clear();
        }

        public void CopyFrom(ShaderProperties other)
        {
            floats = new Dictionary<int, float>(other.floats);
            colors = new Dictionary<int, Color>(other.colors);
            vectors = new Dictionary<int, Vector4>(other.vectors);
            matrices = new Dictionary<int, Matrix4x4>(other.matrices);
            textures = new Dictionary<int, Texture>(other.textures);
            floatArrays = new Dictionary<int, float[]>();
            foreach (var pair in other.floatArrays)
            {
                floatArrays[pair.Key] = (float[])pair.Value.Clone();
            }
            vectorArrays = new Dictionary<int, Vector4[]>();
            foreach (var pair in other.vectorArrays)
            {
                vectorArrays[pair.Key] = (Vector4[])pair.Value.Clone();
            }
            buffers = new Dictionary<int, ComputeBuffer>(other.buffers);
        }

        public static T Get<T>(Dictionary<int, T> values, int id) => values.TryGetValue(id, out var v) ? v : default;

        public static T[] CopyArray<T>(T[] values) => values == null ? null : (T[])values.Clone();
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly ShaderProperties globals = new ShaderProperties();

        public Shader()
        {
            name = "";
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                // Ids here are 1, 2, 3 and so on, in the order names are first asked for. Unity
                // picks its own values, which stay the same per name only within one run, so code
                // should not rely on these particular numbers.
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        /// <summary>A shader by name; without shader assets each call gives a placeholder with that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static void SetGlobalFloat(int nameID, float value) => globals.floats[nameID] = value;
    }

    public class Material : Object
    {
        static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        internal ShaderProperties properties = new ShaderProperties();
        internal List<string> keywords = new List<string>();

        /// <summary>The renderer that made this material as its own copy through Renderer.material.</summary>
        [NonSerialized] internal Renderer instanceOwner;

        Material() : this((Shader)null)
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            properties.CopyFrom(source.properties);
            keywords = new List<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = -1;

        public Texture mainTexture
        {
            get => GetTexture(MainTexId);
            set => SetTexture(MainTexId, value);
        }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => properties.floats[nameID] = value;

        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => properties.colors[nameID] = value;

        public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Shader.PropertyToID(name), value);

        public void SetMatrix(int nameID, Matrix4x4 value) => properties.matrices[nameID] = value;

        public void SetTexture(int nameID, Texture value) => properties.textures[nameID] = value;

        public Texture GetTexture(int nameID) => ShaderProperties.Get(properties.textures, nameID);

        public void SetFloatArray(int nameID, float[] values) => properties.floatArrays[nameID] = ShaderProperties.CopyArray(values);

        public void SetBuffer(int nameID, ComputeBuffer value) => properties.buffers[nameID] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        internal ShaderProperties properties = new ShaderProperties();

        public void Clear() => properties.Clear();

        public void SetFloat(int nameID, float value) => properties.floats[nameID] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => ShaderProperties.Get(properties.floats, nameID);

        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public int GetInt(string name) => (int)GetFloat(name);

        public void SetColor(int nameID, Color value) => properties.colors[nameID] = value;

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID) => ShaderProperties.Get(properties.colors, nameID);

        public void SetVectorArray(int nameID, Vector4[] values) => properties.vectorArrays[nameID] = ShaderProperties.CopyArray(values);
    }
}
