using System.Collections.Generic;
using UnityEngine;

namespace Swarm
{
    /// <summary>
    /// A swarm of tube lines drawn around this transform. Each line takes its colour, radius and
    /// speed from the configs given to ResetParticles; the attractor force, trim and maximum
    /// alpha shape the whole swarm while it is enabled.
    /// </summary>
    public class FloatingSwarm : MonoBehaviour
    {
        [SerializeField] protected int _instanceCount = 1000;
        [SerializeField] protected TubeTemplate _template;
        [SerializeField] protected Material _material;

        /// <summary>
        /// Pull toward the centre; negative values push the lines away.
        /// </summary>
        public float attractorForce = 1f;

        /// <summary>
        /// Share of each tube's length that is drawn, 0..1.
        /// </summary>
        public float trim = 1f;

        public float maxAlpha = 1f;

        protected readonly List<TasteLineConfig> lines = new List<TasteLineConfig>();

        public int instanceCount => _instanceCount;

        /// <summary>
        /// Restarts the swarm with one line per config, up to instanceCount lines.
        /// </summary>
        public void ResetParticles(List<TasteLineConfig> configs)
        {
            lines.Clear();
            for (int i = 0; i < configs.Count && i < _instanceCount; i++)
            {
                lines.Add(configs[i]);
            }
        }
    }
}
