using UnityEngine;

namespace Mai
{
    /// <summary>
    /// Layer mask arithmetic. Masks hold one bit per layer (layer 13 is 1 &lt;&lt; 13).
    /// </summary>
    public static class LayerMaskHelper
    {
        public const int Nothing = 0;

        /// <summary>
        /// The union of the masks.
        /// </summary>
        public static int Add(params int[] masks)
        {
            int result = 0;
            foreach (var mask in masks)
            {
                result |= mask;
            }
            return result;
        }

        public static LayerMask Add(params LayerMask[] masks)
        {
            int result = 0;
            foreach (var mask in masks)
            {
                result |= mask.value;
            }
            return result;
        }

        /// <summary>
        /// mask without every layer in masks.
        /// </summary>
        public static LayerMask Remove(LayerMask mask, params LayerMask[] masks)
        {
            int result = mask.value;
            foreach (var removed in masks)
            {
                result &= ~removed.value;
            }
            return result;
        }

        public static LayerMask LayerToLayerMask(int layer)
        {
            return 1 << layer;
        }

        public static bool HasLayer(this LayerMask mask, int layer)
        {
            return (mask.value & (1 << layer)) != 0;
        }
    }
}
