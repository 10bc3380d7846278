// Stand-in for Unity's immediate-mode GUI: written from this project's callers, not from Unity's code.
// Nothing is drawn: Box and Label keep what they were asked to draw this frame, which the host prints.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>What Box and Label drew since the frame began: "box: text" or "label: text".</summary>
        public static readonly List<string> drawn = new List<string>();

        public static Color color = Color.white;

        public static void Box(Rect position, string text) { Draw("box", text); }

        public static void Label(Rect position, string text) { Draw("label", text); }

        static void Draw(string what, string text)
        {
            drawn.Add(what + ": " + text);
        }

        /// <summary>Called by the engine before the frame's OnGUI calls.</summary>
        internal static void BeginFrame()
        {
            drawn.Clear();
            color = Color.white;
        }
    }
}
