// The Play Games test scene: GooglePlayGameServicesTest with log in and log out buttons.
using UnityEngine;

public static class ServiceScenes {
	public static void Register() {
		Engine.RegisterScene("play-games", PlayGames);
	}

	static void PlayGames() {
		int ui = LayerMask.NameToLayer("2DUI");
		GameObject cam = new GameObject("Camera");
		cam.layer = ui;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographic = true;
		// The mask keeps only the 2DUI layer, so the camera draws just this UI.
		cam.camera.cullingMask = 1 << ui;
		cam.AddComponent<UICamera>();
		GameObject root = new GameObject("UI Root");
		root.layer = ui;
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>();
		GooglePlayGameServicesTest test = root.AddComponent<GooglePlayGameServicesTest>();
		// Builds two buttons: i = 0 gives "Login" at y 30, and i = 1 gives "Logout" at y -30.
		for (int i = 0; i < 2; i++) {
			string name = i == 0 ? "Login" : "Logout";
			GameObject b = new GameObject(name);
			b.transform.parent = root.transform;
			b.transform.localPosition = new Vector3(0, 30 - 60 * i, 0);
			b.layer = ui;
			UISprite s = b.AddComponent<UISprite>();
			s.spriteName = "button";
			s.width = 160;
			s.height = 40;
			b.AddComponent<BoxCollider>().size = new Vector3(160, 40, 1);
			UIButtonMessage m = b.AddComponent<UIButtonMessage>();
			m.target = test.gameObject;
			// The buttons send "OnLogin" and "OnLogout" to the test component on the root.
			m.functionName = "On" + name;
			UILabel l = new GameObject("Label").AddComponent<UILabel>();
			l.transform.parent = b.transform;
			l.gameObject.layer = ui;
			// The labels read "LOGIN" and "LOGOUT".
			l.text = name.ToUpperInvariant();
		}
	}
}
