// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUIUtility, skins, styles, contents, Event), recording every control drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    // One control drawn in a GUI pass; Engine.lastRepaint keeps those of the last Repaint.
    public class GUIRecord
    {
        public string kind;                       // Label, Box, Button, Toggle, TextField, Texture
        public Rect rect;                         // screen coordinates (window offset and GUI scale applied)
        public string text = "", tooltip = "";
        public string image;                      // name of the texture shown, null if none
        public bool value;                        // a toggle's value
        public int window = -1;                   // id of the window drawing it, -1 outside windows
        public float alpha = 1f;                  // GUI.color.a when drawn
        public string controlName;                // from GUI.SetNextControlName
    }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
        repaint = 7,
    }

    public class Event
    {
        public static Event current;
        public EventType type;
        public Vector2 mousePosition;             // relative to the window being drawn
        public KeyCode keyCode;
        internal Vector2 screen;                  // the point on the screen
        internal string typed;                    // text typed by the player (KeyDown)

        public Event() { }
        internal Event(EventType type) { this.type = type; mousePosition = screen = Input.mouse; }
        public void Use() { type = EventType.Used; }
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIContent
    {
        public string text = "", tooltip = "";
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();
        public RectOffset border = new RectOffset(), overflow = new RectOffset(), padding = new RectOffset();
        public TextAnchor alignment;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { textColor = other.normal.textColor };
            hover = new GUIStyleState { textColor = other.hover.textColor };
            border = Copy(other.border);
            overflow = Copy(other.overflow);
            padding = Copy(other.padding);
            alignment = other.alignment;
        }
        static RectOffset Copy(RectOffset o) { return new RectOffset(o.left, o.right, o.top, o.bottom); }

        // The text's lines, each broken before the word that would pass the width, times the line height (16 pixels, a
        // character 8 pixels wide).
        public float CalcHeight(GUIContent content, float width)
        {
            // Every character counts as 8 pixels wide whatever the style, where Unity measures the
            // text with the style's font.
            int lines = 0, perLine = Mathf.Max(1, (int)(width / 8f));
            foreach (string paragraph in content.text.Split('\n'))
            {
                int used = -1;
                lines++;
                foreach (string word in paragraph.Split(' '))
                {
                    if (used > 0 && used + 1 + word.Length > perLine) { lines++; used = -1; }
                    used += 1 + word.Length;
                }
            }
            return lines * 16f;
        }
    }

    // Answers for any style name (a plain style made on first use).
    public class GUISkin : Object
    {
        Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(System.StringComparer.OrdinalIgnoreCase);
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s;
            if (!styles.TryGetValue(styleName, out s)) styles[styleName] = s = new GUIStyle { name = styleName };
            return s;
        }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { GUI.Scale(scale, pivotPoint); }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUISkin s_Skin;
        static readonly GUISkin s_Default = new GUISkin { name = "DefaultSkin" };
        public static GUISkin skin { get { return s_Skin ?? s_Default; } set { s_Skin = value; } }
        public static Color color { get; set; } = Color.white;
        public static string tooltip { get; set; } = "";

        static List<int> order = new List<int>();                       // window ids, topmost first
        static Dictionary<int, Rect> windowRects = new Dictionary<int, Rect>();
        static HashSet<int> drawn = new HashSet<int>();
        static List<GUIRecord> records = new List<GUIRecord>();
        static Dictionary<int, int> fieldCounts = new Dictionary<int, int>();
        static int window = -1, mouseWindow = -1, typeWindow = -2, typeIndex;
        static Vector2 origin, scale = Vector2.one, shift;
        static string nextName, focused;

        internal static void Reset()
        {
            order.Clear();
            windowRects.Clear();
            focused = null;
        }

        internal static int WindowAt(Vector2 p)
        {
            Rect r;
            foreach (int id in order) if (windowRects.TryGetValue(id, out r) && r.Contains(p)) return id;
            return -1;
        }

        internal static void BeginPass(Event e)
        {
            records = new List<GUIRecord>();
            drawn.Clear();
            fieldCounts.Clear();
            mouseWindow = WindowAt(e.screen);
            typeWindow = -2;
            if (e.type == EventType.KeyDown && e.typed != null)
            {
                // the focused text field of the top window, else its first one
                int top = order.Count > 0 ? order[0] : -1, i = 0, first = -1;
                foreach (GUIRecord r in Engine.lastRepaint)
                {
                    if (r.kind != "TextField" || r.window != top) continue;
                    if (first < 0) first = i;
                    if (focused != null && r.controlName == focused) { first = i; break; }
                    i++;
                }
                if (first >= 0) { typeWindow = top; typeIndex = first; }
            }
        }

        internal static void BeginOnGUI()
        {
            s_Skin = null;
            color = Color.white;
            tooltip = "";
            window = -1;
            origin = shift = Vector2.zero;
            scale = Vector2.one;
            nextName = null;
        }

        internal static void EndPass(EventType type)
        {
            if (type != EventType.Repaint) return;
            Engine.lastRepaint = records;
            order.RemoveAll(id => !drawn.Contains(id));
        }

        internal static void Scale(Vector2 s, Vector2 pivot)
        {
            shift = new Vector2(shift.x * s.x + pivot.x * (1 - s.x), shift.y * s.y + pivot.y * (1 - s.y));
            scale = new Vector2(scale.x * s.x, scale.y * s.y);
        }

        static Rect ToScreen(Rect r)
        {
            return new Rect((r.x + origin.x) * scale.x + shift.x, (r.y + origin.y) * scale.y + shift.y, r.width * scale.x, r.height * scale.y);
        }

        static GUIRecord Draw(string kind, Rect position, string text, Texture image, string tip)
        {
            GUIRecord r = new GUIRecord
            {
                kind = kind, rect = ToScreen(position), text = text ?? "", tooltip = tip ?? "",
                image = image != null ? image.name : null, window = window, alpha = color.a, controlName = nextName
            };
            nextName = null;
            records.Add(r);
            if (r.tooltip != "" && window == mouseWindow && r.rect.Contains(Input.mouse)) tooltip = r.tooltip;
            return r;
        }

        // A mouse event of this type at a point of the control, in the window that gets the input.
        static bool Hit(GUIRecord r, EventType type)
        {
            Event e = Event.current;
            return e.type == type && window == mouseWindow && r.rect.Contains(e.screen);
        }

        /// <summary>
        /// A mouse-up anywhere over the control counts as a click, even if the press began
        /// elsewhere; Unity only reports a click when the same control also got the mouse-down.
        /// </summary>
        static bool Press(GUIRecord r)
        {
            if (Hit(r, EventType.MouseDown)) { Event.current.Use(); return false; }
            if (Hit(r, EventType.MouseUp)) { Event.current.Use(); return true; }
            return false;
        }

        public static void Label(Rect position, string text) { Draw("Label", position, text, null, null); }
        /// <summary>
        /// The style is ignored, so this records the same thing as the overload without one; Unity
        /// draws the control with the given style. The Box and Button overloads that take a style
        /// ignore it too.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text, null, null); }
        public static void Box(Rect position, string text) { Draw("Box", position, text, null, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", position, text, null, null); }
        public static void Box(Rect position, Texture image) { Draw("Box", position, null, image, null); }
        public static void Box(Rect position, GUIContent content) { Draw("Box", position, content.text, content.image, content.tooltip); }
        public static void DrawTexture(Rect position, Texture image) { Draw("Texture", position, null, image, null); }

        public static bool Button(Rect position, string text, GUIStyle style) { return Press(Draw("Button", position, text, null, null)); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            return Press(Draw("Button", position, content.text, content.image, content.tooltip));
        }
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            GUIRecord r = Draw("Toggle", position, content.text, content.image, content.tooltip);
            r.value = value;
            return Press(r) ? !value : value;
        }

        public static string TextField(Rect position, string text) { return TextField(position, text, -1); }
        public static string TextField(Rect position, string text, int maxLength)
        {
            GUIRecord r = Draw("TextField", position, text, null, null);
            int n;
            fieldCounts.TryGetValue(window, out n);
            fieldCounts[window] = n + 1;
            Event e = Event.current;
            if (Hit(r, EventType.MouseDown)) { focused = r.controlName; e.Use(); }
            // The typed string replaces the field's whole text instead of being edited in at a
            // cursor as in Unity. It goes to the top window's focused field, or else to that
            // window's first field, rather than only to a field that holds keyboard focus.
            if (e.type == EventType.KeyDown && e.typed != null && window == typeWindow && n == typeIndex)
            {
                string s = maxLength >= 0 && e.typed.Length > maxLength ? e.typed.Substring(0, maxLength) : e.typed;
                e.Use();
                return s;
            }
            return text;
        }

        public static void SetNextControlName(string name) { nextName = name; }
        public static void FocusControl(string name) { focused = name; }
        public static string GetNameOfFocusedControl() { return focused ?? ""; }

        // Calls func at once; its controls are placed relative to the window and belong to it.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            if (!order.Contains(id)) order.Insert(0, id);
            drawn.Add(id);
            windowRects[id] = ToScreen(clientRect);
            int outerWindow = window;
            Vector2 outerOrigin = origin;
            string outerTip = tooltip;
            Event e = Event.current;
            Vector2 mouse = e.mousePosition;
            window = id;
            origin = new Vector2(clientRect.x, clientRect.y);
            tooltip = "";
            e.mousePosition = mouse - origin;
            try { func(id); }
            finally
            {
                window = outerWindow;
                origin = outerOrigin;
                tooltip = outerTip;
                e.mousePosition = mouse;
            }
            // The rect comes back exactly as passed in, whereas Unity's can come back moved by
            // GUI.DragWindow.
            return clientRect;
        }

        public static void BringWindowToFront(int windowID) { order.Remove(windowID); order.Insert(0, windowID); }
        public static void FocusWindow(int windowID) { BringWindowToFront(windowID); }
    }
}
