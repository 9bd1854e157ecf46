// The in-game prefabs good enough to play a level: the game camera's effects, the HUD, the player with its characters and weapon, pickups, score rules, the wave-complete blink.
using System;
using UnityEngine;

public static partial class GameScenes {
	// Puts the playable prefabs into the PrefabDictionary and the NavigationController.
	static void PlayPrefabs(PrefabDictionary d, NavigationController nav) {
		GameObject cam = nav.gameCameraPrefab.transform.Find("Main Camera").gameObject;
		// Both effects are added disabled, so the camera renders without them until something
		// enables them.
		cam.AddComponent<Vignetting>().enabled = false;
		cam.AddComponent<GrayscaleEffect>().enabled = false;
		// The plain HUD entry is replaced at its own index, so prefabNames and prefabs stay
		// aligned. Setting nav.hudPrefab in the same statement lets HudControls on the next line,
		// and ScoreScreens later in Dictionary, work on the new prefab. IndexOf gives -1 if
		// Dictionary has not added the name first, and the assignment then throws.
		d.prefabs[d.prefabNames.IndexOf("HUDController")] = nav.hudPrefab = HudPrefab();
		HudControls(nav); // example/Hud.cs
		d.prefabs[d.prefabNames.IndexOf("PlayerController")] = PlayerPrefab();
		d.prefabs[d.prefabNames.IndexOf("PickupController")] = PickupsPrefab();
		// ScoreController is not replaced; its plain prefab is tuned in place.
		ScoreController score = d.GetPrefabByName("ScoreController").GetComponent<ScoreController>();
		score.fastKillModifier = 0.5f;
		score.killStrikeTimeThreshold = 5f;
		score.killStrikeCountThreshold = 2;
		score.killStrikeModifier = 0.5f;
		score.multiKillWindow = 1f;
		score.multiKillModifier = 0.25f;
		GameObject wave = Prefab("Wave complete");
		wave.layer = ui;
		// The wave prefab gets the UI layer before its components, and its blinking label shows
		// for 2 s, toggling every 0.25 s.
		BlinkBehavior blink = wave.AddComponent<BlinkBehavior>();
		blink.target = wave.AddComponent<UILabel>();
		((UILabel)blink.target).text = "WAVE COMPLETE";
		blink.duration = 2f;
		blink.blinkRate = 0.25f;
		// GUIController was added earlier in Dictionary, so it can be looked up by name here.
		d.GetPrefabByName("GUIController").GetComponent<GUIController>().waveCompletePrefab = wave;
	}

	// A UI prefab: a sprite (or label) root on layer 2DUI with the given components.
	static GameObject UIPrefab(string name, string sprite, params Type[] comps) {
		GameObject o = Prefab(name);
		o.layer = ui;
		// A null sprite name leaves the root without a UISprite. The layer set above is copied by
		// Obj to any child created later.
		if (sprite != null)
			o.AddComponent<UISprite>().spriteName = sprite;
		foreach (Type t in comps)
			o.AddComponent(t);
		return o;
	}

	static GameObject Indicator(string name, Type kind, float lifeTime) {
		// The sprite name comes from the prefab name: "Damage indicator" gives "damage_indicator".
		// kind must derive from DirectionIndicator or the cast throws.
		GameObject o = UIPrefab(name, name.ToLowerInvariant().Replace(' ', '_'));
		DirectionIndicator i = (DirectionIndicator)o.AddComponent(kind);
		i.sprite = o.GetComponent<UISprite>();
		i.lifeTime = lifeTime;
		i.indicatorAreaIfNotSeen = DirectionIndicator.HUDArea.ScreenBorder;
		return o;
	}

	static T Collectible<T>(string name, string sprite) where T : UICollectible {
		GameObject o = UIPrefab(name, sprite);
		T c = o.AddComponent<T>();
		c.sprite = o.GetComponent<UISprite>();
		// Every collectible sprite gets the same 12x24 size, whatever its type.
		c.sprite.width = 12;
		c.sprite.height = 24;
		return c;
	}

