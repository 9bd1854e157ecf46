/*
 * Checks the main menu through the host's typed commands: its windows and back and exit handling,
 * character selection, setup, help pages by screen shape, the credits and the cheat window. Each
 * test starts from Menu, which resets the engine, sets the screen width and answers the
 * first-login advice, so tests share no scene state. Get reads a component off the object at a
 * host path. The cheat test clears CheatManager's singleton before and after, so a code entered
 * there reaches no other test.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using static Commands;

// G2-G5: the main menu's levels, character selection, setup, help and about, and the cheat window, through the host's typed commands.
public class MenuTests {
	static T Get<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

	// The menu on a first run, its first-login advice answered.
	static void Menu(string answer = "No", int width = 1280) {
		Engine.Reset();
		Engine.ScreenWidth = width;
		Host.Start(null);
		Run("frames 200", "tap First login advice/" + answer, "frames 30");
	}

	[Fact]
	public void G2_HandlersShowTheirLevelsOnceStillBackAndExit() {
		Menu("Yes");
		Assert.True(Shown("UI Root/Login") && Shown("UI Root/Logo"));
		// Tapping About twice with 12 frames between closes it again, leaving Setup open.
		Run("tap UI Root", "frames 30", "tap Setup", "tap About", "frames 12", "tap About", "frames 30");
		Assert.True(Shown("Setup window") && !Shown("UI Root/About") && !Shown("UI Root/Login"));
		// Full alpha shows the setup window's fade-in has finished.
		Assert.Equal(1f, Get<UIWidget>("Setup window").alpha);
		Run("tap About", "frames 30");
		Assert.True(Shown("UI Root/About") && !Shown("Setup window"));
		Assert.Equal(-20, Get<UIWidget>("UI Root/About").rightAnchor.absolute);
		Run("tap UI Root", "frames 30", "tap Leaderboards", "frames 30");
		// Leaderboards hides the button bar and shows Back; the Escape that follows closes it and
		// brings the bar back.
		Assert.True(Shown("UI Root/Leaderboards") && Shown("UI Root/Back") && !Shown("UI Root/Button bar"));
		Run("key Escape", "frames 30", "tap Social", "frames 30");
		Assert.True(Shown("Social/Facebook") && Shown("UI Root/Button bar"));
		Run("tap Social", "frames 30", "tap User", "frames 30", "tap User", "frames 30");
		Assert.True(!Shown("Social/Facebook") && !Shown("UI Root/Login"));
		Run("tap Exit", "frames 30", "tap Exit confirmation/No", "frames 30");
		Assert.False(Shown("UI Root/Exit confirmation"));
		// Escape opens the exit confirmation, and Yes ends the host.
		Run("key Escape", "frames 30", "tap Exit confirmation/Yes");
		Assert.True(Host.Ended);
	}

	[Fact]
	public void G3_CharactersWrapCrossFadeAndTheSelectedOneIsSavedAndRestored() {
		Menu();
		Run("tap Game", "frames 30");
		Assert.Equal("Amparo Vidal", Get<UILabel>("Character information/Name").text);
		Run("tap Next");
		// Right after Next both faces are children while they cross-fade; 30 frames later only the
		// new one is left.
		Assert.Equal(2, Host.Find("Face").transform.childCount);
		Run("frames 30");
		Assert.Equal("face_stonewall", Get<UISprite>("Face/Character face").spriteName);
		// From the second character, two Previous taps pass the first and wrap to the last.
		Run("tap Previous", "frames 30", "tap Previous", "frames 30");
		Assert.Equal("Ivan Petrov", Get<UILabel>("Character information/Name").text);
		Assert.Equal("Nationality: Russian", Get<UILabel>("Character information/Nationality").text);
		Assert.Equal("D.O.B: 22/12/2025", Get<UILabel>("Character information/DOB").text);
		Assert.Equal("P.O.B: Novosibirsk", Get<UILabel>("Character information/POB").text);
		Assert.Equal("Ivan Petrov joined the squad from Novosibirsk.", Get<UILabel>("Character biography/Biography").text);
		Assert.Equal("mass_full", Get<UITexture>("Character image/Full picture").mainTexture.name);
		// Reads indicators 1 to 5 in order: four on, one off.
		Assert.Equal(new[] { "strength_on", "strength_on", "strength_on", "strength_on", "strength_off" },
			System.Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, i => Get<UISprite>("S/Indicator" + i).spriteName));
		Run("tap Select", "frames 30");
		Assert.Equal(3, PlayerPrefs.GetInt("character"));
		Assert.True(Shown("Scene selection"));
		Run("tap Back", "frames 30");
		Assert.True(Shown("Character selection"));
		// Reloading the menu restores the saved character.
		Run("load menu", "frames 30", "tap Game", "frames 30");
		Assert.Equal("Ivan Petrov", Get<UILabel>("Character information/Name").text);
	}

	[Fact]
	public void G4_SetupAppliesAndSavesAudioGyroscopeSensitivityAndLanguage() {
		Menu();
		Transform cam = Host.Find("CameraPrefab/Main Camera").transform;
		float low = 1f, y = 1f;
		// The lowest forward.y is kept, so a final value above it shows the camera came back up.
		for (int i = 0; i < 100; i++) { // without a gyroscope the camera nods up and down, it does not keep tilting one way
			Run("frames 1");
			y = cam.forward.y;
			low = Mathf.Min(low, y);
		}
		Assert.True(y > low + 0.01f);
		// The gyro command gives the host a gyroscope; the taps turn audio off, turn the gyroscope
		// on and set sensitivity to the slider's middle.
		Run("gyro 90 0 0", "tap Setup", "frames 30", "tap Setup window/Audio", "tap Setup window/Gyroscope", "tap Setup window/Sensitivity");
		Assert.Equal(0f, GameObject.Find("frontend").audio.volume);
		Assert.True(Engine.Gyro.enabled && InputController.Instance.GetGyroscope());
		// The cast makes the array object[] so the int and float values compare as boxed objects.
		Assert.Equal(new object[] { 0, 1, 5f }, new[] { PlayerPrefs.GetInt("audio"), PlayerPrefs.GetInt("gyroscope"), (object)PlayerPrefs.GetFloat("sensitivity") });
		Run("tap Setup window/Language", "tap Language/Drop-down/Spanish");
		Assert.Equal("Spanish", Localization.instance.currentLanguage);
		Assert.Equal("JUEGO", Get<UILabel>("Table/Game/Label").text);
	}

	[Fact]
	public void G5_HelpPagesByAspectAboutAndCreditsScroll() {
		Menu("No", 960);
		Run("tap Help", "frames 30");
		Assert.True(Shown("Help/Help 4_3") && !Shown("Help/Help 16_9"));
		Assert.Equal("tap_4_3", Get<UITexture>("Help/Help 4_3").mainTexture.name);
		Run("tap Help/Next");
		Assert.Equal("gyro_4_3", Get<UITexture>("Help/Help 4_3").mainTexture.name);
		Assert.True(Shown("Help/Exit") && !Shown("Help/Next"));
		// Escape takes the help back to its first page.
		Run("key Escape");
		Assert.Equal("tap_4_3", Get<UITexture>("Help/Help 4_3").mainTexture.name);
		Engine.ScreenWidth = 1366;
		Engine.ScreenHeight = 768;
		// One frame after the screen becomes 1366 by 768, the help switches to its 16:9 page.
		Run("frames 1");
		Assert.True(Shown("Help/Help 16_9") && !Shown("Help/Help 4_3"));
		Assert.Equal("tap_16_9", Get<UITexture>("Help/Help 16_9").mainTexture.name);
		GameObject box = new GameObject("Box");
		// The size is set while the object is inactive, so AspectRatioSize's setup runs on
		// activation with it already in place.
		box.SetActive(false);
		box.AddComponent<AspectRatioSize>().size_16_9 = new Vector2(1366, 768);
		box.SetActive(true);
		Assert.Equal(1366, box.GetComponent<UIWidget>().width); // a screen just wider than 16:9 takes the 16:9 size
		Run("tap Back", "frames 30", "tap About", "frames 30");
		Assert.False(Shown("UI Root/Help"));
		Transform credits = Host.Find("About/Scroll View").transform;
		float y = credits.localPosition.y;
		Run("frames 15");
		// The credits move up 10 units in 15 frames.
		Assert.Equal(y + 10, credits.localPosition.y, 2);

		Engine.Reset();
		// The navigation scene's own credits panel must also scroll up.
		Host.Start("navigation");
		Run("tap Windows/MainMenu/Credits", "frames 2");
		Transform panel = Host.Find("Credits/Panel").transform;
		y = panel.localPosition.y;
		Run("frames 30");
		Assert.True(panel.localPosition.y > y);
	}

	[Fact]
	public void LevelConfirmationShowsItsOKButtonTheFirstTime() {
		Menu();
		Run("load Reboot", "frames 5", "tap Help/OK", "frames 5");
		// The callback does nothing; the test checks only the dialog's OK button.
		HUDController.Instance.ShowConfirmation("OBJECTIVE COMPLETE", "Keep playing?", "OK", (choice, dialog) => { });
		Run("frames 1");
		Assert.True(Get<UILabel>("Confirmation/OK/Label").isVisible);
	}

	[Fact]
	public void CheatWindowOpensOnTheFifthTitleTapAndTakesACode() {
		FieldInfo cheats = typeof(CheatManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
		// Cleared first so an instance left by another test cannot count the taps or unlock
		// levels.
		cheats.SetValue(null, null);
		Menu();
		// Four taps on the logo are not enough; the fifth opens the cheat window.
		Run("tap Logo", "tap Logo", "tap Logo", "tap Logo", "frames 30");
		Assert.False(Shown("Cheat"));
		Run("tap Logo", "frames 30", "type Cheat/Code levels", "tap Cheat/OK");
		Assert.True(Shown("Cheat") && CheatManager.Instance.LevelsUnlocked);
		cheats.SetValue(null, null);
	}
}
