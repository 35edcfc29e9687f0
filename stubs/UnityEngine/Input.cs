// Stand-in for Unity's Input: the keys and the one pointer (mouse button 0 and touch 0, as on a phone) that
// the text player presses. A press or release counts for the next frame only; a held pointer stays a touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool held, down, up;
        private static Vector2 pointer;

        static Input()
        {
            Engine.FrameEnded += () => { keysDown.Clear(); down = up = false; };
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        /// <summary>Touch 0 while the pointer is held and in the frame it is lifted; otherwise it throws.</summary>
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !(held || up)) throw new ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = pointer };
        }

        internal static void PressKey(KeyCode key) { keysDown.Add(key); }

        internal static void Press(Vector2 position) { pointer = position; held = down = true; }

        internal static void Move(Vector2 position) { pointer = position; }

        internal static void Release() { held = false; up = true; }
    }
}
