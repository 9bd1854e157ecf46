// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: shortcuts, enabled, coroutines, Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Component forwards its shortcuts, component lookups and messages to its GameObject. When
	/// there is no GameObject, name falls back to the object's own name and transform gives null.
	/// Setting Behaviour.enabled to a different value has Engine resync the component.
	/// MonoBehaviour hands coroutines and Invoke timers to Engine, keyed by the behaviour, and a
	/// one-time Invoke uses -1 as its repeat rate.
	/// </summary>
	public class Component : Object
	{
		internal GameObject _go;
		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return (object)_go == null ? null : _go._transform; } }
		public override string name { get { return (object)_go == null ? base.name : _go.name; } set { if ((object)_go == null) base.name = value; else _go.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }
		public bool active { get { return _go.active; } set { _go.active = value; } }
		public bool CompareTag(string tag) { return _go.CompareTag(tag); }

		public Renderer renderer { get { return _go.renderer; } }
		public Collider collider { get { return _go.collider; } }
		public Camera camera { get { return _go.camera; } }
		public AudioSource audio { get { return _go.audio; } }
		public Animation animation { get { return _go.animation; } }
		public Rigidbody rigidbody { get { return _go.rigidbody; } }
		public ParticleSystem particleSystem { get { return _go.particleSystem; } }
		public Light light { get { return _go.light; } }
		public GUIText guiText { get { return _go.guiText; } }
		public GUITexture guiTexture { get { return _go.guiTexture; } }

		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public Component GetComponent(string type) { return _go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return _go.GetComponents(type); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return _go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return _go.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return _go.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return _go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { _go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { _go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { _go.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { _go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { _go.BroadcastMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { _go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { _go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { _go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { _go.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled { get { return _enabled; } set { if (_enabled == value) return; _enabled = value; Engine.SyncComponent(this); } }
		public bool isActiveAndEnabled { get { return _enabled && (object)_go != null && _go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _live, _started;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }
		Coroutine StartCoroutine(string methodName, object value, bool hasArg)
		{
			var r = Engine.Invoke(this, methodName, value, hasArg, false) as IEnumerator;
			if (r == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, r, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, co => co._method == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, co => co._routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, co => co == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
