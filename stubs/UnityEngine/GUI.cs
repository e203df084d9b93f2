// Part of the Unity engine stand-in: immediate-mode GUI that draws nothing (a button returns true only when Host.PressGUIButton presses its label and the GUI is enabled, fields return their input); Host.DrawGUI collects the texts drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// All the drawing calls here draw nothing and only record their text. Unity's TextAnchor has
    /// nine values, but this one keeps only four.
    /// </summary>
    public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4, LowerLeft = 6, LowerRight = 8 }
    public enum FontStyle { Normal = 0 }
    public enum EventType
    {
        MouseDown = 0, Repaint = 7
    }

    public sealed class Event
    {
        static readonly Event s_Current = new Event();
        /// <summary>
        /// Unity gives null here outside OnGUI, but this stub always returns the same event, whose
        /// type starts as Repaint.
        /// </summary>
        public static Event current { get { return s_Current; } }
        public EventType type { get; set; } = EventType.Repaint;
    }

    public class GUIContent
    {
        public GUIContent() { }
        public string text { get; set; } = "";
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.2f; } }
        /// <summary>
        /// Unlike Unity, this ignores width and wordWrap. The height is the count of
        /// newline-separated lines times lineHeight, so "a\nb" at fontSize 0 gives 2 × 15.6 = 31.2.
        /// </summary>
        public float CalcHeight(GUIContent content, float width)
        {
            string t = content?.text ?? "";
            int lines = 1 + t.Split('\n').Length - 1;
            return lines * lineHeight;
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); } set { s_Skin = value; } }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        // The label Host.PressGUIButton presses until the first button drawn with it takes the press.
        internal static string s_Pressed;
        internal static bool Pressed(string text)
        {
            Drawn(text);
            if (s_Pressed == null || text != s_Pressed || !enabled) return false;
            s_Pressed = null;
            return true;
        }

        // The texts drawn while Host.DrawGUI runs, else null.
        internal static List<string> s_Drawn;
        internal static void Drawn(string text)
        {
            if (s_Drawn != null && !string.IsNullOrEmpty(text)) s_Drawn.Add(text);
        }

        public static void Label(Rect position, string text) { Drawn(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Drawn(text); }
        public static void Label(Rect position, GUIContent content) { Drawn(content?.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Drawn(content?.text); }
        public static void Box(Rect position, string text) { Drawn(text); }
        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
        public static bool Button(Rect position, GUIContent content) { return Pressed(content?.text); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Pressed(content?.text); }
        /// <summary>
        /// The value comes back unchanged, unlike Unity, where a click on the toggle flips it.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text) { Drawn(text); return value; }
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { Drawn(text); return value; }
        public static string TextField(Rect position, string text) { Drawn(text); return text; }
        public static string TextField(Rect position, string text, GUIStyle style) { Drawn(text); return text; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public class GUILayout
    {
        static readonly GUILayoutOption s_Option = new GUILayoutOption();
        public static GUILayoutOption Height(float height) { return s_Option; }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Drawn(text); return text; }
        public static void Space(float pixels) { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }
}
