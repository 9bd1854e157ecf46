// Stand-in for UnityEngine's Transform: local position/rotation/scale, parent chain, world conversions, child lookup.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _lp = Vector3.zero, _ls = Vector3.one;
		internal Quaternion _lr = Quaternion.identity;
		internal Transform() { }

		/// <summary>
		/// Only this object's own local setters set this flag, so moving or reparenting an ancestor
		/// leaves it unset here; Unity also flags children when a parent's transform changes.
		/// </summary>
		public bool hasChanged { get; set; }
		public Vector3 localPosition { get { return _lp; } set { _lp = value; hasChanged = true; } }
		public Quaternion localRotation { get { return _lr; } set { _lr = value; hasChanged = true; } }
		public Vector3 localScale { get { return _ls; } set { _ls = value; hasChanged = true; } }
		public Vector3 position
		{
			get { return (object)_parent == null ? _lp : _parent.TransformPoint(_lp); }
			set { localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)_parent == null ? _lr : _parent.rotation * _lr; }
			set { localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return _lr.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies scales axis by axis up the parent chain and ignores rotations between levels,
		/// whereas Unity derives lossyScale from the full world matrix, so results differ under
		/// rotated, non-uniformly scaled parents.
		/// </summary>
		public Vector3 lossyScale { get { return (object)_parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = _lp + _lr * Vector3.Scale(_ls, p);
			return (object)_parent == null ? w : _parent.TransformPoint(w);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 p = (object)_parent == null ? w : _parent.InverseTransformPoint(w);
			p = Quaternion.Inverse(_lr) * (p - _lp);
			return new Vector3(Div(p.x, _ls.x), Div(p.y, _ls.y), Div(p.z, _ls.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(t) : t; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 t, Transform relativeTo) { position += (object)relativeTo == null ? t : relativeTo.TransformDirection(t); }
		public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo) { Turn(Quaternion.Euler(eulers), relativeTo); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { Turn(Quaternion.AngleAxis(angle, axis), relativeTo); }
		void Turn(Quaternion q, Space s) { if (s == Space.Self) localRotation = _lr * q; else rotation = q * rotation; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p != null && p._destroyed) p = null;
			if (ReferenceEquals(p, _parent)) return;
			if ((object)p != null && p.IsChildOf(this)) { Debug.LogError("Cannot parent a transform under its own child"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			if ((object)_parent != null) _parent._children.Remove(this);
			_parent = p;
			if ((object)p != null) p._children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				if ((object)p != null) { Vector3 ps = p.lossyScale; _ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z)); }
				else _ls = ws;
			}
			Engine.Sync(_go);
		}
		public Transform root { get { Transform t = this; while ((object)t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public bool IsChildOf(Transform p) { for (Transform t = this; (object)t != null; t = t._parent) if (ReferenceEquals(t, p)) return true; return false; }
		public void DetachChildren() { foreach (Transform t in _children.ToArray()) t.parent = null; }
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string seg in name.Split('/'))
			{
				if (seg.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur._children) if (c.name == seg) { next = c; break; }
				if ((object)next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) { return Find(name); }
		/// <summary>
		/// A root transform always reports 0 and SetSiblingIndex returns early for it, whereas in
		/// Unity root objects keep a scene order that these calls read and change.
		/// </summary>
		public int GetSiblingIndex() { return (object)_parent == null ? 0 : _parent._children.IndexOf(this); }
		public void SetSiblingIndex(int i)
		{
			if ((object)_parent == null) return;
			var l = _parent._children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(i, l.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		/// <summary>
		/// Enumerates a copy of the child list taken when enumeration starts, so reparenting
		/// children inside a foreach skips none of them; Unity's enumerator reads children live by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
	}
}
