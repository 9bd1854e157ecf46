/*
 * Paged leaderboard viewer for one level. SetLevel, NextPage, PreviousPage and CustomPage each
 * clear the table, create a StatsSession from the statsURL preference and request rowsPerPage
 * scores starting at _firstElement. OnGetTopScores adds one row per returned entry and destroys
 * the session. The choose-leaderboard and search-user windows are spawned as siblings and given
 * this window so they can call back into it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILeaderboardWindow : UIWindow {

	public GameObject leaderboardRowPrefab;
	public GameObject chooseLeaderboardPrefab;
	public GameObject searchUserPrefab;
	
	/// <summary>
	/// Page size; with the default of 4, NextPage moves _firstElement from 0 to 4 to 8.
	/// </summary>
	public int rowsPerPage = 4;
	
	/// <summary>
	/// Counts the rows created since the last DestroyAllRows and names each new row, so the first
	/// becomes 1LeaderboardRow.
	/// </summary>
	private int _numberElements = 0;
	private int _firstElement = 0;
	
	private UITable _table;
	private CenterTableOrGrid _center;
	private UIPanel _draggablePanel;
	
	private StatsSession _stats;
	
	private string _level;

	// Use this for initialization
	void Start () {
		
		// SetLevel and the paging methods use these references, so they must not run before Start.
		_draggablePanel = transform.Find("Body/Contents/Anchor/Offset/DraggablePanel").GetComponent<UIPanel>();
		_table = _draggablePanel.transform.FindChild("Table").GetComponent<UITable>();
		_center = _table.gameObject.GetComponent<CenterTableOrGrid>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetLevel(string level) {
		_level = level;
		
		DestroyAllRows();
		
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		_firstElement = 0;
		// Resets paging to the first page of the new level.
		_stats.GetTopScores(0, rowsPerPage, _level, OnGetTopScores);
	}

	public string GetLevel() {
		return _level;
	}

	public void AddLeaderboardElement(LeaderboardElement element) {
		_numberElements++;

		GameObject leaderboardRow = NGUITools.AddChild(_table.gameObject, leaderboardRowPrefab);
		leaderboardRow.name = _numberElements.ToString() + "LeaderboardRow";
		UILeaderboardRow row = leaderboardRow.GetComponent<UILeaderboardRow>();
		row.SetRank(element.rank);
		row.SetUser(element.user);
		row.SetScore(element.score);
		
		// Asks the NGUI table and the centering component to lay out again after each added row.
		_table.repositionNow = true;
		_center.reposition = true;
	}

	private void TestCase1() {
		// Get the top 10 scores
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		_stats.GetTopScores(0, 10, "The_Belts", OnGetTopScores);
	}
	
	private void OnGetTopScores(int count, List<LeaderboardElement> topScores, bool success, int error) {
		if (success) {
			Debug.Log("Count: " + count);
			foreach(LeaderboardElement element in topScores) {
				AddLeaderboardElement(element);
			}
		}
		// Runs on failure too, so each request's session is released once it answers.
		_stats.DestroyInstance();
	}
	
	private void ChooseLeaderboard() {
		GameObject chooseLeaderboard = NGUITools.AddChild(transform.parent.gameObject, chooseLeaderboardPrefab);
		// Centred in the parent and set 2 units lower on z than this window.
		chooseLeaderboard.transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z - 2f);
		UIChooseLeaderboardWindow chooseLeaderboardWindow = chooseLeaderboard.GetComponent<UIChooseLeaderboardWindow>();
		chooseLeaderboardWindow.SetLeaderboard(this);
	}
	
	private void DestroyAllRows() {
		Transform parentTransform = _table.transform;
		
		int count = parentTransform.childCount;
		
		// Walks the children backwards; Destroy takes effect at the end of the frame, so
		// childCount stays valid during the loop.
		for (int i = count - 1; i >= 0; --i) {
			Transform child = parentTransform.GetChild(i);
			Destroy(child.gameObject);
		}
		
		_numberElements = 0;
	}
	
	private void NextPage() {
		DestroyAllRows();
		
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		// The compound assignment advances _firstElement before the request, e.g. from 0 to 4 with
		// 4 rows per page; there is no upper limit here.
		_stats.GetTopScores(_firstElement += rowsPerPage, rowsPerPage, _level, OnGetTopScores);
	}
	
	private void PreviousPage() {
		// Already on the first page, so nothing is cleared or requested.
		if (_firstElement == 0) {
			return;
		}
						  
		DestroyAllRows();
		
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		// Clamps at 0, e.g. a start of 2 set by CustomPage, with 4 rows per page, goes back to 0.
		if ((_firstElement -= rowsPerPage) < 0) {
			_firstElement = 0;
		}
		_stats.GetTopScores(_firstElement, rowsPerPage, _level, OnGetTopScores);
	}
	
	/// <summary>
	/// Jumps to any start index without clamping it.
	/// </summary>
	public void CustomPage(int firstElement) {
		DestroyAllRows();
		
		_firstElement = firstElement;
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
		_stats.GetTopScores(_firstElement, rowsPerPage, _level, OnGetTopScores);
	}
	
	private void SearchUser() {
		GameObject searchUserWindow = NGUITools.AddChild(transform.parent.gameObject, searchUserPrefab);
		searchUserWindow.transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z - 2f);
		UISearchLeaderboardWindow searchWindow = searchUserWindow.GetComponent<UISearchLeaderboardWindow>();
		searchWindow.SetLeaderboard(this);
	}
}
