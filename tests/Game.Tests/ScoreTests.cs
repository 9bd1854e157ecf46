using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Commands;

// G12-G13 the menu's leaderboards, the game-over and level-complete screens, with the server stand-in running.
public class ScoreTests {
	const string Url = "http://stats.example/rpc"; // WWW sends it to SERVER_URL, keeping the path

	public ScoreTests() {
		TestServer.Start();
		Engine.Reset();
	}

	// A player who makes an account and logs in (the last one stays logged in), then sends a score the way the game does.
	static void Seed(string user, string tag, int score) {
		bool ok = false;
		LoginSession login = LoginSession.CreateInstance(Url, false);
		login.CreateUser(user, "pw-" + user, user + "@example.com", (s, r, e) => login.LoginUser(user, "pw-" + user, (s2, r2, e2) => ok = s2));
		Engine.Steps(4);
		Assert.True(ok);
		ok = false;
		StatsSession.CreateInstance(Url, false).SetBestUserStat(user, tag, PlayerPrefs.GetString("userToken"), score, null, (s, e) => ok = s);
		Engine.Steps(4);
		Assert.True(ok);
	}

	// The rows of a leaderboard table: rank, user, score, and whether they have the player's colour.
	static List<string> Rows(string table) {
		return Host.Find(table).transform.Cast<Transform>().Select(t => t.GetComponent<LeaderboardRow>())
			.Select(r => r.rankLabel.text + " " + r.userLabel.text + " " + r.scoreLabel.text + (r.userLabel.color == r.currentUserColor ? " *" : "")).ToList();
	}

	[Fact]
	public void G12_LeaderboardsListEachLevelsRowsAndShowFailures() {
		Seed("sc_ann", "NEXUS", 900);
		Seed("sc_bob", "NEXUS", 1500);
		Seed("sc_bob", "NEXUS", 700); // a worse score of the same user keeps the best
		Seed("sc_cy", "NEXUS", 1200);
		Host.Start(null);
		Run("frames 230", "tap \"Button bar/Table/Leaderboards\"", "frames 20");
		Assert.True(Shown("UI Root/Leaderboards"));
		Assert.Equal("REBOOT", Text("Leaderboards/Level"));
		Run("tap Leaderboards/Next", "frames 5");
		Assert.Equal("NEXUS", Text("Leaderboards/Level"));
		Assert.Equal(new[] { "1 sc_bob 1500", "2 sc_cy 1200 *", "3 sc_ann 900" }, Rows("Leaderboards/Scroll View/Table"));
		// pressed to and fro in one frame, before any answer comes: only the level shown is listed, once
		Action<string, string> taps = (first, then) => {
			for (int i = 0; i < 7; i++)
				UICamera.Tap(Host.Find("Leaderboards/" + (i % 2 == 0 ? first : then)));
			Run("frames 5");
		};
		taps("Next", "Previous");
		Assert.Equal("GARDEN", Text("Leaderboards/Level"));
		Assert.Empty(Rows("Leaderboards/Scroll View/Table"));
		taps("Previous", "Next");
		Assert.Equal(new[] { "1 sc_bob 1500", "2 sc_cy 1200 *", "3 sc_ann 900" }, Rows("Leaderboards/Scroll View/Table"));
		Run("tap Leaderboards/Previous", "frames 5", "tap Leaderboards/Previous", "frames 5");
		Assert.Equal("BELTS", Text("Leaderboards/Level"));
		Assert.Empty(Rows("Leaderboards/Scroll View/Table"));
		Assert.Equal("", Text("Leaderboards/Error"));
		string server = Environment.GetEnvironmentVariable("SERVER_URL");
		try {
			Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:9"); // nothing listens there
			Run("tap Leaderboards/Next", "frames 5");
		} finally {
			Environment.SetEnvironmentVariable("SERVER_URL", server);
		}
		Assert.Equal("Error retrieving number of leaderboard elements!", Text("Leaderboards/Error"));
	}

