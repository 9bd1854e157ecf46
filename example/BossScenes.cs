// The boss levels' objects (the Dropship "Wasp" and its engines, Blur and its copies, Phase and its barrels) and the HUD's boss health bars.
using System;
using UnityEngine;
using static GameScenes;

/// <summary>
/// Boss objects are built in code. Register fills the shared statics and adds the bars to the HUD
/// prefab, then Add builds the one boss a level names. The builders below read explosion, teleport,
/// regular and flicker, which are null until Register has run.
/// </summary>
public static class BossScenes {
	static GameObject explosion, teleport;
	static Material regular, flicker;

	// From LevelScenes.Register, after GameScenes.Register: fresh boss statics, the boss bars on the HUD prefab, the help message prefab.
	public static void Register() {
		// Runs the static constructor of each of the three behaviour types again, which puts their
		// static fields back to their initial values before this run's bosses are built.
		foreach (Type t in new[] { typeof(BossBehavior), typeof(BlurBehavior), typeof(PhaseBehavior) })
			t.TypeInitializer.Invoke(null, null); // Unity starts each run with the scripts' static state empty
		explosion = Engine.NewPrefab("Boss explosion");
		// Looping is off on both shared effects, so each plays once per use.
		explosion.AddComponent<ParticleSystem>().loop = false;
		teleport = Engine.NewPrefab("Teleport");
		teleport.AddComponent<ParticleSystem>().loop = false;
		regular = new Material(Shader.Find("Blur"));
		regular.name = "Blur";
		flicker = new Material(Shader.Find("Blur glitch"));
		flicker.name = "Blur glitch";

		PrefabDictionary d = (PrefabDictionary)Resources.Load("PrefabDictionaries/PrefabDictionary");
		HUDController h = d.GetPrefabByName("HUDController").GetComponent<HUDController>();
		// Stops when the HUD prefab has no boss area, or when an earlier Register already made the
		// Blur bar, so the bars are never added twice. In that case the help message prefab below
		// is left as it is.
		if (h.bossHealthArea == null || h.blurHealthBar != null)
			return;
		// One atlas with a single 20 by 20 boss_bar sprite serves all three fills; as a sliced
		// sprite it stretches to each fill's 300 by 20.
		UIAtlas atlas = Engine.NewPrefab("HUD atlas").AddComponent<UIAtlas>();
		atlas.spriteList.Add(new UISpriteData { name = "boss_bar", width = 20, height = 20 });
		// Weak point counts: 4, one per Dropship engine; 2 for Blur; none for Phase.
		h.dropshipHealthBar = Bar("Dropship health", h.bossHealthArea.transform, atlas, 4);
		h.blurHealthBar = Bar("Blur health", h.bossHealthArea.transform, atlas, 2);
		h.phaseHealthBar = Bar("Phase health", h.bossHealthArea.transform, atlas, 0);
		GUIController gui = d.GetPrefabByName("GUIController").GetComponent<GUIController>();
		if (gui.helpMessagePrefab == null) {
			GameObject m = Engine.NewPrefab("Help message");
			m.layer = h.gameObject.layer;
			m.AddComponent<HelpMessage>().label = m.AddComponent<UILabel>();
			gui.helpMessagePrefab = m;
		}
	}

	// A bar: the fill sprite (colours by health level: last, middle, first) and a table of weak points, inactive until its boss spawns.
	static GameObject Bar(string name, Transform area, UIAtlas atlas, int weakPoints) {
		GameObject o = Part(name, area.gameObject, Vector3.zero);
		UISprite fill = Part("Fill", o, Vector3.zero).AddComponent<UISprite>();
		fill.atlas = atlas;
		fill.spriteName = "boss_bar";
		fill.width = 300;
		fill.height = 20;
		fill.type = UISprite.Type.Sliced;
		UITable table = Part("Weak points", o, new Vector3(0, -30, 0)).AddComponent<UITable>();
		for (int i = 0; i < weakPoints; i++) {
			WeakPoint w = Part("Weak point " + (i + 1), table.gameObject, Vector3.zero).AddComponent<WeakPoint>();
			w.GetComponent<UISprite>().spriteName = "weak_point";
			w.lightColor = Color.white;
			w.darkColor = Color.gray;
		}
		BossHealth b = o.AddComponent<BossHealth>();
		b.fillSprite = fill;
		b.weakPointsTable = table;
		b.barColors = new[] { Color.red, Color.yellow, Color.green };
		o.SetActive(false);
		return o;
	}

	// From LevelScenes.LevelScene: the boss LevelManager names for this level, if any.
	public static void Add(string level) {
		// A name that matches none of the cases, including null for a level without a boss, builds
		// nothing.
		switch (LevelManager.Instance.GetBossName(level)) {
		case "Wasp": Dropship(); break;
		case "Blur": Blur(); break;
		case "Phase": Phase(); break;
		}
	}

	/// <summary>
	/// Makes the root and a Body child holding the collider type part and a DamageController whose
	/// root is the boss root. It returns the body, so callers reach the root through its parent. A
	/// BoxCollider takes size as it is. Any other collider is treated as a capsule with x as its
	/// diameter and y as its height, so Blur's (1.5, 3, 1) gives radius 0.75 and height 3.
	/// </summary>
	static GameObject Boss(string name, string tag, Vector3 at, Type part, Vector3 size) {
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.position = at;
		GameObject body = Part("Body", o, Vector3.zero, part, typeof(DamageController));
		body.tag = tag;
		body.GetComponent<DamageController>().root = o;
		if (body.collider is BoxCollider)
			((BoxCollider)body.collider).size = size;
		else {
			((CapsuleCollider)body.collider).radius = size.x / 2;
			((CapsuleCollider)body.collider).height = size.y;
		}
		return body;
	}

