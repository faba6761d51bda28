using System;
using UnityEngine;

namespace Mai
{
    /// <summary>
    /// One layer, chosen by index in the inspector.
    /// </summary>
    [Serializable]
    public struct Layer
    {
        [SerializeField] private int layerIndex;

        public Layer(int layerIndex)
        {
            this.layerIndex = layerIndex;
        }

        public int Value
        {
            get => layerIndex;
            set => layerIndex = value;
        }

        /// <summary>
        /// The mask holding only this layer.
        /// </summary>
        public int Mask => 1 << layerIndex;
    }
}
