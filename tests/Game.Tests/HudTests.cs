using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Commands;

public class HudTests {
	static void Press(string at, int frames = 0) { Run("touch " + at, "frames " + frames, "touch", "frames 3"); }
	static int Ammo() { return PlayerController.Instance.GetCurrentWeapon().GetCurrentAmmo(); }

	// G9: touches and HUD buttons in a level (Garden: one soldier, then a weapon pickup).
	[Fact]
	public void PlayerControlsAndHud() {
		Engine.Reset();
		Host.Start(null);
		Run("gyro 0 0 0"); // a device with a gyroscope, lying flat
		Run("frames 200", "tap First login advice/No", "frames 20", "load Garden", "frames 5", "tap Help/OK", "frames 70");
		PlayerController p = PlayerController.Instance;
		Transform cam = Camera.main.transform;
		Run("tap Center/Barracuda(Clone)", "frames 20");
		Assert.Equal("Barracuda", p.GetCurrentWeapon().name);
		Assert.Equal("weapon_barracuda", Host.Find("Ammo/Weapon").GetComponent<UISprite>().spriteName);
		Press("900 500");
		Assert.Equal(5, Ammo());
		Press("1140 160"); // the switch weapon button
		Assert.Equal("Standard", p.GetCurrentWeapon().name);
		Assert.Equal("weapon_barracuda_glow", Host.Find("Switch weapon/Glow").GetComponent<UISprite>().spriteName);
		Assert.True(Host.Find("Switch weapon/Weapon").GetComponent<UISprite>().isVisible); // the other weapon's icon
		Press("900 500", 5);
		Press("900 500", 5); // a tap shoots, one shot each cadence (0.2 s)
		Assert.Equal(10, Ammo());
		Run("touch 1140 60", "touch 1140 90", "touch", "frames 3"); // a swipe up on the ammo bar reloads
		Assert.Equal(12, Ammo());
		float yaw = cam.eulerAngles.y;
		Run("touch 640 360", "touch 700 360", "touch", "frames 3");
		Assert.NotEqual(yaw, cam.eulerAngles.y);
		Assert.Equal(12, Ammo());
		Run("touch 900 500", "frames 20");
		Assert.NotNull(Host.Find("Shockwave load(Clone)"));
		Press("900 500"); // released before it goes off: the load is dropped, no energy spent
		Assert.Null(Host.Find("Shockwave load(Clone)"));
		Assert.Equal(100f, p.GetShieldEnergy());
		float health = p.GetHealth();
		Press("140 660", 120); // the avatar holds the shield over a soldier's shot (cadence 3 s): no damage, energy drains
		Assert.Equal(health, p.GetHealth());
		Assert.InRange(p.GetShieldEnergy(), 78f, 81f);

		// Gyroscope mode, set in the pause menu's setup: the device turns the camera, the crosshair and HUD buttons shoot.
		Run("gyro 90 0 0", "touch 1240 680", "touch", "tap Setup", "tap Setup/Gyroscope", "tap Setup/Save", "tap ResumeGame", "frames 30"); // held upright
		Assert.True(Host.Find("HUD/Crosshair").activeInHierarchy && Host.Find("HUD/Shoot").activeInHierarchy);
		yaw = cam.eulerAngles.y;
		Run("gyro 60 90 90", "frames 30", "touch 900 500", "touch 1000 500", "touch", "frames 3"); // turned 30 degrees to the right; touches no longer look or shoot
		Assert.Equal(-30f, Mathf.DeltaAngle(yaw, cam.eulerAngles.y), 1);
		Assert.Equal("RGBA(0.996, 0.773, 0.000, 1.000)", Host.Find("HUD/Crosshair").GetComponent<UISprite>().color.ToString()); // no enemy under it
		Assert.Equal(12, Ammo());
		Press("1200 240");
		Assert.Equal(11, Ammo());
		float energy = p.GetShieldEnergy();
		Press("1200 360", 90);
		Assert.Equal(energy - 23f, p.GetShieldEnergy(), 3); // the shockwave button costs 23 % of the energy
		Assert.Equal("OBJECTIVE COMPLETE", Text("Confirmation/Title")); // it killed the wave's soldier
	}