	// Spot 20: the hull opens to shots once the four engines are gone.
	static void Dropship() {
		GameObject hull = Boss("Dropship", "Dropship", new Vector3(0, 3, 25), typeof(BoxCollider), new Vector3(3, 2, 2));
		hull.AddComponent<MeshRenderer>();
		hull.collider.enabled = false;
		GameObject o = hull.transform.parent.gameObject;
		string[] names = { "MLEFT1", "MRIGHT1", "MLEFT2", "MRIGHT2" };
		GameObject[] engines = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// The engines form a 2 by 2 grid around the root: even i at x -4, odd i at 4, the
			// first two at y 1.5 and the last two at -1.5. So i 3 (MRIGHT2) sits at (4, -1.5, 0).
			GameObject e = Part("Engine " + names[i], o, new Vector3(i % 2 == 0 ? -4 : 4, i < 2 ? 1.5f : -1.5f, 0), typeof(SkinnedMeshRenderer), typeof(SphereCollider), typeof(DamageController));
			e.tag = "Dropship";
			// Unlike the hull, each engine's DamageController has the engine object itself as its
			// root, and its DamagableElement sits on that object. The element's own root is the
			// ship.
			e.GetComponent<DamageController>().root = e;
			DamagableElement de = e.AddComponent<DamagableElement>();
			de.root = o;
			// Setting a component's name renames its GameObject, so the engine ends up named
			// MLEFT1 rather than Engine MLEFT1.
			de.name = names[i];
			de.smokePrefab = Part("Smoke", e, Vector3.zero, typeof(ParticleSystem));
			de.explosionPrefab = explosion;
			engines[i] = e;
		}
		DropshipBehavior d = o.AddComponent<DropshipBehavior>();
		d.id = 20;
		d.score = 1000;
		d.damagableComponents = engines;
		d.regularMaterial = new Material(Shader.Find("Dropship"));
		d.damagedMaterial = new Material(Shader.Find("Dropship damaged"));
		d.explosionPrefab = Part("Explosion", o, Vector3.zero, typeof(ParticleSystem));
		d.shotPS = new[] { Part("Gun", o, new Vector3(0, -1, -1), typeof(ParticleSystem)).particleSystem };
		d.flare = Part("Flare", o, new Vector3(0, 0, 1), typeof(MeshRenderer));
		d.flare.SetActive(false);
	}

	// Spots 30-33: three Blurs in the fight (one real, two copies) and one that takes a fallen copy's place.
	static void Blur() {
		// The bodies stand 4 apart along x from -6 (i 0 to 3 at -6, -2, 2, 6), named Blur, Blur 2,
		// Blur 3, Blur 4, with ids 30 to 33.
		for (int i = 0; i < 4; i++) {
			GameObject body = Boss(i == 0 ? "Blur" : "Blur " + (i + 1), "Enemy", new Vector3(-6 + 4 * i, 0, 20), typeof(CapsuleCollider), new Vector3(1.5f, 3, 1));
			body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = regular;
			BlurBehavior b = body.transform.parent.gameObject.AddComponent<BlurBehavior>();
			b.id = 30 + i;
			b.score = 500;
			// activeOne is false only for i 3, the Blur held back to replace a fallen copy.
			b.activeOne = i < 3;
			b.regularMaterials = new[] { regular };
			b.flickerMaterials = new[] { flicker };
			b.shotParticle = Part("Shot", b.gameObject, new Vector3(0, 1, -0.5f), typeof(ParticleSystem));
			b.shotParticle.SetActive(false);
		}
	}

	// Spot 40, with the barrels 11 and 12 it brings in and heals from.
	static void Phase() {
		GameObject body = Boss("Phase", "Enemy", new Vector3(0, 0, 22), typeof(BoxCollider), new Vector3(2, 3, 1));
		body.AddComponent<MeshRenderer>();
		GameObject o = body.transform.parent.gameObject;
		Part("Gun", o, new Vector3(0.8f, 1, -0.6f), typeof(ParticleSystem));
		GameObject heal = Part("Heal", o, Vector3.zero, typeof(MeshRenderer));
		heal.renderer.sharedMaterial = new Material(Shader.Find("Energy"));
		PhaseBehavior p = o.AddComponent<PhaseBehavior>();
		p.id = 40;
		p.score = 1000;
		p.healPrefab = heal;
		p.teleportPS = teleport;
		// The barrels sit on either side at x -6 and 6, lower (y -3) and nearer (z 18) than Phase
		// at z 22.
		p.barrels = new[] { Barrel(11, new Vector3(-6, -3, 18)), Barrel(12, new Vector3(6, -3, 18)) };
	}

	/// <summary>
	/// Gives Phase's barrels 2 health and the shared teleport and explosion prefabs.
	/// </summary>
	static SceneItemBehavior Barrel(int id, Vector3 at) {
		SceneItemBehavior b = LevelScenes.Barrel(id, at);
		b.initialHealth = 2;
		b.teleportPS = teleport;
		b.explosionPrefab = explosion;
		b.energyWavePrefab.renderer.sharedMaterial = new Material(Shader.Find("Energy"));
		return b;
	}
}
