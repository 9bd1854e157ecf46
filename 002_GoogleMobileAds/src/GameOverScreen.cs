/*
 * Runs the end-of-level screen. Each time it is enabled, it shows the boss sprite on boss levels
 * and hides the next-level button when there is no next level or it is locked. It then asks the
 * stats service for the player's best score on this level. If the current score beats it, the
 * score is uploaded and the best is fetched again before the leaderboard is filled. The share
 * buttons stay disabled until the rows are built, and sharing uses the best score, wave and rank
 * after a new high score, or the current score and wave with rank -1 otherwise.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

public class GameOverScreen : MonoBehaviour
{
	public GameObject leaderboardRowPrefab;
	public UITable leaderboardTable;
	public UIScrollView leaderboardScrollView;
	public UILabel errorLabel;
	public UILabel highScoreLabel;
	public GameObject nextLevelButton;
	
	public Collider facebookButton;
	public Collider twitterButton;
	public Collider googlePlusButton;
	
	public UISprite boss;
	
	protected StatsSession _stats;
	protected ScoreController _scoreController;
	protected SocialController _socialController;
	protected HUDController _hudController;
	
	protected bool _highScore;
	protected string _user;
	protected string _tag;
	protected int _score;
	protected int _wave;
	protected string _token ;
	protected int _bestRank;
	protected int _bestScore;
	protected int _bestWave;
	protected int _highScoreLabelWidth;
	protected LevelManager _levelManager;
	protected string _nextLevel;
	protected int _rowHeight;
	
	
	
	protected void Awake()
	{
		_stats = StatsSession.CreateInstance(PlayerPrefs.GetString ("statsURL"), false);
		
		_scoreController = ScoreController.Instance;
		_socialController = SocialController.Instance;
		_levelManager = LevelManager.Instance ;
		_hudController = HUDController.Instance;
		
		// InitializeData caches the user, token, level tag and label width once per component;
		// ResetData in OnEnable refreshes the per-game values.
		InitializeData();

	}
	
	protected void OnEnable()
	{
		string currentLevelName = Application.loadedLevelName.ToUpper();
		
		bool isBossLevel = _levelManager.IsBossLevel( currentLevelName );
		
		if( isBossLevel && boss != null )
		{
			boss.gameObject.SetActive( true );
		}
		
		_nextLevel = _levelManager.GetNextLevel( currentLevelName );
		
		if( _nextLevel != null )
		{
			LevelAssetDescription.LevelStatus nextLevelStatus = _levelManager.GetLevelStatus( _nextLevel );
			
			if( nextLevelStatus == LevelAssetDescription.LevelStatus.LOCKED )
			{
				nextLevelButton.SetActive( false );
			}
		}
		else
		{
			nextLevelButton.SetActive( false );	
		}
		
		ResetData();
		SetSocialButtons( false );
		// PopulateLeaderboard is passed as the callback, so the table is filled only after the
		// best-score check and any upload have finished.
		CheckUserScore( PopulateLeaderboard );
	}

    public void OnMainMenu()
    {
		// Restores normal time scale before leaving the screen; OnRestart and OnNextLevel do the
		// same.
		Time.timeScale = 1;
		GameController.Instance.ResetCachedData();
        SceneController.Instance.LoadLevelAsync("menu");
    }
	
	public void OnRestart()
	{
		Time.timeScale = 1;
		GameController.Instance.RestartLevel();
	}
	
	public void OnNextLevel()
	{
		Time.timeScale = 1;
		GameController.Instance.ResetCachedData ();
		SceneController.Instance.LoadLevelAsync( _nextLevel );
	}
	
	public void OnFacebook()
	{
		_hudController.ShowDialog("CONFIRMATION", "Do you want to share on your social network?", "YES", "NO", OnFacebookConfirmed );
	}
	
	public void OnTwitter()
	{
		_hudController.ShowDialog("CONFIRMATION", "Do you want to share on your social network?", "YES", "NO", OnTwitterConfirmed );
	}
	
	public void OnGooglePlus()
	{
		_hudController.ShowDialog("CONFIRMATION", "Do you want to share on your social network?", "YES", "NO", OnGooglePlusConfirmed );
	}

	protected void OnPublishConfirmationOK( bool confirmed, GameObject dialog)
	{
		// Closes the "Shared completed" confirmation whatever the value of confirmed.
		_hudController.HideConfirmation( OnPublishConfirmationOK );
	}
	
	protected void OnFacebookConfirmed( bool confirmed, GameObject dialog )
	{
		if( confirmed )
		{
			// After a new high score, the best values come from the query run after the upload, so
			// a rank is available to share.
			if( _highScore )
			{
				_socialController.FBShareScore( _tag.ToUpper(), _user, _bestWave, _bestScore, _bestRank, _highScore );
			}
			else
			{
				_socialController.FBShareScore( _tag.ToUpper(), _user, _wave, _score, -1, _highScore );
			}
			
			_hudController.HideDialog( OnFacebookConfirmed );
			
			if( _socialController.IsFBLoggedIn() )
			{
				_hudController.ShowConfirmation( "Shared completed", "Your message should be visible in the next few minutes.", "OK", OnPublishConfirmationOK );
			}
		}
		else
		{
			_hudController.HideDialog( OnFacebookConfirmed );
		}
	}
	
	protected void OnTwitterConfirmed( bool confirmed, GameObject dialog )
	{
		if( confirmed )
		{
			if( _highScore )
			{
				_socialController.TweetScore( _tag.ToUpper(), _user, _bestWave, _bestScore, _bestRank, _highScore );
			}
			else
			{
				_socialController.TweetScore( _tag.ToUpper(), _user, _wave, _score, -1, _highScore );
			}
			
			if( _socialController.IsTwitterLoggedIn() )
			{
				_hudController.ShowConfirmation( "Shared completed", "Your message should be visible in the next few minutes.", "OK", OnPublishConfirmationOK );
			}
		}
			
		// Runs whether or not the player confirmed.
		_hudController.HideDialog( OnTwitterConfirmed );
	}
	
	protected void OnGooglePlusConfirmed( bool confirmed, GameObject dialog )
	{
		if( confirmed )
		{
			_socialController.GPBlankShare();
			
			if( _socialController.IsGPLoggedIn() )
			{
				_hudController.ShowConfirmation( "Shared completed", "Your message should be visible in the next few minutes.", "OK", OnPublishConfirmationOK );
			}
		}
		
		_hudController.HideDialog( OnGooglePlusConfirmed );
	}
	
	protected void SetSocialButtons( bool active )
	{
		// Toggled through the colliders so the buttons ignore input while the leaderboard is
		// loading.
		facebookButton.enabled = active;
		twitterButton.enabled = active;
		googlePlusButton.enabled = active;
	}
	
	protected void InitializeData()
	{
		_user = PlayerPrefs.GetString("user");
		_token = PlayerPrefs.GetString ("userToken");
		_tag = Application.loadedLevelName.ToUpper();
		_highScoreLabelWidth = highScoreLabel.width ;
	}
	
	protected void ResetData()
	{
		_score = _scoreController.GetPlayerScore();
		_wave = _scoreController.GetPlayerWave();
		_highScore = false;
	}
	
	
	
	/// <summary>
	/// Shows the loading indicator while asking for the player's stored best on this level. It then
	/// either uploads a new high score or records the best rank, score and wave before calling
	/// Delegate.
	/// </summary>
	protected void CheckUserScore( Action Delegate )
	{
		_hudController.SetLoading( true );
		
		_stats.GetUserBestScore( _user, _tag,
			delegate (LeaderboardElement bestScore, bool success, int error )
			{ 
				_hudController.SetLoading( false );
			
				if( success )
				{
					// No best score and valid current score, OR better current score than previous
					if( ( bestScore == null && _score > 0 ) || ( bestScore != null && _score > bestScore.score ) )
					{
						// NewHighScore re-enters CheckUserScore after uploading, so Delegate runs
						// on that second pass rather than here.
						NewHighScore( Delegate );
						return;
					}
					else
					{
						if( bestScore != null )
						{
							_bestRank = bestScore.rank;
							_bestScore = bestScore.score;
							// The wave comes from the "wave" extra, so extra {"wave": 7} gives 7;
							// a missing extra or missing key gives -1.
							_bestWave = (bestScore.extra == null ) ? -1 : ( bestScore.extra["wave"] == null ) ? -1 : (int)(bestScore.extra["wave"].Number);
						}
						else
						{
							// No stored best together with a score of 0 lands here: no rank, best
							// score 0, wave 1.
							_bestRank = -1;
							_bestScore = 0;
							_bestWave = 1;
						}
					}
				}
				else
				{
					// On a failed query only the rank is reset; Delegate still runs, so the
					// leaderboard is still requested.
					_bestRank = -1;
				}
				
				if( Delegate != null )
				{
					Delegate();
				}
			}
		);
	}
	
	/// <summary>
	/// Flags the high score and uploads the current score with wave, character and gyroscope
	/// settings as extras, then re-runs CheckUserScore on success. On failure it sets the error
	/// label and does not call Delegate, so the leaderboard stays empty and the share buttons stay
	/// disabled.
	/// </summary>
	protected void NewHighScore( Action Delegate )
	{
		_highScore = true;
		
		JSONObject extra = new JSONObject ();
		extra.Add ("wave", _wave);	
		extra.Add ("character", PlayerPrefs.GetInt("character"));
		extra.Add ("gyroscope", PlayerPrefs.GetInt("gyroscope"));
		
		_hudController.SetLoading( true );
		
		_stats.SetBestUserStat( _user, _tag, _token, _score, extra,
			delegate( bool success, int error )
			{
				_hudController.SetLoading( false );
				
				if( success )
				{
					// The second query normally returns the score just stored, so the "better than
					// previous" test fails and the best fields are filled.
					CheckUserScore( Delegate );
				}
				else
				{
					LogError( "Error setting new user best score." );
				}
			}
		);
	}
	
	/// <summary>
	/// Requests the entry count for this level first, then asks for that many top scores starting
	/// at 0, so the whole leaderboard is fetched. Either failure writes to the error label.
	/// </summary>
	protected void PopulateLeaderboard()
	{
		string tag = Application.loadedLevelName.ToUpper();
		int numStats = -1;
	
		_stats.GetNumStats( tag, 
			delegate ( bool success, string result, int error) 
			{ 
				if( success )
				{
					numStats = Int32.Parse( result );
					 
					_stats.GetTopScores(0, numStats, tag, 
						delegate( int count, System.Collections.Generic.List<LeaderboardElement> topScores, bool success2, int error2 ) 
						{ 
							if( success2 )
							{
								PopulateGrid( topScores );
							}
							else
							{
								LogError( "Error getting leaderboard elements." );
							}
						}
					);
				}
				else
				{
					LogError( "Error getting number of leaderboard elements." );
				}
			}
		);
	}
	
	/// <summary>
	/// Adds one row per entry under the table, in list order. It marks the row whose user matches
	/// the saved user and anchors the high-score label to that row when a new high score was set.
	/// </summary>
	protected void PopulateGrid( System.Collections.Generic.List<LeaderboardElement> rows )
	{
		string user = PlayerPrefs.GetString("user");
		
		foreach( LeaderboardElement entry in rows )
		{
			bool isCurrentUser = user.CompareTo( entry.user ) == 0;
			
			GameObject row = NGUITools.AddChild( leaderboardTable.gameObject, leaderboardRowPrefab );
			LeaderboardRow rowBehavior = row.GetComponent<LeaderboardRow>() ;
		
			rowBehavior.SetWidth( (int) leaderboardScrollView.panel.width );
			rowBehavior.SetUser( entry.user );
			rowBehavior.SetScore( entry.score );
			rowBehavior.SetRank( entry.rank );
			rowBehavior.SetCurrentUser( isCurrentUser );
			
			// Keeps the last row's height, which ResetScrollViewPosition uses as its offset.
			_rowHeight = rowBehavior.GetHeight();
			
			if( isCurrentUser && _highScore )
			{
				SetHighScoreLabel( rowBehavior );
			}
		}
			
		// Lays out the new children before the scroll view is moved and sharing is enabled.
		leaderboardTable.Reposition();
		ResetScrollViewPosition();
		SetSocialButtons( true );
	}
	
	/// <summary>
	/// Top anchor at the row's top edge (relative 1) and bottom anchor at its bottom edge (relative
	/// 0), so the label covers the row's height.
	/// </summary>
	protected void SetHighScoreLabel( LeaderboardRow target)
	{
		highScoreLabel.gameObject.SetActive( true );
		highScoreLabel.topAnchor.target = target.transform;
		highScoreLabel.topAnchor.relative = 1f;
		highScoreLabel.topAnchor.absolute = 0;
		highScoreLabel.bottomAnchor.target = target.transform;
		highScoreLabel.bottomAnchor.relative = 0f;
		highScoreLabel.bottomAnchor.absolute = 0;
		highScoreLabel.UpdateAnchors();
	}
	
	protected void LogError( string error )
	{
		errorLabel.text = error ;
	}
	
	/// <summary>
	/// Moves the scroll view to minus half the clip width and plus half the clip height, lowered by
	/// one row. A 400x300 clip region with 40-pixel rows gives (-200, 110, 0).
	/// </summary>
	protected void ResetScrollViewPosition()
	{
		Vector4 clipRegion = leaderboardScrollView.panel.baseClipRegion;
		Vector3 newPosition = new Vector3( -clipRegion.z * 0.5f, clipRegion.w * 0.5f, 0 );	
		newPosition.y -= _rowHeight ;
	
		leaderboardScrollView.transform.localPosition = newPosition;
	}
}
