// Stand-in for NGUI's panels and layout: UIPanel (alpha, clipping), UIRoot, UIAnchor, UIScrollView, UIDragScrollView, UIGrid, UITable, SpringPanel.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, AlphaClip, SoftClip, ConstrainButDontClip }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	public int depth;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public override float finalAlpha
	{
		get
		{
			Transform p = transform.parent;
			UIPanel parent = p != null ? NGUITools.FindInParents<UIPanel>(p.gameObject) : null;
			return mAlpha * (parent != null ? parent.finalAlpha : 1f);
		}
	}

	// Centre x, y and size z, w of the clip region in the panel's space, moved by clipOffset.
	public Vector4 clipRange
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
		set { baseClipRegion = new Vector4(value.x - clipOffset.x, value.y - clipOffset.y, value.z, value.w); }
	}

	// The clip region, or the screen when the panel does not clip.
	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping != UIDrawCall.Clipping.None) return clipRange;
			Vector3[] c = NGUIMath.ScreenWorldCorners(transform);
			Vector3 a = transform.InverseTransformPoint(c[0]), b = transform.InverseTransformPoint(c[2]);
			return new Vector4((a.x + b.x) * 0.5f, (a.y + b.y) * 0.5f, b.x - a.x, b.y - a.y);
		}
	}

	public float width { get { return finalClipRegion.z; } }
	public float height { get { return finalClipRegion.w; } }

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return new[] { transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public List<UIWidget> widgets
	{
		get
		{
			List<UIWidget> list = new List<UIWidget>();
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) if (w.panel == this) list.Add(w);
			return list;
		}
	}

	/// <summary>
	/// Does nothing in this stub, unlike NGUI, where it rebuilds the panel's draw calls at once.
	/// </summary>
	public void Refresh() { }

	// How far a rect (min, max in the panel's space) must move to sit inside the clip region.
	public Vector2 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 r = finalClipRegion;
		float hx = r.z * 0.5f, hy = r.w * 0.5f;
		return new Vector2(Constrain(min.x, max.x, r.x - hx, r.x + hx), Constrain(min.y, max.y, r.y - hy, r.y + hy));
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		bool fits = max - min <= areaMax - areaMin;
		if (fits ? min < areaMin : min > areaMin) return areaMin - min;
		if (fits ? max > areaMax : max < areaMax) return areaMax - max;
		return 0f;
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }
	public static List<UIRoot> list = new List<UIRoot>();
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;

	public int activeHeight { get { return scalingStyle == Scaling.PixelPerfect ? Screen.height : manualHeight; } }
	public float pixelSizeAdjustment { get { return Screen.height > 0 ? (float)activeHeight / Screen.height : 1f; } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	static readonly float[] sx = { 0f, 0f, 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0.5f };
	static readonly float[] sy = { 0f, 0.5f, 1f, 1f, 1f, 0.5f, 0f, 0f, 0.5f };

	// Places the transform at the side of the screen (or container) plus relativeOffset of its size.
	void Update()
	{
		UIRect r = container != null ? container.GetComponent<UIRect>() : null;
		Vector3[] c = r != null ? r.worldCorners : NGUIMath.ScreenWorldCorners(transform);
		float fx = sx[(int)side] + relativeOffset.x, fy = sy[(int)side] + relativeOffset.y;
		Vector3 p = transform.position;
		transform.position = new Vector3(c[0].x + (c[2].x - c[0].x) * fx, c[0].y + (c[2].y - c[0].y) * fy, p.z);
		if (pixelOffset.x != 0f || pixelOffset.y != 0f) transform.localPosition += new Vector3(pixelOffset.x, pixelOffset.y, 0f);
		if (runOnlyOnce) enabled = false;
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public float scrollWheelFactor = 0.25f;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
		UpdateScrollbars(false);
	}

	public void Drag(Vector2 delta)
	{
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}

	public void Scroll(float delta)
	{
		float d = delta * scrollWheelFactor * 100f;
		Drag(movement == Movement.Horizontal ? new Vector2(d, 0f) : new Vector2(0f, -d));
	}

	public bool RestrictWithinBounds(bool instant)
	{
		// instant is ignored: the content always jumps straight into place, whereas NGUI springs
		// it there with SpringPanel when instant is false.
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = bounds;
		Vector2 c = p.CalculateConstrainOffset(b.min, b.max);
		if (movement == Movement.Horizontal) c.y = 0f;
		else if (movement == Movement.Vertical) c.x = 0f;
		if (c.x == 0f && c.y == 0f) return false;
		MoveRelative(new Vector3(c.x, c.y, 0f));
		return true;
	}

	// 0,0 shows the content's top-left corner, 1,1 its bottom-right.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		// updateScrollbars is ignored here: MoveRelative refreshes the scroll bars on every call.
		UIPanel p = panel;
		if (p == null) return;
		Vector4 r = p.finalClipRegion;
		Bounds b = bounds;
		float left = b.min.x + r.z * 0.5f, right = Mathf.Max(left, b.max.x - r.z * 0.5f);
		float top = b.max.y - r.w * 0.5f, bottom = Mathf.Min(top, b.min.y + r.w * 0.5f);
		float cx = movement == Movement.Vertical ? r.x : Mathf.Lerp(left, right, x);
		float cy = movement == Movement.Horizontal ? r.y : Mathf.Lerp(top, bottom, y);
		MoveRelative(new Vector3(r.x - cx, r.y - cy, 0f));
	}

	public void ResetPosition() { SetDragAmount(0f, 0f, false); }

	public void UpdateScrollbars(bool recalculateBounds)
	{
		// recalculateBounds is ignored: the bounds are worked out anew on every call, while NGUI
		// keeps cached bounds and recomputes them only when this is true.
		UIPanel p = panel;
		if (p == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		Vector4 r = p.finalClipRegion;
		Bounds b = bounds;
		if (horizontalScrollBar != null)
		{
			float span = b.size.x - r.z;
			horizontalScrollBar.value = span > 0f ? Mathf.Clamp01((r.x - r.z * 0.5f - b.min.x) / span) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float span = b.size.y - r.w;
			verticalScrollBar.value = span > 0f ? Mathf.Clamp01((b.max.y - (r.y + r.w * 0.5f)) / span) : 0f;
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
	void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(delta); }
	void OnScroll(float delta) { if (scrollView != null && enabled) scrollView.Scroll(delta); }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;
	public OnReposition onReposition;

	void Start() { Reposition(); }
	void LateUpdate() { if (repositionNow) Reposition(); }

	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUITools.Children(transform, hideInactive);
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	// Cells left to right, rows downwards (columns downwards for Vertical), maxPerLine per line.
	public void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Custom }
	public delegate void OnReposition();

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;
	public OnReposition onReposition;

	void Start() { Reposition(); }
	void LateUpdate() { if (repositionNow) Reposition(); }

	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUITools.Children(transform, hideInactive);
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	// Each child's widget bounds take a cell; columns are as wide as their widest cell, rows as high as their highest.
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bs = new Bounds[list.Count];
		float[] colW = new float[cols], rowH = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			Vector3 s = list[i].localScale;
			bs[i] = new Bounds(new Vector3(b.center.x * s.x, b.center.y * s.y, 0f), new Vector3(b.size.x * s.x, b.size.y * s.y, 0f));
			colW[i % cols] = Mathf.Max(colW[i % cols], bs[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], bs[i].size.y);
		}
		for (int i = 0; i < list.Count; i++)
		{
			int c = i % cols, r = i / cols;
			float x = padding.x, y = padding.y;
			for (int k = 0; k < c; k++) x += colW[k] + padding.x * 2f;
			for (int k = 0; k < r; k++) y += rowH[k] + padding.y * 2f;
			float z = list[i].localPosition.z;
			float py = direction == Direction.Down ? -y - bs[i].max.y : y - bs[i].min.y;
			list[i].localPosition = new Vector3(x - bs[i].min.x, py, z);
		}
		if (onReposition != null) onReposition();
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	float mLast;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void OnEnable() { mLast = Time.realtimeSinceStartup; }

	// Eases the local position towards the target in real time; the clip region stays where it is.
	void Update()
	{
		float now = Time.realtimeSinceStartup, dt = Mathf.Max(0f, now - mLast);
		mLast = now;
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * dt));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - (after.x - before.x), p.clipOffset.y - (after.y - before.y));
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}
