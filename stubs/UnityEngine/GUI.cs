// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent), Font and Graphics:
// nothing is drawn; buttons are never pressed and fields hand back the value they were given.
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Font : Object
	{
		public Material material;
		public bool dynamic;
		public int fontSize = 16, lineHeight = 16;
		public Font() { }
		public Font(string name) { this.name = name; }
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string s, int size = 0, FontStyle style = FontStyle.Normal) { }
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public static GUIContent none { get { return new GUIContent(); } }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public class GUIStyleState { public Color textColor = Color.black; public Texture2D background; }

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
		public float fixedWidth, fixedHeight;
		public GUIStyle() { }
		public GUIStyle(GUIStyle o) { name = o.name; normal = o.normal; font = o.font; fontSize = o.fontSize; fontStyle = o.fontStyle; alignment = o.alignment; wordWrap = o.wordWrap; }
		public static GUIStyle none { get { return new GUIStyle(); } }
		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
		public Vector2 CalcSize(GUIContent c) { int s = fontSize > 0 ? fontSize : 12; return new Vector2((c.text ?? "").Length * s * 0.6f, s * 1.2f); }
		public float CalcHeight(GUIContent c, float width) { return CalcSize(c).y; }
	}

	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" };
		public GUIStyle textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" }, toggle = new GUIStyle { name = "toggle" };
		public GUIStyle window = new GUIStyle { name = "window" }, scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle GetStyle(string n) { return FindStyle(n) ?? new GUIStyle { name = n }; }
		public GUIStyle FindStyle(string n)
		{
			foreach (GUIStyle s in new[] { box, label, button, textField, textArea, toggle, window, scrollView }) if (string.Equals(s.name, n, StringComparison.OrdinalIgnoreCase)) return s;
			return Array.Find(customStyles, s => s != null && s.name == n);
		}
	}

	public class GUILayoutOption { }

	public class GUIElement : Behaviour { public bool HitTest(Vector3 screenPosition) { return false; } }
	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public Material material;
		public int fontSize;
		public Vector2 pixelOffset;
	}
	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public static class GUI
	{
		static GUISkin _skin;
		public static GUISkin skin { get { return _skin ? _skin : (_skin = ScriptableObject.CreateInstance<GUISkin>()); } set { _skin = value; } }
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static bool enabled = true, changed;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void Label(Rect r, string text, GUIStyle style = null) { }
		public static void Label(Rect r, Texture image, GUIStyle style = null) { }
		public static void Label(Rect r, GUIContent c, GUIStyle style = null) { }
		public static void Box(Rect r, string text, GUIStyle style = null) { }
		public static void Box(Rect r, Texture image, GUIStyle style = null) { }
		public static void Box(Rect r, GUIContent c, GUIStyle style = null) { }
		public static bool Button(Rect r, string text, GUIStyle style = null) { return false; }
		public static bool Button(Rect r, Texture image, GUIStyle style = null) { return false; }
		public static bool Button(Rect r, GUIContent c, GUIStyle style = null) { return false; }
		public static bool RepeatButton(Rect r, string text, GUIStyle style = null) { return false; }
		public static string TextField(Rect r, string text, GUIStyle style = null) { return text; }
		public static string TextField(Rect r, string text, int maxLength, GUIStyle style = null) { return text; }
		public static string TextArea(Rect r, string text, GUIStyle style = null) { return text; }
		public static string PasswordField(Rect r, string text, char mask, GUIStyle style = null) { return text; }
		public static bool Toggle(Rect r, bool value, string text, GUIStyle style = null) { return value; }
		public static float HorizontalSlider(Rect r, float value, float left, float right) { return value; }
		public static float VerticalSlider(Rect r, float value, float top, float bottom) { return value; }
		public static int Toolbar(Rect r, int selected, string[] texts, GUIStyle style = null) { return selected; }
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount, GUIStyle style = null) { return selected; }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode = ScaleMode.StretchToFill, bool alphaBlend = true, float aspect = 0) { }
		public static void BeginGroup(Rect r, GUIStyle style = null) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect r, Vector2 pos, Rect view) { return pos; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect r, WindowFunction f, string text) { return r; }
		public static void DragWindow() { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return ""; }
		public delegate void WindowFunction(int id);
	}
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] o) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { }
		public static void Label(Texture image, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { }
		public static bool Button(string text, params GUILayoutOption[] o) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] o) { return false; }
		public static string TextField(string text, params GUILayoutOption[] o) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return value; }
		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] o) { return value; }
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, GUIStyle style) { }
		public static void BeginArea(Rect r, string text) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
		public static Vector2 BeginScrollView(Vector2 pos, GUIStyle style, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void DrawTexture(Rect r, Texture t, Material mat = null) { }
	}
}