	// An alpha-appearing window, inactive.
	static GameObject HudWindow(string name, Transform parent, string text) {
		// The sprite name comes from the window name: "Game over" gives "game_over_window".
		GameObject o = Sprite(name, parent, name.ToLowerInvariant().Replace(' ', '_') + "_window", 400, 300).gameObject;
		Label("Title", o.transform, text);
		o.SetActive(false);
		// The tween is added disabled with a 0.3 s duration. The AlphaAppear gets an empty
		// synchronized array rather than null.
		o.AddComponent<TweenAlpha>().enabled = false;
		o.GetComponent<TweenAlpha>().duration = 0.3f;
		o.AddComponent<AlphaAppear>().synchronized = new AbstractAppear[0];
		return o;
	}

	// An inactive UIDialogWindow: title, text, and its OK, Yes and No buttons.
	static UIDialogWindow DialogWindow(string name, Transform parent) {
		GameObject o = Sprite(name, parent, "dialog_window", 400, 200).gameObject;
		UIDialogWindow dw = o.AddComponent<UIDialogWindow>();
		dw.titleText = Label("Title", o.transform, "");
		dw.background = o.GetComponent<UIWidget>();
		dw.windowText = Label("Text", o.transform, "");
		// OK and Yes both send "True" to the window; No sends "False".
		dw.okButtonText = Button("OK", o.transform, o, "True", "OK").GetComponentInChildren<UILabel>();
		dw.trueButtonText = Button("Yes", o.transform, o, "True", "Yes").GetComponentInChildren<UILabel>();
		dw.falseButtonText = Button("No", o.transform, o, "False", "No").GetComponentInChildren<UILabel>();
		o.SetActive(false);
		return dw;
	}

