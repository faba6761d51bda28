// Stand-in for Rewired (ReInput): one input state shared by all players; actions are registered by
// id and name and fed by the player program and tests (SetButton/SetAxis). A change is seen from
// the next frame on (Time.frameCount), so Down/Up hold for exactly one frame. The mouse axes
// (MouseX 5, MouseY 6) follow UnityEngine.Input's mouse delta when not set to a non-zero value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        const int MouseXAction = 5;
        const int MouseYAction = 6;
        const float MouseAxisPerPixel = 0.1f;

        static readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly PlayerHelper playerHelper = new PlayerHelper();
        static ReInputDriver driver;

        static int lastFrame;
        static int mouseFrame = -1;
        static Vector2 mousePos;
        static Vector2 mouseDelta;
        static Vector2 mouseDeltaPrev;

        static ReInput()
        {
            RegisterDefaults();
        }

        public static PlayerHelper players
        {
            get
            {
                EnsureDriver();
                return playerHelper;
            }
        }

        // ---- feeding API (player program and tests) ----

        public static void RegisterAction(int id, string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                ids[name] = id;
            }
            GetState(id).name = name;
        }

        public static void SetButton(int id, bool down)
        {
            EnsureDriver();
            CheckClock();
            GetState(id).Set(down ? 1f : 0f);
        }

        public static void SetAxis(int id, float value)
        {
            EnsureDriver();
            CheckClock();
            GetState(id).Set(value);
        }

        /// <summary>Id of a registered action given by name or by number, or -1.</summary>
        public static int ResolveAction(string nameOrId)
        {
            if (string.IsNullOrWhiteSpace(nameOrId))
            {
                return -1;
            }
            var key = nameOrId.Trim();
            if (int.TryParse(key, out int id))
            {
                return states.TryGetValue(id, out var s) && s.name != null ? id : -1;
            }
            if (ids.TryGetValue(key, out id))
            {
                return id;
            }
            foreach (var pair in ids)
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return -1;
        }

        /// <summary>Clears all action values and registrations (back to Rewired's UI actions).</summary>
        public static void Reset()
        {
            states.Clear();
            ids.Clear();
            ClearValues();
            RegisterDefaults();
        }

        // ---- reading, used by Player ----

        internal static int IdOf(string name)
        {
            if (name != null && ids.TryGetValue(name, out int id))
            {
                return id;
            }
            return -1;
        }

        internal static float ValueAt(int id, int frame)
        {
            EnsureDriver();
            CheckClock();
            float value = states.TryGetValue(id, out var s) ? s.ValueAt(frame) : 0f;
            // Only actions 5 and 6 fall back to the mouse, and only while their fed value is zero;
            // Rewired takes mouse axes from the input manager's controller maps instead. A
            // 20-pixel move to the right this frame reads 20 × 0.1 = 2 on action 5.
            if (value == 0f && (id == MouseXAction || id == MouseYAction))
            {
                SampleMouse();
                Vector2 d = frame == Time.frameCount ? mouseDelta : frame == Time.frameCount - 1 ? mouseDeltaPrev : Vector2.zero;
                value = (id == MouseXAction ? d.x : d.y) * MouseAxisPerPixel;
            }
            return value;
        }

        /// <summary>
        /// Mouse always counts and every other type never does, whatever the action. Rewired's
        /// IsCurrentInputSource instead checks whether that controller type is feeding the action
        /// right now.
        /// </summary>
        internal static bool IsSource(ControllerType type)
        {
            return type == ControllerType.Mouse;
        }

        /// <summary>The engine's clock went back (EngineHost.Reset): the fed values belong to the old run.</summary>
        static void CheckClock()
        {
            if (Time.frameCount < lastFrame)
            {
                ClearValues();
            }
            lastFrame = Time.frameCount;
        }

        static void ClearValues()
        {
            foreach (var s in states.Values)
            {
                s.Clear();
            }
            lastFrame = Time.frameCount;
            mouseFrame = -1;
            mouseDelta = mouseDeltaPrev = mousePos = Vector2.zero;
        }

        internal static void SampleMouse()
        {
            int frame = Time.frameCount;
            if (frame == mouseFrame)
            {
                return;
            }
            Vector3 p = Input.mousePosition;
            var pos = new Vector2(p.x, p.y);
            mouseDeltaPrev = mouseFrame == frame - 1 ? mouseDelta : Vector2.zero;
            mouseDelta = mouseFrame < 0 ? Vector2.zero : pos - mousePos;
            mousePos = pos;
            mouseFrame = frame;
        }

        static ActionState GetState(int id)
        {
            if (!states.TryGetValue(id, out var s))
            {
                s = new ActionState();
                states[id] = s;
            }
            return s;
        }

        static void RegisterDefaults()
        {
            RegisterAction(1000, "UISubmit");
            RegisterAction(1001, "UICancel");
            RegisterAction(1002, "UIHorizontal");
            RegisterAction(1003, "UIVertical");
        }

        static void EnsureDriver()
        {
            if (driver == null)
            {
                var go = new GameObject("[Rewired Input Manager]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<ReInputDriver>();
            }
        }

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out var p))
                {
                    p = new Player();
                    byId[playerId] = p;
                }
                return p;
            }
        }

        /// <summary>Value changes of one action, each holding from the frame after it was fed.</summary>
        sealed class ActionState
        {
            public string name;
            readonly List<KeyValuePair<int, float>> changes = new List<KeyValuePair<int, float>>();

            public void Set(float value)
            {
                int from = Time.frameCount + 1;
                int last = changes.Count - 1;
                if (last >= 0 && changes[last].Key == from)
                {
                    changes[last] = new KeyValuePair<int, float>(from, value);
                }
                else
                {
                    changes.Add(new KeyValuePair<int, float>(from, value));
                }
                if (changes.Count > 8)
                {
                    changes.RemoveRange(0, changes.Count - 4);
                }
            }

            public void Clear() => changes.Clear();

            public float ValueAt(int frame)
            {
                for (int i = changes.Count - 1; i >= 0; i--)
                {
                    if (changes[i].Key <= frame)
                    {
                        return changes[i].Value;
                    }
                }
                return 0f;
            }
        }
    }

    /// <summary>Hidden per-frame hook: samples the mouse every frame so mouse deltas stay exact.</summary>
    internal sealed class ReInputDriver : MonoBehaviour
    {
        void Update()
        {
            ReInput.SampleMouse();
        }
    }
}
