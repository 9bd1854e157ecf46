using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Commands;

// G1: the game's start from build scene 0, driven through the host's typed commands.
public class StartTests {
	static void Start(string prefsFile) {
		Engine.Reset();
		Engine.PrefsFile = prefsFile;
		Engine.LoadPrefs();
		Host.Start(null);
	}

	[Fact]
	public void G1_LogosThenMenuWithControllersMusicPrefsAndCsvLog() {
		Start(null);
		UISprite studio = Host.Find("Studio logo").GetComponent<UISprite>(), game = Host.Find("Game logo").GetComponent<UISprite>();
		Assert.True(studio.enabled && !game.enabled);
		Run("frames 95");
		Assert.True(!studio.enabled && game.enabled);
		Assert.Equal("splash", Application.loadedLevelName);
		Run("frames 100");
		Assert.Equal("menu", Application.loadedLevelName);
		foreach (Type t in new[] { typeof(SceneController), typeof(NavigationController), typeof(AudioController), typeof(AdController), typeof(SocialController) })
			Assert.Single(UnityEngine.Object.FindObjectsOfType(t));
		Assert.Equal(Host.Find("CameraPrefab/Main Camera").camera, Camera.main);

		StringWriter screen = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(screen);
		try { Run("screen"); } finally { Console.SetOut(stdout); }
		foreach (string shown in new[] { "UI Root/Logo: sprite logo", "Table/Game/Label: label \"GAME\"", "Table/About/Label: label \"ABOUT\"", "UI Root/Exit: sprite button" })
			Assert.Contains(shown, screen.ToString());
		Assert.True(GameObject.Find("frontend").audio.isPlaying);
		Assert.Equal("http://stats-prod.example/rpc", PlayerPrefs.GetString("accountsURL"));
		Assert.Equal("http://stats-prod.example/rpc", PlayerPrefs.GetString("statsURL"));
		Assert.Equal(1, PlayerPrefs.GetInt("isStatsAllowed"));

		using (StreamReader csv = new StreamReader(new FileStream(@"C:\Users\Public\AmbushCSV.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
			Assert.Equal("Scene,Message,Script", csv.ReadLine());
			Assert.Contains("splash,dynamic load of /PrefabDictionary,PrefabDictionary.cs", csv.ReadToEnd());
		}
	}

	[Fact]
	public void G1_FirstRunAdvisesLoginLaterRunWithoutUserShowsLogin() {
		string prefs = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid() + ".txt");
		try {
			for (int run = 0; run < 2; run++) {
				Start(prefs);
				Run("frames 200");
				Assert.Equal(run == 0, Shown("UI Root/First login advice"));
				Assert.Equal(run == 1, Shown("UI Root/Login"));
				Run("quit");
			}
		} finally {
			File.Delete(prefs);
		}
	}
}
