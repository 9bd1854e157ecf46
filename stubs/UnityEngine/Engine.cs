// Stand-in for Unity's player loop: the host API (scenes, assets, frames, input) plus messages, coroutines, Invoke and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> _objects = new List<GameObject>();
		static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static List<Coroutine> _coroutines = new List<Coroutine>();
		static List<Inv> _invokes = new List<Inv>();
		static List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
		internal static List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
		internal static List<KeyValuePair<string, Object>> _assets = new List<KeyValuePair<string, Object>>();
		internal static List<AsyncOperation> _asyncLoads = new List<AsyncOperation>();
		internal static List<Task> _web = new List<Task>();
		internal static int _pendingLoad = -1;
		internal static bool _pendingAdditive;
		static int _suspend;
		static bool _inEndOfFrame;

		class Inv { public MonoBehaviour mb; public string name; public float time, rate; public bool dead; }

		public static string PrefsFile { get; set; }
		public static bool QuitRequested { get; set; }
		public static void LoadPrefs() { PlayerPrefs.Load(PrefsFile); }
		public static IDictionary<string, object> Prefs() { return PlayerPrefs._values; }

		public static void Reset()
		{
			foreach (GameObject go in _objects) { go._destroyed = true; foreach (Component c in go._components) c._destroyed = true; }
			_objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroys.Clear();
			foreach (var kv in _assets) kv.Value._destroyed = true; // a cached asset of the last world reads as null
			_scenes.Clear(); _assets.Clear(); _asyncLoads.Clear(); _web.Clear();
			_pendingLoad = -1; _pendingAdditive = false; _suspend = 0; _inEndOfFrame = false;
			PrefsFile = null; QuitRequested = false;
			PlayerPrefs._values.Clear();
			Application.ResetState(); Time.ResetState(); Input.ResetState(); Screen.ResetState(); SystemInfo.supportsGyroscope = false;
		}

		public static void RegisterScene(string name, Action build) { _scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject go && !go._template)
			{
				if ((object)go._transform._parent != null) go._transform.SetParent(null, false);
				go._template = true; Sync(go);
			}
			_assets.Add(new KeyValuePair<string, Object>(path.Replace('\\', '/'), asset));
		}
		// A prefab template: never active, not found by Find; build its children under it before adding their components.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		public static IEnumerable<GameObject> AllObjects() { return LiveObjects(); }
		internal static List<GameObject> LiveObjects() { return _objects.Where(go => !go._destroyed && !go._transform.root._go._template).ToList(); }

		// Input driving
		public static Vector3 MousePosition { get { return Input._mouse; } set { Input._mouse = value; } }
		public static float ScrollWheel { get { return Input._scrollNext; } set { Input._scrollNext = value; } }
		public static void PressKey(KeyCode key) { Input._once.Add(key); }
		public static void SetKey(KeyCode key, bool down) { if (down) Input._held.Add(key); else Input._held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void ClickMouse(int button) { PressKey(KeyCode.Mouse0 + button); }
		public static void SetTouches(params Vector2[] fingers) { Input._fingers = new List<Vector2>(fingers ?? new Vector2[0]); Input._rawTouches = null; }
		public static void SetRawTouches(params Touch[] touches) { Input._rawTouches = touches; }
		public static int ScreenWidth { get { return Screen._w; } set { Screen._w = value; } }
		public static int ScreenHeight { get { return Screen._h; } set { Screen._h = value; } }
		public static bool SupportsGyroscope { get { return SystemInfo.supportsGyroscope; } set { SystemInfo.supportsGyroscope = value; } }
		public static Gyroscope Gyro { get { return Input.gyro; } }
		public static Vector3 Acceleration { get { return Input._accel; } set { Input._accel = value; } }
		public static DeviceOrientation DeviceOrientation { get { return Input._orientation; } set { Input._orientation = value; } }
		public static void SetPaused(bool paused) { foreach (MonoBehaviour mb in _behaviours.ToArray()) if (mb._awoken && !mb._destroyed) Invoke(mb, "OnApplicationPause", paused, true, true); }

		public static void Steps(int n, float dt = 1f / 30) { for (int i = 0; i < n; i++) Step(dt); }
		/// <summary>
		/// Each Step is one frame in which FixedUpdate runs exactly once, whatever dt is, unlike
		/// Unity, which calls FixedUpdate once per fixed timestep, so zero or several times in a
		/// frame.
		/// </summary>
		public static void Step(float dt)
		{
			// Pending web tasks are waited on for up to 15 seconds before the frame begins, and
			// their exceptions are swallowed; in Unity a WWW request runs alongside the frames
			// without holding them up.
			if (_web.Count > 0) { try { Task.WaitAll(_web.ToArray(), 15000); } catch (Exception) { } _web.RemoveAll(t => t.IsCompleted); }
			Time.Advance(dt);
			Input.BeginFrame();
			StartPending();
			MonoBehaviour[] all = _behaviours.ToArray();
			Each(all, "FixedUpdate");
			Each(all, "Update");
			RunInvokes();
			RunCoroutines();
			Each(all, "LateUpdate");
			GUI.drawn.Clear();
			foreach (MonoBehaviour mb in all) if (mb._live && mb._started && !mb._destroyed) { GUI._drawer = mb; CallMessage(mb, "OnGUI"); }
			GUI._drawer = null;
			_inEndOfFrame = true; RunCoroutines(); _inEndOfFrame = false;
			foreach (var d in _destroys.ToArray()) if (Time.time >= d.Value) { _destroys.Remove(d); DestroyNow(d.Key); }
			if (_pendingLoad >= 0) { int l = _pendingLoad; _pendingLoad = -1; Load(l, _pendingAdditive); }
			// Only the first queued asynchronous load moves, over two Steps: one Step raises its
			// progress to 0.9, and a later Step, once allowSceneActivation is true, builds the
			// whole scene at once and marks it done. Unity instead loads in the background over as
			// many frames as the scene needs.
			if (_asyncLoads.Count > 0)
			{
				AsyncOperation op = _asyncLoads[0];
				if (op._progress < 0.9f) op._progress = 0.9f;
				else if (op.allowSceneActivation) { _asyncLoads.RemoveAt(0); Load(op._level, op._additive); op._progress = 1f; op._done = true; }
			}
			_objects.RemoveAll(g => g._destroyed); _behaviours.RemoveAll(b => b._destroyed);
			_coroutines.RemoveAll(c => c._done); _invokes.RemoveAll(v => v.dead);
			Input.EndFrame();
		}
		// Start for the live behaviours that have not had it, as before the next frame's Update (the host's taps come then).
		public static void StartPending()
		{
			for (int i = 0; i < _behaviours.Count; i++)
			{
				MonoBehaviour mb = _behaviours[i];
				if (mb._live && !mb._started && !mb._destroyed) { mb._started = true; CallMessage(mb, "Start"); }
			}
		}
		static void Each(MonoBehaviour[] all, string msg)
		{
			foreach (MonoBehaviour mb in all) if (mb._live && mb._started && !mb._destroyed) CallMessage(mb, msg);
		}

		internal static void Load(int index, bool additive)
		{
			Application._isLoading = true;
			if (!additive)
				foreach (GameObject go in _objects.ToArray())
					if (!go._destroyed && (object)go._transform._parent == null && !go._template && !go._keep && (go.hideFlags & HideFlags.DontSave) == 0) DestroyNow(go);
			Application._level = index; Application._levelName = _scenes[index].Key;
			Time._levelStart = Time.time;
			_suspend++;
			try { _scenes[index].Value(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { _suspend--; }
			foreach (GameObject go in _objects.ToArray()) if (!go._destroyed && !go._template && (object)go._transform._parent == null) Sync(go);
			Application._isLoading = false;
			if (!additive)
				foreach (MonoBehaviour mb in _behaviours.ToArray())
					if (!mb._destroyed && mb._awoken && mb._go.activeInHierarchy) Invoke(mb, "OnLevelWasLoaded", index, true, true);
		}

		internal static void Register(GameObject go) { _objects.Add(go); }
		static Dictionary<string, Type> _types;
		internal static Type FindType(string name)
		{
			if (_types == null)
			{
				_types = new Dictionary<string, Type>();
				foreach (Type t in typeof(Engine).Assembly.GetTypes()) { _types[t.FullName] = t; if (!_types.ContainsKey(t.Name)) _types[t.Name] = t; }
			}
			Type r; return name != null && _types.TryGetValue(name, out r) ? r : null;
		}

		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = go; go._components.Add(c);
			if (c is MonoBehaviour mb) _behaviours.Add(mb);
			return c;
		}
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{ Debug.LogError("AddComponent asking for invalid type " + type); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in rc._types)
					if (t != null && !t.IsAbstract && (object)go.GetComponent(t) == null) AddComponent(go, t);
			Component c = Attach(go, type);
			SyncComponent(c);
			return c;
		}

		// Brings a GameObject's behaviours in line with its state: Awake, OnEnable, OnDisable, stop coroutines.
		internal static void Sync(GameObject go)
		{
			if (_suspend > 0 || Object.Dead(go)) return;
			foreach (Component c in go._components.ToArray()) SyncComponent(c);
			foreach (Transform t in go._transform._children.ToArray()) Sync(t._go);
		}
		internal static void SyncComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (_suspend > 0 || (object)mb == null || mb._destroyed) return;
			if (!mb._go.activeInHierarchy)
			{
				if (mb._live) { mb._live = false; CallMessage(mb, "OnDisable"); }
				StopCoroutines(mb, null);
				return;
			}
			if (!mb._awoken) { mb._awoken = true; CallMessage(mb, "Awake"); if (mb._destroyed || !mb._go.activeInHierarchy) return; }
			if (mb._enabled && !mb._live) { mb._live = true; CallMessage(mb, "OnEnable"); }
			else if (!mb._enabled && mb._live) { mb._live = false; CallMessage(mb, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object o, float t) { _destroys.Add(new KeyValuePair<Object, float>(o, Time.time + Math.Max(0, t))); }
		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			if (o is GameObject go)
			{
				Transform p = go._transform._parent;
				if ((object)p != null) { p._children.Remove(go._transform); go._transform._parent = null; }
				DestroyTree(go);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c) { DestroyComponent(c); c._go._components.Remove(c); }
			else o._destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			if (go._destroyed) return;
			foreach (Component c in go._components.ToArray()) DestroyComponent(c);
			foreach (Transform t in go._transform._children.ToArray()) DestroyTree(t._go);
			go._destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c._destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb._live) { mb._live = false; CallMessage(mb, "OnDisable"); }
				if (mb._awoken) CallMessage(mb, "OnDestroy");
				StopCoroutines(mb, null); CancelInvokes(mb, null);
			}
			c._destroyed = true;
		}

		// Messages by reflection (any access level, inherited).
		static Dictionary<KeyValuePair<Type, string>, MethodInfo[]> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] r;
			if (_methods.TryGetValue(key, out r)) return r;
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
			return _methods[key] = l.ToArray();
		}
		// Calls target.name([arg]); returns the result, or the NotFound marker. Errors in the call are logged.
		internal static readonly object NotFound = new object();
		internal static object Invoke(object target, string name, object arg, bool hasArg, bool startCoroutine)
		{
			MethodInfo pick = null; MethodInfo[] ms = Methods(target.GetType(), name);
			if (hasArg)
				foreach (MethodInfo m in ms)
				{
					var ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
				}
			if (pick == null) foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) { pick = m; break; }
			if (pick == null)
			{
				if (ms.Length == 0) return NotFound;
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
				return null;
			}
			object result = null;
			try { result = pick.Invoke(target, pick.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			if (startCoroutine && result is IEnumerator it && target is MonoBehaviour mb) StartCoroutine(mb, it, name);
			return result;
		}
		internal static void CallMessage(object target, string name) { Invoke(target, name, null, false, true); }

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions opt, int mode)
		{
			var targets = new List<GameObject>();
			if (mode == 1) Descend(go, targets);
			else if (mode == 2) for (Transform t = go._transform; (object)t != null; t = t._parent) targets.Add(t._go);
			else targets.Add(go);
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed && Invoke(mb, name, arg, hasArg, true) != NotFound) received = true;
			}
			if (!received && opt == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static void Descend(GameObject go, List<GameObject> into) { into.Add(go); foreach (Transform t in go._transform._children) Descend(t._go, into); }

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner, _routine = routine, _method = method };
			_coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			if (co._done) return;
			object cur;
			try
			{
				if (!co._routine.MoveNext()) { Finish(co); return; }
				cur = co._routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(co); return; }
			if (co._done) return;
			co._kind = 0; co._poll = null; co._frame = Time.frameCount + 1;
			if (cur is WaitForSeconds w) { co._kind = 1; co._until = Time.time + w._seconds; }
			else if (cur is WaitForEndOfFrame) { co._kind = 2; co._frame = _inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
			else if (cur is WWW www) { co._kind = 3; co._poll = () => www.isDone; }
			else if (cur is AsyncOperation op) { co._kind = 3; co._poll = () => op.isDone; }
			else if (cur is Coroutine child) { if (!child._done) { co._kind = 4; child._waiter = co; } }
			else if (cur is IEnumerator nested)
			{
				var sub = new Coroutine { _owner = co._owner, _routine = nested, _waiter = co };
				co._kind = 4; _coroutines.Add(sub); Advance(sub);
			}
		}
		static void Finish(Coroutine co)
		{
			co._done = true;
			Coroutine w = co._waiter; co._waiter = null;
			if (w != null && !w._done) Advance(w);
		}
		static void RunCoroutines()
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done) continue;
				if (co._owner._destroyed) { co._done = true; continue; }
				bool ready;
				if (_inEndOfFrame) ready = co._kind == 2 && Time.frameCount >= co._frame;
				else if (co._kind == 0) ready = Time.frameCount >= co._frame;
				else if (co._kind == 1) ready = Time.frameCount >= co._frame && Time.time >= co._until;
				else if (co._kind == 3) ready = co._poll();
				else ready = false;
				if (ready) Advance(co);
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in _coroutines) if (co._owner == (object)owner && (which == null || which(co))) co._done = true;
		}

		// Invoke / InvokeRepeating
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			_invokes.Add(new Inv { mb = mb, name = name, time = Time.time + Math.Max(0, time), rate = rate });
		}
		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (Inv v in _invokes) if (v.mb == (object)mb && (name == null || v.name == name)) v.dead = true;
		}
		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			foreach (Inv v in _invokes) if (!v.dead && v.mb == (object)mb && (name == null || v.name == name)) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (Inv v in _invokes.ToArray())
			{
				if (v.dead || Time.time < v.time) continue;
				if (v.mb._destroyed) { v.dead = true; continue; }
				if (v.rate > 0) v.time += v.rate; else v.dead = true;
				if (Invoke(v.mb, v.name, null, false, false) == NotFound)
				{ Debug.LogError("Trying to Invoke method: " + v.mb.GetType().Name + "." + v.name + " couldn't be called."); v.dead = true; }
			}
		}

		/// <summary>
		/// OnApplicationQuit goes at once to every awoken behaviour that is not destroyed, then
		/// prefs are saved and only QuitRequested is set, so the host must stop stepping; Unity
		/// ends the player itself.
		/// </summary>
		internal static void Quit()
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray()) if (!mb._destroyed && mb._awoken) CallMessage(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}
	}
}
