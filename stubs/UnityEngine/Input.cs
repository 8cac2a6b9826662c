// Stand-in for Unity's Input (stubs/, not Unity's code): keys, mouse buttons, pointer and wheel as the
// host sets them for a frame; what was pressed or released counts for that frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        /// <summary>Set by the host: keys held in this frame, and those that went down in it.</summary>
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>Set by the host: mouse buttons held, pressed and released in this frame.</summary>
        public static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        public static readonly HashSet<int> buttonsDown = new HashSet<int>();
        public static readonly HashSet<int> buttonsUp = new HashSet<int>();
        public static float scrollWheel;
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key) || keysDown.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f; }

        public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

        /// <summary>Called at the end of each frame: presses, releases and the wheel last one frame.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            scrollWheel = 0;
        }
    }
}
