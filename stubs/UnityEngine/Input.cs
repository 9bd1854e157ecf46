// Stand-in for UnityEngine's Input, Touch, Gyroscope and key codes: state the host sets through Engine, with per-frame edges.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// BeginFrame turns the fields the host sets into one frame's state. The current keys are _held
	/// plus _once, and _once is emptied after use. The down and up edges are differences from the
	/// set that EndFrame saved. Unless _rawTouches was supplied, finger positions are paired by
	/// index with last frame's to make Began, Moved, Stationary or Ended touches.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
		public Vector3 rotationRate { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
		public Vector3 userAcceleration { get; set; }
		public float updateInterval { get; set; } = 0.0166f;
	}

	public sealed class Input
	{
		internal static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _once = new HashSet<KeyCode>();
		static HashSet<KeyCode> _cur = new HashSet<KeyCode>(), _prev = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		internal static Vector3 _mouse, _accel = new Vector3(0, 0, -1);
		static Vector3 _lastMouse, _mouseDelta;
		internal static float _scrollNext;
		static float _scroll;
		internal static List<Vector2> _fingers = new List<Vector2>();
		static List<Vector2> _lastFingers = new List<Vector2>();
		internal static Touch[] _rawTouches;
		static Touch[] _touches = new Touch[0];
		internal static DeviceOrientation _orientation = DeviceOrientation.LandscapeLeft;
		static Gyroscope _gyro = new Gyroscope();

		internal static void ResetState()
		{
			_held.Clear(); _once.Clear(); _cur.Clear(); _prev.Clear(); _down.Clear(); _up.Clear();
			_mouse = _lastMouse = _mouseDelta = Vector3.zero; _scroll = _scrollNext = 0; _accel = new Vector3(0, 0, -1);
			_fingers = new List<Vector2>(); _lastFingers = new List<Vector2>(); _rawTouches = null; _touches = new Touch[0];
			_orientation = DeviceOrientation.LandscapeLeft; _gyro = new Gyroscope(); multiTouchEnabled = true;
		}
		internal static void BeginFrame()
		{
			_cur = new HashSet<KeyCode>(_held); _cur.UnionWith(_once); _once.Clear();
			_down = new HashSet<KeyCode>(_cur); _down.ExceptWith(_prev);
			_up = new HashSet<KeyCode>(_prev); _up.ExceptWith(_cur);
			_mouseDelta = _mouse - _lastMouse; _lastMouse = _mouse;
			_scroll = _scrollNext; _scrollNext = 0;
			if (_rawTouches != null) { _touches = _rawTouches; _rawTouches = null; _lastFingers = new List<Vector2>(); return; }
			var l = new List<Touch>();
			for (int i = 0; i < Math.Max(_fingers.Count, _lastFingers.Count); i++)
			{
				var t = new Touch { fingerId = i, tapCount = 1, deltaTime = Time.unscaledDeltaTime };
				if (i >= _fingers.Count) { t.position = _lastFingers[i]; t.phase = TouchPhase.Ended; }
				else if (i >= _lastFingers.Count) { t.position = _fingers[i]; t.phase = TouchPhase.Began; }
				else
				{
					t.position = _fingers[i]; t.deltaPosition = _fingers[i] - _lastFingers[i];
					t.phase = t.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				l.Add(t);
			}
			_touches = l.ToArray();
			_lastFingers = new List<Vector2>(_fingers);
		}
		internal static void EndFrame() { _prev = _cur; }

		public static bool GetKey(KeyCode key) { return _cur.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return _cur.Count > 0; } }
		public static bool anyKeyDown { get { return _down.Count > 0; } }
		public static Vector3 mousePosition { get { return _mouse; } }
		/// <summary>
		/// A name that matches no rule becomes KeyCode.None, so the key reads as not pressed,
		/// whereas Unity throws for an unknown key name.
		/// </summary>
		static KeyCode Parse(string n)
		{
			n = (n ?? "").Trim().ToLowerInvariant();
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
			}
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + (n[6] - '0');
			KeyCode k;
			return Enum.TryParse(n.Replace(" ", "").Replace("ctrl", "control"), true, out k) ? k : KeyCode.None;
		}

		/// <summary>
		/// An unknown axis name gives 0 here, unlike Unity, which throws. Horizontal and Vertical
		/// jump straight to -1, 0 or 1, with none of the smoothing of Unity's default axes, so
		/// GetAxisRaw returns the same values as GetAxis.
		/// </summary>
		public static float GetAxis(string axis)
		{
			switch (axis)
			{
				case "Mouse X": return _mouseDelta.x * 0.1f;
				case "Mouse Y": return _mouseDelta.y * 0.1f;
				case "Mouse ScrollWheel": return _scroll;
				case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
			}
			return 0f;
		}
		public static float GetAxisRaw(string axis) { return GetAxis(axis); }
		static float Pair(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

		public static int touchCount { get { return _touches.Length; } }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Gyroscope gyro { get { return _gyro; } }
		public static Vector3 acceleration { get { return _accel; } }
		public static DeviceOrientation deviceOrientation { get { return _orientation; } }
	}
}
