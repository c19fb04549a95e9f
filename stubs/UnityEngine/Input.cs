// Stand-in for the Unity engine: Input and KeyCode. The host holds buttons and keys down through Engine;
// each frame takes a snapshot, so the Down/Up queries are true on the frame of the change only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> cur = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();

        internal static void Reset() { held.Clear(); cur.Clear(); prev.Clear(); }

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
    }

    public enum KeyCode
    {
        Keypad0 = 256, Keypad1, Keypad2, Keypad5 = 261, Keypad9 = 265,
        F1 = 282,
        Mouse0 = 323
    }
}
