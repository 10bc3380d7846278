// Stand-in for Unity's UI components (UnityEngine.UI: Text, Image, Button, ColorBlock, ScrollRect): written from this
// project's callers, not from Unity's code. Nothing is drawn or laid out; the components keep their values, and a
// Button's onClick is a UnityEvent that the host invokes for a press.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;

        [SerializeField] internal Material m_Material;

        /// <summary>The material the image draws with, shared with whatever else was given it (made on first use if none was).</summary>
        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material("Default UI Material");
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>What a press does: the scene's persistent calls and the listeners added by code.</summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Whether the button takes presses.</summary>
        public bool interactable = true;

        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    public class ScrollRect : Behaviour
    {
    }
}