	static bool Music() { return AudioController.Instance.GetAudioSource("Garden").isPlaying; }

	// G10: the pause menu (Escape), its help, setup, main menu, restart and next level; the help on first play.
	[Fact]
	public void PauseMenuAndHelp() {
		Engine.Reset();
		Host.Start(null);
		Run("frames 200", "tap First login advice/No", "frames 20", "load Garden", "frames 5");
		Assert.True(Shown("HUDController/Help") && Time.timeScale == 0f); // first play: the help, time stopped
		Run("tap Help/OK", "frames 5");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Music());

		Run("frames 70", "key Escape", "frames 3"); // the soldier is out
		Assert.True(Shown("Pause menu") && Shown("Mission bar") && !Shown("Next level") && Time.timeScale == 0f && !Music());
		Assert.Equal("Objective: Survive 1 waves!", Text("Pause menu/Mission"));
		Run("tap Pause menu/Help");
		Assert.True(Shown("HUDController/Help") && !Shown("HUDController/HUD"));
		Run("tap Help/OK");
		Assert.True(Shown("HUDController/HUD") && Time.timeScale == 0f); // still paused

		Run("tap Pause menu/Setup", "frames 10", "tap Setup/Sensitivity", "tap Setup/Save", "frames 10"); // the slider's middle: 5
		Assert.Equal(5f, PlayerPrefs.GetFloat("sensitivity"));
		Run("tap Pause menu/Setup", "frames 10", "tap Setup/Audio", "tap Setup/Cancel", "frames 10");
		Assert.Equal(1, PlayerPrefs.GetInt("audio"));
		Run("tap Pause menu/Setup", "frames 10");
		Assert.True(Host.Find("Setup/Audio").GetComponent<UIToggle>().value); // Cancel restored it
		Assert.False(Host.Find("Setup/Gyroscope/Checkmark").GetComponent<UISprite>().isVisible); // no gyroscope: off
		Run("key Escape", "frames 10"); // Escape closes the setup, back to the pause menu
		Assert.True(Shown("Pause menu") && !Shown("HUDController/Setup"));
		Run("tap ResumeGame", "frames 3");
		Assert.True(!Shown("Pause menu") && Time.timeScale == 1f && Music());

