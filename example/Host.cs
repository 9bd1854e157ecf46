/*
 * Turns text commands into game input. Start registers every scene builder and then loads a scene.
 * Run splits each line into words, keeping a double-quoted run as one word, passes it to Do, and
 * prints the line and any error. Most commands set simulated input on Engine and then advance one
 * or more frames of Frame seconds. tap, type and send locate their object by hierarchy path
 * through Find. Once Ended is set, Run ignores every line until Start runs again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// Unity's part: loads the first scene and carries out the typed commands, one a line; the tests call it too.
public static class Host {
	/// <summary>
	/// Every simulated step advances 1/30 s, so "frames 30" covers one second of game time.
	/// </summary>
	public const float Frame = 1f / 30;
	/// <summary>
	/// Set by "quit" or when Engine reports a quit request after a command, and cleared only by
	/// Start.
	/// </summary>
	public static bool Ended;

	public static void Start(string scene) {
		Ended = false;
		// GameScenes goes first because it adds build scenes 0 to 2, and LevelScenes adds the
		// levels right after them, so numeric scene indexes depend on this order.
		GameScenes.Register();
		LevelScenes.Register();
		ToolScenes.Register();
		NavScenes.Register();
		ServiceScenes.Register();
		Scenes.Register();
		// A null or empty scene loads build index 0, the splash scene.
		Load(string.IsNullOrEmpty(scene) ? "0" : scene);
	}

	public static void Run(string line) {
		// A quoted group yields its text without the quotes, and anything else splits at
		// whitespace. For example, type "UI Root/Name" hi yields the words type, UI Root/Name and
		// hi.
		List<string> a = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
		// Blank lines and lines whose first word starts with # do nothing and are not echoed.
		if (Ended || a.Count == 0 || a[0].StartsWith("#"))
			return;
		Console.WriteLine("> " + line.Trim());
		try {
			Do(a[0], a.Skip(1).ToArray());
		} catch (Exception e) {
			Console.WriteLine("error: " + e.Message);
		}
		// This is checked after every command, so game code that asks to quit ends the session
		// too.
		if (Engine.QuitRequested) {
			Ended = true;
			Console.WriteLine("(the application quit)");
		}
	}

	static void Do(string cmd, string[] a) {
		switch (cmd) {
		case "frames": Engine.Steps(int.Parse(a[0]), Frame); break;
		// The key name is parsed ignoring case, so "key escape" gives KeyCode.Escape.
		case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true)); Engine.Step(Frame); break;
		// The press and the release fall in separate frames, so scripts see the button down in one
		// frame and up in the next.
		case "click":
			Engine.MousePosition = new Vector3(Num(a[0]), Num(a[1]), 0);
			Engine.SetMouseButton(0, true);
			Engine.Step(Frame);
			Engine.SetMouseButton(0, false);
			Engine.Step(Frame);
			break;
		case "wheel": Engine.ScrollWheel = Num(a[0]); Engine.Step(Frame); break;
		case "touch":
			// Arguments are taken as X Y pairs, and a trailing odd number is dropped by the
			// integer division. With no arguments the array is empty.
			Vector2[] f = new Vector2[a.Length / 2];
			for (int i = 0; i < f.Length; i++)
				f[i] = new Vector2(Num(a[2 * i]), Num(a[2 * i + 1]));
			Engine.SetTouches(f);
			Engine.Step(Frame);
			break;
		// The words are rejoined with spaces, so a path containing spaces works even unquoted.
		case "tap": Engine.StartPending(); UICamera.Tap(Need(string.Join(" ", a))); Engine.Step(Frame); break;
		// This sets the input's value directly and advances no frame.
		case "type": Need(a[0]).GetComponent<UIInput>().value = string.Join(" ", a.Skip(1)); break;
		case "send":
			// The optional argument goes through Arg, so "3" arrives as an int, "0.5" as a float
			// and "on" as a string.
			if (a.Length > 2)
				Need(a[0]).SendMessage(a[1], Arg(a[2]));
			else
				Need(a[0]).SendMessage(a[1]);
			Engine.Step(Frame);
			break;
		case "gyro": // the device has a gyroscope, turned to these angles
			Engine.SupportsGyroscope = true;
			Engine.Gyro.attitude = Quaternion.Euler(Num(a[0]), Num(a[1]), Num(a[2]));
			// Gravity is world down, (0,0,-1), seen in the device frame. At angles 0 0 0 it is
			// exactly (0,0,-1).
			Engine.Gyro.gravity = Quaternion.Inverse(Engine.Gyro.attitude) * new Vector3(0, 0, -1);
			Engine.Step(Frame);
			break;
		case "add": new GameObject(a[0]).AddComponent(a[0]); break; // a developer's script dropped into the scene
		case "load": Load(a[0]); break;
		case "screen": Screen(); break;
		case "prefs": Prefs(); break;
		case "quit": Application.Quit(); Ended = true; break;
		// Any unknown command prints the usage line.
		default: Console.WriteLine("commands: frames N | key NAME | click X Y | wheel D | touch [X Y [X Y]] | tap PATH | type PATH TEXT | send PATH MESSAGE [ARG] | gyro X Y Z | add SCRIPT | load SCENE | screen | prefs | quit"); break;
		}
	}

	static void Load(string scene) {
		int i;
		// A purely numeric name is taken as a build index, so "2" loads scene index 2 and not a
		// scene named "2".
		if (int.TryParse(scene, out i))
			Application.LoadLevel(i);
		else
			Application.LoadLevel(scene);
		Engine.Steps(2, Frame); // the load happens at the end of the first frame; the second runs Start
	}

	/// <summary>
	/// Invariant culture, so "0.5" always parses with a dot, whatever the machine's locale.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static object Arg(string s) {
		int i;
		float f;
		// Int is tried before float because "3" parses as both, and the receiving method may
		// expect an int.
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}

	public static string PathOf(GameObject o) {
		string p = o.name;
		// Builds the path by prefixing each ancestor's name, for example "UI Root/Play/Label".
		for (Transform t = o.transform.parent; t != null; t = t.parent)
			p = t.name + "/" + p;
		return p;
	}

	// The object whose path is PATH or ends with "/PATH", active ones first.
	public static GameObject Find(string path) {
		// Leading slashes are ignored. A match must be the whole path or end on a "/" boundary, so
		// "Label" matches "UI Root/Play/Label" but not "UI Root/PlayLabel". The first active match
		// wins; otherwise the first inactive one is returned, or null.
		path = path.TrimStart('/');
		GameObject found = null;
		foreach (GameObject o in Engine.AllObjects()) {
			string p = PathOf(o);
			if (p != path && !p.EndsWith("/" + path))
				continue;
			if (o.activeInHierarchy)
				return o;
			found = found ?? o;
		}
		return found;
	}

	static GameObject Need(string path) {
		GameObject o = Find(path);
		// Run prints this as "error: no object PATH".
		if (o == null)
			throw new ArgumentException("no object " + path);
		return o;
	}

	// A text dump of what would be drawn: cameras, enabled renderers, visible NGUI widgets and the last frame's OnGUI text.
	public static void Screen() {
		foreach (GameObject o in Engine.AllObjects().ToList()) {
			if (!o.activeInHierarchy)
				continue;
			string p = PathOf(o);
			Camera c = o.camera;
			if (c != null && c.enabled) {
				MotionBlur blur = o.GetComponent<MotionBlur>();
				// Blur and depth-texture details appear only when a MotionBlur is enabled or the
				// depth mode is not None.
				Console.WriteLine(p + ": camera at " + o.transform.position + " angles " + o.transform.eulerAngles + " fov " + F(c.fieldOfView) + (blur != null && blur.enabled ? " blur " + F(blur.blurAmount) : "") + (c.depthTextureMode != DepthTextureMode.None ? " depth texture " + c.depthTextureMode : ""));
			}
			Renderer r = o.renderer;
			if (r != null && r.enabled) {
				// Size and pixel (0,0) are printed only when the shared material's main texture is
				// a Texture2D.
				Texture2D t = r.sharedMaterial != null ? r.sharedMaterial.mainTexture as Texture2D : null;
				Console.WriteLine(p + ": " + r.GetType().Name + " at " + o.transform.position + (o.transform.rotation != Quaternion.identity ? " angles " + o.transform.eulerAngles : "") + (t != null ? " texture " + t.width + "x" + t.height + " " + t.GetPixel(0, 0) : "") + Pixel(Camera.main, o.transform.position));
			}
			foreach (UIWidget w in o.GetComponents<UIWidget>()) {
				if (!w.isVisible)
					continue;
				UILabel l = w as UILabel;
				UISprite s = w as UISprite;
				UITexture x = w as UITexture;
				Color k = w.color;
				Vector3[] corners = w.worldCorners;
				// The colour is printed only when its RGB differs from white, with alpha reported
				// separately as finalAlpha. The fill is shown only for Filled sprites below 1. The
				// pixel is taken at the midpoint of corners 0 and 2, using the camera that renders
				// the widget's layer.
				Console.WriteLine(p + ": " + (l != null ? "label \"" + l.text + "\"" : s != null ? "sprite " + s.spriteName : x != null ? "texture " + (x.mainTexture != null ? x.mainTexture.name : "none") : "widget")
					+ (x != null && x.material != null && x.material.HasProperty("_estado") ? " " + (LevelAssetDescription.LevelStatus)(int)(x.material.GetFloat("_estado") - 1) : "") // the level status shader
					+ (new Color(k.r, k.g, k.b) != Color.white ? " colour " + k : "") + (s != null && s.type == UISprite.Type.Filled && s.fillAmount < 1 ? " fill " + F(s.fillAmount) : "")
					+ (w.finalAlpha < 1 ? " alpha " + F(w.finalAlpha) : "") + Pixel(NGUITools.FindCameraForLayer(o.layer), (corners[0] + corners[2]) * 0.5f));
			}
		}
		foreach (var d in GUI.drawn)
			Console.WriteLine(PathOf(d.Key.gameObject) + ": gui \"" + d.Value.Replace("\n", "\\n") + "\"");
	}

	// Where a `click` or `touch` reaches it, when that camera sees it.
	static string Pixel(Camera cam, Vector3 at) {
		Vector3 s = cam != null ? cam.WorldToScreenPoint(at) : Vector3.zero;
		// A null camera gives z 0, so nothing is printed. Points behind the camera or off the
		// screen also print nothing.
		return s.z > 0 && s.x >= 0 && s.y >= 0 && s.x < Engine.ScreenWidth && s.y < Engine.ScreenHeight ? " pixel " + F(Mathf.Round(s.x)) + " " + F(Mathf.Round(s.y)) : "";
	}

	/// <summary>
	/// Prints at most two decimals with no trailing zeros: 2 gives "2" and 0.125 gives "0.13".
	/// </summary>
	static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

	static void Prefs() {
		// Keys are printed sorted so dumps can be compared; floats go through F.
		foreach (var kv in Engine.Prefs().OrderBy(kv => kv.Key))
			Console.WriteLine(kv.Key + " = " + (kv.Value is float f ? F(f) : kv.Value));
	}
}
