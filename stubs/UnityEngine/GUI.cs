// Stand-in for Unity's immediate-mode GUI: written from this project's callers, not from Unity's code.
// Nothing is drawn: Box and Label keep what they were asked to draw this frame, which the host prints.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>What Box and Label drew since the frame began: "box: text" or "label: text".</summary>
        public static readonly List<string> drawn = new List<string>();

        /// <summary>Where each entry of drawn was asked to go (GUI space: y counts from the top).</summary>
        public static readonly List<Rect> drawn_at = new List<Rect>();

        public static Color color = Color.white;

        public static void Box(Rect position, string text) { Draw("box", position, text); }

        public static void Label(Rect position, string text) { Draw("label", position, text); }

        static void Draw(string what, Rect position, string text)
        {
            drawn.Add(what + ": " + text);
            drawn_at.Add(position);
        }

        /// <summary>Called by the engine before the frame's OnGUI calls.</summary>
        internal static void BeginFrame()
        {
            drawn.Clear();
            drawn_at.Clear();
            color = Color.white;
        }
    }
}
