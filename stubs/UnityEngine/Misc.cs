// Stand-in for UnityEngine's Time, Debug, PlayerPrefs, Resources, Screen, SystemInfo, yield instructions, TextAsset, attributes and small enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Time
	{
		internal static float _time, _dt, _udt, _real, _utime, _levelStart, _scale = 1f, _fixed = 0.02f;
		internal static int _frame;
		internal static void ResetState() { _time = _dt = _udt = _real = _utime = _levelStart = 0; _scale = 1f; _fixed = 0.02f; _frame = 0; captureFramerate = 0; }
		internal static void Advance(float dt) { if (captureFramerate > 0) dt = 1f / captureFramerate; _frame++; _udt = dt; _real += dt; _utime += dt; _dt = dt * _scale; _time += _dt; }
		public static float time { get { return _time; } }
		public static float deltaTime { get { return _dt; } }
		/// <summary>
		/// Returns the last scaled frame delta unchanged in this stub, unlike Unity, which returns
		/// a smoothed average of recent deltas.
		/// </summary>
		public static float smoothDeltaTime { get { return _dt; } }
		public static float unscaledDeltaTime { get { return _udt; } }
		public static float unscaledTime { get { return _utime; } }
		public static float realtimeSinceStartup { get { return _real; } }
		public static float timeSinceLevelLoad { get { return _time - _levelStart; } }
		public static float timeScale { get { return _scale; } set { _scale = Math.Max(0f, value); } }
		public static float fixedDeltaTime { get { return _fixed; } set { _fixed = value; } }
		/// <summary>
		/// Equals Time.time in this stub, unlike Unity, where fixedTime is the time at which the
		/// latest fixed update started.
		/// </summary>
		public static float fixedTime { get { return _time; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get { return _frame; } }
		public static int captureFramerate { get; set; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public sealed class Debug
	{
		/// <summary>
		/// Fixed at false in this stub, unlike Unity, which reports true in the Editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write(LogType.Log, "Log", Text(message), ""); }
		/// <summary>
		/// The context object is ignored in this stub, unlike Unity, which uses it to highlight
		/// that object in the Editor when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(LogType.Warning, "Warning", Text(message), ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, "Error", Text(message), ""); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write(LogType.Exception, "Exception", e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		/// <summary>
		/// All DrawLine and DrawRay overloads have empty bodies in this stub, unlike Unity, which
		/// draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c, float t) { }
		/// <summary>
		/// Empty in this stub, unlike Unity, which pauses the Editor.
		/// </summary>
		public static void Break() { }
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		static bool _inCallback;
		static void Write(LogType type, string tag, string msg, string stack)
		{
			Console.Out.WriteLine("[" + tag + "] " + msg + (stack.Length > 0 ? "\n" + stack : ""));
			if (_inCallback) return;
			_inCallback = true;
			Application._logCallbacks.RemoveAll(cb => cb.Target is Object o && o == null);
			try { foreach (var cb in Application._logCallbacks.ToArray()) { try { cb(msg, stack, type); } catch (Exception) { } } }
			finally { _inCallback = false; }
		}
	}

	public sealed class PlayerPrefs
	{
		internal static Dictionary<string, object> _values = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return _values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return _values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return _values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void SetFloat(string key, float value) { _values[key] = value; }
		public static void SetString(string key, string value) { _values[key] = value ?? ""; }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void DeleteKey(string key) { _values.Remove(key); }
		public static void DeleteAll() { _values.Clear(); }
		// File format: a JSON object of key -> ["int"|"float"|"string", value as invariant text].
		public static void Save()
		{
			string file = Engine.PrefsFile;
			if (string.IsNullOrEmpty(file)) return;
			var d = new Dictionary<string, string[]>();
			foreach (var kv in _values)
				d[kv.Key] = kv.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
					: kv.Value is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) }
					: new[] { "string", (string)kv.Value };
			File.WriteAllText(file, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
		}
		internal static void Load(string file)
		{
			_values.Clear();
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
			try
			{
				foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)))
					_values[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
						: kv.Value[0] == "float" ? (object)float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : kv.Value[1];
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message); }
		}
	}

	public sealed class Resources
	{
		static Object Fit(Object o, Type t)
		{
			if (t == null || t.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
			return null;
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (var kv in Engine._assets)
				if (string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase)) { Object o = Fit(kv.Value, systemTypeInstance); if (o != null) return o; }
			return null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.Trim('/');
			prefix = prefix.Length == 0 ? "" : prefix + "/";
			var l = new List<Object>();
			foreach (var kv in Engine._assets)
				if (kv.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) { Object o = Fit(kv.Value, systemTypeInstance); if (o != null) l.Add(o); }
			return l.ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Returns an operation that is already finished, and UnloadAsset below has an empty body,
		/// unlike Unity, which unloads assets and completes the operation later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { _progress = 1f, _done = true }; }
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
	public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public struct Resolution { public int width { get; set; } public int height { get; set; } public int refreshRate { get; set; } }

	public sealed class Screen
	{
		internal static int _w = 1280, _h = 720;
		internal static void ResetState()
		{
			_w = 1280; _h = 720; orientation = ScreenOrientation.LandscapeLeft; sleepTimeout = SleepTimeout.SystemSetting; fullScreen = true;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
			showCursor = true; lockCursor = false;
		}
		public static int width { get { return _w; } }
		public static int height { get { return _h; } }
		/// <summary>
		/// Fixed at 160 in this stub, unlike Unity, which reports the display's density.
		/// </summary>
		public static float dpi { get { return 160f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = _w, height = _h, refreshRate = 60 }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { _w = width; _h = height; fullScreen = fullscreen; }
	}

	public sealed class SystemInfo
	{
		public static bool supportsGyroscope { get; internal set; }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsVibration { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		/// <summary>
		/// Returns a fixed string in this stub, unlike Unity, which gives an identifier of the
		/// actual device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return "standin"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return "generic"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float _seconds; public WaitForSeconds(float seconds) { _seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal System.Collections.IEnumerator _routine;
		internal string _method;
		internal bool _done;
		internal int _kind, _frame; // kind: 0 next frame, 1 seconds, 2 end of frame, 3 poll, 4 waiting on a child
		internal float _until;
		internal Func<bool> _poll;
		internal Coroutine _waiter;
	}

	public class TextAsset : Object
	{
		byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { _bytes = bytes ?? new byte[0]; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
		public byte[] bytes { get { return _bytes; } }
		public override string ToString() { return text; }
	}

	// Layer names are project settings: the built-in ones, then each new name gets the next free user layer (8..31).
	public struct LayerMask
	{
		static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value { get; set; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>
		/// An unknown name is appended as a new layer while fewer than 32 exist, unlike Unity,
		/// which returns -1 for any name not defined in the project settings.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = _names.IndexOf(layerName);
			if (i >= 0) return i;
			if (_names.Count >= 32) return -1;
			_names.Add(layerName);
			return _names.Count - 1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < _names.Count ? _names[layer] : ""; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class DisallowMultipleComponent : Attribute { }
	public sealed class ImageEffectOpaque : Attribute { }
	public sealed class ImageEffectTransformsToLDR : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type[] _types;
		public RequireComponent(Type requiredComponent) { _types = new[] { requiredComponent }; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { _types = new[] { requiredComponent, requiredComponent2 }; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { _types = new[] { requiredComponent, requiredComponent2, requiredComponent3 }; }
	}
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	public abstract class PropertyAttribute : Attribute { }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
}
