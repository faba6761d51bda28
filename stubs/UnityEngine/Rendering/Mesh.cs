// Stand-in for the Unity engine (UnityEngine.Mesh): vertices and bounds held as set, indices checked;
// RecalculateBounds computes from the vertices; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MeshTopology
    {
        Triangles = 0
    }

    public sealed class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        Bounds meshBounds;

        public Mesh()
        {
            name = "";
        }

        public Vector3[] vertices
        {
            get => (Vector3[])meshVertices.Clone();
            set
            {
                meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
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

        /// <summary>
        /// Topology is ignored, and the indices are only range-checked and then dropped. Unity
        /// instead keeps them as the sub-mesh's triangles, so nothing here can read them back.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            if (submesh != 0)
            {
                throw new ArgumentException("Only sub-mesh 0 is held by this stand-in.");
            }
            CheckIndices(indices);
            RecalculateBounds();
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
    }
}
