// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent, GUIText, GUITexture) and Font:
// nothing is drawn and buttons are never pressed; the text of labels and boxes drawn in OnGUI is recorded for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each method records something or returns a fixed result. String and GUIContent labels and
	/// boxes pass their text to GUI.Draw, which adds it to drawn, paired with _drawer, only while
	/// _drawer is set and the text is non-empty. Texture overloads and layout calls do nothing.
	/// BeginScrollView returns the position it was given, unlike Unity, where the user's scrolling
	/// can change it.
	/// </summary>
	public class Font : Object
	{
		public Material material;
		public bool dynamic;
		public int fontSize = 16, lineHeight = 16;
		public Font() { }
		public Font(string name) { this.name = name; }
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
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public bool wordWrap;
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" };
		public GUIStyle textField = new GUIStyle { name = "textfield" }, window = new GUIStyle { name = "window" };
	}

	public class GUILayoutOption { }

	/// <summary>
	/// HitTest always returns false in this stub, unlike Unity, where it reports whether the screen
	/// position falls on the element.
	/// </summary>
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
		// The text drawn in the last frame's OnGUI calls, with the behaviour that drew it.
		public static readonly List<KeyValuePair<MonoBehaviour, string>> drawn = new List<KeyValuePair<MonoBehaviour, string>>();
		internal static MonoBehaviour _drawer;
		internal static void Draw(string text) { if ((object)_drawer != null && !string.IsNullOrEmpty(text)) drawn.Add(new KeyValuePair<MonoBehaviour, string>(_drawer, text)); }
		public static void Label(Rect r, string text, GUIStyle style = null) { Draw(text); }
		public static void Label(Rect r, Texture image, GUIStyle style = null) { }
		public static void Label(Rect r, GUIContent c, GUIStyle style = null) { Draw(c != null ? c.text : null); }
		public static void Box(Rect r, string text, GUIStyle style = null) { Draw(text); }
		public static void Box(Rect r, Texture image, GUIStyle style = null) { }
		public static void Box(Rect r, GUIContent c, GUIStyle style = null) { Draw(c != null ? c.text : null); }
		public static bool Button(Rect r, string text, GUIStyle style = null) { return false; }
		public static bool Button(Rect r, Texture image, GUIStyle style = null) { return false; }
		public static bool Button(Rect r, GUIContent c, GUIStyle style = null) { return false; }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode = ScaleMode.StretchToFill, bool alphaBlend = true, float aspect = 0) { }
	}
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] o) { GUI.Draw(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Draw(text); }
		public static void Label(Texture image, params GUILayoutOption[] o) { }
		public static void Box(string text, params GUILayoutOption[] o) { GUI.Draw(text); }
		public static bool Button(string text, params GUILayoutOption[] o) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] o) { return false; }
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, GUIStyle style) { }
		public static void BeginArea(Rect r, string text) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
		public static Vector2 BeginScrollView(Vector2 pos, GUIStyle style, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }
	}
}
