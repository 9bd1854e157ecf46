// Stand-in for UnityEngine's Object and ScriptableObject: names, destroyed-equals-null, Destroy, Instantiate (hierarchy clone), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		internal int _id = ++_nextId;
		internal bool _destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return _id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && _destroyed; }
		public override int GetHashCode() { return _id; }
		internal static bool Dead(Object o) { return (object)o == null || o._destroyed; }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.DestroyNow(obj); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored here, so the object is destroyed either
		/// way. Unity refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go == null && obj is Component c) go = c.gameObject;
			if (!Dead(go)) go.transform.root.gameObject._keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go._components) if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			Array typed = Array.CreateInstance(type, list.Count); // Unity's array has the asked element type
			for (int i = 0; i < list.Count; i++) typed.SetValue(list[i], i);
			return (Object[])typed;
		}

		// Instantiate: clone the GameObject hierarchy (or a ScriptableObject / plain asset), remapping inner references.
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component comp) src = comp.gameObject;
			if ((object)src == null)
			{
				// Assets other than GameObjects, Components and ScriptableObjects, such as a
				// Material, are copied with MemberwiseClone. Their reference-typed fields
				// therefore stay shared with the original; a Material's property dictionary is one
				// of these. Unity's Instantiate gives an independent copy instead.
				Object copy;
				if (original is ScriptableObject)
				{
					copy = (Object)Activator.CreateInstance(original.GetType(), true);
					CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				}
				else copy = (Object)original.MemberwiseClone();
				copy._id = ++_nextId; copy._destroyed = false; copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			root._template = true;
			root.name = src.name + "(Clone)";
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			root._template = false;
			Engine.Sync(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, (object)parent == null);
			go._active = src._active; go.tag = src.tag; go.layer = src.layer; go.hideFlags = src.hideFlags;
			map[src] = go; map[src.transform] = go.transform;
			Transform st = src.transform, t = go.transform;
			if ((object)parent != null) { t._parent = parent; parent._children.Add(t); }
			t._lp = st._lp; t._lr = st._lr; t._ls = st._ls;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = Engine.Attach(go, c.GetType());
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				map[c] = n;
			}
			foreach (Transform ch in st._children) CloneTree(ch.gameObject, t, map);
			return go;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object);
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object nv;
					if (!CopyValue(f.GetValue(src), f.FieldType, map, depth, out nv)) continue;
					// Unity's serializer never leaves a serialized array or list null.
					if (nv == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						if (f.FieldType.IsArray) nv = Array.CreateInstance(f.FieldType.GetElementType(), 0);
						else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) nv = Activator.CreateInstance(f.FieldType);
					}
					f.SetValue(dst, nv);
				}
		}

		static bool Ours(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Returns false where Unity would leave the constructor's value (delegates, dictionaries and other library objects).
		static bool CopyValue(object v, Type declared, Dictionary<object, object> map, int depth, out object nv)
		{
			nv = v;
			Type t = v == null ? declared : v.GetType();
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (v == null) return t.IsArray || typeof(Object).IsAssignableFrom(t) || Ours(t) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
			if (v is Object o) { object m; if (map.TryGetValue(o, out m)) nv = m; return true; }
			if (t.IsValueType || v is string) return true;
			if (depth > 8) return true;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, out e); na.SetValue(e, i); }
				nv = na; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in (IList)v) { object ne; CopyValue(e, et, map, depth + 1, out ne); nl.Add(ne); }
				nv = nl; return true;
			}
			if (Ours(t))
			{
				if (!t.IsDefined(typeof(SerializableAttribute), false)) return true;
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object fv;
						if (!CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out fv)) fv = f.GetValue(v);
						f.SetValue(n, fv);
					}
				nv = n; return true;
			}
			return false;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Engine.CallMessage(so, "Awake");
			Engine.CallMessage(so, "OnEnable");
			return so;
		}
		public static ScriptableObject CreateInstance(string className) { Type t = Engine.FindType(className); return t == null ? null : CreateInstance(t); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
