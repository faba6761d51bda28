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

        public bool IsEmpty => floats.Count + colors.Count + vectors.Count + matrices.Count + textures.Count
            + floatArrays.Count + vectorArrays.Count + buffers.Count == 0;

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

        public static T[] CopyList<T>(List<T> values) => values?.ToArray();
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
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        /// <summary>A shader by name; without shader assets each call gives a placeholder with that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static void SetGlobalFloat(string name, float value) => SetGlobalFloat(PropertyToID(name), value);

        public static void SetGlobalFloat(int nameID, float value) => globals.floats[nameID] = value;

        public static float GetGlobalFloat(string name) => GetGlobalFloat(PropertyToID(name));

        public static float GetGlobalFloat(int nameID) => ShaderProperties.Get(globals.floats, nameID);

        public static void SetGlobalInt(string name, int value) => SetGlobalFloat(name, value);

        public static void SetGlobalInt(int nameID, int value) => SetGlobalFloat(nameID, value);

        public static int GetGlobalInt(string name) => (int)GetGlobalFloat(name);

        public static int GetGlobalInt(int nameID) => (int)GetGlobalFloat(nameID);

        public static void SetGlobalColor(string name, Color value) => SetGlobalColor(PropertyToID(name), value);

        public static void SetGlobalColor(int nameID, Color value) => globals.colors[nameID] = value;

        public static Color GetGlobalColor(string name) => GetGlobalColor(PropertyToID(name));

        public static Color GetGlobalColor(int nameID) => ShaderProperties.Get(globals.colors, nameID);

        public static void SetGlobalVector(string name, Vector4 value) => SetGlobalVector(PropertyToID(name), value);

        public static void SetGlobalVector(int nameID, Vector4 value) => globals.vectors[nameID] = value;

        public static Vector4 GetGlobalVector(string name) => GetGlobalVector(PropertyToID(name));

        public static Vector4 GetGlobalVector(int nameID) => ShaderProperties.Get(globals.vectors, nameID);
    }

    public class Material : Object
    {
        static readonly int MainTexId = Shader.PropertyToID("_MainTex");
        static readonly int ColorId = Shader.PropertyToID("_Color");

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

        public Color color
        {
            get => properties.colors.TryGetValue(ColorId, out var c) ? c : new Color(1f, 1f, 1f, 1f);
            set => SetColor(ColorId, value);
        }

        public Texture mainTexture
        {
            get => GetTexture(MainTexId);
            set => SetTexture(MainTexId, value);
        }

        public string[] shaderKeywords
        {
            get => keywords.ToArray();
            set => keywords = new List<string>(value ?? new string[0]);
        }

        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        public bool HasProperty(int nameID) => properties.floats.ContainsKey(nameID) || properties.colors.ContainsKey(nameID)
            || properties.vectors.ContainsKey(nameID) || properties.matrices.ContainsKey(nameID)
            || properties.textures.ContainsKey(nameID) || properties.floatArrays.ContainsKey(nameID)
            || properties.vectorArrays.ContainsKey(nameID) || properties.buffers.ContainsKey(nameID);

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword))
            {
                keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => properties.floats[nameID] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => ShaderProperties.Get(properties.floats, nameID);

        public void SetInt(string name, int value) => SetFloat(name, value);

        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public int GetInt(string name) => (int)GetFloat(name);

        public int GetInt(int nameID) => (int)GetFloat(nameID);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => properties.colors[nameID] = value;

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID) => ShaderProperties.Get(properties.colors, nameID);

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);

        public void SetVector(int nameID, Vector4 value) => properties.vectors[nameID] = value;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public Vector4 GetVector(int nameID) => ShaderProperties.Get(properties.vectors, nameID);

        public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Shader.PropertyToID(name), value);

        public void SetMatrix(int nameID, Matrix4x4 value) => properties.matrices[nameID] = value;

        public Matrix4x4 GetMatrix(string name) => GetMatrix(Shader.PropertyToID(name));

        public Matrix4x4 GetMatrix(int nameID) => ShaderProperties.Get(properties.matrices, nameID);

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int nameID, Texture value) => properties.textures[nameID] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID) => ShaderProperties.Get(properties.textures, nameID);

        public void SetFloatArray(string name, float[] values) => SetFloatArray(Shader.PropertyToID(name), values);

        public void SetFloatArray(int nameID, float[] values) => properties.floatArrays[nameID] = ShaderProperties.CopyArray(values);

        public void SetFloatArray(int nameID, List<float> values) => properties.floatArrays[nameID] = ShaderProperties.CopyList(values);

        public float[] GetFloatArray(string name) => GetFloatArray(Shader.PropertyToID(name));

        public float[] GetFloatArray(int nameID) => ShaderProperties.CopyArray(ShaderProperties.Get(properties.floatArrays, nameID));

        public void SetVectorArray(string name, Vector4[] values) => SetVectorArray(Shader.PropertyToID(name), values);

        public void SetVectorArray(int nameID, Vector4[] values) => properties.vectorArrays[nameID] = ShaderProperties.CopyArray(values);

        public void SetVectorArray(int nameID, List<Vector4> values) => properties.vectorArrays[nameID] = ShaderProperties.CopyList(values);

        public Vector4[] GetVectorArray(string name) => GetVectorArray(Shader.PropertyToID(name));

        public Vector4[] GetVectorArray(int nameID) => ShaderProperties.CopyArray(ShaderProperties.Get(properties.vectorArrays, nameID));

        public void SetBuffer(string name, ComputeBuffer value) => SetBuffer(Shader.PropertyToID(name), value);

        public void SetBuffer(int nameID, ComputeBuffer value) => properties.buffers[nameID] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        internal ShaderProperties properties = new ShaderProperties();

        public bool isEmpty => properties.IsEmpty;

        public void Clear() => properties.Clear();

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => properties.floats[nameID] = value;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => ShaderProperties.Get(properties.floats, nameID);

        public void SetInt(string name, int value) => SetFloat(name, value);

        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public int GetInt(string name) => (int)GetFloat(name);

        public int GetInt(int nameID) => (int)GetFloat(nameID);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => properties.colors[nameID] = value;

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID) => ShaderProperties.Get(properties.colors, nameID);

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);

        public void SetVector(int nameID, Vector4 value) => properties.vectors[nameID] = value;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public Vector4 GetVector(int nameID) => ShaderProperties.Get(properties.vectors, nameID);

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int nameID, Texture value) => properties.textures[nameID] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID) => ShaderProperties.Get(properties.textures, nameID);

        public void SetFloatArray(string name, float[] values) => SetFloatArray(Shader.PropertyToID(name), values);

        public void SetFloatArray(int nameID, float[] values) => properties.floatArrays[nameID] = ShaderProperties.CopyArray(values);

        public float[] GetFloatArray(string name) => GetFloatArray(Shader.PropertyToID(name));

        public float[] GetFloatArray(int nameID) => ShaderProperties.CopyArray(ShaderProperties.Get(properties.floatArrays, nameID));

        public void SetVectorArray(string name, Vector4[] values) => SetVectorArray(Shader.PropertyToID(name), values);

        public void SetVectorArray(int nameID, Vector4[] values) => properties.vectorArrays[nameID] = ShaderProperties.CopyArray(values);

        public void SetVectorArray(int nameID, List<Vector4> values) => properties.vectorArrays[nameID] = ShaderProperties.CopyList(values);

        public Vector4[] GetVectorArray(string name) => GetVectorArray(Shader.PropertyToID(name));

        public Vector4[] GetVectorArray(int nameID) => ShaderProperties.CopyArray(ShaderProperties.Get(properties.vectorArrays, nameID));
    }
}
