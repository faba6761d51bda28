// Stand-in for the Unity engine (UnityEngine.LayerMask): a 32-bit mask of layers with their names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            [0] = "Default", [1] = "TransparentFX", [2] = "Ignore Raycast", [4] = "Water", [5] = "UI"
        };

        int mask;

        public int value
        {
            get => mask;
            set => mask = value;
        }

        public static implicit operator int(LayerMask m) => m.mask;

        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        /// <summary>Names a layer, as the project's layer settings do.</summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;

        public static string LayerToName(int layer) => names.TryGetValue(layer, out var n) ? n : "";

        public static int NameToLayer(string layerName)
        {
            foreach (var pair in names)
            {
                if (pair.Value == layerName)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                {
                    m |= 1 << l;
                }
            }
            return m;
        }
    }
}
