// Stand-in for the Unity immediate-mode GUI (UnityEngine.GUI, GUIUtility, GUISkin, GUIStyle, GUIStyleState, GUISettings, Event,
// EventType, TextAnchor): nothing is drawn; each control is recorded into Engine.Controls and answers the frame's event.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Controls are appended to Engine.Controls in call order, each rect shifted by the offset of
    /// the open scroll views, and every control but a label clears lastLabel; a text field returns
    /// the entry in typed stored under the label recorded just before it, else its own text.
    /// </summary>
    public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Event
    {
        public static Event current = new Event { type = EventType.Repaint };

        public EventType type;
        public KeyCode keyCode;
        public bool shift, control, alt, command;
        public Vector2 mousePosition;

        public void Use() { type = EventType.Used; }
    }

    public class GuiControl
    {
        public string Kind;
        public string Text;
        public Rect Rect;
        public bool Enabled;
        public string Value;
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    [System.Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public RectOffset padding;

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUISettings
    {
        public Color cursorColor = Color.white;
        public Color selectionColor = Color.grey;
        public bool doubleClickSelectsWord = true;
        public float cursorFlashSpeed = 1;
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUISettings settings = new GUISettings();
    }

    public static class GUIUtility
    {
        /// <summary>The text field that has the keyboard (one typed into), 0 for none; a new window takes it away.</summary>
        public static int keyboardControl;
    }

    public static class GUI
    {
        static GUISkin m_Skin;
        internal static GUISkin defaultSkin = new GUISkin();
        internal static Vector2 offset;
        static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        internal static string lastLabel;
        internal static Dictionary<string, string> typed = new Dictionary<string, string>();

        public static bool enabled = true;
        public static Color color = Color.white;

        public static GUISkin skin
        {
            get { return m_Skin ?? defaultSkin; }
            set { m_Skin = value; }
        }

        internal static void ResetState()
        {
            m_Skin = null;
            enabled = true;
            color = Color.white;
            offset = Vector2.zero;
            offsets.Clear();
            lastLabel = null;
        }

        static Rect Record(string kind, Rect r, string text, string value)
        {
            Rect s = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
            Engine.Controls.Add(new GuiControl { Kind = kind, Text = text ?? "", Rect = s, Enabled = enabled, Value = value });
            lastLabel = kind == "Label" ? text : null;
            return s;
        }

        static string Name(Texture t) { return t == null ? "" : t.name; }

        public static void Box(Rect position, string text) { Record("Box", position, text, null); }
        public static void Box(Rect position, Texture image) { Record("Box", position, Name(image), null); }

        public static void Label(Rect position, string text) { Label(position, text, skin.label); }

        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null); }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Press(Record("Button", position, Name(image), null)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Press(Record("Button", position, text, null)); }

        /// <summary>
        /// A press counts on a MouseDown inside the shifted rect and consumes that event, while
        /// Unity's GUI.Button reports a click on mouse release.
        /// </summary>
        static bool Press(Rect screenRect)
        {
            Event e = Event.current;
            if (e.type != EventType.MouseDown || !enabled || !screenRect.Contains(e.mousePosition)) return false;
            e.Use();
            return true;
        }

        static string Field(string kind, Rect position, string text)
        {
            string v = text;
            string label = lastLabel;
            if (label != null && typed.ContainsKey(label))
                v = typed[label];
            Record(kind, position, label, v);
            return v;
        }

        public static string TextField(Rect position, string text) { return Field("TextField", position, text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Field("TextField", position, text); }
        public static string PasswordField(Rect position, string password, char maskChar) { return Field("PasswordField", position, password); }
        public static string TextArea(Rect position, string text, GUIStyle style) { return Field("TextArea", position, text); }

        public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, Name(image), null); }

        /// <summary>
        /// The scroll position comes back unchanged and nothing is clipped, whereas Unity returns
        /// the position the user scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            offsets.Push(offset);
            offset = new Vector2(offset.x + position.x - viewRect.x - scrollPosition.x, offset.y + position.y - viewRect.y - scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (offsets.Count > 0) offset = offsets.Pop();
        }
    }
}
