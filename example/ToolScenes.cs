// The developer tools' scenes: log overlays, the test scenes against the server, the server admin window, the small tools.
using System;
using UnityEngine;
using static GameScenes;

/// <summary>
/// Inside this class, the calls to UICam and Button resolve to its own members, because a type's
/// members are found before any imported through using static.
/// </summary>
public static class ToolScenes {
	public static void Register() {
		Engine.RegisterScene("test-log", Log);
		Engine.RegisterScene("test-gyroscope", () => { Obj("Arrow", null, typeof(MeshRenderer)); Obj("TestGyroscope", null, typeof(TestGyroscope)); });
		Engine.RegisterScene("test-leaderboards", Leaderboards);
		// The returned root is unused here.
		Engine.RegisterScene("test-leaderboards2", () => { UICam(); Obj("TestLeaderboards2", null, typeof(TestLeaderboards2)); });
		Engine.RegisterScene("test-telemetry", () => Obj("TestTelemetricStats", null, typeof(TestTelemetricStats)));
		Engine.RegisterScene("test-json-server", JsonServer);
		// FindMissingScriptsInGame (kept across loads) and a camera that asks for the depth texture.
		Engine.RegisterScene("test-tools", () => {
			Obj("FindMissingScripts", null, typeof(FindMissingScriptsInGame));
			Obj("Camera", null, typeof(EnableCameraDepthInForward)).tag = "MainCamera";
		});
	}

	/// <summary>
	/// Builds a bare orthographic UI camera and a separate UI Root, and returns the root for
	/// parenting windows.
	/// </summary>
	static Transform UICam() {
		GameObject cam = Obj("UICamera", null, typeof(Camera), typeof(UICamera));
		cam.camera.orthographic = true;
		cam.camera.orthographicSize = 360; // one unit a pixel on a 720-pixel screen
		cam.transform.position = new Vector3(0, 0, -10);
		return Obj("UI Root", null, typeof(UIRoot), typeof(UIPanel)).transform;
	}

	/// <summary>
	/// Returns the button's label, which the dialogs store as their button text.
	/// </summary>
	static UILabel Button(string name, Transform parent, GameObject target, string fn) {
		GameObject o = Obj(name, parent, typeof(UISprite));
		o.AddComponent<BoxCollider>().size = new Vector3(160, 40, 1);
		UIButtonMessage m = o.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = fn;
		return Label("Label", o.transform, name);
	}

	// The three overlays at once: DebugController (GUI lines), DevelopmentConsole (a label per line), UILogWindow (one label).
	static void Log() {
		Transform root = UICam();
		// The debug overlay is limited to five lines.
		Obj("DebugController", null, typeof(DebugController)).GetComponent<DebugController>().maxLines = 5;

		GameObject console = Obj("DevelopmentConsole", root);
		DevelopmentConsole dc = console.AddComponent<DevelopmentConsole>();
		dc.windowBackground = Obj("Background", console.transform).AddComponent<UISprite>();
		dc.contentsPanel = Obj("Contents", console.transform).AddComponent<UIPanel>();
		dc.contentsPanel.clipping = UIDrawCall.Clipping.SoftClip;
		// Soft clipping limits the console's messages to a 400 by 300 area.
		dc.contentsPanel.clipRange = new Vector4(0, 0, 400, 300);
		dc.messageTable = Obj("Messages", dc.contentsPanel.transform).AddComponent<UITable>();
		dc.scrollBar = Obj("Scroll Bar", console.transform);
		// The scroll bar background's height of 300 matches the clip height.
		Obj("Background", dc.scrollBar.transform).transform.localScale = new Vector3(10, 300, 1);
		dc.scrollBarHandle = Obj("Foreground", dc.scrollBar.transform).AddComponent<UIEventListener>();
		// The font lives on its own new prefab, not in the scene.
		dc.font = Engine.NewPrefab("Console font").AddComponent<UIFont>();

		GameObject window = Obj("Log window", root);
		window.AddComponent<UILogWindow>().logLabel = Label("Log", window.transform);
	}

	static void Leaderboards() {
		UICam();
		TestLeaderboards t = Obj("TestLeaderboards", null).AddComponent<TestLeaderboards>();
		// The test targets the local server.
		t.server = TestLeaderboards.Server.Local;
		t.user = "testuser";
		t.email = "testuser@mail.example";
		t.password = "<password>"; // TestLeaderboards2's account
		t.level = "The_Belts";
	}

	// The admin window: a button for each dialog, and nine dialogs with their numbered input rows.
	static void JsonServer() {
		System.IO.Directory.CreateDirectory("d:"); // the log file's folder ("d:/vali_test_log.txt" is relative here)
		Transform root = UICam();
		GameObject window = Obj("Server window", root);
		UITestJSONServerWindow w = window.AddComponent<UITestJSONServerWindow>();
		w.titleText = Label("Title", window.transform, "JSON server tests");
		Button("PerformTests", window.transform, window, "PerformTests");
		// Each pair is a dialog name and its number of input rows. For example, NewPurchase gets 6
		// rows.
		foreach (var d in new[] { ("NewUser", 3), ("NewApplication", 4), ("NewProfile", 2), ("NewPurchase", 6), ("DeleteUser", 2),
			("DeleteApplication", 1), ("DeletePurchase", 1), ("AddInventoryItem", 3), ("LoginProfile", 3) }) {
			Button(d.Item1, window.transform, window, d.Item1);
			GameObject dialog = Obj(d.Item1 + " dialog", root);
			// The dialogs start hidden.
			dialog.SetActive(false);
			UIDialogWindow dw = dialog.AddComponent<UIDialogWindow>();
			dw.windowText = Label("Text", dialog.transform, d.Item1);
			dw.trueButtonText = Button("OK", dialog.transform, dialog, "True");
			dw.falseButtonText = Button("Cancel", dialog.transform, dialog, "False");
			dw.okButtonText = Label("Single OK", dialog.transform);
			Transform anchor = Obj("Anchor", Obj("Body", dialog.transform).transform).transform;
			for (int i = 1; i <= d.Item2; i++) {
				// Each row is an input under Body/Anchor/nTable/2Input. For example, the first row
				// is "1Table/2Input".
				GameObject input = Obj("2Input", Obj(i + "Table", anchor).transform, typeof(UISprite));
				input.AddComponent<BoxCollider>().size = new Vector3(300, 40, 1);
				input.AddComponent<UIInput>().label = Label("Label", input.transform);
			}
			// The field name is built from the dialog name: "NewUser" gives "newUserWindow". If no
			// public field has that name, GetField returns null and SetValue throws.
			typeof(UITestJSONServerWindow).GetField(char.ToLower(d.Item1[0]) + d.Item1.Substring(1) + "Window").SetValue(w, dialog);
		}
	}
}
