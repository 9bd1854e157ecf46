using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// G14-G17: telemetry, social sharing, ads and the Play Games test scene, driven through the host's typed commands.
public class ServiceTests {
	readonly List<string> log = new List<string>();

	void Start(string scene, string user = null) {
		Engine.Reset();
		Application.RegisterLogCallback((m, s, t) => log.Add(m));
		if (user != null)
			PlayerPrefs.SetString("user", user);
		Host.Start(scene);
	}

	static void Run(params string[] commands) {
		foreach (string c in commands)
			Host.Run(c);
	}

	static bool Shown(string path) { GameObject o = Host.Find(path); return o != null && o.activeInHierarchy; }

	static void Until(Func<bool> done) {
		for (int i = 0; i < 400 && !done(); i++) {
			Engine.Step(Host.Frame);
			Thread.Sleep(5);
		}
		Assert.True(done());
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
			Run("send SceneController LoadLevelAsync menu", "frames 80");
			Assert.Equal("Loading_screen", Application.loadedLevelName);
			Assert.Equal(i, Count("[Ad] interstitial shown"));
			InterstitialAd next = (InterstitialAd)f.GetValue(AdController.Instance);
			Assert.NotSame(ad, next);
			Assert.True(next.IsLoaded() && !ad.IsLoaded());
			ad = next;
			Run("tap Loading screen/Play", "frames 3");
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.Equal(i, Count("[Ad] interstitial shown"));
		}
	}

	[Fact]
	public void G17_PlayGamesSceneActivatesShowsBannerAndSignsInAndOutWithTheDeviceClient() {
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
			"[Share] FACEBOOK post: \"I am playing Scourge: Ambush!\" [Scourge: Ambush | http://www.game-site.example | Scourge: Ambush | Play Scourge: Ambush for Android and IOS] picture http://www.game-site.example/logo.png",
			"[Share] TWITTER post: \"I am playing Scourge: Ambush! http://www.game-site.example/logo.png \"",
			"[Share] GOOGLEPLUS post: link http://www.game-site.example" };
		Run("tap Social/Twitter", "frames 20", "tap Social confirmation/No", "frames 20");
		Assert.False(Shown("Social confirmation"));
		for (int i = 0; i < 3; i++) {
			Run("tap Social/" + networks[i], "frames 20");
			Assert.True(Shown("Social confirmation"));
			Run("tap Social confirmation/Yes", "frames 70");
			Assert.False(Shown("Social confirmation"));
			string net = "[Share] " + networks[i].ToUpper();
			Assert.Equal(posts[i], Assert.Single(log, l => l.StartsWith(net + " post")));
			if (i < 2) // bound first, then the pending message sent
				Assert.InRange(log.IndexOf(net + ": account bound"), 0, log.IndexOf(posts[i]) - 1);
		}
		Assert.True(Shown("Publish confirmation"));
		Assert.True(Facebook.instance.IsBinded && Twitter.instance.IsBinded);
		// Score messages: the level's template with its map, score and waves played (the last one counted unfinished), the map's picture.
		SocialController social = SocialController.Instance;
		social.FBShareScore("REBOOT", "ana", 4, 1200, 3, false);
		social.TweetScore("CRASH", "ana", 0, 900, 1, true);
		Run("frames 2");
		Assert.Contains("[Share] FACEBOOK post: \"I scored 1200 points on REBOOT after 3 waves!\" [Scourge: Ambush | http://www.game-site.example | Scourge: Ambush | Play Scourge: Ambush for Android and IOS] picture http://www.highscores.example/highscore/Reboot.png", log);
		Assert.Contains("[Share] TWITTER post: \"World record on CRASH: 900 points! pic.twitter.com/7vPKbWmnBL\"", log);
		GooglePlus.instance.Authorize();
		Run("tap UI Root/User", "frames 20", "tap User info/Side buttons/Logout", "frames 20");
		Assert.Equal("", PlayerPrefs.GetString("user"));
		Assert.False(Facebook.instance.IsBinded || Twitter.instance.IsBinded || GooglePlus.instance.IsBinded);
	}

	[Fact]
	public void G14_TelemetrySessionStartsAndTheServerKeepsEachBatchOfGameplayEvents() {
		TestServer.Start();
		Start(null, "ana");
		Run("frames 200");
		TelemetricStatsSession stats = TelemetricStatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		string session = null;
		stats.StartSession("ana", (ok, result, error) => session = ok ? result : "failed " + error);
		Until(() => session != null);
		Assert.Matches("^\\w+$", session);
		string[] kept = null;
		foreach (int batch in new[] { 3, 2 }) {
			for (int i = 0; i < batch; i++) {
				Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject(), extra = new Boomlagoon.JSON.JSONObject();
				data.Add("tag", "game.wave.ended");
				data.Add("location", "REBOOT.wave" + i);
				stats.AddBatchedEvent(new TelemetricEvent(data, extra, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY));
			}
			kept = null;
			stats.CommitBatchedEvents((ok, results, errors) => kept = ok ? results : new[] { "failed " + errors[0] });
			Until(() => kept != null);
		}
		Assert.Equal(new[] { "4", "5" }, kept);
		string ended = null;
		stats.EndSession((ok, result, error) => ended = ok ? result : "failed");
		Until(() => ended != null);
		Assert.Equal("telemetry session " + session + " of ana ended with 5 events", TestServer.Output("telemetry session " + session + ".*").Value);
	}
}
