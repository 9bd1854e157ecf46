using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Commands;

// G11: each boss level played from the host; the host sends the animation events the Animator stand-in does not raise.
public class BossTests {
	static PlayerController Player { get { return PlayerController.Instance; } }

	static void Play(string level) {
		Engine.Reset();
		Host.Start(null);
		Run("frames 200", "load " + level, "frames 3", "tap Help/OK", "frames 40");
	}

	// A tap on the object's place on screen with the current weapon (reloading first when low).
	static void Shoot(string path, int times = 1) {
		for (int i = 0; i < times; i++) {
			if (Player.GetCurrentWeapon().GetCurrentAmmo() < 2)
				Run("send HUDController OnReload");
			Click(Host.Find(path), Camera.main);
			Run("frames 6");
		}
	}

	static BossHealth Bar(string boss) { return Host.Find(boss + " health").GetComponent<BossHealth>(); }
	static float Fill(BossHealth b) { return b.fillSprite.type == UISprite.Type.Filled ? b.fillSprite.fillAmount * 20 / 300 : b.fillSprite.width / 300f; }
	static int Lit(BossHealth b) { return b.GetComponentsInChildren<WeakPoint>().Count(w => w.target.color == w.lightColor); }
	static bool Told(string text) { return Engine.AllObjects().Any(o => o.name == "Help message(Clone)" && o.GetComponent<UILabel>().text == text); }
	static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).GetValue(o); }

	static void AssertLevelEnds(string next) {
		Assert.True(Host.Find("Level complete").activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Player.IsMissionCompleted());
		Assert.NotEqual(LevelAssetDescription.LevelStatus.LOCKED, LevelManager.Instance.GetLevelStatus(next));
	}

	[Fact]
	public void WaspFallsOnlyOnceItsEnginesAreGone() {
		Play("Nexus");
		BossHealth bar = Bar("Dropship");
		Assert.True(bar.gameObject.activeInHierarchy);
		Assert.True(Host.Find("Dropship/Body").renderer.enabled);
		Assert.Equal(4, Lit(bar));
		float health = Player.GetHealth();
		Run("send Dropship OnAppearEndEvent", "frames 100");
		Assert.True(Told("DESTROY THE ENGINES!"));
		Assert.Equal(health - 1, Player.GetHealth());

		Shoot("Dropship/Body", 2); // shut while the engines run
		Assert.Equal(1f, Fill(bar));
		string[] engines = { "MLEFT1", "MRIGHT1", "MLEFT2", "MRIGHT2" };
		for (int i = 0; i < 4; i++) {
			Shoot("Dropship/Engine " + engines[i], 2);
			Assert.Equal(3 - i, Lit(bar));
		}
		Assert.True(Told("DEFEAT WASP!"));
		Host.Find("Dropship/Body").GetComponent<DamageController>().ApplyDamage(100, new DamageTypeSkill()); // shockwaves do nothing
		Assert.Equal(1f, Fill(bar));
		Shoot("Dropship/Body", 3);
		Assert.Equal(0.25f, Fill(bar));
		Shoot("Dropship/Body");
		Assert.True(Host.Find("Dropship/Explosion").activeSelf);
		Run("send Dropship OnDeathInitEvent", "send Dropship OnDeathEndEvent");
		AssertLevelEnds("GARDEN");
	}

	[Fact]
	public void BlurDiesWhenItsCopiesFallWhileItIsDown() {
		Play("Vendetta");
		Run("frames 240"); // the copies come in one by one
		BossHealth bar = Bar("Blur");
		Assert.True(bar.gameObject.activeInHierarchy);
		Assert.Equal(2, Lit(bar));
		string[] names = { "Blur", "Blur 2", "Blur 3" };
		foreach (string n in names)
			Run("send \"" + n + "\" OnAppearInitEvent", "send \"" + n + "\" OnAppearEndEvent");
		Assert.True(Told("KILL THE REAL BLUR!"));
		string real = names.Single(n => !Field<bool>(Host.Find(n).GetComponent<BlurBehavior>(), "_copy"));
		string[] copies = names.Where(n => n != real).ToArray();
		float health = Player.GetHealth();
		Run("send \"" + real + "\" OnShootInitEvent");
		Assert.Equal(health - 1, Player.GetHealth());

		Host.Find(real + "/Body").GetComponent<DamageController>().ApplyDamage(100, new DamageTypeSkill()); // shockwaves do nothing
		Shoot(copies[0]); // copies do not show on the bar
		Assert.Equal(1f, Fill(bar));
		Shoot(real);
		Assert.Equal(2 / 3f, Fill(bar), 2);

		Player.GetCurrentWeapon().damage = 100;
		Shoot(copies[0]); // a copy killed while the real one stands is back in 3.5 s, from the spare Blur
		Assert.Equal(1, Lit(bar));
		Run("frames 110");
		Assert.Equal(2, Lit(bar));
		Assert.True(Host.Find("Blur 4/Body").renderer.enabled);
		Run("frames 100", "send \"Blur 4\" OnAppearEndEvent");

		Shoot(real); // down, it heals back over 12 s while a copy stands
		Assert.Equal(0f, Fill(bar), 1);
		Assert.True(Told("KILL THE COPIES!"));
		Shoot(copies[1]);
		Shoot("Blur 4");
		Assert.Equal(0, Lit(bar));
		Run("send \"" + real + "\" OnDeathOriginalEvent", "send \"" + real + "\" OnDeathOriginalEndEvent");
		AssertLevelEnds("BACKBONE");
	}

	[Fact]
	public void PhaseHealsFromItsBarrelsUntilTheyAreGone() {
		Play("Showdown");
		BossHealth bar = Bar("Phase");
		Assert.True(bar.gameObject.activeInHierarchy);
		Assert.Empty(bar.GetComponentsInChildren<WeakPoint>()); // no weak points: three health levels
		Run("send Phase OnTeleportInitEvent", "send Phase OnTeleportEndEvent", "frames 30");
		Assert.True(Host.Find("Phase/Body").renderer.enabled);
		Assert.True(Host.Find("Barrel 11").collider.enabled);
		float health = Player.GetHealth();
		Run("send Phase OnShootInitEvent", "send Phase OnShootEndEvent");
		Assert.Equal(health - 1, Player.GetHealth());

		Host.Find("Phase/Body").GetComponent<DamageController>().ApplyDamage(100, new DamageTypeSkill()); // shockwaves do nothing
		Shoot("Phase", 3);
		Assert.Equal(0.25f, Fill(bar));
		Shoot("Phase"); // below half it heals from the barrels, untouchable
		Assert.Equal(0.25f, Fill(bar));
		Run("send Phase OnHealInitEvent", "frames 60");
		Assert.True(Told("DON'T LET HIM RECHARGE!"));
		Assert.InRange(Fill(bar), 0.3f, 0.99f);
		Run("send Phase OnHealEndEvent");
		Assert.Equal(1f, Fill(bar));
		Shoot("Barrel 11", 2);
		Shoot("Barrel 12", 2);
		Assert.True(Told("DEFEAT PHASE!"));

		Player.GetCurrentWeapon().damage = 100;
		for (int i = 0; i < 2; i++) { // a level down, it teleports away and comes back with its barrels
			Shoot("Phase");
			Run("send Phase OnTeleportEndEvent", "frames 40", "send Phase OnTeleportInitEvent", "send Phase OnTeleportEndEvent", "frames 30");
			Assert.True(Host.Find("Barrel 12").renderer.enabled); // shown again after its explosion
		}
		Assert.Equal(bar.barColors[0], bar.fillSprite.color);
		Shoot("Phase");
		Run("send Phase OnDieEvent", "send Phase OnDieEndEvent");
		AssertLevelEnds("DISTRIBUTION");
	}
}
