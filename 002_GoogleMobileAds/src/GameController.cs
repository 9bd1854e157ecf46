/*
 * Lazily creates a singleton that starts the level and handles how it ends. Start forces the
 * gyroscope preference off when the device lacks one or no preference is saved. It then
 * initialises spawning, resets the player and loops the ambient and level music. GameOver and
 * EndLevel save the score under a per-level key and freeze time. RestartLevel clears cached
 * soldiers, scene items and the boss before reloading the current scene.
 */
using UnityEngine;

public class GameController : MonoBehaviour 
{
	
	static GameController _instance = null;
		
	public static GameController Instance 
	{
        get 
		{
            if (_instance == null) 
			{
                _instance = (GameController) FindObjectOfType(typeof(GameController));
                if (_instance == null) 
				{
                    GameObject g = (GameObject)Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("GameController"));
                    g.name = "GameController";
                    _instance = g.GetComponent<GameController>();
                }
            }
            return _instance;
        }
    }
	
	private LevelDataContainer _levelData;	
	
	public LevelDataContainer levelData
	{
		get
		{		
			if (_levelData == null)
			{
				// The LevelInfo object is looked up once and then cached.
				_levelData = GameObject.Find("LevelInfo").GetComponent<LevelDataContainer>();	
			}				
	
			return _levelData;
		}
	}
	
	public bool paused;
	public bool gameOver;
	
	// Use this for initialization
	protected void Start () 
	{
		if (!SystemInfo.supportsGyroscope || !PlayerPrefs.HasKey("gyroscope"))
		{
			PlayerPrefs.SetInt("gyroscope", 0);			
		}
		
		StartGame();	
	}
	
	public void GameOver ()
	{		
		int score = ScoreController.Instance.GetPlayerScore();
		// The key includes the level's unique id, so each level keeps only its latest score.
		PlayerPrefs.SetInt("Score-Level:" + levelData.data.uniqueId, score);

		// A zero time scale freezes gameplay, and GyroController also skips its updates while it
		// holds.
		Time.timeScale = 0.0f;
		
		Camera.main.GetComponent<Vignetting>().enabled = true;
		Camera.main.GetComponent<GrayscaleEffect>().enabled = true;
		
		HUDController.Instance.GameOver();
	}
	
	public void EndLevel ()
	{
		int score = ScoreController.Instance.GetPlayerScore();
		PlayerPrefs.SetInt("Score-Level:" + levelData.data.uniqueId, score);
		
		Time.timeScale = 0.0f;
		HUDController.Instance.EndLevel();
	}
	
	public void ResetCachedData ()
	{	
		SoldierBehavior.ClearAllSoldiers();
		StandardSoldierBehavior.ClearAllStdSoldiers();
		SceneItemBehavior.ClearAllSceneItems();
		
		BossBehavior boss = BossBehavior.GetBoss();
		
		if (boss != null)
		{
			boss.Restart();	
		}
	}
	
	public void RestartLevel ()
	{	
		ResetCachedData();		
		SceneController.Instance.LoadLevelAsync(Application.loadedLevelName);
	}
	
	void StartGame()
	{
		SpawnController.Instance.Init();
		
		PlayerController.Instance.ResetValues();
		AudioController.Instance.Play("ambient", true, 0.0f, 0.5f);

		// The level's own music track is looked up by the loaded scene's name.
		AudioController.Instance.Play(Application.loadedLevelName, true, 0.0f, 0.5f);
	}

}
