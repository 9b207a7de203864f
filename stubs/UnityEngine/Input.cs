// Stand-in for the Unity engine's Input (keys and touches fed by the host for one frame), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Only these five codes exist here. Unity's KeyCode has many more and gives these five the
    /// same numbers.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Space = 32, I = 105, U = 117 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public int fingerId; public Vector2 position; public TouchPhase phase; }

    public static class Input {
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static Touch[] nextTouches = new Touch[0], touches = new Touch[0];

        public static void PressKey(KeyCode k) => nextKeys.Add(k);
        public static void SetTouches(params Touch[] t) => nextTouches = t ?? new Touch[0];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void BeginFrame() { keys = nextKeys; nextKeys = new HashSet<KeyCode>(); touches = nextTouches; nextTouches = new Touch[0]; }
        internal static void EndFrame() { keys.Clear(); touches = new Touch[0]; }
        internal static void Clear() { nextKeys.Clear(); EndFrame(); nextTouches = touches; }
    }
}
