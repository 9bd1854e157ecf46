/*
 * Fills the pause menu. On first enable it caches the player, level data and score controllers,
 * the next level's name and the mission text. Each enable then shows the next-level button if the
 * mission is complete, or the mission label and a progress bar otherwise. The buttons call the
 * player controller's Pause before restarting, leaving or ending the level.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	
	public AbstractAppear setupWindow;
	
	public UIProgressBar missionProgressBar ;
	public UILabel missionLabel;
	public GameObject nextLevelButton;
	
	protected PlayerController _playerController;
	protected LevelData _levelData;
	protected ScoreController _scoreController;
	protected bool _isInited;
	
	protected string _nextLevel; 
	
	
	protected void Init()
	{
		_playerController = PlayerController.Instance;
		_levelData = SpawnController.Instance.ldc.data;
		_scoreController = ScoreController.Instance;
		
		_nextLevel = LevelManager.Instance.GetNextLevel( Application.loadedLevelName.ToUpper() );
		
		UpdateMissionLabel();
	}
	
	
	protected void OnEnable()
	{
		// Set-up runs lazily on the first enable rather than in Awake, and only once because of
		// the flag.
		if( !_isInited )
		{
			Init();
			_isInited = true;
		}
		
		if( _playerController.IsMissionCompleted() )
		{
			nextLevelButton.SetActive( true );
			missionLabel.gameObject.SetActive( false );
			missionProgressBar.gameObject.SetActive( false );
		}
		else
		{
			nextLevelButton.SetActive( false );
			missionLabel.gameObject.SetActive( true );
			missionProgressBar.gameObject.SetActive( true );
			UpdateMissionProgressBar();
		}
	}
	
	protected void OnDisable()
	{
		if( Application.isPlaying && missionLabel != null && missionProgressBar != null && nextLevelButton != null ) //missionLabel can become null on exit game
		{
			missionLabel.gameObject.SetActive( false );
			missionProgressBar.gameObject.SetActive( false );
			nextLevelButton.SetActive( false );
		}
	}
	
	public void OnResumeGame()
	{
		 _playerController.Pause();
	}
	
	public void OnRestartGame()
	{
		_playerController.Pause();
		GameController.Instance.RestartLevel();
	}
	
	public void OnSetup()
	{
		gameObject.SetActive( false );
		setupWindow.SmoothEnable();
	}
	
	public void OnHelp()
	{
		HUDController.Instance.ShowHelp();
	}

    public void OnMainMenu()
    {
		_playerController.Pause();
		GameController.Instance.ResetCachedData();
        SceneController.Instance.LoadLevelAsync("menu");
    }

    public void OnNextLevel()
    {
        _playerController.Pause();
		GameController.Instance.EndLevel();
    }
	
	/// <summary>
	/// For points missions, progress is score over unlockAmount, so 150 of 300 gives 0.5. For wave
	/// missions it is completed waves over unlockAmount. Null level data or another unlock type
	/// leaves 0.
	/// </summary>
	protected void UpdateMissionProgressBar()
	{
		float value = 0;
		
		if( _levelData != null )
		{
			switch( _levelData.unlockType )
			{
				case LevelData.UnlockType.Points:
					value = _scoreController.GetPlayerScore() / ( (float) _levelData.unlockAmount );
				break;
				case LevelData.UnlockType.Waves:
					int wave = _scoreController.GetPlayerWave();
					// The current wave counts as unfinished, so wave 4 of a 10-wave mission gives
					// 3/10 = 0.3; wave 0 stays 0.
					wave = ( wave == 0 ) ? 0 : wave - 1;
					value = wave / ( (float) _levelData.unlockAmount );
				break;
				
			}
		}
		
		missionProgressBar.value = value ;
	}
	
	protected void UpdateMissionLabel()
	{
		missionLabel.text = LevelAssetDescription.GetMissionMessage( _levelData );
	}
	
}
