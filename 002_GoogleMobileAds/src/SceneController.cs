/*
 * Keeps one scene controller alive across scenes. It sets up logging, device and server settings
 * and makes sure the other controllers exist. Awake keeps this instance or destroys a duplicate,
 * and the kept one runs Init, which writes settings to PlayerPrefs. Update polls the screen size
 * and raises OnScreenSizeChange when it changes. Scene loads reset the cached level data and
 * switch input, and LoadLevelAsync routes a level change through a loading scene.
 */
using UnityEngine;

public class SceneController : MonoBehaviour {
	
	/*
	 * Singleton Pattern:
	 * 
	 * This class will be static and therefore:
	 * 
	 * 		SceneController.Instance.SomePublicMethod()
	 * 
	 * will be used to access its public methods and properties.
	 */
	
	private static SceneController _instance = null;

	public delegate void ScreenSizeChangeHandler (Vector2 screenSize);
	public event ScreenSizeChangeHandler OnScreenSizeChange;

	public bool isQuiting = false;
	public NodeJSServer nodeJSMode;

	public bool isStatsAllowed = true;

	/// <summary>
	/// Last two polled sizes. Both start at zero, so the first Update reports the real size as a
	/// change.
	/// </summary>
	protected Vector2 _previousScreenSize;
	protected Vector2 _currentScreenSize;


	public enum NodeJSServer
	{
		norderenLocal, welsazaLocal, welsazaOpenshift, production
	}

	protected LevelDataContainer _levelDataContainer;

	public static SceneController Instance {
		get {
			if (_instance == null) {
				_instance = (SceneController)GameObject.FindObjectOfType (typeof(SceneController));

				if (_instance == null) {
					GameObject ob = (GameObject)Instantiate (PrefabDictionary.controllerDictionary.GetPrefabByName ("SceneController"));
					ob.name = "SceneController";
					_instance = ob.GetComponent<SceneController> ();
				}
			}
			return _instance;
		}
	}
	
	private void Awake () {


		// Csv Log settings
		string[] log_targets = {"Scene", "Message", "Script"};

		// NOTE: In C# paths should be declared by using double backslash (\\) instead of single (\)
		// Example: "C:\\Users\\Public\\AmbushCSV.log"
		CSVLogger.Init(log_targets, "C:\\Users\\Public\\AmbushCSV.log");
		
		// The logger setup above runs on every copy, duplicates included, before this check.
		SceneController instance = SceneController.Instance;
		
		if (instance == this) {
			DontDestroyOnLoad (this.gameObject);
		} else {
			Destroy (this.gameObject);
			return;
		}

		Init ();

		// Each Instance is read only for its side effect; AdController's, for example, creates the
		// controller when none exists.
		NavigationController navControl = NavigationController.Instance;
		AdController        adControl  = AdController       .Instance;
		SocialController     socialControl     = SocialController    .Instance;
	}

	protected void Update (){
		_previousScreenSize = _currentScreenSize;
		_currentScreenSize = new Vector2(Screen.width,Screen.height);

		if(_currentScreenSize != _previousScreenSize && OnScreenSizeChange != null) {
			OnScreenSizeChange(_currentScreenSize);
		}

	}

	/// <summary>
	/// Level 1 turns input off. Levels above 2 turn it on and must contain a /LevelInfo object with
	/// data set, or this throws. Levels 0 and 2 leave input as it was.
	/// </summary>
	protected void OnLevelWasLoaded (int level) {
		this._levelDataContainer = null;

		if (level == 1) {
			InputController.Instance.Activate (false);
		} else if (level > 2) {
			InputController.Instance.Activate (true);
			this._levelDataContainer = GameObject.Find ("/LevelInfo").GetComponent<LevelDataContainer>();
			if(this._levelDataContainer.data == null) {
				throw new System.Exception("Error: Data could NOT be loaded");
			}
		}
	}

	protected void OnApplicationQuit () {
		this.isQuiting = true;
	}

	protected void Init () {

		// Keeps the device screen from dimming while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (this.isStatsAllowed) {
			PlayerPrefs.SetInt ("isStatsAllowed", 1);
		} else {
			PlayerPrefs.SetInt ("isStatsAllowed", 0);
		}

		// Each mode writes the same endpoint to both URL keys.
		switch (this.nodeJSMode) {
		case NodeJSServer.norderenLocal :
			PlayerPrefs.SetString ("accountsURL", "http://192.168.69.102:8080/rpc");
			PlayerPrefs.SetString ("statsURL", "http://192.168.69.102:8080/rpc");
			break;
		case NodeJSServer.welsazaLocal :
			PlayerPrefs.SetString ("accountsURL", "http://192.168.69.45:8080/rpc");
			PlayerPrefs.SetString ("statsURL", "http://192.168.69.45:8080/rpc");
			break;
		case NodeJSServer.welsazaOpenshift :
			PlayerPrefs.SetString ("accountsURL", "https://stats-dev.example/rpc");
			PlayerPrefs.SetString ("statsURL", "https://stats-dev.example/rpc");
			break;
		case NodeJSServer.production :
			PlayerPrefs.SetString ("accountsURL", "https://stats-prod.example/rpc");
			PlayerPrefs.SetString ("statsURL", "https://stats-prod.example/rpc");
			break;
		
		}

	}

	public void RegisterScreenListener (ScreenListener screenListener) {
		this.OnScreenSizeChange += screenListener.OnScreenSizeChange;
	}
	
	public void DeRegisterScreenListener (ScreenListener screenListener) {
		this.OnScreenSizeChange -= screenListener.OnScreenSizeChange;
	}
	
	public Vector2 GetScreenSize() {
		return this._currentScreenSize;
	}

	public LevelDataContainer GetLevelDataContainer () {
		// Fallback lookup when the cache is empty, for any level above 1, including 2, which
		// OnLevelWasLoaded skips; like that method, it throws when data is missing.
		if (this._levelDataContainer == null && Application.loadedLevel > 1) {
			this._levelDataContainer = GameObject.Find ("LevelInfo").GetComponent<LevelDataContainer>();
			if(this._levelDataContainer.data == null) {
				throw new System.Exception("Error: Data could NOT be loaded");
			}
		}
		return this._levelDataContainer;
	}

	/// <summary>
	/// Stores a callback on SceneLoadingScreen and then loads the Loading_screen scene. When that
	/// screen reports ready, the callback starts loading the target level, sets the button and
	/// mission texts, and hands the operation to the screen.
	/// </summary>
	public void LoadLevelAsync (string levelName) {

		// Delegate creating lambda expression ...
		SceneLoadingScreen.ScreenReadyHandler sceneDelegate = delegate (SceneLoadingScreen instance){
			
			AsyncOperation operation = Application.LoadLevelAsync (levelName);

			// Holding activation keeps the loaded level from replacing the loading screen until
			// allowSceneActivation is set to true.
			operation.allowSceneActivation = false;
			if (levelName == "menu") {
				instance.SetPlayButtonMessage ("MENU");
			} else {
				instance.SetPlayButtonMessage ("PLAY");
				
				LevelAssetDescription levelDesc = LevelManager.Instance.GetLevelAssetDescription (levelName.ToUpper ());

				instance.SetMissionMessage (LevelAssetDescription.GetMissionMessage (levelDesc));
			}

			instance.SetAsyncOperation (operation);
			
		}; // End of lambda expression


		// The callback is assigned, not added, so a newer call replaces a pending one.
		SceneLoadingScreen.OnScreenReady = sceneDelegate;
		
		Application.LoadLevelAsync ("Loading_screen");
	}

}
