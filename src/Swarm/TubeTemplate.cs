using UnityEngine;

namespace Swarm
{
    /// <summary>
    /// Scriptable object for Tube shape generation
    /// </summary>
    public sealed class TubeTemplate : ScriptableObject
    {
        // Precomputed configurations
        [Tooltip("Number of vertices on a ring.")]
        [SerializeField]
        private int _divisions = 6;

        [Tooltip("Number of segments in a tube.")]
        [SerializeField]
        private int _segments = 256;

        /// <summary>
        /// Clamped on read as well, so values that bypass OnValidate still stay in range.
        /// </summary>
        public int divisions => Mathf.Clamp(_divisions, 2, 64);
        public int segments => Mathf.Clamp(_segments, 4, 4096);

        // Data container mesh
        [SerializeField]
        private Mesh _mesh;
        public Mesh mesh => _mesh;

        // Create a container mesh if it does not exist.
        private void OnEnable()
        {
            if (_mesh == null)
            {
                _mesh = new Mesh();
                _mesh.name = "Tube Template";
            }
        }

        /// <summary>
        /// Writes the clamped values back so the inspector shows what is actually used.
        /// </summary>
        private void OnValidate()
        {
            _divisions = Mathf.Clamp(_divisions, 2, 64);
            _segments = Mathf.Clamp(_segments, 4, 4096);
        }
    }
}
