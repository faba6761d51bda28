// Stand-in for the Unity engine (UnityEngine.Animator, AnimatorStateInfo, Animation,
// UnityEngine.Animations): parameters and the state asked for are stored so a run can read them;
// no clip is played and no animation event fires.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();

        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, int> ints = new Dictionary<int, int>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        int stateHash;
        [NonSerialized] float stateStartTime;

        public float speed { get; set; } = 1f;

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

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => bools[id] = value;

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id) => bools[id] = true;

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void ResetTrigger(int id) => bools[id] = false;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

        public void SetFloat(int id, float value) => floats[id] = value;

        public float GetFloat(string name) => GetFloat(StringToHash(name));

        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);

        public void SetInteger(int id, int value) => ints[id] = value;

        public int GetInteger(string name) => GetInteger(StringToHash(name));

        public int GetInteger(int id) => ints.TryGetValue(id, out var v) ? v : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
            => Play(StringToHash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            stateHash = stateNameHash;
            stateStartTime = Time.time;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateName, layer, normalizedTimeOffset);

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateHashName, layer, normalizedTimeOffset);

        /// <summary>The state last asked for by Play or CrossFade; clips have no length here, so normalizedTime counts seconds.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo(stateHash, (Time.time - stateStartTime) * speed);
    }

    public struct AnimatorStateInfo
    {
        readonly int hash;
        readonly float time;

        internal AnimatorStateInfo(int hash, float time)
        {
            this.hash = hash;
            this.time = time;
        }

        public int shortNameHash => hash;

        public float normalizedTime => time;

        public bool IsName(string name) => hash != 0 && Animator.StringToHash(name) == hash;
    }

    /// <summary>The legacy Animation component: the clip asked for is stored; it plays until stopped.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] string playing;

        public bool isPlaying => playing != null;

        public bool IsPlaying(string name) => playing == name;

        public bool Play()
        {
            playing ??= "";
            return true;
        }

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop() => playing = null;

        public void Stop(string name)
        {
            if (playing == name)
            {
                playing = null;
            }
        }
    }
}

namespace UnityEngine.Animations
{
    [Flags]
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }
}
