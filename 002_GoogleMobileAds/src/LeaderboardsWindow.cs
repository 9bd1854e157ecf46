/*
 * Shows one leaderboard per level, stepping through levels in LevelManager order. Each level
 * change asks the stats session for the entry count, then for that many top scores, and rebuilds
 * the table rows in a coroutine. Replies that arrive after the user has moved to another level are
 * dropped, so only the shown level's scores fill the table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardsWindow : MonoBehaviour {
	public static readonly string LEVEL_RESOURCE_PATH = "Levels/";
	
	public MenuController menuController;
	public UILabel levelLabel;
	public GameObject leaderboardRowPrefab;
	public UITable leaderboardTable;
	public UIScrollView leaderboardScrollView;
	public UILabel errorLabel;
	
	protected string[] _allLevels;
	protected int _currentLevel;
	protected StatsSession _statsSession;
	protected AudioController _audioController;
	protected int _rowHeight;
	
	protected void Awake () {
		_audioController = AudioController.Instance;
		string url = PlayerPrefs.GetString("statsURL");
		_statsSession = StatsSession.CreateInstance(url, false);
		LoadAllLevels ();
	}
	
	protected void OnEnable () {
		_currentLevel = 0;
		UpdateLevelInformation();
	}
	
	public void OnNextLevel () {
		ButtonSound ();
		// Wraps forward: with five levels, index 4 becomes 0.
		_currentLevel = (_currentLevel += 1) % _allLevels.Length;
		UpdateLevelInformation ();
	}
	
	public void OnPreviousLevel () {
		ButtonSound ();
		int totalLevels = _allLevels.Length;
		// C# % keeps the sign, so 0 - 1 gives -1, and the next line turns that into the last
		// index, 4 of five levels.
		_currentLevel = (_currentLevel -= 1) % totalLevels;
		if (_currentLevel < 0) {
			_currentLevel += totalLevels;
		}
		UpdateLevelInformation ();
	}
	
	protected void LoadAllLevels () {
		_allLevels = LevelManager.Instance.GetLevelsInOrder ();
	}
	
	protected void UpdateLevelInformation () {
		// The tag is captured so each reply can check that it still matches the level on screen.
		string currentLevelTag = _allLevels[_currentLevel];
		levelLabel.text = currentLevelTag;
		errorLabel.text = "";
		int numStats = -1;
		
		menuController.SetLoadingIcon (true);
		_statsSession.GetNumStats (currentLevelTag, (bool success, string result, int error) => {
			menuController.SetLoadingIcon(false);
			if (currentLevelTag != _allLevels[_currentLevel]) return;
			if (success) {
				// A result that is not an integer makes int.Parse throw.
				numStats = int.Parse (result);
				menuController.SetLoadingIcon(true);
				_statsSession.GetTopScores (0, numStats, currentLevelTag, (int count, List<LeaderboardElement> topScores, bool success2, int error2) => {
					menuController.SetLoadingIcon(false);
					if (currentLevelTag != _allLevels[_currentLevel]) return;
					if (success2) {
						PopulateScrollView (topScores);
					} else {
						LogError("Error retrieving leaderboard elements!");
					}
				});
			} else {
				LogError("Error retrieving number of leaderboard elements!");
			}
		});
	}
	
	protected void PopulateScrollView (List<LeaderboardElement> rows) {
		// Stops any earlier rebuild so two lists never fill the table at once.
		StopAllCoroutines ();
		StartCoroutine (PopulateScrollViewCoroutine (rows));
	}

	protected IEnumerator PopulateScrollViewCoroutine (List<LeaderboardElement> rows) {
		string currentUser = PlayerPrefs.GetString("user");
		leaderboardTable.transform.DestroyAllChildren();
		// Rows are added only after the end of the frame in which the old children were removed.
		yield return new WaitForEndOfFrame();
		foreach (LeaderboardElement element in rows) {
			GameObject newRow = NGUITools.AddChild (leaderboardTable.gameObject, leaderboardRowPrefab);
			LeaderboardRow row = newRow.GetComponent<LeaderboardRow> ();
			row.SetWidth ((int)leaderboardScrollView.panel.width);
			row.SetUser (element.user);
			row.SetScore (element.score);
			row.SetRank (element.rank);
			row.SetScrollView (leaderboardScrollView);
			row.SetCurrentUser (currentUser.CompareTo (element.user) == 0);
			// Only the last row's height is kept; with no rows the earlier value stays.
			_rowHeight = row.GetHeight();
		}
		//force update on scroll view
		leaderboardTable.Reposition();
		ResetScrollViewPosition();
	}
	
	protected void LogError (string error) {
		errorLabel.text = error;
	}
	
	protected void ButtonSound () {
		_audioController.Play("buttonClick");
	}
	
	protected void ResetScrollViewPosition () {
		Vector4 viewport = leaderboardScrollView.panel.baseClipRegion;
		// baseClipRegion holds the centre, width and height: a 400x300 region gives (-200, 150),
		// and a 40-pixel row moves y down to 110.
		Vector3 topLeftCorner = new Vector3(-viewport.z*0.5f, viewport.w*0.5f, 0);
		topLeftCorner.y -= _rowHeight;
		leaderboardScrollView.transform.localPosition = topLeftCorner;
	}
}
