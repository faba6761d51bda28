// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Cursor): the keyboard and mouse, fed
// by the player's commands or a test's calls (SetKey, SetMousePosition,
// SetMouseScrollDelta). A change fed between frames is "down" or "up" in the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Key states are stamped with the frame after the change, so GetKeyDown and GetKeyUp match
    /// only while Time.frameCount equals that stamp. BeginFrame turns the pending scroll, and the
    /// mouse's movement since its last call, into the values read this frame.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Minus = 45,
        Equals = 61,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, (bool down, int frame)> keys = new Dictionary<KeyCode, (bool, int)>();
        static Vector2 mouse;
        static Vector2 lastMouse;
        static Vector2 scroll;
        static Vector2 pendingScroll;

        public static Vector3 mousePosition => new Vector3(mouse.x, mouse.y, 0);

        /// <summary>Mouse movement since the previous frame, in pixels.</summary>
        public static Vector2 mouseDelta { get; private set; }

        public static Vector2 mouseScrollDelta => scroll;

        public static void SetKey(KeyCode key, bool down)
        {
            if (keys.TryGetValue(key, out var state) && state.down == down)
            {
                return;
            }
            keys[key] = (down, Time.frameCount + 1);
        }

        public static void SetMousePosition(Vector2 screenPos) => mouse = screenPos;

        /// <summary>The wheel turned by delta (y positive is up), read in the next frame only.</summary>
        public static void SetMouseScrollDelta(Vector2 delta) => pendingScroll = delta;

        internal static void BeginFrame()
        {
            mouseDelta = mouse - lastMouse;
            lastMouse = mouse;
            scroll = pendingScroll;
            pendingScroll = Vector2.zero;
        }

        internal static void Reset()
        {
            keys.Clear();
            mouse = lastMouse = scroll = pendingScroll = Vector2.zero;
            mouseDelta = Vector2.zero;
        }

        public static bool GetKey(KeyCode key) => keys.TryGetValue(key, out var s) && s.down;

        public static bool GetKeyDown(KeyCode key) => keys.TryGetValue(key, out var s) && s.down && s.frame == Time.frameCount;

        public static bool GetKeyUp(KeyCode key) => keys.TryGetValue(key, out var s) && !s.down && s.frame == Time.frameCount;

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

    }

    public static class Cursor
    {
        /// <summary>
        /// Only stores the flag: unlike Unity, where setting it false hides the system pointer,
        /// nothing here is shown or hidden.
        /// </summary>
        public static bool visible { get; set; } = true;

    }
}
