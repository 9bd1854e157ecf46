// The HUD's game-over and level-complete screens (GameOverScreen: the level's leaderboard, restart, main menu, next level, sharing), its yes/no dialog and loading icon.
using UnityEngine;

public static partial class GameScenes {
	/// <summary>
	/// Fills the HUD prefab's game-over and boss-level-complete screens with the same parts. It
	/// expects HUDController to already reference both screens.
	/// </summary>
	static void ScoreScreens(GameObject hudPrefab) {
		HUDController h = hudPrefab.GetComponent<HUDController>();
		Transform r = hudPrefab.transform;
		// A single row prefab is shared by both screens.
		GameObject row = RowPrefab();
		foreach (AbstractAppear screen in new[] { h.gameOverScreen, h.bossLevelCompleteScreen }) {
			GameObject o = screen.gameObject;
			GameOverScreen g = o.AddComponent<GameOverScreen>();
			g.leaderboardRowPrefab = row;
			g.leaderboardScrollView = ScrollView(o.transform);
			g.leaderboardTable = Obj("Table", g.leaderboardScrollView.transform).AddComponent<UITable>();
			// A single column stacks the rows vertically.
			g.leaderboardTable.columns = 1;
			g.errorLabel = Label("Error", o.transform, "");
			g.highScoreLabel = Label("High score", o.transform, "NEW HIGH SCORE");
			// The high-score label and the boss sprite start hidden.
			g.highScoreLabel.gameObject.SetActive(false);
			g.boss = Sprite("Boss", o.transform, "boss_face", 128, 128);
			g.boss.gameObject.SetActive(false);
			Button("Restart", o.transform, o, "OnRestart", "RESTART");
			Button("Main menu", o.transform, o, "OnMainMenu", "MAIN MENU");
			g.nextLevelButton = Button("Next level", o.transform, o, "OnNextLevel", "NEXT LEVEL");
			// Only the colliders of the three share buttons are kept.
			g.facebookButton = Button("Facebook", o.transform, o, "OnFacebook").collider;
			g.twitterButton = Button("Twitter", o.transform, o, "OnTwitter").collider;
			g.googlePlusButton = Button("GooglePlus", o.transform, o, "OnGooglePlus").collider;
		}
		h.dialogWindow = DialogWindow("Dialog", r);
		GameObject busy = Sprite("Loading icon", r, "loading_icon", 64, 64).gameObject;
		// The loading icon is updated every 0.1 and starts hidden.
		busy.AddComponent<LoadingIconBehavior>().updateTime = 0.1f;
		busy.SetActive(false);
		h.loadingIcon = busy;
	}
}
