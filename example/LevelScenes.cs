// The level prefabs of Resources "Levels" and a build scene (3+) for each shipped level data file (002_GoogleMobileAds/Resources/Levels/*.json).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Boomlagoon.JSON;
using UnityEngine;
using static GameScenes;

/// <summary>
/// Registers the level prefabs and a scene for each level data file. Nothing here builds a scene at
/// once; each scene is built by the lambda handed to Engine.RegisterScene.
/// </summary>
public static class LevelScenes {
	static readonly string[] levels = { "REBOOT", "NEXUS", "GARDEN", "ENTRANCE", "CRASH", "OUTPOST", "VENDETTA", "BACKBONE", "PODS",
		"EPSILON", "BASTION", "SHOWDOWN", "DISTRIBUTION", "CRANE", "BELTS" };

	public static void Register() {
		FreshStatics();
		BossScenes.Register(); // example/BossScenes.cs
		explosion = Engine.NewPrefab("Explosion");
		// The explosion particle system plays once instead of looping.
		explosion.AddComponent<ParticleSystem>().loop = false;
		// A single status material is shared by every level prefab.
		Material status = new Material(Shader.Find("Level status"));
		for (int i = 0; i < levels.Length; i++) {
			GameObject o = Engine.NewPrefab(levels[i]);
			LevelAssetDescription d = o.AddComponent<LevelAssetDescription>();
			d.levelName = levels[i];
			d.sceneToLoad = SceneName(levels[i]);
			// Integer division groups the levels in threes. For example, BACKBONE at index 7 gives
			// 1 + 7/3 = 3, and the 15 names span difficulties 1 to 5.
			d.difficulty = 1 + i / 3;
			d.thumbnail = new Texture2D(4, 4);
			// For example, "REBOOT" gives "reboot_thumbnail".
			d.thumbnail.name = levels[i].ToLowerInvariant() + "_thumbnail";
			d.statusMat = status;
			d.levelStatus = LevelAssetDescription.LevelStatus.LOCKED;
			// The unlock type depends on whether LevelManager reports this name as a boss level.
			// The unlock amount is 20 in both cases.
			d.unlockType = LevelManager.Instance.IsBossLevel(levels[i]) ? LevelData.UnlockType.Boss : LevelData.UnlockType.Enemies;
			d.unlockAmount = 20;
			// Registered under paths such as "Levels/REBOOT".
			Engine.RegisterAsset("Levels/" + levels[i], o);
		}
		string dir = DataFolder();
		// Without the data folder only the prefabs exist, and no level scene is registered.
		if (dir == null)
			return;
		// Each .json file yields one scene. Directory.GetFiles gives no guaranteed order.
		foreach (string file in Directory.GetFiles(dir, "*.json")) {
			// What the editor's import gave Unity: the LevelDataComponent asset (this also sets the level prefab's unlock fields).
			LevelDataComponent data = ScriptableObject.CreateInstance<LevelDataComponent>();
			TextAsset text = new TextAsset(File.ReadAllText(file));
			data.LoadData(JSONObject.Parse(text.text));
			// The asset takes the level name read from the parsed JSON, not the file name.
			data.name = data.data.name;
			// The lambda captures this iteration's own data instance, because data is declared
			// inside the loop body. The scene is built each time it loads, not here.
			Engine.RegisterScene(SceneName(data.data.name), () => LevelScene(data));
		}
	}

	// Unity starts each run with the scripts' static state empty.
	static void FreshStatics() {
		// GetField returns null when a field of that name is missing, and SetValue on it would
		// then throw a NullReferenceException.
		typeof(LevelManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(LevelManager).GetField("_allLevels", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		SoldierBehavior.ClearAllSoldiers();
		StandardSoldierBehavior.ClearAllStdSoldiers();
		SceneItemBehavior.ClearAllSceneItems();
		BossBehavior.ClearBosses();
	}

	/// <summary>
	/// Lowercasing first matters, because ToTitleCase leaves all-uppercase words untouched:
	/// "REBOOT" becomes "reboot" and then "Reboot".
	/// </summary>
	static string SceneName(string level) { return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(level.ToLowerInvariant()); }

	// Example.csproj copies them to the output's "Levels".
	static string DataFolder() {
		// The folder is looked up next to the running program's base directory.
		string p = Path.Combine(AppContext.BaseDirectory, "Levels");
		return Directory.Exists(p) ? p : null;
	}

	// A level: "LevelInfo", its music, soldiers 1-4 (zones "left" and "right") facing the camera, and barrel 10.
	static void LevelScene(LevelDataComponent data) {
		new GameObject("LevelInfo").AddComponent<LevelDataContainer>().level = data;
		GameObject music = new GameObject(SceneName(data.data.name));
		music.tag = "Audio";
		// 44100 samples of one channel at 44100 Hz make a one-second clip.
		music.AddComponent<AudioSource>().clip = AudioClip.Create(music.name, 44100, 1, 44100, false, false);
		for (int i = 1; i <= 4; i++)
			Soldier(i, i <= 2 ? "left" : "right", new Vector3(-9 + 4 * i, 0, 20));
		Barrel(10, new Vector3(0, -4, 15));
		BossScenes.Add(data.data.name);
	}

	static void Soldier(int id, string zone, Vector3 at) {
		GameObject o = new GameObject("Soldier " + id);
		o.tag = "Enemy";
		o.transform.position = at;
		GameObject body = Part("Body", o, Vector3.zero, typeof(MeshRenderer), typeof(BoxCollider), typeof(DamageController));
		body.tag = "Enemy";
		body.GetComponent<BoxCollider>().size = new Vector3(1.5f, 3, 1);
		body.GetComponent<DamageController>().root = o;
		Part("Particle System", o, new Vector3(0, 1, -0.5f), typeof(ParticleSystem));
		Part("Red_Dot_Laser_FX", o, new Vector3(0, 1, -0.5f), typeof(ParticleSystem));
		GameObject shield = Part("Shield", o, new Vector3(0, 0, -1), typeof(MeshRenderer));
		shield.renderer.material = new Material(Shader.Find("Shield"));
		// The shield starts inactive.
		shield.SetActive(false);
		StandardSoldierBehavior s = o.AddComponent<StandardSoldierBehavior>();
		s.id = id;
		s.zone = zone;
		s.score = 100;
		s.aimDuration = 0.5f;
		s.shieldSlot = Part("Shield slot", o, new Vector3(0, 0, -0.5f));
		s.shield = shield;
		s.stand = true;
	}

	/// <summary>
	/// Shared by every barrel, and set in Register before any scene runs.
	/// </summary>
	static GameObject explosion;

	internal static SceneItemBehavior Barrel(int id, Vector3 at) {
		GameObject o = new GameObject("Barrel " + id, typeof(MeshRenderer), typeof(BoxCollider), typeof(DamageController));
		o.tag = "SceneItem";
		o.transform.position = at;
		// Unlike a soldier, a barrel's DamageController has the barrel itself as its root.
		o.GetComponent<DamageController>().root = o;
		SceneItemBehavior b = o.AddComponent<SceneItemBehavior>();
		b.id = id;
		b.energyWavePrefab = Part("Energy wave", o, Vector3.zero, typeof(MeshRenderer));
		b.explosionPrefab = explosion;
		return b;
	}
}
