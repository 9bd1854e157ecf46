/*
 * Drives the game through the host's typed commands to check level selection, the loading screen
 * and REBOOT's waves to their end. It also checks spawn-data parsing, trigger propagation, the
 * kill streak and level unlocking directly on the game's classes. Scene tests share Start, which
 * resets the engine, loads prefs from a given file and answers the first-login advice; PlayReboot
 * then loads the level past its help. Until steps one frame at a time, so waits follow game
 * timing. Reflection sets SpawnController's private lists and clears the CheatManager singleton so
 * a cheat does not reach the next test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using Status = LevelAssetDescription.LevelStatus;
using static Commands;

// G7-G8: level selection, the loading screen, playing REBOOT's waves to its end; the rules they rest on.
public class LevelTests {
	/// <summary>
	/// Checks the condition before each frame and gives up after 900 frames, then asserts it, so a
	/// wait that never ends fails the test instead of hanging.
	/// </summary>
	static void Until(Func<bool> done) { for (int i = 0; i < 900 && !done(); i++) Run("frames 1"); Assert.True(done()); }

	/// <summary>
	/// The prefs file is set before LoadPrefs so progress comes from that file; G7 passes the same
	/// path twice to see saved progress survive a restart.
	/// </summary>
	static void Start(string prefs) {
		Engine.Reset();
		Engine.PrefsFile = prefs;
		Engine.LoadPrefs();
		Host.Start(null);
		Run("frames 200", "tap First login advice/No", "frames 20");
	}

	// The soldier that spawn event ev brought, once it is there.
	static StandardSoldierBehavior Soldier(int ev) {
		// Waiting for a visible soldier of that spawn event lets the caller click it at once.
		Until(() => StandardSoldierBehavior.GetSpawnedStdSoldiers().Any(s => s.spawnEvent == ev && s.isVisible));
		return StandardSoldierBehavior.GetSpawnedStdSoldiers().First(s => s.spawnEvent == ev);
	}

	/// <summary>
	/// Clicks the Body child when there is one, else the object itself, through the main camera,
	/// and lets six frames pass after each click.
	/// </summary>
	static void Shoot(Component target, int times = 1) {
		for (int i = 0; i < times; i++) {
			Click((target.transform.Find("Body") ?? target.transform).gameObject, Camera.main);
			Run("frames 6");
		}
	}

	/// <summary>
	/// Loads the level directly, skipping selection and the loading screen.
	/// </summary>
	static void PlayReboot() { Run("load Reboot", "tap Help/OK", "frames 1"); }

	[Fact]
	public void G7_LevelSelectionLoadingScreenAndPlayedLevelKeptOverRestart() {
		// A fresh temporary file per run, so no earlier run's progress is read; the finally block
		// deletes it.
		string prefs = Path.Combine(Path.GetTempPath(), "level-tests-" + Guid.NewGuid() + ".txt");
		List<string> log = new List<string>();
		try {
			Start(prefs);
			Run("tap Game", "frames 20", "tap Select", "frames 30");
			LevelThumbnail[] thumbs = Host.Find("Scene selection").GetComponentsInChildren<LevelThumbnail>();
			Func<int, float> state = i => thumbs[i].thumbnail.material.GetFloat("_estado"); // status + 1
			Assert.Equal(15, thumbs.Length);
			// On a first run the first level's value differs from the second's and the last's, and
			// the next check shows it is the only one of the 15 that does.
			Assert.Equal(new[] { 2f, 3f, 3f }, new[] { state(0), state(1), state(14) });
			Assert.Single(thumbs, t => t.thumbnail.material.GetFloat("_estado") != 3f);

			Click(thumbs[1].gameObject); // one of 15 same-named thumbnails: by its pixel
			Assert.Equal(new[] { "NEXUS", "Objective: Kill the boss!", "nexus_thumbnail" },
				new[] { Host.Find("Scene information/Level name").GetComponent<UILabel>().text, Host.Find("Scene information/Mission").GetComponent<UILabel>().text,
					Host.Find("Scene information/Thumbnail").GetComponent<UITexture>().mainTexture.name });
			Run("tap Play", "frames 1");
			Assert.Equal("menu", Application.loadedLevelName); // locked

			Click(thumbs[0].gameObject);
			Assert.Equal("Objective: Survive 2 waves!", Host.Find("Scene information/Mission").GetComponent<UILabel>().text);
			// Registered just before Play, so the ad message logged on Play is caught.
			Application.RegisterLogCallback((text, stack, type) => log.Add(text));
			Run("tap Play", "frames 3");
			Assert.Equal("Loading_screen", Application.loadedLevelName);
			Assert.Contains("[Ad] interstitial shown", log);
			Assert.Equal("Objective: Survive 2 waves!", Host.Find("Loading screen/Mission").GetComponent<UILabel>().text);
			// The Play label stays hidden until loading finishes; after 80 frames the bar is full
			// and it reads PLAY.
			Assert.False(Shown("Loading screen/Play/Label"));
			Run("frames 80");
			Assert.Equal(1f, Host.Find("Loading screen/Progress").GetComponent<UISprite>().fillAmount);
			Assert.Equal("PLAY", Host.Find("Loading screen/Play/Label").GetComponent<UILabel>().text);
			Run("tap Loading screen/Play", "frames 5");
			Assert.Equal("Reboot", Application.loadedLevelName);
			Assert.Equal(Host.Find("Camera Pivot/Main Camera").camera, Camera.main);
			// Each controller exists once after the load, so none carried over from the menu as a
			// duplicate.
			foreach (Type t in new[] { typeof(HUDController), typeof(InputController), typeof(GameController), typeof(SpawnController) })
				Assert.Single(UnityEngine.Object.FindObjectsOfType(t));
			// The level list is saved encrypted; once decrypted, REBOOT's entry reads status 0
			// after being played from the loading screen.
			Assert.Contains("{\"name\":\"REBOOT\",\"status\":0,", Encrypt.CreateInstance("communication").DecryptString(PlayerPrefs.GetString("leveljson")));

			// Quitting and starting again from the same file acts as a restart; the first
			// thumbnail's value has changed from 2 to 1 while the second's is still 3.
			Run("quit");
			Start(prefs);
			Run("tap UI Root/Back", "frames 20", "tap Game", "frames 20", "tap Select", "frames 30");
			thumbs = Host.Find("Scene selection").GetComponentsInChildren<LevelThumbnail>();
			Assert.Equal(new[] { 1f, 3f }, new[] { state(0), state(1) });
		} finally {
			File.Delete(prefs);
		}
	}

	[Fact]
	public void G8_WavesShotsScorePickupsObjectiveAndLevelEnd() {
		Start(null);
		PlayReboot();
		PlayerController player = PlayerController.Instance;
		ScoreController score = ScoreController.Instance;
		// A zone's free soldier is picked at random, also within one second.
		Assert.Equal(2, Enumerable.Range(0, 40).Select(i => SoldierBehavior.GetSoldierByZone("left")).Distinct().Count());
		// Wave 1: soldier 1, then (spawn_one) a shielded soldier on the right; both killed before they shoot.
		StandardSoldierBehavior first = Soldier(1);
		// Spawn event 1 and soldier id 1 coincide here; in wave 2 they do not.
		Assert.Equal(1, first.id);
		Shoot(first);
		StandardSoldierBehavior shielded = Soldier(2);
		Assert.Equal("right", shielded.zone);
		Assert.Equal(1, shielded.shieldType);
		Shoot(shielded, 3); // 2 for the shield, then its health
		// Four hits so far, one on the first soldier and three on the shielded one, have killed
		// neither.
		Assert.Equal(0, player.GetEnemiesKilled());
		Shoot(shielded);
		Shoot(first);
		// The second hit on the first soldier kills it, so both kills count and the streak reaches
		// 2.
		Assert.Equal(new[] { 2, 2 }, new[] { player.GetEnemiesKilled(), score.KillStrike });
		Assert.True(Shown("Kill streak") && Shown("Fast kill"));
		// Health is untouched because both died before shooting.
		Assert.Equal(10f, player.GetHealth());
		Run("frames 1");
		Assert.Equal(150 + 200 + 100, score.GetPlayerScore()); // fast kills, the streak's second kill, the multi-kill
		// The health pickup (death_one of soldier 1) and the barrel (death_one of the shielded one).
		Until(() => Shown("Center/Health(Clone)"));
		Run("frames 5", "tap Center/Health(Clone)", "frames 20");
		Assert.False(Shown("Center/Health(Clone)"));
		// Waits until the first scene item is the one spawn event 4 brought, so the shots go to
		// it.
		Until(() => SceneItemBehavior.GetAllSceneItems()[0].spawnEvent == 4);
		Shoot(SceneItemBehavior.GetAllSceneItems()[0], 2);
		Until(() => Shown("Wave complete(Clone)"));
		// The banner shows while the sequence number is still 1 and is gone once it turns 2.
		Assert.Equal(1, SpawnController.Instance.GetCurrentSeqNumber());
		Until(() => SpawnController.Instance.GetCurrentSeqNumber() == 2);
		Assert.False(Shown("Wave complete(Clone)"));
		Assert.Equal(0, score.KillStrike); // no kill within 5 s
		// Wave 2: a hit on its first soldier brings soldier 4 (damage_one, health + 1); both shoot the player.
		Run("touch 1140 60", "touch 1140 90", "touch", "frames 3");
		// Spawn event numbers start again in each wave: event 1 of wave 2 is a different soldier.
		StandardSoldierBehavior left = Soldier(1);
		Shoot(left);
		StandardSoldierBehavior fourth = Soldier(2);
		Assert.Equal(4, fourth.id);
		// Waits until the soldiers' shots have taken health below 9.
		Until(() => player.GetHealth() < 9);
		Shoot(left);
		Shoot(fourth, 3);
		Assert.Equal(4, player.GetEnemiesKilled());
		Until(() => Shown("Center/Energy(Clone)"));
		Assert.True(Shown("Center/Health(Clone)")); // drop_health 100
		float health = player.GetHealth();
		Run("frames 5", "tap Center/Health(Clone)", "tap Center/Energy(Clone)", "frames 20");
		// Tapping both pickups raises health by exactly 2.
		Assert.Equal(health + 2, player.GetHealth());
		// Two waves survived: REBOOT is completed, NEXUS unlocked, the objective shown.
		Until(() => Shown("Confirmation"));
		Assert.True(player.IsMissionCompleted());
		Assert.Equal(new object[] { true, Status.NOT_PLAYED }, new object[] { LevelManager.Instance.IsLevelCompleted("REBOOT"), LevelManager.Instance.GetLevelStatus("NEXUS") });
		Run("tap Confirmation/OK");
		// Wave 3 is wave 2 again; then losing all health ends the level as complete.
		Until(() => SpawnController.Instance.GetCurrentSeqNumber() == 3);
		// Both wave 1 soldiers are dead, so health is lost only to this wave's fire after the
		// kill.
		Shoot(Soldier(1));
		Until(() => Shown("Level complete"));
		Assert.False(Shown("Game over"));
		// The level end stops game time.
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void LosingAllHealthBeforeTheObjectiveIsGameOver() {
		Start(null);
		PlayReboot();
		// No shot is fired, so the soldiers' fire drains health within Until's 900 frames.
		Until(() => Shown("Game over"));
		Assert.False(Shown("Level complete"));
		Assert.False(PlayerController.Instance.IsMissionCompleted());
		Assert.True(GameController.Instance.gameOver);
		Run("tap Game over/Restart", "frames 80", "tap Loading screen/Play", "frames 5"); // the level's barrel once, not the one destroyed
		Assert.Equal("Reboot", Application.loadedLevelName);
		// Single also fails on two items, so the restart did not register the barrel a second
		// time.
		Assert.True(SceneItemBehavior.GetAllSceneItems().Single() != null && SceneItemBehavior.GetFreeItemsInSpot(10).Single() != null);
	}

	[Fact]
	public void ABonusPickupFliesToTheScoreAndStartsTheScoreBonus() {
		Start(null);
		PlayReboot();
		// Spawns bonus pickup 3 at spot 9 with the level's default data, as a spawn event would.
		PickupBehavior.GetPickupById(3, PickupBehavior.PickupType.Bonus).Spawn(9, SpawnController.Instance.ldc.data.defaultData, null);
		Run("frames 5", "tap Center/Bonus(Clone)", "frames 20");
		Assert.False(Shown("Center/Bonus(Clone)"));
		// _scoreBonus is private, so reflection reads it; 5 shows the bonus started.
		Assert.Equal(5f, typeof(ScoreController).GetField("_scoreBonus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ScoreController.Instance));
	}

	/// <summary>
	/// Builds a SpawnData from JSON text; LoadData throws on input it rejects, as the last checks
	/// show.
	/// </summary>
	static SpawnData Spawn(string json) { SpawnData d = new SpawnData(); d.LoadData(JSONObject.Parse(json)); return d; }

	[Fact]
	public void SpawnDataParsesSpotsTriggersTypesAndSolvesMutators() {
		SpawnData d = Spawn("{\"event_id\":3,\"spot\":[2,\"left\",5],\"prev\":[1,2],\"prev_trigger\":\"damage_all\",\"type\":\"enemy\",\"extra\":\"super_shield\"," +
			"\"mutator\":{\"health\":{\"op\":[\"+\",\"*\"],\"value\":[4]},\"damage\":{\"op\":[\"=\"],\"value\":[7,8],\"sequence\":\"rand\"}}}");
		// The spot array mixes numbers and names: 2 and 5 go to spotInt and "left" to spotString,
		// and extra is kept upper-cased.
		Assert.Equal(new object[] { 3, "2,5", "left", "1,2", SpawnData.Trigger.damage_all, SpawnData.Type.enemy, "SUPER_SHIELD", true },
			new object[] { d.id, string.Join(",", d.spotInt), string.Join(",", d.spotString), string.Join(",", d.prev), d.prevTrigger, d.type, d.extraData, d.isStandardEnemy() });
		d.FillMutatorLists();
		Hashtable solved = d.GetMutatorsSolved();
		Assert.Equal("4", ((string[])solved["health"])[1]); // the op's own value, else the first
		// A "rand" sequence picks one of the listed values.
		Assert.Contains(((string[])solved["damage"])[1], new[] { "7", "8" });
		// The solved table is built once and the same instance is returned again.
		Assert.Same(solved, d.GetMutatorsSolved());

		SpawnData plain = Spawn("{\"event_id\":1,\"spot\":[1]}");
		// Without prev, prev_trigger or type, a spawn follows death of parent -1, is an enemy and
		// has no mutators.
		Assert.Equal(new object[] { SpawnData.Trigger.death, -1, SpawnData.Type.enemy, 0 }, new object[] { plain.prevTrigger, plain.prev[0], plain.type, plain.GetMutatorsSolved().Count });
		Assert.True(Spawn("{\"event_id\":1,\"spot\":[1],\"type\":\"enemy\",\"extra\":\"blur\"}").isBoss());
		Assert.False(Spawn("{\"event_id\":1,\"spot\":[1],\"type\":\"bonus\"}").isPickup());
		Assert.True(Spawn("{\"event_id\":1,\"spot\":[1],\"type\":\"weapon\",\"extra\":\"reaper\"}").isPickup());
		// Rejected: no event_id, no spot, an unknown enemy extra, a weapon without extra, and an
		// item with an unknown extra.
		foreach (string bad in new[] { "{\"spot\":[1]}", "{\"event_id\":1}", "{\"event_id\":1,\"spot\":[1],\"extra\":\"tank\"}",
				"{\"event_id\":1,\"spot\":[1],\"type\":\"weapon\"}", "{\"event_id\":1,\"spot\":[1],\"type\":\"item\",\"extra\":\"crate\"}" })
			Assert.Throws<Exception>(() => Spawn(bad));
	}

	[Fact]
	public void SequenceDataLinksParentsAndChildrenAndTakesDropRates() {
		DefaultData defaults = new DefaultData();
		defaults.LoadData(JSONObject.Parse("{\"drop_health\":30,\"drop_energy\":20}"));
		SequenceData q = new SequenceData();
		q.LoadData(JSONObject.Parse("{\"id\":1,\"level\":1,\"drop_energy\":5,\"spawns\":[{\"event_id\":7,\"spot\":[1]},{\"event_id\":8,\"spot\":[1],\"prev\":[7]}," +
			"{\"event_id\":9,\"spot\":[1],\"prev\":[7,8,42]}]}"), defaults);
		// Parents hold indexes into spawns, not event ids: event 9's prev [7,8,42] becomes 0,1,
		// since no spawn has id 42; children mirror them.
		Assert.Equal(new[] { "", "0", "0,1" }, q.spawns.Select(x => string.Join(",", x.parents)));
		Assert.Equal(new[] { "1,2", "2", "" }, q.spawns.Select(x => string.Join(",", x.children)));
		// drop_health comes from the defaults, 30, because the sequence has none; the sequence's
		// drop_energy 5 overrides the default 20.
		Assert.Equal(new object[] { 30, 5, false }, new object[] { q.dropHealth, q.dropEnergy, q.IsBossSeq });
		SequenceData boss = new SequenceData();
		boss.LoadData(JSONObject.Parse("{\"id\":2,\"level\":1,\"spawns\":[{\"event_id\":1,\"spot\":[1],\"extra\":\"phase\"}]}"), defaults);
		Assert.True(boss.IsBossSeq);
		// A sequence without id, level or spawns is rejected.
		foreach (string bad in new[] { "{\"level\":1,\"spawns\":[]}", "{\"id\":1,\"spawns\":[]}", "{\"id\":1,\"level\":1}" })
			Assert.Throws<Exception>(() => new SequenceData().LoadData(JSONObject.Parse(bad), defaults));
	}

	[Fact]
	public void SpawnEventTriggersChildrenOnOneOrAllParents() {
		Engine.Reset();
		SequenceData q = new SequenceData();
		string[] triggers = { "death_one", "death_all", "damage_one", "damage_all", "spawn_one", "spawn_all" };
		q.LoadData(JSONObject.Parse("{\"id\":1,\"level\":1,\"spawns\":[{\"event_id\":1,\"spot\":[1]},{\"event_id\":2,\"spot\":[2]}" +
			string.Concat(triggers.Select((t, i) => ",{\"event_id\":" + (i + 3) + ",\"spot\":[1],\"prev\":[1,2],\"prev_trigger\":\"" + t + "\"}")) + "]}"), new DefaultData());
		SpawnController sc = new GameObject("SpawnController").AddComponent<SpawnController>();
		Action<string, object> set = (f, v) => typeof(SpawnController).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sc, v);
		// Events 1 and 2 start active and the rest inactive, with nothing pending, as if the
		// sequence had just begun.
		ArrayList pending = new ArrayList(), active = new ArrayList { q.spawns[0], q.spawns[1] };
		set("activeSequence", q);
		set("activeSpawns", active);
		set("timePendingSpawns", pending);
		set("inactiveSpawns", new ArrayList(q.spawns.Skip(2).ToList()));
		// Each spawn starts with all its parents still to check, for the triggers that wait on
		// every parent.
		foreach (SpawnData d in q.spawns)
			d.parentsToCheck = new List<int>(d.parents);
		Func<string> ids = () => string.Join(",", pending.Cast<SpawnData>().Select(d => d.id));
		// Trace: spawning 1 releases 7; spawning 2 completes spawn_all for 8; "picked" and a hit
		// on 9, which is no parent, add nothing; the first hit on 1 releases 5 and the second adds
		// no copy; a hit on 2 completes damage_all for 6; 2's death releases 3 and 1's death
		// completes death_all for 4.
		foreach (var (ev, what, want) in new[] { (1, "spawn", "7"), (2, "spawn", "7,8"), (1, "picked", "7,8"), (9, "hit", "7,8"), (1, "hit", "7,8,5"),
				(1, "hit", "7,8,5"), (2, "hit", "7,8,5,6"), (2, "death", "7,8,5,6,3"), (1, "death", "7,8,5,6,3,4") }) {
			sc.SpawnEvent(ev, -1, what);
			Assert.Equal(want, ids());
		}
		// Both parents have died, so no spawn is left active.
		Assert.Empty(active);
	}

	[Fact]
	public void KillStreakCountsFromItsThresholdAndEndsOnAHitOrALateKill() {
		Start(null);
		PlayReboot();
		CheatManager.Instance.ManageCode("invincible"); // no soldier shot resets the streak here
		try {
			ScoreController sc = ScoreController.Instance;
			StandardSoldierBehavior s = Host.Find("Soldier 3").GetComponent<StandardSoldierBehavior>();
			// The streak label stays hidden after one kill and shows 2 after the second.
			sc.ScoreKill(s);
			Assert.False(Shown("Kill streak"));
			sc.ScoreKill(s);
			Assert.Equal(2, sc.KillStrike);
			Assert.Equal("2", Host.Find("Kill streak/Value").GetComponent<UILabel>().text);
			// A hit on the player ends the streak.
			sc.PlayerHit();
			Assert.False(Shown("Kill streak"));
			sc.ScoreKill(s);
			// 160 frames between kills are too long, so the next kill starts a new streak at 1.
			Run("frames 160");
			sc.ScoreKill(s);
			Assert.Equal(1, sc.KillStrike);
		} finally {
			// Clears the singleton so invincibility does not carry into other tests.
			typeof(CheatManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}

	[Fact]
	public void LevelManagerNextPreviousAndUnlock() {
		Engine.Reset();
		LevelManager lm = new LevelManager();
		// Lookups match names exactly: "reboot" finds nothing; BELTS has no next level and REBOOT
		// no previous one.
		Assert.Equal(new[] { "NEXUS", null, null, "REBOOT", null }, new[] { lm.GetNextLevel("REBOOT"), lm.GetNextLevel("BELTS"), lm.GetPreviousLevel("REBOOT"),
			lm.GetPreviousLevel("NEXUS"), lm.GetNextLevel("reboot") });
		lm.SetLevelStatus("NEXUS", Status.PLAYED);
		lm.UnlockNextLevel("REBOOT"); // NEXUS already open: it stays played, REBOOT's completion is still saved
		lm.UnlockNextLevel("BELTS");
		// A new LevelManager reads back the saved statuses; GARDEN, never unlocked, stays locked.
		LevelManager back = new LevelManager();
		Assert.Equal(new object[] { true, true, Status.PLAYED, Status.LOCKED },
			new object[] { back.IsLevelCompleted("REBOOT"), back.IsLevelCompleted("BELTS"), back.GetLevelStatus("NEXUS"), back.GetLevelStatus("GARDEN") });
	}
}