	static GameObject HudPrefab() {
		GameObject root = Prefab("HUDController");
		// The layer is set before any child is made, because Obj copies the parent's layer at
		// creation, and that puts the whole HUD on 2DUI.
		root.layer = ui;
		root.transform.position = new Vector3(0, 0, -1000); // behind the game camera, so its shots never meet the HUD
		Transform r = root.transform;
		GameObject c = Obj("Camera", r, typeof(Camera));
		// At local z -100 the camera sits at world z -1100. It draws only the 2DUI layer and
		// clears only depth, so it overlays the game camera.
		c.transform.localPosition = new Vector3(0, 0, -100);
		c.camera.orthographic = true;
		c.camera.orthographicSize = 360;
		c.camera.cullingMask = 1 << ui;
		c.camera.clearFlags = CameraClearFlags.Depth;
		c.camera.depth = 1;
		c.AddComponent<UICamera>();
		Transform hud = Obj("HUD", r).transform;
		// UIRoot, UIPanel and HUDController are added after the camera and the "HUD" container
		// already exist.
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>();
		HUDController h = root.AddComponent<HUDController>();

		h.centerAnchor = Obj("Center", hud);
		h.crosshair = Sprite("Crosshair", hud, "crosshair", 64, 64).gameObject;
		h.ammoArea = Obj("Ammo", hud).AddComponent<UIWidget>();
		h.ammoArea.transform.localPosition = new Vector3(500, -300, 0);
		h.ammoTable = Obj("Table", h.ammoArea.transform, typeof(BoxCollider)).AddComponent<UITable>();
		h.currentWeaponSprite = Sprite("Weapon", h.ammoArea.transform, "weapon", 80, 40).gameObject.AddComponent<SpriteChanger>();
		Transform health = Obj("Health", hud).transform;
		health.localPosition = new Vector3(-500, 300, 0);
		// There are four health tables and three enhanced-health prefabs, named "Health +1" to
		// "Health +3".
		h.healthTables = new UITable[4];
		for (int i = 0; i < 4; i++)
			h.healthTables[i] = Obj("Table " + i, health).AddComponent<UITable>();
		h.healthPrefab = Collectible<UIHealth>("Health", "health").gameObject;
		h.enhancedHealthPrefabs = new GameObject[3];
		for (int i = 0; i < 3; i++)
			h.enhancedHealthPrefabs[i] = Collectible<UIHealth>("Health +" + (i + 1), "health_extra").gameObject;
		h.energySprite = Sprite("Energy", health, "energy", 200, 20);
		h.energySprite.type = UISprite.Type.Filled;
		// The energy bar starts full.
		h.energySprite.fillAmount = 1f;
		h.shieldSprite = Sprite("Shield", health, "shield", 40, 40);
		h.avatarSprite = Sprite("Avatar", health, "Shield_amp", 64, 64);
		h.pauseSprite = Sprite("Pause", hud, "pause", 40, 40);
		h.pauseSprite.transform.localPosition = new Vector3(600, 320, 0);
		h.scoreArea = Obj("Score", hud).AddComponent<UIWidget>();
		h.scoreArea.transform.localPosition = new Vector3(0, 320, 0);
		Label("Points", h.scoreArea.transform, "0").gameObject.AddComponent<ShowScore>();
		h.waveLabels = new[] { Label("Wave", h.scoreArea.transform, "") };
		h.waveLabels[0].gameObject.AddComponent<ShowWave>();
		h.wavesToUnlockLabel = Label("Waves to unlock", h.scoreArea.transform, "");
		h.wavesToUnlockLabel.gameObject.AddComponent<ShowWavesToUnlock>();
		h.bossHealthArea = Obj("Boss health", hud).AddComponent<UIWidget>();
		h.shotButton = Sprite("Shoot", hud, "button_shoot", 80, 80).gameObject;
		h.swButton = Sprite("Shockwave", hud, "button_shockwave", 80, 80).gameObject;
		h.killStreakHUD = Label("Kill streak", hud, "KILL STREAK").gameObject;
		h.streakValue = Label("Value", h.killStreakHUD.transform, "");
		// The kill streak and fast kill notices start inactive.
		h.killStreakHUD.SetActive(false);
		h.fastKillHUD = Label("Fast kill", hud, "FAST KILL").gameObject;
		h.fastKillHUD.SetActive(false);
		SwitchWeaponButton sw = Obj("Switch weapon", hud).AddComponent<SwitchWeaponButton>();
		sw.transform.localPosition = new Vector3(500, -200, 0);
		sw.weapon = Sprite("Weapon", sw.transform, "weapon", 80, 40).gameObject.AddComponent<SpriteChanger>();
		// The weapon sprite shows white when active and gray when inactive. The glow is a separate
		// sprite.
		ColorSpriteActivationSwitch colours = sw.weapon.gameObject.AddComponent<ColorSpriteActivationSwitch>();
		colours.activeColor = Color.white;
		colours.inactiveColor = Color.gray;
		sw.glow = Sprite("Glow", sw.transform, "weapon_glow", 80, 40).gameObject.AddComponent<SpriteChanger>();
		h.switchWeaponButton = sw.gameObject;
		// The warning has a lifetime of 0, and the damage indicator lasts 1 s. Both fall back to
		// the screen border when their target is not seen.
		h.warningPrefab = Indicator("Warning", typeof(WarningIndicator), 0f);
		h.damageIndicatorPrefab = Indicator("Damage indicator", typeof(DirectionIndicator), 1f);
		GameObject reload = UIPrefab("Reload", null);
		ReloadBehavior rb = reload.AddComponent<ReloadBehavior>();
		rb.target = reload.AddComponent<UILabel>();
		((UILabel)rb.target).text = "RELOAD";
		// The reload notice uses the same timing as the wave blink: 2 s, toggling every 0.25 s.
		rb.duration = 2f;
		rb.blinkRate = 0.25f;
		h.reloadPrefab = reload;
		GameObject objective = UIPrefab("Objective complete", null, typeof(UILabel));
		objective.GetComponent<UILabel>().text = "OBJECTIVE COMPLETE";
		objective.AddComponent<BlinkBehavior>().target = objective.GetComponent<UILabel>();
		objective.GetComponent<BlinkBehavior>().duration = 2f;
		objective.GetComponent<BlinkBehavior>().blinkRate = 0.25f;
		h.objectiveCompletePrefab = objective;

		// Windows: game over, level complete, the confirmation and the first-play help.
		h.gameOverScreen = HudWindow("Game over", r, "GAME OVER").GetComponent<AbstractAppear>();
		h.bossLevelCompleteScreen = HudWindow("Level complete", r, "LEVEL COMPLETE").GetComponent<AbstractAppear>();
		h.confirmationWindow = DialogWindow("Confirmation", r);
		GameObject help = Sprite("Help", r, "help_ingame", 1280, 720).gameObject;
		// The help screen spans 1280x720. Its OK button sends EnableHUD to the help object, which
		// holds the "HUD" container.
		help.AddComponent<HelpScreenIngame>().HUD = hud.gameObject;
		Button("OK", help.transform, help, "EnableHUD", "OK");
		help.SetActive(false);
		h.helpScreenPrefab = help;
		return root;
	}

