/*
 * Game over screen that restarts or leaves the level and shows leaderboard data for the current
 * level. Start asks a StatsSession for the top ten scores. On success, OnGetTopScores fills one
 * row per entry and then requests the stored user's best score, which OnGetScore writes into the
 * player row or removes. Any failed request hides the window behind an error message box, whose
 * button destroys the box and shows the window again. Both level loads reset Time.timeScale to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGameOverWindow : UIWindow {

	private AudioController _audio;
	private ScoreController _scoreController;
	private GUIController _guiController;
	private HUDController _hudController;
	private GameObject _pauseSprite;
	
	private StatsSession _statsSession;

	// Use this for initialization
	void Start () {
		
		_audio = AudioController.Instance;
		_scoreController = ScoreController.Instance;
		_guiController = GUIController.Instance;

		_statsSession = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		string level = Application.loadedLevelName;
		_statsSession.GetTopScores(0, 10, level, OnGetTopScores);
		
		string user = PlayerPrefs.GetString("user");
		// With no stored user, the player row is hidden from the start.
		if (user == null || user == string.Empty) {
			DisablePlayerLeaderboard();
		}
	}

	// Update is called once per frame
	void Update () {
	

	}

	private void MainMenu() {
		
		_audio.Play("buttonClick");
		
		// Time.timeScale is global and persists across level loads, so it is restored before
		// leaving.
		Time.timeScale = 1;
		Application.LoadLevel("menu");
	}

	private void Retry() {
		
		_audio.Play("buttonClick");
		
		Time.timeScale = 1;
		// Reloads the current level by name for a fresh attempt.
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	private void OnGetTopScores(int count, List<LeaderboardElement> topScores, bool success, int error) {
		
		if(success) {
			// Entry i goes to the child named i followed by LeaderboardRow, e.g. entry 0 to
			// 0LeaderboardRow, so the table needs as many such rows as entries returned.
			for (int i = 0; i < topScores.Count; i++) {
				SetTopLeaderboardRow(i, topScores[i]);
			}
			string user = PlayerPrefs.GetString("user");
			string level = Application.loadedLevelName;
			// Requested only after the top scores arrive, reusing the same session.
			_statsSession.GetUserBestScore(user, level, OnGetScore);
		
		} else {
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				_guiController.messageBoxPrefab, 
				gameObject, 
				"LEADERBOARD ERROR", 
				StatsSession.GetErrorMessage(error));
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
			messageBox.SetWidth(600);
			// A failure ends the request chain, so the session is released here.
			_statsSession.DestroyInstance();
		}
	}
	
	private void OnMessageBoxButtonPressed(GameObject messageBox) {
		Destroy(messageBox);
		gameObject.SetActive(true);
	}
	
	private void OnGetScore(LeaderboardElement element, bool success, int error) {
		
		if (success) {
			SetPlayerLeaderboardRow(element);
		} else {
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				_guiController.messageBoxPrefab, 
				gameObject, 
				"LEADERBOARD ERROR", 
				StatsSession.GetErrorMessage(error));
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
			messageBox.SetWidth(600);
			_statsSession.DestroyInstance();
		}
	}
	
	/// <summary>
	/// After a successful score submit, refreshes the player row by requesting the user's best
	/// score again.
	/// </summary>
	private void OnSetScore(bool success, int error) {
		if (success) {
			string user = PlayerPrefs.GetString("user");
			string level = Application.loadedLevelName;
			_statsSession.GetUserBestScore(user, level, OnGetScore);
		} else {
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				_guiController.messageBoxPrefab, 
				gameObject, 
				"LEADERBOARD ERROR", 
				StatsSession.GetErrorMessage(error));
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
			messageBox.SetWidth(600);
			_statsSession.DestroyInstance();
		}
	}

	private void ShareFacebook() {
		SocialController.Instance.FBShareInfo();
	}
	
	private void ShareTwitter() {
		SocialController.Instance.TweetInfo();
	}
	
	private void ShareGoogle() {
		SocialController.Instance.GPBlankShare();
	}
	
	private void SetLeaderboardRow(Transform leaderboardRow, LeaderboardElement element) {
		// Each row needs children named 1Rank, 2User and 3Score, each carrying a UILabel.
		leaderboardRow.FindChild("1Rank").GetComponent<UILabel>().text = element.rank.ToString();
		leaderboardRow.FindChild("2User").GetComponent<UILabel>().text = element.user.ToString();
		leaderboardRow.FindChild("3Score").GetComponent<UILabel>().text = element.score.ToString();
	}
	
	private void SetTopLeaderboardRow(int pos, LeaderboardElement element) {
		
		// Path inside this window's hierarchy; renaming any object along it makes Find return
		// null.
		string parentTable = "Body/Contents/Table/3LeaderboardPanel/Table";
		Transform tableTransform = transform.Find(parentTable);
		
		string child = pos.ToString() + "LeaderboardRow";
		Transform leaderboardRow = tableTransform.Find(child);
		
		SetLeaderboardRow(leaderboardRow, element);
		
		// Reposition table
		tableTransform.GetComponent<UITable>().repositionNow = true;
		tableTransform.GetComponent<CenterTableOrGrid>().reposition = true;
	}
	
	private void SetPlayerLeaderboardRow(LeaderboardElement element) {
		
		// The player's own row is the child named 00LeaderboardRow, in the same table as the top
		// rows.
		Transform leaderboardRow = transform.Find("Body/Contents/Table/3LeaderboardPanel/Table/00LeaderboardRow");
		
		// If the user is not in the leaderboard, remove that row
		if (element == null) {
			Destroy(leaderboardRow.gameObject);
		} else {
			SetLeaderboardRow(leaderboardRow, element);
		}
	}
	
	/// <summary>
	/// Public entry for filling the player row from outside, with the same null handling.
	/// </summary>
	public void SetPlayerLeaderboardElement(LeaderboardElement element) {
		SetPlayerLeaderboardRow(element);
	}
	
	private void EnablePlayerLeaderboard() {
		transform.Find("Body/Contents/Table/3LeaderboardPanel/Table/00LeaderboardRow").gameObject.SetActive(true);
	}
	
	private void DisablePlayerLeaderboard() {
		transform.Find("Body/Contents/Table/3LeaderboardPanel/Table/00LeaderboardRow").gameObject.SetActive(false);
	}
}
