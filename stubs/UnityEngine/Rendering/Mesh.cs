// Stand-in for the Unity engine (UnityEngine.Mesh): vertices, indices, normals, uv and bounds held
// as set; RecalculateBounds and RecalculateNormals compute from the vertices; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    public sealed class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        Vector3[] meshNormals = new Vector3[0];
        Vector2[] meshUv = new Vector2[0];
        int[] meshIndices = new int[0];
        MeshTopology meshTopology = MeshTopology.Triangles;
        Bounds meshBounds;

        /// <summary>The filter that made this mesh as its own copy through MeshFilter.mesh.</summary>
        [NonSerialized] internal MeshFilter instanceOwner;

        public Mesh()
        {
            name = "";
        }

        internal Mesh CopyAsInstance()
        {
            return new Mesh
            {
                name = name + " Instance",
                meshVertices = (Vector3[])meshVertices.Clone(),
                meshNormals = (Vector3[])meshNormals.Clone(),
                meshUv = (Vector2[])meshUv.Clone(),
                meshIndices = (int[])meshIndices.Clone(),
                meshTopology = meshTopology,
                meshBounds = meshBounds
            };
        }

        public int vertexCount => meshVertices.Length;

        public Vector3[] vertices
        {
            get => (Vector3[])meshVertices.Clone();
            set
            {
                meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get => (Vector3[])meshNormals.Clone();
            set => meshNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])meshUv.Clone();
            set => meshUv = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        public int[] triangles
        {
            get => meshTopology == MeshTopology.Triangles ? (int[])meshIndices.Clone() : new int[0];
            set
            {
                CheckIndices(value);
                meshIndices = value == null ? new int[0] : (int[])value.Clone();
                meshTopology = MeshTopology.Triangles;
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get => meshBounds;
            set => meshBounds = value;
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            meshVertices = inVertices == null ? new Vector3[0] : inVertices.ToArray();
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true)
        {
            if (submesh != 0)
            {
                throw new ArgumentException("Only sub-mesh 0 is held by this stand-in.");
            }
            CheckIndices(indices);
            meshIndices = indices == null ? new int[0] : (int[])indices.Clone();
            meshTopology = topology;
            if (calculateBounds)
            {
                RecalculateBounds();
            }
        }

        void CheckIndices(int[] indices)
        {
            if (indices == null)
            {
                return;
            }
            foreach (int i in indices)
            {
                if (i < 0 || i >= meshVertices.Length)
                {
                    throw new ArgumentException("Mesh index " + i + " is out of the " + meshVertices.Length + " vertices.");
                }
            }
        }

        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                meshBounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            var b = new Bounds(meshVertices[0], Vector3.zero);
            for (int i = 1; i < meshVertices.Length; i++)
            {
                b.Encapsulate(meshVertices[i]);
            }
            meshBounds = b;
        }

        /// <summary>Area-weighted vertex normals from the triangles.</summary>
        public void RecalculateNormals()
        {
            var result = new Vector3[meshVertices.Length];
            if (meshTopology == MeshTopology.Triangles)
            {
                for (int t = 0; t + 2 < meshIndices.Length; t += 3)
                {
                    int a = meshIndices[t], b = meshIndices[t + 1], c = meshIndices[t + 2];
                    var n = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
                    result[a] += n;
                    result[b] += n;
                    result[c] += n;
                }
            }
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = result[i].normalized;
            }
            meshNormals = result;
        }

        public void Clear()
        {
            meshVertices = new Vector3[0];
            meshNormals = new Vector3[0];
            meshUv = new Vector2[0];
            meshIndices = new int[0];
            meshBounds = new Bounds(Vector3.zero, Vector3.zero);
        }
    }
}
