// Stand-in for UnityEngine's colliders, Physics raycasts, RaycastHit and Rigidbody: exact ray tests against
// box, sphere and capsule shapes placed by their transforms; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public struct RaycastHit
	{
		public Vector3 point, normal, barycentricCoordinate;
		public float distance;
		public int triangleIndex;
		public Vector2 textureCoord, textureCoord2, lightmapCoord;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}
		public Bounds bounds { get { return Bounds.ToWorld(transform, Local()); } }
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			if (!Test(ray, out hit) || hit.distance > distance) return false;
			hit.collider = this; return true;
		}
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }

		// Local box the shape fits in (for bounds) and the ray test itself; both in the transform's space.
		internal virtual Bounds Local() { return new Bounds(Vector3.zero, Vector3.one); }
		internal Vector3 W(Vector3 local) { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, local); }
		internal virtual bool Test(Ray ray, out RaycastHit hit) { return BoxTest(Local(), ray, out hit); }

		internal bool BoxTest(Bounds box, Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Quaternion q = transform.rotation, iq = Quaternion.Inverse(q); Vector3 s = transform.lossyScale;
			if (s.x == 0 || s.y == 0 || s.z == 0) return false;
			Vector3 inv = new Vector3(1 / s.x, 1 / s.y, 1 / s.z);
			Vector3 o = Vector3.Scale(iq * (ray.origin - transform.position), inv), d = Vector3.Scale(iq * ray.direction, inv);
			Vector3 a = box.min, b = box.max;
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity; int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < a[i] || o[i] > b[i]) return false; continue; }
				float u = (a[i] - o[i]) / d[i], v = (b[i] - o[i]) / d[i];
				if (Math.Min(u, v) > t0) { t0 = Math.Min(u, v); axis = i; sign = d[i] > 0 ? -1 : 1; }
				t1 = Math.Min(t1, Math.Max(u, v));
			}
			if (axis < 0 || t1 < t0 || t0 < 0) return false;
			Vector3 n = Vector3.zero; n[axis] = sign;
			hit.distance = t0; hit.point = ray.GetPoint(t0);
			hit.normal = (q * Vector3.Scale(n, inv)).normalized;
			// Face UVs: u to the right and v up as seen from outside the face (up is +y, or +z on the top and bottom faces).
			Vector3 up = axis == 1 ? Vector3.forward : Vector3.up, right = Vector3.Cross(n, up);
			Vector3 rel = o + d * t0 - box.min, size = box.size;
			int ru = Math.Abs(right.x) > 0.5f ? 0 : Math.Abs(right.y) > 0.5f ? 1 : 2, vu = axis == 1 ? 2 : 1;
			float u01 = rel[ru] / size[ru], v01 = rel[vu] / size[vu];
			// This stub gives box hits face UVs. Unity fills textureCoord only for MeshCollider
			// hits and leaves it zero for box, sphere and capsule colliders.
			hit.textureCoord = new Vector2(right[ru] > 0 ? u01 : 1 - u01, v01);
			return true;
		}
		internal static bool SphereTest(Vector3 c, float r, Ray ray, out float t)
		{
			Vector3 oc = ray.origin - c; float b = Vector3.Dot(oc, ray.direction), h = b * b - (oc.sqrMagnitude - r * r);
			t = h < 0 ? -1 : -b - (float)Math.Sqrt(h);
			return t >= 0;
		}
		internal bool Finish(Ray ray, float t, Vector3 center, out RaycastHit hit)
		{
			hit = new RaycastHit { distance = t, point = ray.GetPoint(t) };
			hit.normal = (hit.point - center).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2; } }
		internal override Bounds Local() { return new Bounds(center, size); }
	}

	/// <summary>
	/// MeshCollider overrides neither Test nor Local, so rays are tested against a unit box around
	/// its transform. Unity tests them against the collider's mesh.
	/// </summary>
	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		float WR() { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		internal override Bounds Local() { return new Bounds(center, Vector3.one * radius * 2); }
		internal override bool Test(Ray ray, out RaycastHit hit)
		{
			Vector3 c = W(center); float t;
			hit = new RaycastHit();
			return SphereTest(c, WR(), ray, out t) && Finish(ray, t, c, out hit);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override Bounds Local() { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return new Bounds(center, s); }
		internal override bool Test(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 sc = transform.lossyScale, ax = Vector3.zero; ax[direction] = 1;
			float r = radius * Math.Max(Math.Abs(sc[(direction + 1) % 3]), Math.Abs(sc[(direction + 2) % 3]));
			float half = Math.Max(height * Math.Abs(sc[direction]) / 2 - r, 0);
			Vector3 c = W(center), axis = (transform.rotation * ax).normalized, A = c - axis * half, B = c + axis * half;
			float best = float.PositiveInfinity, t; Vector3 bc = c;
			if (SphereTest(A, r, ray, out t) && t < best) { best = t; bc = A; }
			if (SphereTest(B, r, ray, out t) && t < best) { best = t; bc = B; }
			// Body: infinite cylinder around the axis, kept between the two ends.
			Vector3 oc = ray.origin - A, dp = ray.direction - axis * Vector3.Dot(ray.direction, axis), op = oc - axis * Vector3.Dot(oc, axis);
			float qa = dp.sqrMagnitude, qb = Vector3.Dot(dp, op), qc = op.sqrMagnitude - r * r, h = qb * qb - qa * qc;
			if (qa > 1e-12f && h >= 0)
			{
				t = (-qb - (float)Math.Sqrt(h)) / qa;
				float y = Vector3.Dot(ray.GetPoint(t) - A, axis);
				if (t >= 0 && y >= 0 && y <= 2 * half && t < best) { best = t; bc = A + axis * y; }
			}
			return !float.IsInfinity(best) && Finish(ray, best, bc, out hit);
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~4, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool raycastsHitTriggers = true;

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var l = new List<RaycastHit>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider; RaycastHit h;
				if (!c || !c.enabled || !c.gameObject.activeInHierarchy || (c.isTrigger && !raycastsHitTriggers)) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Raycast(ray, out h, distance)) l.Add(h);
			}
			// Hits are sorted nearest first here. Unity does not guarantee any order for
			// RaycastAll results.
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 dir, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(new Ray(origin, dir), distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, dir), out hit, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 dir, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(new Ray(origin, dir), out h, distance, layerMask); }
		public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit hit, int layerMask = DefaultRaycastLayers) { return Raycast(a, b - a, out hit, (b - a).magnitude, layerMask); }
		public static bool Linecast(Vector3 a, Vector3 b, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Linecast(a, b, out h, layerMask); }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7, sleepVelocity = 0.14f;
		public bool isKinematic, useGravity = true, freezeRotation, detectCollisions = true;
		public RigidbodyConstraints constraints;
		bool sleeping;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		static Vector3 Change(Vector3 f, ForceMode m, float mass)
		{
			// Here velocity changes as soon as AddForce or AddTorque is called, using this fixed
			// 0.02 step for Force mode. Unity accumulates forces and applies them during the next
			// physics step, scaled by Time.fixedDeltaTime.
			const float dt = 0.02f; // Unity's default fixed step
			switch (m) { case ForceMode.Force: return f * (dt / mass); case ForceMode.Acceleration: return f * dt; case ForceMode.Impulse: return f / mass; default: return f; }
		}
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) { if (!isKinematic) { velocity += Change(f, mode, mass); sleeping = false; } }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * f, mode); }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(t, mode, mass); }
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * t, mode); }
		/// <summary>
		/// The position is ignored, so no torque is added. Unity also turns the body when the point
		/// is off its center of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode = ForceMode.Force) { AddForce(f, mode); }
		/// <summary>
		/// The upwards modifier up is ignored, so the push is only along the line from p to the
		/// body.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 p, float radius, float up = 0, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - p;
			if (radius > 0 && d.magnitude > radius) return;
			AddForce(d.normalized * force * (radius > 0 ? 1 - d.magnitude / radius : 1), mode);
		}
		public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
	}
}
