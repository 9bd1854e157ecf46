/*
 * Checks the game's launch from build scene 0. The Start helper resets the engine, loads
 * preferences from the given file and then starts the host, and each test then drives frames, taps
 * and loads through Run commands before checking scene names, objects, audio, preferences and the
 * CSV log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Commands;

// G1: the game's start from build scene 0, driven through the host's typed commands.
public class StartTests {
	static void Start(string prefsFile) {
		// Reset comes first so no objects or preferences are left over from an earlier test, and
		// PrefsFile is set before LoadPrefs so that file is the one read.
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
		// The studio logo shows first; after 95 frames the game logo has replaced it, and the
		// level is still splash.
		Run("frames 95");
		Assert.True(!studio.enabled && game.enabled);
		Assert.Equal("splash", Application.loadedLevelName);
		Run("frames 100");
		Assert.Equal("menu", Application.loadedLevelName);
		// Exactly one of each controller has to exist once the menu is loaded, so a second copy
		// made by a scene load fails here.
		foreach (Type t in new[] { typeof(SceneController), typeof(NavigationController), typeof(AudioController), typeof(AdController), typeof(SocialController) })
			Assert.Single(UnityEngine.Object.FindObjectsOfType(t));
		Assert.Equal(Host.Find("CameraPrefab/Main Camera").camera, Camera.main);

		StringWriter screen = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(screen);
		// The finally block puts stdout back even if the command throws, so later test output is
		// not swallowed.
		try { Run("screen"); } finally { Console.SetOut(stdout); }
		foreach (string shown in new[] { "UI Root/Logo: sprite logo", "Table/Game/Label: label \"GAME\"", "Table/About/Label: label \"ABOUT\"", "UI Root/Exit: sprite button" })
			Assert.Contains(shown, screen.ToString());
		Assert.True(GameObject.Find("frontend").audio.isPlaying);
		List<string> errors = new List<string>();
		// Only exception-type messages are collected, so the fade-in below passes as long as it
		// throws nothing over the next two frames.
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) errors.Add(text); });
		AudioController.Instance.FadeIn("nothing"); // a name with no sound: nothing fades in
		Run("frames 2");
		Assert.Empty(errors);
		Assert.Equal("https://stats-prod.example/rpc", PlayerPrefs.GetString("accountsURL"));
		Assert.Equal("https://stats-prod.example/rpc", PlayerPrefs.GetString("statsURL"));
		Assert.Equal(1, PlayerPrefs.GetInt("isStatsAllowed"));

		// FileShare.ReadWrite lets this read open the file while the logger still has it open for
		// writing.
		using (StreamReader csv = new StreamReader(new FileStream(@"C:\Users\Public\AmbushCSV.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
			Assert.Equal("Scene,Message,Script", csv.ReadLine());
			Assert.Contains("splash,dynamic load of /PrefabDictionary,PrefabDictionary.cs", csv.ReadToEnd());
		}
		// Log returns true while the logger is open and false after Close.
		Assert.True(CSVLogger.Log("menu", "closing", "StartTests.cs"));
		CSVLogger.Close(); // nothing more is written
		Assert.False(CSVLogger.Log("menu", "closed", "StartTests.cs"));
	}

	// A level as the first scene (with the game camera that the splash's controllers would make): the audio controller made there finds the level's music.
	[Fact]
	public void G1_LevelAsFirstScenePlaysItsMusic() {
		Engine.Reset();
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.tag = "MainCamera";
		// DontDestroyOnLoad keeps this hand-made camera alive through the scene load that
		// Host.Start performs.
		UnityEngine.Object.DontDestroyOnLoad(cam);
		Host.Start("Garden");
		Run("tap Help/OK", "frames 5");
		Assert.True(AudioController.Instance.GetAudioSource("Garden").isPlaying);
	}

	[Fact]
	public void G1_FirstRunAdvisesLoginLaterRunWithoutUserShowsLogin() {
		// A unique temporary file keeps these two runs' preferences apart from other tests, and
		// the finally block deletes it.
		string prefs = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid() + ".txt");
		try {
			for (int run = 0; run < 2; run++) {
				Start(prefs);
				Run("frames 200");
				// The first run sees the login advice. The second run reads the same file, so it
				// shows the login screen instead.
				Assert.Equal(run == 0, Shown("UI Root/First login advice"));
				Assert.Equal(run == 1, Shown("UI Root/Login"));
				Run("quit");
			}
		} finally {
			File.Delete(prefs);
		}
	}
}
