// Stand-in for NGUI's controls: UIButton, UIButtonOffset, UIButtonMessage, UIEventListener, UIInput, UIToggle, UIProgressBar, UISlider, UIPopupList.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }
	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] Color mDefaultColor = Color.white;
	bool mInit;

	public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; } }

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = collider;
			return c == null || c.enabled;
		}
		set
		{
			Collider c = collider;
			if (c != null) c.enabled = value; else enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	// The default colour and sprite are the target widget's own until set.
	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
		UISprite s = w as UISprite;
		if (s != null && string.IsNullOrEmpty(normalSprite)) normalSprite = s.spriteName;
	}

	public void SetState(State state, bool immediate)
	{
		Init();
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w == null) return;
		// NGUI's UIButton tweens the colour over duration, but here the colour and sprite change
		// at once, so duration and the immediate flag have no effect.
		w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		UISprite s = w as UISprite;
		string sprite = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : normalSprite;
		if (s != null && !string.IsNullOrEmpty(sprite)) s.spriteName = sprite;
	}

	void Start() { Init(); if (!isEnabled) SetState(State.Disabled, true); }
	/// <summary>
	/// With no OnHover handler, the hover colour and sprite come only through SetState, whereas
	/// NGUI's UIButton shows them when the pointer hovers.
	/// </summary>
	void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton old = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = old;
	}
}

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = Vector3.zero;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);
	public float duration = 0.2f;
	Vector3 mPos;
	bool mInit;

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mInit) { mInit = true; if (tweenTarget == null) tweenTarget = transform; mPos = tweenTarget.localPosition; }
		// NGUI's UIButtonOffset also moves the target by hover on OnHover, but here hover is never
		// used.
		TweenPosition.Begin(tweenTarget.gameObject, duration, isPressed ? mPos + pressed : mPos);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnHover(bool isOver) { if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send(); }
	void OnPress(bool isPressed) { if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send(); }
	void OnClick() { if (trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (trigger == Trigger.OnDoubleClick) Send(); }

	// Sends functionName, with this button's object as argument, to target (or this object), and its children if asked.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName) || !enabled) return;
		GameObject t = target != null ? target : gameObject;
		if (!includeChildren) { t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver); return; }
		foreach (Transform child in t.GetComponentsInChildren<Transform>())
			child.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);

	public object parameter;
	public VoidDelegate onClick, onDoubleClick, onSubmit;
	public BoolDelegate onHover, onPress, onSelect;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		if (l == null) l = go.AddComponent<UIEventListener>();
		return l;
	}
}

/// <summary>
/// NGUI's UIInput takes typed text and submits on Enter while selected, but here text enters only
/// through value and Submit runs only when called.
/// </summary>
public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public Validation validation = Validation.None;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	bool mInit;

	// The default text is the placeholder the label shows while the value is empty (the label's own text at first).
	public string defaultText { get { Init(); return mDefaultText; } set { Init(); mDefaultText = value ?? ""; UpdateLabel(); } }

	// A value equal to the placeholder counts as empty, so value = defaultText clears the field.
	public string value
	{
		get { return mValue; }
		set
		{
			Init();
			string v = Validate(value ?? "");
			if (v == mDefaultText) v = "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			bool changed = v != mValue;
			mValue = v;
			UpdateLabel();
			if (!changed) return;
			UIInput old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set { if (value) selection = this; else if (selection == this) selection = null; }
	}

	void Init()
	{
		if (mInit || label == null) return;
		mInit = true;
		if (string.IsNullOrEmpty(mDefaultText)) mDefaultText = label.text;
	}

	void Awake() { Init(); UpdateLabel(); }
	void OnSelect(bool isSel) { isSelected = isSel; }

	public void Submit()
	{
		UIInput old = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = old;
	}

	void UpdateLabel() { if (label != null) label.text = mValue.Length == 0 ? mDefaultText : inputType == InputType.Password ? new string('*', mValue.Length) : mValue; }

	string Validate(string text)
	{
		if (validation == Validation.None) return text;
		StringBuilder sb = new StringBuilder();
		foreach (char c in text)
		{
			bool ok;
			switch (validation)
			{
				case Validation.Integer: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0); break;
				case Validation.Float: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0); break;
				case Validation.Alphanumeric: ok = char.IsLetterOrDigit(c); break;
				case Validation.Username: ok = char.IsLetterOrDigit(c) || c == '_'; break;
				// Name keeps letters, spaces and apostrophes as typed, while NGUI's Name
				// validation also starts each word with a capital letter and lowercases the rest.
				default: ok = char.IsLetter(c) || c == ' ' || c == '\''; break;
			}
			if (ok) sb.Append(validation == Validation.Username ? char.ToLowerInvariant(c) : c);
		}
		return sb.ToString();
	}
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	// Before Start a value only sets the starting state.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) { startsActive = value; return; }
			if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		mStarted = true;
		mIsActive = startsActive;
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			list.RemoveAll(t => t == null);
			foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		// NGUI's UIToggle fades activeSprite with a tween, but here its alpha jumps straight to 1
		// or 0.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle old = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = old;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public Transform thumb;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			ForceUpdate();
			UIProgressBar old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	// A filled foreground sprite shows the value as its fill amount.
	public void ForceUpdate()
	{
		// NGUI's UIProgressBar also resizes other foreground widgets and moves the thumb, but here
		// only a filled sprite's fill changes and thumb is ignored.
		UISprite s = foregroundWidget as UISprite;
		if (s != null && s.type == UISprite.Type.Filled) s.fillAmount = mValue;
	}
}

public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }

	// A press or drag sets the value from where the finger is along the background (left 0, right 1).
	void OnPress(bool pressed) { if (pressed) Seek(); }
	void OnDrag(Vector2 delta) { Seek(); }

	/// <summary>
	/// Only the horizontal axis is read, with 0 at the left, whereas NGUI's slider also supports
	/// other fill directions.
	/// </summary>
	void Seek()
	{
		UIWidget w = backgroundWidget != null ? backgroundWidget : GetComponent<UIWidget>();
		UIRoot root = NGUITools.FindInParents<UIRoot>(transform);
		if (w == null || root == null) return;
		Vector2 s = UICamera.lastTouchPosition;
		float adj = root.pixelSizeAdjustment;
		Vector3 p = w.transform.InverseTransformPoint(root.transform.TransformPoint(new Vector3((s.x - Screen.width * 0.5f) * adj, (s.y - Screen.height * 0.5f) * adj, 0f)));
		Vector3[] c = w.localCorners;
		value = (p.x - c[0].x) / (c[2].x - c[0].x);
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public UILabel textLabel;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			UIPopupList old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}

	// A click opens the list: a "Drop-down" child with one tappable label per item; a click on an item selects it and closes the list.
	void OnClick()
	{
		// NGUI's UIPopupList also closes its list when focus moves elsewhere, but here it closes
		// only on a second click or when an item is chosen.
		Transform open = transform.Find("Drop-down");
		if (open != null) { Destroy(open.gameObject); return; }
		GameObject list = NGUITools.AddChild(gameObject);
		list.name = "Drop-down";
		for (int i = 0; i < items.Count; i++)
		{
			UILabel l = NGUITools.AddChild<UILabel>(list);
			l.name = l.text = items[i];
			l.transform.localPosition = new Vector3(0f, -30f * (i + 1), 0f);
			l.gameObject.AddComponent<BoxCollider>().size = new Vector3(l.width, 30f, 1f);
			UIEventListener.Get(l.gameObject).onClick = go => { Destroy(list); value = go.name; };
		}
	}
}
