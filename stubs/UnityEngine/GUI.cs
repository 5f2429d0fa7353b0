// Stand-in for Unity's UnityEngine: immediate-mode GUI that records what each OnGUI pass draws, and the sprite renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One thing an OnGUI pass drew: its kind (label, button, texture), text or texture name, rect and colour.
    /// </summary>
    public class GuiItem
    {
        public string Kind, Text;
        public Rect Rect;
        public Color Color;

        public override string ToString()
        {
            return string.Format("{0} \"{1}\" {2}{3}", Kind, Text.Replace("\n", "\\n"), Rect, Color.a < 0.995f ? string.Format(" alpha {0:0.00}", Color.a) : "");
        }
    }

    public enum TextAnchor
    {
        UpperCenter,
        MiddleCenter,
        LowerRight
    }

    public enum ScaleMode
    {
        StretchToFill,
        ScaleToFit
    }

    public class Font : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyleState
    {
        public Color textColor = new Color(0, 0, 0);
        public Texture2D background;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public Font font;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            font = other.font;
            normal = Copy(other.normal);
            hover = Copy(other.hover);
            active = Copy(other.active);
        }

        private static GUIStyleState Copy(GUIStyleState state)
        {
            return new GUIStyleState { textColor = state.textColor, background = state.background };
        }
    }

    public class GUILayoutOption
    {
    }

    /// <summary>
    /// Lays rects out one under another, across the screen, from the top of each OnGUI pass.
    /// </summary>
    public static class GUILayoutUtility
    {
        internal static float s_y;

        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            // Every rect spans the screen width and is max(fontSize, 20) × 1.5 high, so fontSize
            // 30 gives 45, and content and options are ignored, unlike Unity, which measures the
            // content.
            float height = System.Math.Max(style.fontSize, 20) * 1.5f;
            s_y += height;
            return new Rect(0, s_y - height, Screen.width, height);
        }
    }

    public class Event
    {
        /// <summary>
        /// A new event on each read that carries only the mouse position, unlike Unity's, which
        /// also gives the event's type.
        /// </summary>
        public static Event current { get { return new Event(); } }

        public Vector2 mousePosition { get { return Engine.s_mouse; } }
    }

    public class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        private static void Record(string kind, string text, Rect rect, GUIStyle style)
        {
            Color c = style == null || kind == "texture" ? color : color * style.normal.textColor;
            Engine.s_drawing.Add(new GuiItem { Kind = kind, Text = text ?? "", Rect = rect, Color = c });
        }

        private static string Name(Texture texture)
        {
            return texture == null ? "" : texture.name;
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill)
        {
            Record("texture", Name(image), position, null);
        }

        public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, position, style); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("label", content.text, position, style); }
        public static void Label(Rect position, Texture image, GUIStyle style = null) { Record("texture", Name(image), position, style); }

        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Button(position, content.text, style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, Name(image), style); }

        /// <summary>
        /// True on the frame of a click inside the rect.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Record("button", text, position, style);
            return Engine.s_click && position.Contains(Engine.s_mouse);
        }
    }
}
