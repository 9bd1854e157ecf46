// The HUD's controls (shot, shockwave, shield, pause, switch weapon, reload swipe), its effects, the pause menu with its setup window and main-menu confirmation, the game camera's gyroscope and the bonus weapon.
using System;
using UnityEngine;

public static partial class GameScenes {
	static void HudControls(NavigationController nav) {
		// The game camera's child is found by the name "Main Camera" that CameraPrefab gives it.
		// This must run after PlayPrefabs has put the new HUD into nav.hudPrefab.
		nav.gameCameraPrefab.transform.Find("Main Camera").gameObject.AddComponent<GyroController>();
		GameObject root = nav.hudPrefab;
		HUDController h = root.GetComponent<HUDController>();
		Transform r = root.transform;
		h.shotButton.transform.localPosition = new Vector3(560, -120, 0);
		h.swButton.transform.localPosition = new Vector3(560, 0, 0);
		// Each collider matches its sprite's size: 80x80 for shoot and shockwave, 64 for the
		// avatar, 40 for pause.
		Listen(h.shotButton, HUDEvent.EventType.SHOT, 80, 80);
		Listen(h.swButton, HUDEvent.EventType.SHOCKWAVE, 80, 80);
		Listen(h.avatarSprite.gameObject, HUDEvent.EventType.SHIELD, 64, 64);
		Listen(h.pauseSprite.gameObject, HUDEvent.EventType.PAUSE, 40, 40);
		Listen(h.switchWeaponButton, HUDEvent.EventType.SW_WEAPON, 80, 40);
		// The ammo table already carries a BoxCollider from HudPrefab for this listener.
		h.ammoTable.gameObject.AddComponent<ReloadListener>();
		h.shieldPrefab = UIPrefab("Shield FX", null, typeof(ParticleSystem));
		h.shockwavePrefab = UIPrefab("Shockwave FX", null, typeof(ParticleSystem));
		h.shockwaveLoadPrefab = UIPrefab("Shockwave load", null, typeof(ShockwaveLoad), typeof(ParticleSystem));
		// The shield impact is the only one of these effect prefabs that gets a sprite.
		h.shieldImpactPrefab = UIPrefab("Shield impact", "shield_impact", typeof(UIAnchor), typeof(ShieldImpact));
		h.scoreBonusPrefab = UIPrefab("Score bonus", null, typeof(UILabel));
		h.scoreBonusPrefab.GetComponent<UILabel>().text = "SCORE BONUS";

		// The pause window: mission bar and buttons; the setup window and the main-menu confirmation beside it.
		GameObject pause = Sprite("Pause menu", r, "pause_window", 400, 500).gameObject;
		PauseMenu pm = pause.AddComponent<PauseMenu>();
		pm.missionLabel = Label("Mission", pause.transform, "");
		UISprite bar = Sprite("Mission bar", pause.transform, "mission_bar", 300, 20);
		pm.missionProgressBar = bar.gameObject.AddComponent<UIProgressBar>();
		pm.missionProgressBar.backgroundWidget = bar;
		pm.missionProgressBar.foregroundWidget = Sprite("Foreground", bar.transform, "mission_bar_fill", 300, 20);
		// Each name maps to the message "On" plus the name, such as "OnResumeGame", sent to the
		// pause window.
		foreach (string b in new[] { "ResumeGame", "RestartGame", "Setup", "Help" })
			Button(b, pause.transform, pause, "On" + b, b.ToUpperInvariant());
		pm.nextLevelButton = Button("Next level", pause.transform, pause, "OnNextLevel", "NEXT LEVEL");
		// This button has a collider but no UIButtonMessage. Its press is handled by the
		// MainMenuButtonBehavior added below.
		GameObject menu = Sprite("Main menu", pause.transform, "button", 160, 40).gameObject;
		menu.AddComponent<BoxCollider>().size = new Vector3(160, 40, 1);
		Label("Label", menu.transform, "MAIN MENU");
		// The confirmation hangs from the HUD root, not the pause window, so deactivating the
		// pause window does not deactivate it.
		GameObject confirm = Sprite("Main menu confirmation", r, "dialog_window", 400, 200).gameObject;
		UIDialogWindow dw = confirm.AddComponent<UIDialogWindow>();
		dw.titleText = Label("Title", confirm.transform, "MAIN MENU");
		dw.background = confirm.GetComponent<UIWidget>();
		dw.windowText = Label("Text", confirm.transform, "Leave the level?");
		// OK is a bare label here; only Yes and No are real buttons.
		dw.okButtonText = Label("OK", confirm.transform, "");
		dw.trueButtonText = Button("Yes", confirm.transform, confirm, "True", "Yes").GetComponentInChildren<UILabel>();
		dw.falseButtonText = Button("No", confirm.transform, confirm, "False", "No").GetComponentInChildren<UILabel>();
		confirm.SetActive(false);
		menu.AddComponent<MainMenuButtonBehavior>().confirmationDialog = confirm;
		pause.SetActive(false);
		h.pauseWindow = pause;

		// HudWindow returns the window already inactive and with its alpha appearance.
		GameObject setupObj = HudWindow("Setup", r, "SETUP");
		SetupWindow setup = setupObj.AddComponent<SetupWindow>();
		SetupControls(setup);
		Button("Save", setupObj.transform, setupObj, "OnSave", "SAVE");
		Button("Cancel", setupObj.transform, setupObj, "OnCancel", "CANCEL");
		setup.pauseMenu = pause;
		// The pause menu reaches the setup window through its AbstractAppear component, not its
		// GameObject.
		pm.setupWindow = setupObj.GetComponent<AbstractAppear>();
	}

	// The bonus weapon a "weapon" spawn drops: its pickup holds the weapon prefab.
	static void BonusWeapons(PickupController pc) {
		WeaponBarracuda w = Prefab("Barracuda weapon").AddComponent<WeaponBarracuda>();
		w.name = "Barracuda";
		w.damage = 1f;
		w.cadence = 0.3f;
		w.ammo = 6;
		w.impacts = 3;
		w.spread = 10f;
		w.bulletPrefab = Collectible<UIBullet>("Barracuda bullet", "bullet_barracuda").gameObject;
		// One prefab serves all four shot slots, unlike the standard weapon, which has four.
		w.shotPrefab = w.shotHitPrefab = w.shotElementPrefab = w.shotDropshipPrefab = Shot("Barracuda shot");
		w.mainSpriteName = "weapon_barracuda";
		w.glowSpriteName = "weapon_barracuda_glow";
		w.buttonSpriteName = "button_barracuda";
		// Pickup derives the sprite name "pickup_barracuda". The pickup only carries the weapon
		// prefab, which is never placed in the scene itself.
		pc.weaponBarracudaPrefab = Pickup("Barracuda", PickupBehavior.PickupType.Weapon);
		pc.weaponBarracudaPrefab.GetComponent<PickupBehavior>().weaponPickupPrefab = w.gameObject;
	}

	// A HUD button: a collider and a ButtonListener sending its press and release as a HUDEvent.
	static void Listen(GameObject o, HUDEvent.EventType action, int w, int hgt) {
		o.AddComponent<BoxCollider>().size = new Vector3(w, hgt, 1);
		ButtonListener b = o.AddComponent<ButtonListener>();
		b.buttonAction = action;
		// Only the PAUSE listener sets ignoreTimeScale; every other action leaves it false.
		b.ignoreTimeScale = action == HUDEvent.EventType.PAUSE;
	}
}
