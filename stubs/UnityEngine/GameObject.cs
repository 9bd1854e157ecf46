// Stand-in for UnityEngine's GameObject: components, activation (Awake/OnEnable/OnDisable), Find by name/path/tag, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The constructor adds a Transform as the first component and registers the object with
	/// Engine. Component lookups scan _components in order, skip destroyed entries and follow the
	/// Transform's _children or _parent links; Collect gathers matches depth-first and, when
	/// activeOnly is set, skips a whole subtree whose root is inactive. SetActive and
	/// SetActiveRecursively change _active and then call Engine.Sync. Find and the tag searches
	/// scan Engine.LiveObjects and keep only objects that are active in the hierarchy.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _active = true, _template, _keep;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool template)
		{
			this.name = name; _template = template;
			_transform = new Transform(); _transform._go = this; _components.Add(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here and null is stored as Untagged, whereas Unity reports an
		/// error for a tag that is not defined in the tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_active) return false;
				Transform p = _transform._parent;
				return (object)p == null ? !_template : p._go.activeInHierarchy;
			}
		}
		// Active by itself and its parents, ignoring whether it sits in a prefab template (for GetComponentsInChildren on prefabs).
		internal bool ActiveInTree { get { return _active && ((object)_transform._parent == null || _transform._parent._go.ActiveInTree); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { if (_active == value) return; _active = value; Engine.Sync(this); }
		public void SetActiveRecursively(bool state)
		{
			_active = state;
			foreach (Transform t in _transform._children.ToArray()) t._go.SetActiveRecursively(state);
			Engine.Sync(this);
		}
		public bool CompareTag(string tag) { return _tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: script class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
				if (!c._destroyed) for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type || t.FullName == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { var l = new List<Component>(); Collect(type, false, false, l); return l.ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public Component GetComponentInChildren(Type type) { var l = new List<Component>(); Collect(type, true, true, l); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { var l = new List<Component>(); Collect(type, !includeInactive, true, l); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; (object)t != null; t = t._parent) { Component c = t._go.GetComponent(type); if ((object)c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var l = new List<Component>();
			for (Transform t = _transform; (object)t != null; t = t._parent) if (includeInactive || t._go.ActiveInTree) t._go.Collect(typeof(T), false, false, l);
			return Cast<T>(l.ToArray());
		}

		internal void Collect(Type type, bool activeOnly, bool children, List<Component> into)
		{
			if (activeOnly && !ActiveInTree) return;
			foreach (Component c in _components) if (!c._destroyed && type.IsInstanceOfType(c)) into.Add(c);
			if (children) foreach (Transform t in _transform._children) t._go.Collect(type, activeOnly, true, into);
		}
		static T[] Cast<T>(Component[] a) { var r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 1); }
		public void SendMessageUpwards(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, 2); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, 2); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go._transform; bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t._parent; ok = (object)t != null && t.name == parts[i]; }
				if (ok && (!rooted || (object)t._parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// A tag that no object has, defined or not, gives an empty array here, so FindWithTag
		/// gives null, unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects()) if (go.activeInHierarchy && go._tag == tag) l.Add(go);
			return l.ToArray();
		}
	}
}
