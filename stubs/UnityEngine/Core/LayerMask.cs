// Stand-in for the Unity engine (UnityEngine.LayerMask): a 32-bit mask of layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;

        public int value
        {
            get => mask;
        }

        public static implicit operator int(LayerMask m) => m.mask;

        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
    }
}
