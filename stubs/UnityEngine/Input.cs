// Stand-in for the Unity engine: Input and KeyCode. The host holds buttons and keys down through Engine;
// each frame takes a snapshot, so the Down/Up queries are true on the frame of the change only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> cur = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();

        /// <summary>Pointer position in screen pixels; the host may set it.</summary>
        public static Vector3 mousePosition { get; set; }

        internal static void Reset() { held.Clear(); cur.Clear(); prev.Clear(); mousePosition = Vector3.zero; }

        /// <summary>Called once a frame: the held keys and buttons become this frame's state.</summary>
        internal static void NextFrame()
        {
            HashSet<KeyCode> t = prev;
            prev = cur;
            cur = t;
            cur.Clear();
            cur.UnionWith(held);
        }

        static KeyCode Mouse(int button) => KeyCode.Mouse0 + button;

        public static bool GetMouseButton(int button) => cur.Contains(Mouse(button));
        public static bool GetMouseButtonDown(int button) => cur.Contains(Mouse(button)) && !prev.Contains(Mouse(button));
        public static bool GetMouseButtonUp(int button) => !cur.Contains(Mouse(button)) && prev.Contains(Mouse(button));
        public static bool GetKey(KeyCode key) => cur.Contains(key);
        public static bool GetKeyDown(KeyCode key) => cur.Contains(key) && !prev.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !cur.Contains(key) && prev.Contains(key);
        public static bool anyKeyDown { get { foreach (KeyCode k in cur) if (!prev.Contains(k)) return true; return false; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
