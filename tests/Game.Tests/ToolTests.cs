/*
 * Runs the developer tool scenes through the host and checks what they log, draw and send. The
 * constructor resets the engine and records every log message as its type followed by its text,
 * and Count and Until read that list. Tests that talk to the server start the shared test server
 * first and use Until to step frames with real sleeps while they wait for its replies. Pick taps a
 * level's thumbnail and then Play in the scene selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static Commands;

// The developer tools (issue 12), each run from the example's tool scenes.
public class ToolTests {
	/// <summary>
	/// Each entry is the log type followed by the message, for example "Warning careful".
	/// </summary>
	readonly List<string> log = new List<string>();

	/// <summary>
	/// xUnit builds a new instance for each test, so each test starts with a reset engine and an
	/// empty log.
	/// </summary>
	public ToolTests() {
		Engine.Reset();
		Application.RegisterLogCallback((c, s, t) => log.Add(t + " " + c));
	}

	// Frames until the condition holds (the server answers in real time).
	static void Until(Func<bool> done) {
		// This waits at most 300 frames with 10 ms sleeps, about 3 s plus frame time. The assert
		// after the loop fails the test if the condition never held.
		for (int i = 0; i < 300 && !done(); i++) {
			Host.Run("frames 1");
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	/// <summary>
	/// This is a substring count, so a part such as "Error" also matches every Error-type entry
	/// through its type prefix.
	/// </summary>
	int Count(string part) { return log.Count(l => l.Contains(part)); }

	[Fact]
	public void T1_LogOverlaysShowLoggedLines() {
		Host.Start("test-log");
		// Sending a message with no receiver logs an error, which gives the overlays an error line
		// next to the warning below.
		Run("send DebugController Nope");
		Debug.LogWarning("careful");
		Run("frames 1"); // DebugController's OnGUI draws its lines
		// Lines drawn with the "Log:" prefix are filtered out, so only the error and the warning
		// are compared.
		Assert.Equal(new[] { "Error: SendMessage Nope has no receiver!\n\n\n", "Warning: careful\n\n\n" }, GUI.drawn.Select(d => d.Value).Where(l => !l.StartsWith("Log:")));
		UILabel[] rows = Host.Find("Contents/Messages").GetComponentsInChildren<UILabel>();
		Assert.Equal(new[] { "SendMessage Nope has no receiver!\n\n\n", "careful\n\n\n" }, rows.Select(r => r.text));
		// The rows are colored by type: red for the error and yellow for the warning.
		Assert.Equal(new[] { Color.red, Color.yellow }, rows.Select(r => r.color));
		Assert.Equal("\nError: SendMessage Nope has no receiver!\nWarning: careful", Host.Find("Log window/Log").GetComponent<UILabel>().text);
	}

	[Fact]
	public void T2_TestScenesRunTheirChainsAgainstTheServer() {
		TestServer.Start();
		Host.Start("test-leaderboards"); // the first run creates testuser (TestLeaderboards2's account)
		// The test waits for a first result and for loading to end before reloading, so the second
		// load does not cut into the first chain.
		Until(() => Count("result: ") > 0 && !GUIController.Instance.IsLoading());
		Run("load test-leaderboards");
		Until(() => Count("\"rank\":1}") > 0);
		Assert.Equal(1, Count("result: {\"count\":1,\"stats\":[{\"nick\":\"testuser\",\"score\":600}]}"));
		// The number of results so far is kept, so that exactly four new results mark the end of
		// the second chain.
		int done = Count("result: ");
		Run("load test-leaderboards2");
		Until(() => Count("result: ") == done + 4); // login, start, stat, end
		Run("load test-telemetry");
		Until(() => Count("Session closed successfully!") == 1);
		TestServer.Output("telemetry session \\w+ of testuser ended with 10 events");
		// Because of the type prefix this catches any Error-type message as well as any text
		// containing either word.
		Assert.Equal(0, Count("Error") + Count("Exception"));
		TestLeaderboards production = new GameObject("Production").AddComponent<TestLeaderboards>(); // server Production
		production.user = "testuser";
		Run("frames 1");
		// Reflection reads the private url field after one frame, giving the component time to
		// choose its server address.
		Assert.StartsWith("https://", (string)typeof(TestLeaderboards).GetField("url", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(production));
	}

	[Fact]
	public void T3_ServerWindowDialogsSendRequestsAndLogReplies() {
		TestServer.Start();
		Host.Start("test-json-server");
		Run("tap PerformTests");
		// Each entry pairs a dialog with values separated by spaces, so no single value can
		// contain a space.
		var dialogs = new[] { ("NewUser", "admin1 secret admin1@mail.example"), ("NewApplication", "app1 http://app.example http://app.example/key attr"),
			("NewProfile", "admin1 acct"), ("NewPurchase", "admin1 app1 sword k1 k2 k3"), ("AddInventoryItem", "admin1 sword 2"),
			("LoginProfile", "admin1 secret app1"), ("DeletePurchase", "admin1"), ("DeleteApplication", "app1"), ("DeleteUser", "admin1 secret") };
		foreach (var (name, values) in dialogs) {
			Run("tap " + name);
			string[] v = values.Split(' ');
			for (int i = 0; i < v.Length; i++)
				Run("type \"" + name + " dialog/Body/Anchor/" + (i + 1) + "Table/2Input\" " + v[i]);
			Run("tap \"" + name + " dialog/OK\"");
			// The server window becomes active again only once the reply has arrived, so this
			// waits for each dialog before the next one opens.
			Until(() => Host.Find("Server window").activeSelf);
		}
		// Nine dialogs each produce one successful reply.
		Assert.Equal(9, Count("Log {\"jsonrpc\":\"2.0\",\"result\":"));
		Assert.Contains(log, l => l.Contains("\"params\":[\"app1\",\"http://app.example\",\"http://app.example/key\",\"attr\"]"));
		Assert.Equal(1, Count("Log {\"jsonrpc\":\"2.0\",\"result\":{\"displayname\":\"admin1\""));
		string file = File.ReadAllText("d:/vali_test_log.txt");
		Assert.Contains("(Log) * Start of Vali tests.", file);
		Assert.Contains("(Log) {\"jsonrpc\":\"2.0\",\"result\":true,\"id\":", file);
	}

	[Fact]
	public void T4_MissingScriptFinderCameraDepthAndGyroscope() {
		Host.Start("test-tools");
		Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
		int tools = Application.loadedLevel;
		// test-tools logs its load line and its scan line twice each.
		Assert.Equal(2, Count("Log Level " + tools + " loaded."));
		Assert.Equal(2, Count("Log Scanned 2 game objects and 5 components. Found 0 missing scripts."));
		Engine.Gyro.gravity = new Vector3(0, 0, -1);
		// The gyroscope values are set before the load, so the first drawn line already reads
		// (0.0, 0.5, 0.0).
		Engine.Gyro.userAcceleration = new Vector3(0, 0.5f, 0);
		Run("load test-gyroscope");
		Assert.Equal(new[] { "TestGyroscope: User acceleration: (0.0, 0.5, 0.0)" }, GUI.drawn.Select(d => d.Key.name + ": " + d.Value));
		Assert.Equal(1, Count("Log Level " + Application.loadedLevel + " loaded."));
		Assert.Equal(1, Count("Log Scanned 3 game objects and 6 components."));
		Assert.True(Host.Find("Arrow").transform.forward == Vector3.forward);
	}

	[Fact]
	public void T5_TestPrefabScriptHealsAndCheatsTakeEffect() {
		PlayerPrefs.SetInt("firstHelp", 1); // help seen: the level runs at once
		TestServer.Start(); // the game's telemetry
		Host.Start(null);
		Run("frames 200", "tap First login advice/No", "frames 20", "tap Game", "frames 20", "tap Select", "frames 30");
		// The nexus level is still locked, so picking it stays in the menu.
		Pick("nexus"); // locked
		Assert.Equal("menu", Application.loadedLevelName);
		Pick("reboot");
		Run("frames 80", "tap Loading screen/Play", "frames 5");
		PlayerController player = PlayerController.Instance;
		SoldierBehavior spawned = null;
		// The lambda assigns spawned, so after the wait it holds the first soldier with damage
		// above zero.
		Until(() => (spawned = UnityEngine.Object.FindObjectsOfType<SoldierBehavior>().FirstOrDefault(x => x.damage > 0)) != null);
		GameObject soldier = spawned.gameObject;
		float health = player.GetHealth(), energy = player.GetShieldEnergy();
		Run("add TestPrefabScript");
		player.SendMessage("ApplyDamage", soldier);
		// Damage lowers health at once, and TestPrefabScript restores it on the next frame.
		Assert.True(player.GetHealth() < health);
		Run("frames 1");
		Assert.Equal(health, player.GetHealth());

		// Destroying the script stops the healing, so the checks that follow see the unchanged
		// game rules.
		UnityEngine.Object.Destroy(Host.Find("TestPrefabScript"));
		int ammo = player.GetCurrentWeapon().GetCurrentAmmo();
		Run("touch 400 300", "touch");
		// One touch down and up fires one shot. The pre-decrement also updates ammo for the checks
		// under the cheats.
		Assert.Equal(--ammo, player.GetCurrentWeapon().GetCurrentAmmo());
		try {
			foreach (string code in new[] { "invincible", "ammo", "energy", "levels" })
				CheatManager.Instance.ManageCode(code);
			player.SendMessage("ApplyDamage", soldier);
			Run("touch 400 300", "touch", "send PlayerController Shockwave");
			// With the cheats on, damage, shots and the shockwave leave health, ammo and energy
			// unchanged.
			Assert.Equal(health, player.GetHealth());
			Assert.Equal(ammo, player.GetCurrentWeapon().GetCurrentAmmo());
			Assert.Equal(energy, player.GetShieldEnergy());
			Run("load menu", "frames 30", "tap Game", "frames 20", "tap Select", "frames 30");
			Pick("nexus");
			// The levels cheat unlocks nexus, so picking it now opens the loading screen.
			Assert.Equal("Loading_screen", Application.loadedLevelName);
		} finally {
			// Clearing the static instance keeps the cheats from carrying over into later tests,
			// even if an assert fails.
			typeof(CheatManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}

	// Taps the level's thumbnail in the scene selection, then Play.
	static void Pick(string level) {
		// The match needs an active clone whose texture name is the level plus "_thumbnail", for
		// example "reboot_thumbnail". First throws if none is shown.
		Click(Engine.AllObjects().First(o => o.name == "Level thumbnail(Clone)" && o.activeInHierarchy
			&& o.transform.Find("Thumbnail").GetComponent<UITexture>().mainTexture.name == level + "_thumbnail"));
		Run("frames 5", "tap Play", "frames 5");
	}
}
