using UnityEngine;

// Asks for a user name and turns the leaderboard to the page that starts with that user's best score.
public class UISearchLeaderboardWindow : UIWindow {

	public UIInput userInput;

	private UILeaderboardWindow _leaderboard;
	private StatsSession _stats;

	public void SetLeaderboard(UILeaderboardWindow leaderboard) {
		_leaderboard = leaderboard;
	}

	private void Search() {
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		_stats.GetUserBestScore(userInput.value.Trim(), _leaderboard.GetLevel(), OnGetScore);
	}

	private void OnGetScore(LeaderboardElement element, bool success, int error) {
		_stats.DestroyInstance();
		if (success && element != null) {
			_leaderboard.CustomPage(element.rank - 1);
			Destroy(gameObject);
		} else {
			SetTitleText(StatsSession.GetErrorMessage(error));
		}
	}

	private void Cancel() {
		Destroy(gameObject);
	}
}
