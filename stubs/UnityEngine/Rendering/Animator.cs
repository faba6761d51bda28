// Stand-in for the Unity engine (UnityEngine.Animator, Animation, UnityEngine.Animations): parameters
// are stored so a run can read them; no clip is played and no animation event fires.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();

        Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>A stable int per name (the CRC-32 of its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            if (!hashes.TryGetValue(name, out int hash))
            {
                uint crc = 0xFFFFFFFFu;
                foreach (byte b in Encoding.UTF8.GetBytes(name))
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++)
                    {
                        crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                    }
                }
                hash = (int)(crc ^ 0xFFFFFFFFu);
                hashes[name] = hash;
            }
            return hash;
        }

        public void SetBool(int id, bool value) => bools[id] = value;

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
    }

    /// <summary>The legacy Animation component: Play is accepted; nothing is animated.</summary>
    public class Animation : Behaviour
    {
        public bool Play(string animation) => true;
    }
}

// The namespace RefrigeratorController imports without using anything from it.
namespace UnityEngine.Animations
{
    internal static class NamespaceMarker
    {
    }
}
