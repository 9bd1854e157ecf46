// Stand-in for NGUI's NGUITools and NGUIMath: object helpers, widget bounds, and the screen in UI space.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject("GameObject");
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component { return AddChild(parent).AddComponent<T>(); }

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static T FindInParents<T>(GameObject go) where T : Component { return go != null ? FindInParents<T>(go.transform) : null; }

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	// A camera on that layer (UICameras first), else one that renders it.
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (UICamera uc in UICamera.list) if (uc != null && uc.camera != null && uc.gameObject.layer == layer) return uc.camera;
		UnityEngine.Object[] cams = UnityEngine.Object.FindObjectsOfType(typeof(Camera));
		foreach (UnityEngine.Object o in cams) if (((Camera)o).gameObject.layer == layer) return (Camera)o;
		foreach (UnityEngine.Object o in cams) if ((((Camera)o).cullingMask & (1 << layer)) != 0) return (Camera)o;
		return null;
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		// This stub always calls Object.Destroy, even outside play mode, where Unity does not
		// allow it; NGUI's version uses DestroyImmediate there.
		UnityEngine.Object.Destroy(obj);
	}

	// Sends the message to every active object, root by root.
	public static void Broadcast(string funcName) { Broadcast(funcName, null); }

	public static void Broadcast(string funcName, object param)
	{
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			Transform t = (Transform)o;
			if (t.parent == null) t.gameObject.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.MarkAsChanged();
	}

	// Nothing is heard: the sound is logged.
	public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip != null && volume * soundVolume > 0.01f) Debug.Log("NGUITools.PlaySound: " + clip.name);
		// Always gives null in this stub, unlike NGUI, which returns the AudioSource that plays
		// the clip.
		return null;
	}

	// Direct children, active ones only when asked.
	public static List<Transform> Children(Transform t, bool activeOnly)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!activeOnly || c.gameObject.activeSelf) list.Add(c);
		}
		return list;
	}
}

public static class NGUIMath
{
	// The screen's corners (bottom-left, top-left, top-right, bottom-right) in world space: pixels
	// centred on t's UIRoot (scaled by its pixelSizeAdjustment), or on the world origin without one.
	public static Vector3[] ScreenWorldCorners(Transform t)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(t);
		float adj = root != null ? root.pixelSizeAdjustment : 1f;
		float hw = Screen.width * adj * 0.5f, hh = Screen.height * adj * 0.5f;
		Vector3[] c = { new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f), new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f) };
		if (root != null) for (int i = 0; i < 4; i++) c[i] = root.transform.TransformPoint(c[i]);
		return c;
	}

	// Where t (a widget's centre) is on the screen, in pixels from the bottom-left.
	public static Vector2 ScreenPoint(Transform t)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(t);
		UIWidget w = t.GetComponent<UIWidget>();
		Vector3 p = t.position;
		if (w != null) { Vector3[] c = w.worldCorners; p = (c[0] + c[2]) * 0.5f; }
		float adj = 1f;
		if (root != null) { p = root.transform.InverseTransformPoint(p); adj = root.pixelSizeAdjustment; }
		return new Vector2(p.x / adj + Screen.width * 0.5f, p.y / adj + Screen.height * 0.5f);
	}

	public static Bounds CalculateAbsoluteWidgetBounds(Transform t)
	{
		Bounds b;
		return WidgetBounds(t, null, out b) ? b : new Bounds(t.position, Vector3.zero);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform t) { return CalculateRelativeWidgetBounds(t, t); }

	// Bounds of the enabled widgets under content, in relativeTo's space (zero size when there are none).
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		Bounds b;
		return WidgetBounds(content, relativeTo, out b) ? b : new Bounds(Vector3.zero, Vector3.zero);
	}

	static bool WidgetBounds(Transform content, Transform relativeTo, out Bounds bounds)
	{
		bool any = false;
		Vector3 mn = Vector3.zero, mx = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(wc) : wc;
				if (!any) { mn = mx = p; any = true; continue; }
				mn = new Vector3(Mathf.Min(mn.x, p.x), Mathf.Min(mn.y, p.y), Mathf.Min(mn.z, p.z));
				mx = new Vector3(Mathf.Max(mx.x, p.x), Mathf.Max(mx.y, p.y), Mathf.Max(mx.z, p.z));
			}
		}
		bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
		return any;
	}
}