		Run("key Escape", "tap Main menu", "tap Main menu confirmation/No");
		Assert.True(Shown("Pause menu/Main menu") && Application.loadedLevelName == "Garden");
		Run("tap Main menu", "tap Main menu confirmation/Yes", "frames 10");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);

		Run("load Garden", "frames 5"); // played before: no help
		Assert.True(!Shown("HUDController/Help") && Time.timeScale == 1f);
		Run("frames 60");
		Assert.True(Host.Find("Soldier 1/Body").renderer.enabled); // the soldiers of the level left are forgotten
		Run("key Escape", "tap RestartGame", "frames 80", "tap Loading screen/Play", "frames 5");
		Assert.True(Application.loadedLevelName == "Garden" && Time.timeScale == 1f && !GameController.Instance.paused);
		Run("frames 40", "touch 900 500", "frames 90", "touch", "frames 30", "tap Confirmation/OK"); // a shockwave kills the wave: objective complete
		Run("key Escape");
		Assert.True(Shown("Next level") && !Shown("Mission bar"));
		Run("tap Next level", "frames 10");
		Assert.True(Shown("Level complete"));
	}

	// The rules under these jobs, from a first play of Garden with the help closed.
	static void Play() {
		Engine.Reset();
		Host.Start(null);
		Run("frames 200", "tap First login advice/No", "frames 20", "load Garden", "frames 5", "tap Help/OK");
	}

	class Recorder : InputListener {
		public List<TouchEvent> events = new List<TouchEvent>();
		public void OnInput(InputEvent e) { events.Add((TouchEvent)e); }
	}

	// InputController: a touch on nothing gives press, drag (with its delta) and release (with the press time); none on a HUD button, while paused or in gyroscope mode.
	[Fact]
	public void TouchesToInputEvents() {
		Play();
		Recorder r = new Recorder();
		InputController.Instance.RegisterInputListener(r);
		Run("touch 900 500", "touch 930 500", "frames 3", "touch");
		Assert.Equal(new[] { TouchEvent.EventType.PRESS, TouchEvent.EventType.DRAG, TouchEvent.EventType.RELEASE }, r.events.Select(e => e.GetEventType()));
		Assert.Equal(new Vector2(900, 500), r.events[0].GetScreenPosition());
		Assert.Equal(new Vector2(30, 0), r.events[1].GetDragDelta());
		Assert.Equal(5 * Host.Frame, r.events[2].GetPressTime(), 3);
		r.events.Clear();
		Run("touch 1240 680", "touch", "touch 900 500", "touch", "tap ResumeGame"); // the pause button, then a touch while paused
		InputController.Instance.SetGyroscope(true);
		Run("touch 900 500", "touch");
		Assert.Empty(r.events);
	}

	// The standard weapon: one shot a cadence; empty, it asks for a reload; a reload refills it and returns its own bullets, none within 1 s of the last.
	[Fact]
	public void WeaponAmmoAndReload() {
		Play();
		Weapon w = PlayerController.Instance.GetCurrentWeapon();
		Press("900 500");
		Press("900 500"); // 0.17 s later
		Assert.Equal(11, w.GetCurrentAmmo());
		for (int i = 0; i < 12; i++)
			Press("900 500", 4);
		Assert.Equal(0, w.GetCurrentAmmo());
		Assert.True(Shown("Center/Reload(Clone)"));
		HUDController.Instance.UpdateAmmo(2); // the empty bar gains two bullets, then loses them
		Assert.Equal(new[] { true, true, false }, UIBullet.allBullets.Take(3).Select(b => b.sprite.color == Color.white));
		HUDController.Instance.UpdateAmmo(-2);
		Assert.DoesNotContain(UIBullet.allBullets, b => b.sprite.color == Color.white);
		Assert.Equal(12, w.Reload());
		Run("frames 1");
		Assert.False(Shown("Center/Reload(Clone)"));
		Press("900 500", 4);
		Press("900 500", 4);
		Assert.Equal(0, w.Reload());
		Assert.Equal(10, w.GetCurrentAmmo());
		Run("frames 30");
		Assert.Equal(2, w.Reload());
		Assert.Equal(12, w.GetCurrentAmmo());
	}

	// A blink that keeps its object leaves its widget shown when it ends (the reload prompt ends hidden: 7 blinks in 2 s).
	[Fact]
	public void BlinkKeepingItsObjectEndsShown() {
		Play();
		HUDController.Instance.MustReload();
		Run("frames 1");
		ReloadBehavior blink = Host.Find("Center/Reload(Clone)").GetComponent<ReloadBehavior>();
		blink.destroyObject = false;
		Run("frames 70");
		Assert.Null(Host.Find("Center/Reload(Clone)").GetComponent<ReloadBehavior>());
		Assert.Equal(1f, blink.target.alpha);
	}

	// The shield drains 5 energy a second and drops by itself when empty; short of 23 % energy a long press shows only a red load, no shockwave.
	[Fact]
	public void ShieldEnergy() {
		Play();
		PlayerController p = PlayerController.Instance;
		Run("touch 140 660", "frames 30");
		Assert.Equal(95f, p.GetShieldEnergy(), 0);
		Assert.Equal(0.95f, Host.Find("Health/Energy").GetComponent<UISprite>().fillAmount, 2); // the energy bar
		Run("frames 600");
		Assert.True(p.GetShieldEnergy() <= 0f && !Shown("HUD/Health/Shield"));
		Run("touch", "touch 900 500", "frames 17");
		Assert.Equal("RGBA(0.447, 0.102, 0.000, 0.969)", Host.Find("Shockwave load(Clone)").GetComponent<ParticleSystem>().startColor.ToString());
		float energy = p.GetShieldEnergy();
		Run("frames 80", "touch", "frames 3");
		Assert.Equal(energy, p.GetShieldEnergy());
		Assert.Single(StandardSoldierBehavior.GetSpawnedStdSoldiers());
	}
}