	// The player: the four characters (in character selection order) and the controller.
	static GameObject PlayerPrefab() {
		GameObject o = Prefab("PlayerController");
		CharacterData[] cs = new CharacterData[4];
		for (int i = 0; i < 4; i++) {
			// Children are named and typed from enum values 0 to 3, so array order is enum order.
			cs[i] = Obj(((CharacterData.CharacterName)i).ToString(), o.transform).AddComponent<CharacterData>();
			cs[i].characterName = (CharacterData.CharacterName)i;
		}
		o.AddComponent<PlayerController>().characters = cs;
		return o;
	}

	static GameObject Shot(string name) {
		GameObject o = UIPrefab(name, null, typeof(PlayerShot), typeof(ParticleSystem));
		o.GetComponent<PlayerShot>().duration = 0.1f;
		return o;
	}

	static GameObject Pickup(string name, PickupBehavior.PickupType type) {
		// The sprite name comes from the pickup name: "Health extend" gives
		// "pickup_health_extend". UIPrefab adds the BoxCollider, which is then sized 60x60.
		GameObject o = UIPrefab(name, "pickup_" + name.ToLowerInvariant().Replace(' ', '_'), typeof(BoxCollider));
		o.GetComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		PickupBehavior p = o.AddComponent<PickupBehavior>();
		p.pickupType = type;
		p.glow = Sprite("Glow", o.transform, "pickup_glow", 60, 60);
		p.glowDuration = 0.5f;
		// The pickup's own root serves as its sprite transform; the glow is a 60x60 child.
		p.spriteTransform = o.transform;
		return o;
	}

	// PickupController: the pickups and the standard weapon (the bonus weapons come later).
	static GameObject PickupsPrefab() {
		GameObject o = Prefab("PickupController");
		PickupController pc = o.AddComponent<PickupController>();
		pc.healthPickupPrefab = Pickup("Health", PickupBehavior.PickupType.Health);
		pc.energyPickupPrefab = Pickup("Energy", PickupBehavior.PickupType.Energy);
		pc.bonusPickupPrefab = Pickup("Bonus", PickupBehavior.PickupType.Bonus);
		// The extend pickups share the Health and Energy types and differ only by prefab.
		pc.healthExtendPickupPrefab = Pickup("Health extend", PickupBehavior.PickupType.Health);
		pc.energyExtendPickupPrefab = Pickup("Energy extend", PickupBehavior.PickupType.Energy);
		WeaponStandard w = Prefab("Standard weapon").AddComponent<WeaponStandard>();
		w.name = "Standard";
		w.damage = 1f;
		w.cadence = 0.2f;
		// The standard weapon fires at cadence 0.2 with 12 rounds, against the bonus weapon's 0.3
		// and 6. It has four separate shot prefabs and a shot sound.
		w.ammo = 12;
		w.bulletPrefab = Collectible<UIBullet>("Bullet", "bullet").gameObject;
		w.shotPrefab = Shot("Shot");
		w.shotHitPrefab = Shot("Shot hit");
		w.shotElementPrefab = Shot("Shot element");
		w.shotDropshipPrefab = Shot("Shot dropship");
		w.shotSound = "standardShot";
		w.mainSpriteName = "weapon_standard";
		w.glowSpriteName = "weapon_standard_glow";
		w.buttonSpriteName = "button_standard";
		pc.weaponStandardPrefab = w.gameObject;
		// This runs after pc exists, because BonusWeapons stores its pickup on it.
		BonusWeapons(pc); // example/Hud.cs
		return o;
	}
}
