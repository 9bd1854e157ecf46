// Stand-in for UnityEngine's Camera: state plus a perspective (or orthographic) projection from its transform and the Screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
		public bool orthographic, useOcclusionCulling = true, hdr;
		public int cullingMask = -1, eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public DepthTextureMode depthTextureMode;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public Rect rect = new Rect(0, 0, 1, 1);
		float _aspect = -1;

		/// <summary>
		/// current returns the main camera at any time in this stub, unlike Unity, which gives the
		/// camera being rendered and null outside rendering.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live()) if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera[] allCameras { get { return Live().ToArray(); } }
		public static int allCamerasCount { get { return Live().Count; } }
		static List<Camera> Live()
		{
			var l = new List<Camera>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				if (o is Camera c && c && c.enabled && c.gameObject.activeInHierarchy) l.Add(c);
			return l;
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect
		{
			get { if (_aspect > 0) return _aspect; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1; }
			set { _aspect = value; }
		}
		public void ResetAspect() { _aspect = -1; }
		/// <summary>
		/// Render draws nothing in this stub; Unity renders the camera's view immediately.
		/// </summary>
		public void Render() { }
		public void CopyFrom(Camera o)
		{
			fieldOfView = o.fieldOfView; nearClipPlane = o.nearClipPlane; farClipPlane = o.farClipPlane; orthographic = o.orthographic;
			orthographicSize = o.orthographicSize; depth = o.depth; cullingMask = o.cullingMask; clearFlags = o.clearFlags;
			backgroundColor = o.backgroundColor; rect = o.rect; _aspect = o._aspect;
		}

		// Half extents of the view at distance 1 (perspective) or absolute (orthographic).
		Vector2 Half() { float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); return new Vector2(h * aspect, h); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector2 h = Half(); float lx = (p.x * 2 - 1) * h.x, ly = (p.y * 2 - 1) * h.y;
			Quaternion q = transform.rotation; Vector3 pos = transform.position;
			if (orthographic) return new Ray(pos + q * new Vector3(lx, ly, nearClipPlane), q * Vector3.forward);
			Vector3 d = new Vector3(lx, ly, 1);
			return new Ray(pos + q * (d * nearClipPlane), q * d);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector2 h = Half(); float k = orthographic ? 1 : p.z;
			return transform.position + transform.rotation * new Vector3((p.x * 2 - 1) * h.x * k, (p.y * 2 - 1) * h.y * k, p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			Vector2 h = Half(); float k = orthographic ? 1 : l.z;
			return new Vector3(l.x / (k * h.x) * 0.5f + 0.5f, l.y / (k * h.y) * 0.5f + 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}
}
