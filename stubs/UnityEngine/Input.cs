// Stand-in for Unity's Input: key and mouse state that the host sets for a frame. Written from this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, A, D, S, W, K, Tab, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown;

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses a key for the next frame (held and down in it, released after).</summary>
        public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }

        /// <summary>Host: sets the left mouse button for the coming frames; down is true only in the frame it goes down.</summary>
        public static void SetMouse(bool pressed, Vector3 position)
        {
            mouseDown = pressed && !mouseHeld;
            mouseHeld = pressed;
            mousePosition = position;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKeyDown(string key)
        {
            return System.Enum.TryParse(key, true, out KeyCode code) && down.Contains(code);
        }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        internal static void EndFrame()
        {
            held.Clear();
            down.Clear();
            mouseDown = false;
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }
}
