// The game's build scenes (splash, menu, Loading_screen, levels) and the Resources assets they load, built in code with blank art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class GameScenes {
	static int ui; // the layer "2DUI"

	public static void Register() {
		ui = LayerMask.NameToLayer("2DUI");
		Engine.RegisterAsset("PrefabDictionaries/PrefabDictionary", Dictionary());
		Engine.RegisterScene("splash", Splash);
		Engine.RegisterScene("menu", Menu);
		Engine.RegisterScene("Loading_screen", LoadingScreen);
		// Build scenes 3 on: the levels, which LevelScenes.Register() adds right after these three.
	}

	// ---- builders ----
	internal static GameObject Obj(string name, Transform parent, params Type[] comps) {
		GameObject o = new GameObject(name);
		if (parent != null) {
			o.transform.parent = parent;
			o.transform.localPosition = Vector3.zero; // where its parent is, as a child made in the editor
			o.layer = parent.gameObject.layer;
		}
		foreach (Type t in comps)
			o.AddComponent(t);
		return o;
	}

	// A child at a local position, on its parent's layer.
	internal static GameObject Part(string name, GameObject parent, Vector3 local, params Type[] comps) {
		GameObject o = Obj(name, parent.transform, comps);
		o.transform.localPosition = local;
		return o;
	}

	// A prefab template (never active itself, not found by Find); its clones are active.
	static GameObject Prefab(string name, params Type[] comps) {
		GameObject o = Engine.NewPrefab(name);
		foreach (Type t in comps)
			o.AddComponent(t);
		return o;
	}

	// The root of a UI prefab: on the UI layer, with its UIRoot and panel.
	static GameObject UIRootPrefab() {
		GameObject root = Prefab("UI Root", typeof(UIRoot), typeof(UIPanel));
		root.layer = ui;
		return root;
	}

	static UISprite Sprite(string name, Transform parent, string sprite, int w = 160, int h = 40) {
		UISprite s = Obj(name, parent).AddComponent<UISprite>();
		s.spriteName = sprite.Replace(' ', '_');
		s.width = w;
		s.height = h;
		return s;
	}

	internal static UILabel Label(string name, Transform parent, string text = "") {
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	static UITexture Tex(string name, Transform parent) {
		UITexture t = Obj(name, parent).AddComponent<UITexture>();
		t.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		return t;
	}

	static Texture2D Picture(string name) { Texture2D t = new Texture2D(4, 4); t.name = name; return t; }
	static TextAsset Text(string name, string text) { TextAsset t = new TextAsset(text); t.name = name; return t; }
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false, false); }
	static AnimationCurve Curve() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

	// A tappable sprite whose UIButtonMessage calls target.fn, with an optional "Label" child.
	static GameObject Button(string name, Transform parent, GameObject target, string fn, string text = null) {
		UISprite s = Sprite(name, parent, "button");
		GameObject o = s.gameObject;
		o.AddComponent<BoxCollider>().size = new Vector3(s.width, s.height, 1);
		o.AddComponent<UIButton>();
		UIButtonMessage m = o.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = fn;
		if (text != null)
			Label("Label", o.transform, System.Text.RegularExpressions.Regex.Replace(text, "\\B([A-Z][a-z])", " $1"));
		return o;
	}

	static UIInput Input(string name, Transform parent, bool password = false) {
		UISprite s = Sprite(name, parent, "input", 300, 40);
		s.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 40, 1);
		UIInput i = s.gameObject.AddComponent<UIInput>();
		i.label = Label("Label", s.transform, "");
		if (password)
			i.inputType = UIInput.InputType.Password;
		return i;
	}

	static UIToggle Toggle(string name, Transform parent, MonoBehaviour target, string fn, int group = 0) {
		UISprite s = Sprite(name, parent, "checkbox", 40, 40);
		s.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		UIToggle t = s.gameObject.AddComponent<UIToggle>();
		t.activeSprite = Sprite("Checkmark", s.transform, "checkmark", 32, 32);
		t.activeSprite.alpha = 0f; // as its value, off, where no Start sets it (a disabled toggle)
		t.group = group;
		if (target != null)
			t.onChange.Add(new EventDelegate(target, fn));
		return t;
	}

	// A UI camera on layer "2DUI"; tagged MainCamera where the scene has no other camera.
	static GameObject UICam(string name, bool main) {
		GameObject o = Obj(name, null, typeof(Camera), typeof(UICamera));
		o.layer = ui;
		o.camera.cullingMask = 1 << ui;
		o.camera.orthographic = true;
		o.camera.orthographicSize = 360; // one unit a pixel on a 720-pixel screen
		o.transform.position = new Vector3(0, 0, -10);
		o.camera.clearFlags = main ? CameraClearFlags.SolidColor : CameraClearFlags.Depth;
		o.camera.depth = 1;
		if (main)
			o.tag = "MainCamera";
		return o;
	}

	static GameObject UIRootObj(string name) {
		GameObject o = Obj(name, null, typeof(UIRoot), typeof(UIPanel));
		o.layer = ui;
		return o;
	}

	// ---- scene 0: SceneController and the two logos ----
	static void Splash() {
		SceneController sc = Obj("SceneController", null).AddComponent<SceneController>();
		sc.nodeJSMode = SceneController.NodeJSServer.production;
		sc.isStatsAllowed = true;
		UICam("Camera", true);
		GameObject root = UIRootObj("UI Root");
		SplashController splash = root.AddComponent<SplashController>();
		splash.sceneToLoad = "menu";
		splash.logos = new UISprite[] { Sprite("Studio logo", root.transform, "logo_studio", 512, 256), Sprite("Game logo", root.transform, "logo_game", 512, 256) };
		foreach (UISprite logo in splash.logos)
			logo.enabled = false;
	}

	// ---- scene 1: the music, the UI camera, the camera turn; NavigationController adds the menu camera and "UI Root" ----
	static void Menu() {
		UICam("UICamera", false).AddComponent<InputControllerMenu>();
		GameObject music = Obj("frontend", null);
		music.tag = "Audio";
		AudioSource a = music.AddComponent<AudioSource>();
		a.clip = Clip("frontend");
		a.playOnAwake = false;
		MainMenuRotation turn = Obj("MenuRotation", null).AddComponent<MainMenuRotation>();
		turn.rotationVelocity = 2f;
		turn.omega = 1f;
		turn.amplitude = 0.05f; // a slow nod of the camera
	}

	// ---- scene 2: the loading screen ----
	static void LoadingScreen() {
		UICam("Camera", true);
		LoadingScreenUI(UIRootObj("UI Root").transform).minimumViewingTime = 2f;
	}

	static SceneLoadingScreen LoadingScreenUI(Transform parent) {
		GameObject o = Obj("Loading screen", parent);
		SceneLoadingScreen s = o.AddComponent<SceneLoadingScreen>();
		s.loadingSprite = Sprite("Progress", o.transform, "loading_bar", 400, 20);
		s.loadingSprite.type = UISprite.Type.Filled;
		GameObject play = Button("Play", o.transform, o, "OnPlay", "PLAY");
		s.playButton = play.GetComponent<UISprite>();
		s.playLabel = play.GetComponentInChildren<UILabel>();
		s.missionLabel = Label("Mission", o.transform, "");
		Button("XBLA", o.transform, o, "OnXBLA");
		Button("PSN", o.transform, o, "OnPSN");
		Button("Steam", o.transform, o, "OnSteam");
		return s;
	}

	// ---- Resources "PrefabDictionaries/PrefabDictionary": every controller prefab, by name ----
	static PrefabDictionary Dictionary() {
		PrefabDictionary d = ScriptableObject.CreateInstance<PrefabDictionary>();
		d.name = "PrefabDictionary";
		d.prefabNames = new List<string>();
		d.prefabs = new List<GameObject>();
		Action<GameObject> add = o => { d.prefabNames.Add(o.name); d.prefabs.Add(o); };

		add(Prefab("SceneController", typeof(SceneController)));
		NavigationController nav = Prefab("NavigationController").AddComponent<NavigationController>();
		nav.mainMenuSceneIndex = 1;
		nav.menuCameraPrefab = CameraPrefab("CameraPrefab", typeof(GyroController));
		nav.gameCameraPrefab = CameraPrefab("Camera Pivot");
		nav.menuPrefab = MenuPrefab();
		add(nav.gameObject);

		AudioController audio = Prefab("AudioController").AddComponent<AudioController>();
		foreach (FieldInfo f in typeof(AudioController).GetFields())
			if (f.FieldType == typeof(AudioClip[]))
				f.SetValue(audio, new AudioClip[] { Clip(f.Name.Replace("Clips", "").Replace("Sounds", "")) });
		add(audio.gameObject);

		GUIController gui = Prefab("GUIController").AddComponent<GUIController>();
		UISprite busy = Prefab("Loading").AddComponent<UISprite>();
		busy.spriteName = "loading_icon";
		busy.gameObject.AddComponent<LoadingIconBehavior>().updateTime = 0.1f;
		gui.loadingPrefab = busy.gameObject;
		add(gui.gameObject);

		AdController ads = Prefab("AdController").AddComponent<AdController>();
		ads.testDevices = new string[0];
		add(ads.gameObject);

		SocialController social = Prefab("SocialController").AddComponent<SocialController>();
		social.shareMenuMessages = new[] { "Come and play with me!" };
		social.scoreMessages = social.scoreSurvivorMessages = new[] { "I scored [score] points on [map] after [waves] waves!" };
		social.worldRecordMessages = social.worldRecordSurvivorMessages = new[] { "World record on [map]: [score] points!" };
		social.scoreBossMessages = new[] { "I beat [boss] on [map] with [score] points!" };
		social.worldRecordBossMessages = new[] { "World record against [boss] on [map]: [score] points!" };
		social.webURL = "http://www.game-site.example";
		social.pictureURL = social.twitterPicURL = "http://www.game-site.example/logo.png";
		add(social.gameObject);

		// The in-game controllers: plain for now; the level scenes fill in what play needs.
		GameObject hud = Prefab("HUDController", typeof(HUDController));
		nav.hudPrefab = hud;
		add(hud);
		add(Prefab("DebugController", typeof(DebugController)));
		d.prefabs[d.prefabs.Count - 1].GetComponent<DebugController>().maxLines = 20;
		foreach (Type t in new[] { typeof(InputController), typeof(GameController), typeof(PlayerController), typeof(PickupController),
			typeof(SpawnController), typeof(ScoreController), typeof(EnhancementsController) })
			add(Prefab(t.Name, t));
		PlayPrefabs(d, nav); // example/LevelPlay.cs
		ScoreScreens(nav.hudPrefab); // example/ScoreScreens.cs
		return d;
	}

	// A camera rig: a root with a "Main Camera" child (tag MainCamera).
	static GameObject CameraPrefab(string name, params Type[] extra) {
		GameObject rig = Prefab(name);
		GameObject cam = Obj("Main Camera", rig.transform, typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		foreach (Type t in extra)
			cam.AddComponent(t);
		return rig;
	}
}