	static bool Until(string path, int frames = 1800) {
		for (int i = 0; i < frames / 30 && !Shown(path); i++)
			Host.Run("frames 30");
		return Shown(path);
	}

	// Into REBOOT through the loading screen and the first-play help.
	static void Level(params string[] commands) {
		Run(commands);
		Assert.True(Until("Loading screen/Play/Label"));
		Run("tap Loading screen/Play", "frames 5", "tap Help/OK", "frames 30");
		Assert.Equal("Reboot", Application.loadedLevelName);
	}

	[Fact]
	public void G13_GameOverAndLevelCompleteSendTheBestScoreListTheLevelAndShare() {
		Seed("sc_dan", "REBOOT", 5000);
		Seed("sc_eve", "REBOOT", 40);
		Seed("sc_gus", "REBOOT", 300); // the player, with an old best
		List<string> log = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => log.Add(text));
		Host.Start(null);
		Run("frames 230");
		Level("tap Game", "frames 20", "tap Select", "frames 30", "tap Play");
		Run("send ScoreController ExtraScore 1300"); // what shooting would score
		Assert.True(Until("Game over/Restart")); // the enemies kill the player
		Run("frames 10");
		Assert.Equal(new[] { "1 sc_dan 5000", "2 sc_gus 1300 *", "3 sc_eve 40" }, Rows("Game over/Scroll View/Table"));
		LeaderboardElement best = null;
		StatsSession.CreateInstance(Url, false).GetUserBestScore("sc_gus", "REBOOT", (b, ok, e) => best = b);
		Engine.Steps(3);
		Assert.Equal("{\"wave\":1,\"character\":0,\"gyroscope\":0}", best.extra.ToString());
		Transform mine = Host.Find("Game over/Scroll View/Table").transform.GetChild(1);
		Assert.True(Shown("Game over/High score"));
		Assert.Equal(mine.position.y, Host.Find("Game over/High score").transform.position.y, 3);
		Assert.False(Shown("Game over/Next level")); // NEXUS is locked

		// Sharing: each button asks first; the confirmation follows where the network is logged in.
		Run("tap Game over/Facebook", "frames 2");
		Assert.Equal("Do you want to share on your social network?", Text("Dialog/Text"));
		Run("tap Dialog/Yes", "frames 2");
		Assert.Contains(log, l => l.StartsWith("[Share] FACEBOOK post:") && l.Contains("1300") && l.Contains("REBOOT"));
		Assert.True(Shown("Confirmation"));
		// a sign-in is sent at most every 2 s, so the Twitter one waits
		Run("tap Confirmation/OK", "frames 61", "tap Game over/Twitter", "frames 2", "tap Dialog/Yes", "frames 2");
		Assert.Contains(log, l => l.StartsWith("[Share] TWITTER post:"));
		Assert.True(Host.Find("Confirmation/OK/Label").GetComponent<UILabel>().isVisible); // the OK label shows again
		Run("tap Confirmation/OK", "frames 2", "tap Game over/GooglePlus", "frames 2", "tap Dialog/Yes", "frames 2");
		Assert.Contains(log, l => l.StartsWith("[Share] GOOGLEPLUS post:"));
		Assert.False(Shown("Confirmation")); // Google+ was never logged in

		// Restart, then the level's end: no better score now, the next level is open.
		Level("tap Game over/Restart");
		LevelManager.Instance.UnlockNextLevel("REBOOT"); // what the level's unlock waves do
		Run("send GameController EndLevel", "frames 10");
		Assert.False(Shown("Level complete/High score"));
		Assert.True(Shown("Level complete/Next level"));
		Run("tap Level complete/Next level", "frames 30");
		Assert.True(Until("Loading screen/Play/Label"));
		Run("tap Loading screen/Play", "frames 5");
		Assert.Equal("Nexus", Application.loadedLevelName);
	}
}
