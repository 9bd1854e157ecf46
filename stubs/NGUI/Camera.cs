// Stand-in for NGUI's UICamera: event state, OnPress/OnClick/OnDrag messages from Input each frame, and the host's Tap/Drag entry points.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos, lastPos, delta, totalDelta;
		public GameObject current, pressed, dragged;
		public float pressTime;
		public bool dragStarted;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject;
	public static GameObject fallThrough;
	public static GameObject genericEventHandler;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static bool isDragging;
	public static int touchCount;

	static GameObject mSelected;
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static MouseOrTouch mHostTouch = new MouseOrTouch();
	static bool mMouseHeld;

	public bool useMouse = true;
	public bool useTouch = true;
	public bool allowMultiTouch = true;
	public int eventReceiverMask = -1;
	public float mouseClickThreshold = 10f;
	public float touchClickThreshold = 40f;

	public Camera cachedCamera { get { return camera; } }

	public static UICamera eventHandler
	{
		get
		{
			list.RemoveAll(c => c == null);
			foreach (UICamera c in list) if (c.enabled && c.gameObject.activeInHierarchy) return c;
			return null;
		}
	}

	public static Camera mainCamera { get { UICamera h = eventHandler; return h != null ? h.camera : null; } }
	public static bool inputHasFocus { get { return mSelected != null && mSelected.GetComponent<UIInput>() != null; } }

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			if (mSelected != null) Notify(mSelected, "OnSelect", false);
			mSelected = value;
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	void OnEnable()
	{
		list.Add(this);
		if (currentCamera == null) { current = this; currentCamera = camera; }
	}

	void OnDisable() { list.Remove(this); }

	public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch t;
		if (!mTouches.TryGetValue(id, out t)) { t = new MouseOrTouch(); mTouches[id] = t; }
		return t;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go) genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Events for nothing go to fallThrough.
	static GameObject Receiver(GameObject go) { return go != null ? go : fallThrough; }

	// Host entry point: press, release and click on go (null: on nothing, so fallThrough gets them).
	public static void Tap(GameObject go)
	{
		if (go != null && (!go.activeInHierarchy || (go.collider != null && !go.collider.enabled)))
		{
			Debug.Log("UICamera: " + go.name + " takes no taps now");
			return;
		}
		MouseOrTouch t = HostTouch(go);
		t.delta = t.totalDelta = Vector2.zero;
		touchCount = 1;
		GameObject r = Receiver(go);
		Notify(r, "OnPress", true);
		selectedObject = go;
		Notify(r, "OnPress", false);
		Notify(r, "OnClick", null);
		t.pressed = null;
		touchCount = 0;
	}

	// Host entry point: one drag step of delta screen pixels on go (null: on nothing).
	public static void Drag(GameObject go, Vector2 delta)
	{
		MouseOrTouch t = HostTouch(go);
		t.lastPos = t.pos;
		t.pos += delta;
		t.delta = delta;
		t.totalDelta = delta;
		lastTouchPosition = t.pos;
		touchCount = 1;
		isDragging = true;
		Notify(Receiver(go), "OnDrag", delta);
		isDragging = false;
		touchCount = 0;
	}

	static MouseOrTouch HostTouch(GameObject go)
	{
		UICamera h = eventHandler;
		if (h != null) { current = h; currentCamera = h.camera; }
		MouseOrTouch t = mHostTouch;
		if (go != null) t.pos = NGUIMath.ScreenPoint(go.transform);
		t.lastPos = t.pos;
		t.current = t.pressed = go;
		t.pressTime = Time.realtimeSinceStartup;
		hoveredObject = go;
		currentTouch = t;
		currentTouchID = -1;
		lastTouchPosition = t.pos;
		return t;
	}

	// The first enabled UICamera turns Input's mouse (button 0) and touches into NGUI events.
	void Update()
	{
		// Only mouse button 0 and touches are read, and input here sends only OnPress, OnDrag,
		// OnClick and OnSelect, whereas NGUI's UICamera also reads the right and middle buttons
		// and sends OnHover, OnScroll, OnDoubleClick and OnDrop.
		if (eventHandler != this) return;
		int n = useTouch ? Input.touchCount : 0;
		if (n > 0)
		{
			current = this; currentCamera = camera;
			touchCount = n;
			for (int i = 0; i < n && (allowMultiTouch || i == 0); i++)
			{
				Touch th = Input.GetTouch(i);
				Process(th.fingerId, th.position, th.phase == TouchPhase.Began,
					th.phase == TouchPhase.Ended || th.phase == TouchPhase.Canceled, touchClickThreshold);
			}
			return;
		}
		if (!useMouse) { touchCount = 0; return; }
		bool held = Input.GetMouseButton(0), down = held && !mMouseHeld, up = !held && mMouseHeld;
		mMouseHeld = held;
		touchCount = held ? 1 : 0;
		if (!held && !up) return;
		current = this; currentCamera = camera;
		Vector3 mp = Input.mousePosition;
		Process(-1, new Vector2(mp.x, mp.y), down, up, mouseClickThreshold);
	}

	void Process(int id, Vector2 pos, bool began, bool ended, float clickThreshold)
	{
		MouseOrTouch t = GetTouch(id);
		currentTouch = t;
		currentTouchID = id;
		lastTouchPosition = pos;
		if (began)
		{
			t.pos = t.lastPos = pos;
			t.delta = t.totalDelta = Vector2.zero;
			t.pressed = t.current = Raycast(pos);
			t.pressTime = Time.realtimeSinceStartup;
			Notify(Receiver(t.pressed), "OnPress", true);
			selectedObject = t.pressed;
		}
		else
		{
			t.lastPos = t.pos;
			t.pos = pos;
			t.delta = pos - t.lastPos;
			if (t.delta.x != 0f || t.delta.y != 0f)
			{
				t.totalDelta += t.delta;
				isDragging = true;
				Notify(Receiver(t.pressed), "OnDrag", t.delta);
				isDragging = false;
			}
		}
		if (!ended) return;
		Notify(Receiver(t.pressed), "OnPress", false);
		if (t.totalDelta.magnitude < clickThreshold && Raycast(pos) == t.pressed) Notify(Receiver(t.pressed), "OnClick", null);
		t.pressed = null;
		mTouches.Remove(id);
	}

	// The nearest collider under the point, seen by the UICameras from the highest depth down.
	static GameObject Raycast(Vector2 pos)
	{
		List<UICamera> cams = new List<UICamera>(list);
		cams.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy || c.camera == null);
		cams.Sort((a, b) => b.camera.depth.CompareTo(a.camera.depth));
		foreach (UICamera c in cams)
		{
			RaycastHit hit;
			Ray ray = c.camera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, c.camera.cullingMask & c.eventReceiverMask))
			{
				lastHit = hit;
				return hoveredObject = hit.collider.gameObject;
			}
		}
		return hoveredObject = null;
	}
}
