// Stand-in for UnityEngine.Input: mouse position and buttons, keys, down/held/up per frame, set by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] held = new bool[3];
        private static readonly bool[] down = new bool[3];
        private static readonly bool[] up = new bool[3];
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>Host side: presses a mouse button for the next frame (down, then held).</summary>
        public static void PressMouse(int button, Vector3 position)
        {
            mousePosition = position;
            held[button] = true;
            down[button] = true;
        }

        /// <summary>Host side: releases a mouse button in the next frame.</summary>
        public static void ReleaseMouse(int button, Vector3 position)
        {
            mousePosition = position;
            held[button] = false;
            up[button] = true;
        }

        /// <summary>Host side: presses a key for the next frame and releases it after that frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            keysUp.Add(key);
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = false;
                up[i] = false;
            }
            keysDown.Clear();
            keysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++)
            {
                held[i] = false;
            }
            keysHeld.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Only a few of Unity's KeyCode values, under the same numbers.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Mouse0 = 323
    }
}
