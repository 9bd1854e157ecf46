/*
 * Covers the ads, Play Games, social sharing and telemetry services by starting scenes through
 * host commands and checking captured log lines, the server's output, and object state. Start
 * resets the engine, sends every log message into log, and can set the logged-in user before the
 * scene starts. Count counts log lines by prefix. AdController's private interstitial field is
 * read by reflection to follow ad instances across loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Boomlagoon.JSON;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Commands;

// G14-G17: telemetry, social sharing, ads and the Play Games test scene, driven through the host's typed commands.
public class ServiceTests {
	/// <summary>
	/// xUnit builds a new instance per test, so each test starts with an empty log.
	/// </summary>
	readonly List<string> log = new List<string>();

	void Start(string scene, string user = null) {
		Engine.Reset();
		Application.RegisterLogCallback((m, s, t) => log.Add(m));
		if (user != null)
			PlayerPrefs.SetString("user", user);
		Host.Start(scene);
	}

	int Count(string line) { return log.Count(l => l.StartsWith(line)); }

	[Fact]
	public void G16_InterstitialLoadedAtStartShownOnEachLoadingScreenAndReloadedWhenClosed() {
		Start(null);
		Run("frames 200");
		Assert.Equal("menu", Application.loadedLevelName);
		FieldInfo f = typeof(AdController).GetField("_interstitial", BindingFlags.NonPublic | BindingFlags.Instance);
		InterstitialAd ad = (InterstitialAd)f.GetValue(AdController.Instance);
		Assert.True(ad.IsLoaded());
		Assert.Equal(1, Count("Loading interstitialAd"));
		for (int i = 1; i <= 2; i++) {
			// Each load goes through the loading screen. That shows the loaded ad once and
			// replaces it with a new loaded ad, and the old one reports not loaded.
			Run("send SceneController LoadLevelAsync menu", "frames 80");
			Assert.Equal("Loading_screen", Application.loadedLevelName);
			Assert.Equal(i, Count("[Ad] interstitial shown"));
			InterstitialAd next = (InterstitialAd)f.GetValue(AdController.Instance);
			Assert.NotSame(ad, next);
			Assert.True(next.IsLoaded() && !ad.IsLoaded());
			ad = next;
			// Returning to the menu shows no further ad; the count stays at i.
			Run("tap Loading screen/Play", "frames 3");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.Equal(i, Count("[Ad] interstitial shown"));
		}
	}

	[Fact]
	public void G17_PlayGamesSceneActivatesShowsBannerAndSignsInAndOutWithTheDeviceClient() {
		// Cleared first, so the assert proves that the scene itself made Play Games the active
		// platform.
		Social.Active = null;
		Start("play-games");
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.Contains("[Ad] banner YOUR_AD_UNIT_ID (320x50) shown at Top", log);
		Run("tap Login");
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(1, Count("[PlayGames] AndroidClient: signed in"));
		Assert.Contains("Login successful", log);
		Run("tap Logout");
		Assert.False(Social.localUser.authenticated);
		Assert.Equal(1, Count("[PlayGames] AndroidClient: signed out"));
	}

	[Fact]
	public void G15_SocialWindowConfirmsAuthorisesSharesAndUserLogoutLogsOutOfAll() {
		Start(null, "ana");
		Run("frames 200", "tap UI Root/Social", "frames 20");
		Assert.True(Shown("UI Root/Social/Facebook"));
		string[] networks = { "Facebook", "Twitter", "GooglePlus" };
		string[] posts = {
			"[Share] FACEBOOK post: \"Come and play with me!\" [",
			"[Share] TWITTER post: \"Come and play with me! http://www.game-site.example/logo.png \"",
			"[Share] GOOGLEPLUS post: link http://www.game-site.example" };
		// No closes the confirmation and posts nothing, which the single post check in the loop
		// relies on.
		Run("tap Social/Twitter", "frames 20", "tap Social confirmation/No", "frames 20");
		Assert.False(Shown("Social confirmation"));
		for (int i = 0; i < 3; i++) {
			Run("tap Social/" + networks[i], "frames 20");
			Assert.True(Shown("Social confirmation"));
			Run("tap Social confirmation/Yes", "frames 70");
			Assert.False(Shown("Social confirmation"));
			string net = "[Share] " + networks[i].ToUpper();
			// Exactly one post per network is expected. For the first two networks, the binding
			// log line must come before it.
			string post = Assert.Single(log, l => l.StartsWith(net + " post"));
			Assert.StartsWith(posts[i], post);
			if (i < 2) // bound first, then the pending message sent
				Assert.InRange(log.IndexOf(net + ": account bound"), 0, log.IndexOf(post) - 1);
		}
		Assert.True(Shown("Publish confirmation"));
		Assert.True(Facebook.instance.IsBinded && Twitter.instance.IsBinded);
		// Score messages: the level's template with its map, score and waves played (the last one counted unfinished), the map's picture.
		SocialController social = SocialController.Instance;
		// The map's name, the player, a number, the score, the waves played, and whether it was a
		// record. These match the templates asserted below.
		social.FBShareScore("REBOOT", "ana", 4, 1200, 3, false);
		social.TweetScore("CRASH", "ana", 0, 900, 1, true);
		Run("frames 2");
		Assert.Contains(log, l => l.StartsWith("[Share] FACEBOOK post: \"I scored 1200 points on REBOOT after 3 waves!\" [") && l.EndsWith("picture http://www.highscores.example/highscore/Reboot.png"));
		Assert.Contains("[Share] TWITTER post: \"World record on CRASH: 900 points! pic.twitter.com/7vPKbWmnBL\"", log);
		// Authorising Google+ too makes the logout check cover all three networks.
		GooglePlus.instance.Authorize();
		Run("tap UI Root/User", "frames 20", "tap User info/Side buttons/Logout", "frames 20");
		Assert.Equal("", PlayerPrefs.GetString("user"));
		Assert.False(Facebook.instance.IsBinded || Twitter.instance.IsBinded || GooglePlus.instance.IsBinded);
	}

	[Fact]
	public void G15_ASocialControllerTheSceneHoldsIsFoundAndShares() {
		Start("test-log");
		UnityEngine.Object.Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("SocialController")); // one in the scene, not made by Instance
		Run("frames 61"); // at most one sign-in every 2 s
		SocialController.Instance.FBShareInfo();
		Run("frames 2");
		// Instance found the scene's controller and made no second one.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SocialController>());
		Assert.Contains(log, l => l.StartsWith("[Share] FACEBOOK post: \"Come and play with me!\" ["));
	}

	[Fact]
	public void G14_ABatchCommittedBeforeTheLastOneIsAnsweredSendsOnlyTheNewEvents() {
		TestServer.Start();
		Start("test-log");
		TelemetricStatsSession stats = TelemetricStatsSession.CreateInstance("http://stats.example/rpc", false);
		string session = null;
		stats.StartSession("ana", (ok, id, e) => session = id);
		Run("frames 2");
		Action<string> add = tag => {
			JSONObject data = new JSONObject();
			data.Add("tag", tag);
			data.Add("location", "Reboot.wave1");
			stats.AddBatchedEvent(new TelemetricEvent(data, new JSONObject(), TelemetricEvent.TelemetricEventType.EV_GAMEPLAY));
		};
		add("game.wave.ended");
		add("game.wave.started");
		// The second commit follows before the first is answered. The server's closing line of 3
		// events shows that only the new event was sent again.
		stats.CommitBatchedEvents(null);
		add("player.passive.death");
		stats.CommitBatchedEvents(null); // before the first is answered, as a death soon after a wave's end
		Run("frames 10");
		stats.EndSession(null);
		Run("frames 2");
		TestServer.Output("telemetry session " + session + " of ana ended with 3 events");
	}

	[Fact]
	public void G14_PlayingALevelSendsTheSessionAndEachBatchOfGameplayEventsToTheServer() {
		TestServer.Start();
		Start(null, "ana");
		Run("frames 230", "tap Game", "frames 20", "tap Select", "frames 30", "tap Play", "frames 80", "tap Loading screen/Play", "frames 5", "tap Help/OK", "frames 60");
		// Each pair is a spawn event and the shots fired at it. Spawn 0 stands for the barrel.
		foreach (var (spawn, shots) in new[] { (1, 2), (2, 4), (0, 3) }) { // the first wave, in its order: the zone's soldier each spawn picks, then the barrel
			GameObject target = spawn == 0 ? Host.Find("Barrel 10") : StandardSoldierBehavior.GetSpawnedStdSoldiers().First(s => s.spawnEvent == spawn).transform.Find("Body").gameObject;
			for (int i = 0; i < shots; i++) {
				Click(target, Camera.main);
				Run("frames 6");
			}
			Run("frames 30");
		}
		// Waits up to 60 × 30 frames for the enemies to end the game.
		for (int i = 0; i < 60 && !Shown("Game over"); i++)
			Run("frames 30");
		Assert.True(Shown("Game over"));
		Run("frames 10");
		// The session id is taken from the death event's line, so the other tags are checked
		// against that same session.
		string session = TestServer.Output("telemetry session (\\w+) keeps gameplay event \\d+: player\\.passive\\.death").Groups[1].Value;
		string kept = "telemetry session " + session + " keeps gameplay event \\d+: ";
		foreach (string tag in new[] { "player.offensive.shot at Reboot.wave1", "game.wave.started at Reboot.wave2", "player.passive.damage at Reboot.wave2" })
			TestServer.Output(kept + tag.Replace(".", "\\."));
	}
}
