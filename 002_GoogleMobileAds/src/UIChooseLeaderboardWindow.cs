/*
 * Lets the player pick one of three level leaderboards: each choice sets that level on the window
 * given to SetLeaderboard, which must be called before any choice, then destroys this picker.
 */
using UnityEngine;

public class UIChooseLeaderboardWindow : UIWindow {
		
	private UILeaderboardWindow _leaderboard;

	private void TheBelts() {
		_leaderboard.SetLevel("The_Belts");
		Destroy(gameObject);
	}
	
	private void TheCrane() {
		_leaderboard.SetLevel("The_Crane");
		Destroy(gameObject);
	}
	
	private void TheEntrance() {
		_leaderboard.SetLevel("The_Entrance");
		Destroy(gameObject);
	}

	public void SetLeaderboard(UILeaderboardWindow leaderboard) {
		_leaderboard = leaderboard;
	}
}
