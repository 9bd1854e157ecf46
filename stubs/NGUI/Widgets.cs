// Stand-in for NGUI's widgets: UIRect (anchors), UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIFont. Nothing is drawn.
// UI space: a UIRoot's local units are screen pixels (times UIRoot.pixelSizeAdjustment), centred on the screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public Camera targetCam;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
		public bool isSet { get { return target != null || targetCam != null; } }
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }
	public abstract float finalAlpha { get; }
	public abstract Vector3[] worldCorners { get; }

	// The nearest rect above this one.
	public UIRect parent { get { Transform p = transform.parent; return p != null ? NGUITools.FindInParents<UIRect>(p) : null; } }

	public bool isAnchored { get { return leftAnchor.isSet || rightAnchor.isSet || bottomAnchor.isSet || topAnchor.isSet; } }

	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f); rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f); topAnchor.Set(t, 1f, 0f);
	}

	public void ResetAnchors()
	{
		foreach (AnchorPoint a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor }) { a.target = null; a.targetCam = null; }
	}

	public virtual void UpdateAnchors() { }

	// Anchored rects follow their targets every frame.
	protected virtual void Update() { if (isAnchored) UpdateAnchors(); }

	// The anchor's target rect (bottom-left, top-right) in this rect's parent space.
	protected void AnchorRect(AnchorPoint a, out Vector3 min, out Vector3 max)
	{
		Vector3[] c;
		if (a.target != null)
		{
			UIRect r = a.target.GetComponent<UIRect>();
			c = r != null ? r.worldCorners : new[] { a.target.position, a.target.position, a.target.position, a.target.position };
		}
		else c = NGUIMath.ScreenWorldCorners(transform);
		Transform p = transform.parent;
		min = p != null ? p.InverseTransformPoint(c[0]) : c[0];
		max = p != null ? p.InverseTransformPoint(c[2]) : c[2];
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public void SetDimensions(int w, int h) { width = w; height = h; }

	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
	public override float finalAlpha { get { UIPanel p = panel; return mColor.a * (p != null ? p.finalAlpha : 1f); } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; } }

	public Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	public static Vector2 GetPivotOffset(Pivot p)
	{
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}

	// Bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	/// <summary>
	/// This is empty in the stub, whereas NGUI's widget marks itself so its panel rebuilds the
	/// geometry.
	/// </summary>
	public virtual void MarkAsChanged() { }

	// Edges from the set anchors (target rect lerped by relative, plus absolute), in the parent's space.
	public override void UpdateAnchors()
	{
		if (!isAnchored) return;
		Vector2 po = pivotOffset;
		Vector3 lp = transform.localPosition;
		float l = lp.x - po.x * width, b = lp.y - po.y * height, r = l + width, t = b + height;
		Vector3 mn, mx;
		if (leftAnchor.isSet) { AnchorRect(leftAnchor, out mn, out mx); l = Mathf.Lerp(mn.x, mx.x, leftAnchor.relative) + leftAnchor.absolute; }
		if (rightAnchor.isSet) { AnchorRect(rightAnchor, out mn, out mx); r = Mathf.Lerp(mn.x, mx.x, rightAnchor.relative) + rightAnchor.absolute; }
		else if (leftAnchor.isSet) r = l + width;
		if (!leftAnchor.isSet && rightAnchor.isSet) l = r - width;
		if (bottomAnchor.isSet) { AnchorRect(bottomAnchor, out mn, out mx); b = Mathf.Lerp(mn.y, mx.y, bottomAnchor.relative) + bottomAnchor.absolute; }
		if (topAnchor.isSet) { AnchorRect(topAnchor, out mn, out mx); t = Mathf.Lerp(mn.y, mx.y, topAnchor.relative) + topAnchor.absolute; }
		else if (bottomAnchor.isSet) t = b + height;
		if (!bottomAnchor.isSet && topAnchor.isSet) b = t - height;
		width = Mathf.RoundToInt(r - l);
		height = Mathf.RoundToInt(t - b);
		transform.localPosition = new Vector3(l + po.x * width, b + po.y * height, lp.z);
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	public UIFont font;
	public Font trueTypeFont;
	public int fontSize = 16;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public bool supportEncoding = true;
	public int maxLineCount;

	public UIFont bitmapFont { get { return font; } set { font = value; } }
	public string text { get { return mText; } set { mText = value ?? ""; ProcessText(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }
	public int lineWidth { get { return width; } set { width = value; } }

	// Rough metrics: a character is half the font size wide, a line is one font size high.
	float charWidth { get { return fontSize * 0.5f; } }

	public string processedText
	{
		get
		{
			// ShrinkContent never shrinks the font here, and ClampContent never checks the lines
			// against the height. Both only wrap by the rough character width and cut at
			// maxLineCount, unlike NGUI, which fits the text into the widget's size.
			if (mOverflow == Overflow.ResizeFreely) return mText;
			int perLine = Mathf.Max(1, Mathf.FloorToInt(width / charWidth));
			List<string> lines = new List<string>();
			foreach (string para in mText.Split('\n'))
			{
				string line = "";
				foreach (string word in para.Split(' '))
				{
					if (line.Length > 0 && line.Length + 1 + word.Length > perLine) { lines.Add(line); line = word; }
					else line = line.Length > 0 ? line + " " + word : word;
				}
				lines.Add(line);
			}
			if (maxLineCount > 0 && lines.Count > maxLineCount) lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
			return string.Join("\n", lines.ToArray());
		}
	}

	public Vector2 printedSize
	{
		get
		{
			string[] lines = processedText.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * charWidth, lines.Length * fontSize);
		}
	}

	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 s = printedSize;
		if (mOverflow == Overflow.ResizeFreely) width = Mathf.CeilToInt(s.x);
		height = Mathf.CeilToInt(s.y);
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public UIAtlas atlas;
	public string spriteName;
	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public bool invert;
	public Flip flip = Flip.Nothing;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = GetAtlasSprite();
		if (sd != null && (type == Type.Simple || type == Type.Filled)) SetDimensions(sd.width, sd.height);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
	public Shader shader;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
	}
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in spriteList) if (s != null && s.name == name) return s;
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<string> names = new List<string>();
		foreach (UISpriteData s in spriteList) names.Add(s.name);
		return names;
	}
}

public class UIFont : MonoBehaviour
{
	public int size = 16;
	public UIAtlas atlas;
	public string spriteName;
	public int defaultSize { get { return size; } set { size = value; } }
}
