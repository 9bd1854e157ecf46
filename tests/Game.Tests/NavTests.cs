/*
 * Drives the navigation scenes through typed host commands and checks which windows are shown,
 * what their labels read, and what the test server prints. The constructor runs before each test,
 * because xUnit builds a new instance per test, so the server and the engine start fresh every
 * time. Account seeds users and scores through the game's own LoginSession and StatsSession, and
 * Token reads security tokens from the server's output. Box reads the message box that a form
 * raises. OK then closes it, and later input needs that step before it can reach the window
 * behind.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;
using static Commands;

// G19 the first navigation system, on the example's "navigation" and "nav-gameover" scenes, with the server stand-in.
public class NavTests {
	/// <summary>
	/// Every Box assertion is followed by this tap, so that the following taps and typing reach the
	/// window under the message box.
	/// </summary>
	const string OK = "tap MessageBox(Clone)/Body/Buttons/Panel/Button";

	public NavTests() {
		TestServer.Start();
		Engine.Reset();
	}

	/// <summary>
	/// Yields "TITLE: body", the form the asserts compare against, for example "ERROR: Login
	/// failed.".
	/// </summary>
	static string Box() { return Text("MessageBox(Clone)/Title") + ": " + Text("MessageBox(Clone)/Body/Anchor/Offset/Text"); }

	// Setup through the program's sessions: an account (then logged in) with a best score on each tag.
	static void Account(string user, int score = 0, params string[] tags) {
		// Each step runs in the previous step's callback. Login runs only after the user is
		// created, and each tag's best score is sent with the token that login returns. All
		// success flags are ignored.
		const string url = "http://stats.example/rpc";
		LoginSession s = LoginSession.CreateInstance(url, false);
		s.CreateUser(user, "pass1", user + "@example.com", (ok, r, e) => s.LoginUser(user, "pass1", (ok2, token, e2) => {
			foreach (string tag in tags)
				StatsSession.CreateInstance(url, false).SetBestUserStat(user, tag, token, score, null, (ok3, e3) => { });
		}));
		// Eight engine steps give the nested request callbacks a chance to run before the test
		// goes on.
		Engine.Steps(8);
	}

	/// <summary>
	/// Polls the server output for the user's latest printed token. With not left null, the first
	/// read is returned at once. Otherwise the loop sleeps until the token differs from the spent
	/// one.
	/// </summary>
	static string Token(string user, string not = null) {
		for (int i = 0; ; i++) {
			string t = TestServer.Output("security token for " + user + ": (\\d+)").Groups[1].Value;
			// The cap is 101 sleeps of 50 ms, about 5 s. After that the last value read is
			// returned, even if it still equals not.
			if (t != not || i > 100)
				return t;
			Thread.Sleep(50);
		}
	}

	[Fact]
	public void N1_ButtonsOpenWindowsBackGoesThroughHistoryThenAsksToExit() {
		Host.Start("navigation");
		// Opens Help from the main menu, then Help1's Next opens Help2, which puts two windows on
		// the history.
		Run("tap Windows/MainMenu/Help", "tap Help1/Next");
		Assert.Equal("HELP 2", Text("Windows/Help2/Title"));
		Run("tap Buttons/Back");
		Assert.True(Shown("Windows/Help1") && !Shown("Windows/Help2"));
		// The first Back returns to the main menu. The second, with the history now empty, raises
		// the exit confirmation instead.
		Run("tap Buttons/Back", "tap Buttons/Back");
		Assert.True(Shown("Windows/MainMenu") && Shown("ExitConfirmation(Clone)"));
		Run("tap ExitConfirmation(Clone)/False");
		// Declining only closes the dialog; the host keeps running.
		Assert.False(Shown("ExitConfirmation(Clone)") || Host.Ended);
		Run("tap Buttons/Back", "tap ExitConfirmation(Clone)/True");
		Assert.True(Host.Ended && Engine.QuitRequested);
	}

	[Fact]
	public void N2_DraggedCarouselOpensTheChosenCharactersDossier() {
		Host.Start("navigation");
		// The first press-move-release drags the carousel 40 px left. The quick press and release
		// that follows lands while the panel is still gliding.
		Run("tap Windows/MainMenu/Characters", "touch 640 360", "touch 600 360", "touch", "touch 640 360", "touch");
		Assert.False(Shown("Windows/Dossier")); // released while the panel still moves
		// Forty frames let the carousel settle, so the tap at the centre selects the character now
		// in the middle.
		Run("frames 40", "touch 640 360", "touch", "frames 1");
		Assert.Equal("STONEWALL", Text("Windows/Dossier/Title"));
		Run("tap Buttons/Back");
		Assert.True(Shown("Windows/CharacterSelection") && !Shown("Windows/Dossier"));
	}

	[Fact]
	public void N3_StartPlayingLoadsTheChosenSceneBehindTheLoadingWindow() {
		Host.Start("navigation");
		// Two drags, 80 px left and then 80 px right, each followed by 40 frames to settle.
		// Together they pick the scene in the selection.
		Run("tap Windows/MainMenu/Play", "touch 640 360", "touch 560 360", "touch", "frames 40", "touch 640 360", "touch 720 360", "touch", "frames 40");
		// The root is kept from before the load, so the assert can check that the old scene's UI
		// was destroyed (Unity's == null is true for destroyed objects).
		GameObject root = Host.Find("UI Root");
		Run("tap SceneSelection/Play");
		Assert.True(Shown("Windows/Loading"));
		Run("frames 3");
		Assert.Equal("navigation", Application.loadedLevelName);
		Assert.True(root == null && Shown("Windows/MainMenu"));
		Run("tap Buttons/Back"); // a new scene starts with an empty history
		Assert.True(Shown("ExitConfirmation(Clone)"));
	}

	[Fact]
	public void N4_LoginWindowChecksItsFieldsLogsInAndCancels() {
		Account("nav_ann");
		// The key is cleared so that the later check proves the successful login wrote it.
		PlayerPrefs.DeleteKey("user");
		Host.Start("navigation");
		// With both fields empty, no request is sent. The error box appears, and the login window
		// is hidden while the box is up.
		Run("tap Windows/MainMenu/Login", "tap Login/LoginButton");
		Assert.Equal("ERROR: Username and password can not be empty.", Box());
		Assert.False(Shown("Windows/Login"));
		Run(OK, "type 2NameInput/Input nav_ann", "type 4PassInput/Input wrong", "tap Login/LoginButton", "frames 1");
		Assert.Equal("ERROR: Login failed.", Box());
		Run(OK, "type 4PassInput/Input pass1", "tap Login/LoginButton", "frames 1");
		Assert.Equal("SUCCESS: User correctly logged in", Box());
		Run(OK);
		Assert.True(Shown("Windows/MainMenu"));
		Assert.Equal("nav_ann", PlayerPrefs.GetString("user"));

		Run("tap Windows/MainMenu/Login", "tap Login/CreateAccountButton");
		Assert.True(Shown("Windows/CreateAccount"));
		// Back from account creation returns to Login. Cancelling and then declining leaves Login
		// open.
		Run("tap Buttons/Back", "tap Login/Cancel", "tap CancelLogin(Clone)/False");
		Assert.True(Shown("Windows/Login") && !Shown("CancelLogin(Clone)"));
		Run("tap Login/Cancel", "tap CancelLogin(Clone)/True");
		Assert.True(Shown("Windows/MainMenu") && !Shown("Windows/Login"));
	}

	[Fact]
	public void N5_ForgotPasswordSetsANewPasswordAndModifyAccountTheMail() {
		Account("nav_bob");
		Host.Start("navigation");
		Run("tap Windows/MainMenu/Login", "tap Login/Forgot", "tap ForgotPassword/Submit");
		Assert.Equal("ERROR: You must enter your username to recover the user account.", Box());
		Run(OK, "type ForgotPassword/User nav_bob", "tap ForgotPassword/Submit", "frames 1");
		Assert.StartsWith("SUCCESS", Box());
		// Submitting Forgot makes the server print a token for this user, which the password form
		// then takes.
		string token = Token("nav_bob");
		Run(OK, "type ModifyAccountPassword/Token " + token, "type ModifyAccountPassword/Password x1", "type ModifyAccountPassword/Password2 x2", "tap ModifyAccountPassword/Submit");
		Assert.Equal("ERROR: Passwords do not match.", Box());
		Run(OK, "type ModifyAccountPassword/Password pass2", "type ModifyAccountPassword/Password2 pass2", "tap ModifyAccountPassword/Submit", "frames 1");
		Assert.Equal("SUCCESS: Password has been successfully changed.", Box());
		Run(OK, "tap ModifyAccount/Next", "tap ModifyAccountStep2/ChangeMail", "type ModifyAccountMail/Token " + token,
			"type ModifyAccountMail/Mail bob@example.org", "tap ModifyAccountMail/Submit", "frames 1");
		Assert.Equal("ERROR: Login failed.", Box()); // the token is spent

		// Backs out to Forgot and requests again, which makes the server print a new token, then
		// backs out to the main menu.
		Run(OK, "tap Buttons/Back", "tap Buttons/Back", "tap Buttons/Back", "tap Buttons/Back", "type ForgotPassword/User nav_bob",
			"tap ForgotPassword/Submit", "frames 1", OK, "tap Buttons/Back", "tap Buttons/Back", "tap Buttons/Back");
		Run("tap Windows/MainMenu/Account", "tap ModifyAccount/Next", "tap ModifyAccountStep2/ChangeMail",
			"type ModifyAccountMail/Token " + Token("nav_bob", token), "type ModifyAccountMail/Mail bob@example.org", "tap ModifyAccountMail/Submit", "frames 1");
		Assert.Equal("SUCCESS: E-mail address successfully changed.", Box());
		Run(OK);
		Assert.True(Shown("Windows/ModifyAccount"));
	}

	[Fact]
	public void N6_LeaderboardChoosesALevelTurnsPagesAndFindsAUser() {
		// Scores 900000001 to 900000006, so the descending order runs nav_lb6, nav_lb5 … nav_lb1.
		for (int i = 1; i <= 6; i++)
			Account("nav_lb" + i, 900000000 + i, "The_Crane");
		Host.Start("navigation");
		Run("tap Leaderboard/ChooseLeaderboard", "tap ChooseLeaderboard(Clone)/TheCrane", "frames 1");
		const string user = "LeaderboardRow/2AnchorUser/AnchorLabel/Panel/Label", rank = "LeaderboardRow/1AnchorRank/AnchorLabel/Panel/Label";
		Assert.False(Shown("ChooseLeaderboard(Clone)"));
		// Row 1 holds the top score (nav_lb6) and row 4 the fourth (nav_lb3).
		Assert.Equal(new[] { "nav_lb6", "nav_lb3" }, new[] { Text("1" + user), Text("4" + user) });
		Run("tap Leaderboard/NextPage", "frames 1");
		// The second page starts at rank 5 with nav_lb2, so a page holds four rows.
		Assert.Equal(new[] { "5", "nav_lb2" }, new[] { Text("1" + rank), Text("1" + user) });
		Run("tap Leaderboard/PreviousPage", "frames 1");
		Assert.Equal("nav_lb6", Text("1" + user));
		Run("tap Leaderboard/SearchUser", "type SearchUser(Clone)/User nobody", "tap SearchUser(Clone)/Search", "frames 1");
		// An unknown name keeps the dialog open and puts the error in its title.
		Assert.Equal("Invalid user.", Text("SearchUser(Clone)/Title"));
		Run("type SearchUser(Clone)/User nav_lb1", "tap SearchUser(Clone)/Search", "frames 1");
		Assert.False(Shown("SearchUser(Clone)"));
		// nav_lb1 is rank 6, so the search moves to the second page, where it is the second row,
		// and the panel shows rank 6 at row 1.
		Assert.Equal(new[] { "6", "nav_lb1" }, new[] { Text("1" + rank), Text("1" + user) });
	}

	[Fact]
	public void N7_GameOverShowsTheTopAndPlayerRowsAndRetries() {
		Account("nav_go1", 500, "nav-gameover");
		Account("nav_go2", 700, "nav-gameover");
		Host.Start("nav-gameover");
		Run("frames 2");
		// Rows 0 and 1 list the top scores. Row 00 is the player row. Because nav_go2 logged in
		// last, it shows rank 1 and 700.
		Assert.Equal(new[] { "nav_go2", "nav_go1", "1", "700" }, new[] { Text("0LeaderboardRow/2User"), Text("1LeaderboardRow/2User"),
			Text("00LeaderboardRow/1Rank"), Text("00LeaderboardRow/3Score") });
		PlayerPrefs.DeleteKey("user");
		Run("tap GameOver/Retry", "frames 4");
		Assert.Equal("LEADERBOARD ERROR: Invalid user.", Box()); // no one logged in: the player row is hidden and asked for all the same
		Assert.False(Shown("GameOver") || Shown("00LeaderboardRow"));
		Run(OK);
		Assert.True(Shown("GameOver"));
		var logs = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => logs.Add(text));
		Run("frames 61", "tap GameOver/ShareTwitter", "frames 2"); // signed in first (at most one sign-in every 2 s), then posted
		Assert.Contains(logs, l => l.Contains("Come and play with me!"));
	}

	[Fact]
	public void N8_ContextualMenuCloudStoreButtonsAndWebLink() {
		var logs = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => logs.Add(text));
		Host.Start("navigation");
		// level is the panel's depth, which the contextual menu's buttons change.
		NavRightPanel panel = Host.Find("RightPanel").GetComponent<NavRightPanel>();
		Run("tap ContextualMenu/Home");
		Assert.Equal(0, panel.level);
		Run("tap ContextualMenu/Back");
		// Back from level 0 gives -1, and a second Back brings it back to 0.
		Assert.Equal(-1, panel.level);
		Run("tap ContextualMenu/Back");
		Assert.Equal(0, panel.level);
		ContextualMenu menu = Host.Find("ContextualMenu").GetComponent<ContextualMenu>();
		menu.transform.parent.position = new Vector3(10, 20, 0); // the menu's parent away from the world's origin
		menu.width = 300;
		// A width of 300 sets the clip range's width to 300 and the local x to 150, half the
		// width, even with the parent moved.
		Assert.Equal(new Vector2(300, 150), new Vector2(menu.GetComponent<UIPanel>().clipRange.z, menu.transform.localPosition.x));
		Assert.Equal(1000, menu.transform.localPosition.y);
		Run("tap RightPanel/Anchor/Table/Item2");
		Assert.Equal(2, panel.level);
		Assert.Equal("Item 2", Text("Item2/LabelTitle"));
		// The button is built at run time and tapped on its first frame, so it must already reach
		// the menu's Home handler.
		GameObject home = new GameObject("Home button"); // a navigation button given its target before its first frame
		home.AddComponent<UIButtonMessage>().target = menu.gameObject;
		home.AddComponent<NavigationButton>().target = "Home";
		Run("tap Home button");
		Assert.Equal(0, panel.level);
		Run("tap Windows/MainMenu/Web");
		// The link is only logged, so the captured log shows which address was opened.
		Assert.Contains("OpenURL: http://www.game-site.example", logs);
	}
}
