/*
 * Keeps one menu navigator alive across scene loads and swaps menu windows by name. The Instance
 * getter reuses a controller already in a scene or instantiates one from a prefab. Start keeps
 * only the instance Instance resolves to. After each load, OnLevelWasLoaded builds the menu root
 * and camera for the main-menu scene, or the game camera and HUD for scenes above index 2. The
 * private Load and GoBack handlers are reached by message name, as StartPlaying does with
 * "LoadScene". They push names onto levelHistory and call ShowLevel, which needs the window and
 * button parents found for the main-menu scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigationController : MonoBehaviour
{
	// Prefabs for auto instantation
	public GameObject menuPrefab;
	public GameObject hudPrefab;
	public GameObject gameCameraPrefab;
	public int mainMenuSceneIndex;
	public GameObject menuCameraPrefab;
	
	public GameObject userInfoPrefab;
	public GameObject messageBoxPrefab;
	public GameObject menuBarPrefab;
	public GameObject logoPrefab;
	public GameObject socialSharePrefab;
	public GameObject characterSelectionPrefab;
	public GameObject sceneSelectionPrefab;
	public GameObject optionsPrefab;
	public GameObject help1Prefab;
	public GameObject help2Prefab;
	public GameObject creditsPrefab;
    public GameObject loginPrefab;
    public GameObject createAccountPrefab;
    public GameObject modifyAccountPrefab;
    public GameObject modifyAccountStep2Prefab;
    public GameObject modifyAccountPasswordPrefab;
    public GameObject modifyAccountMailPrefab;
    public GameObject forgotPasswordPrefab;
	
	public GameObject exitPrefab;
	
	public GameObject ampDossierPrefab;
	public GameObject stonewallDossierPrefab;
	public GameObject shadeDossierPrefab;
	public GameObject massDossierPrefab;
	public GameObject backButtonPrefab;
	public GameObject exitConfirmationDialogPrefab;
	public GameObject loadingPrefab;
	
	// private vars
	private GameObject _buttonParent;
	private GameObject _windowParent;
	private GameObject _userParent;
	private GameObject _socialParent;
	private GameObject _logoParent;
	
	// navigation
	List<string> levelHistory;

	// panel selection
	private DraggablePanelSelection _panelSelection;
	private int _character;

	// audio
	private AudioController _audio;

    // async
    private AsyncOperation _loadingAsyncOp;
	
	// exit
	private bool _exitWindowShowing;
	
	private bool _exitPending;

	private GameObject confirmationDialog;

    // Internal vars
    protected MenuController _menuController;

	#region Instance
	private static NavigationController _instance;
	/// <summary>
	/// Resolved lazily and cached, so every caller after the first gets the same component without
	/// another scene search.
	/// </summary>
	public static NavigationController Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(NavigationController)) as NavigationController;
				if(_instance == null) {
					// Create singleton instance from prefab
					GameObject singletonObject = Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("NavigationController")) as GameObject;
					singletonObject.name = "NavigationController";
					_instance = singletonObject.GetComponent<NavigationController>();
				} 	
			}
			return _instance;
		}
	}
	#endregion

	// Use this for initialization
	void Start () {
		// A second copy that arrives with a newly loaded scene is destroyed and returns before
		// Init, so the surviving controller keeps its history.
		if(this == Instance) {
			DontDestroyOnLoad(gameObject);		
		} else {
			Destroy(gameObject);
			return;
		}
		Init();
	}

	/// <summary>
	/// Scenes that are neither the main-menu index nor above index 2 get no objects from here.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		// Add controllers
		if(level == mainMenuSceneIndex) {
		    GameObject camera = Instantiate(menuCameraPrefab) as GameObject;
		    camera.name = "CameraPrefab";
		    GameObject menuGameObject = Instantiate(menuPrefab) as GameObject;
		    menuGameObject.name = "UI Root";
		    _menuController = menuGameObject.GetComponent<MenuController>();
		    // Both parents are found by path under the root renamed to "UI Root" just above, so
		    // the rename must come first.
		    _windowParent = GameObject.Find("UI Root/Windows");
		    _buttonParent = GameObject.Find("UI Root/Buttons");
		    UICamera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
		    // Multi-touch is off in the menu and back on in game scenes, so the 2DUI camera's
		    // setting follows the scene loaded last.
		    cam.allowMultiTouch = false;
		} else if(level > 2) {   
			GameObject gameCamera = Instantiate(gameCameraPrefab) as GameObject;
			gameCamera.name = "Camera Pivot";
			gameCamera.transform.localPosition = Vector3.zero;
			GameObject hud = Instantiate(hudPrefab) as GameObject;
			hud.name = "HUDController";
			// Android protect off
			UICamera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
			cam.allowMultiTouch = true;
			// Init input controller
			InputController inputController = InputController.Instance;
			// Init game controller for this level
			GameController gameController = GameController.Instance;
		}
	}

	// Intialization
	private void Init() {
		_audio = AudioController.Instance;
		levelHistory = new List<string>();
	}

	// Called from OnEvent
	private void Exit() {
		SceneController.Instance.isQuiting = true;
        Application.Quit();
	}

	// Navigation levels: each shows its window under the window parent, with the back button.
	private void LoadLevel(ButtonOpenWindow.ButtonInformation info) {
		OpenLevel(info.targetLevel);
	}

	// Back through the history; at the main menu it asks whether to exit.
	private void GoBack() {
		// levelHistory is a stack of names opened through OpenLevel, newest last. Example: after
		// opening "Options" then "Help1", Back pops "Help1" and shows "Options". Back again
		// empties the list and shows "MainMenu", and with an empty list the exit dialog opens.
		if(levelHistory.Count > 0) {
			levelHistory.RemoveAt(levelHistory.Count - 1);
			ShowLevel(levelHistory.Count > 0 ? levelHistory[levelHistory.Count - 1] : "MainMenu");
		} else if(confirmationDialog == null) {
			confirmationDialog = NGUITools.AddChild(_windowParent, exitConfirmationDialogPrefab);
			confirmationDialog.GetComponent<UIDialogWindow>().OnUserChoice += OnExitChoice;
		}
	}

	private void OnExitChoice(bool exit, GameObject dialog) {
		Destroy(dialog);
		if(exit) {
			Exit();
		}
	}

	private void LoadDossierLevel() {
		// The index is read before OpenLevel because ShowLevel replaces _panelSelection, and
		// LevelPrefab needs _character to pick the dossier prefab.
		_character = _panelSelection.GetSelected();
		OpenLevel("Dossier");
	}

	private void LoadScene(string scene) {
		// "Loading" is shown without being pushed, and the history is dropped for the new scene.
		levelHistory.Clear();
		ShowLevel("Loading");
		_loadingAsyncOp = Application.LoadLevelAsync(scene);
	}

	private void LoadMainMenuLevel() {
		levelHistory.Clear();
		ShowLevel("MainMenu");
	}

	private void LoadForgotPasswordLevel() { OpenLevel("ForgotPassword"); }
	private void LoadCreateAccountLevel() { OpenLevel("CreateAccount"); }
	private void LoadModifyAccountLevel() { OpenLevel("ModifyAccount"); }
	private void LoadModifyAccountMailLevel() { OpenLevel("ModifyAccountMail"); }

	private void LoadModifyAccountPasswordLevel(string user) {
		OpenLevel("ModifyAccountPassword").GetComponent<UIModifyAccountPasswordWindow>().SetUser(user);
	}

	/// <summary>
	/// Pushing before showing lets GoBack pop this name to return to the previous entry.
	/// </summary>
	private GameObject OpenLevel(string level) {
		levelHistory.Add(level);
		return ShowLevel(level);
	}

	private GameObject ShowLevel(string level) {
		// Destroy takes effect at the end of the frame, so after that both parents hold only the
		// new window and a fresh back button.
		foreach(Transform child in _windowParent.transform) {
			Destroy(child.gameObject);
		}
		foreach(Transform child in _buttonParent.transform) {
			Destroy(child.gameObject);
		}
		GameObject window = NGUITools.AddChild(_windowParent, LevelPrefab(level));
		window.name = level;
		NGUITools.AddChild(_buttonParent, backButtonPrefab).name = "Back";
		// This is null when the shown window has no DraggablePanelSelection.
		_panelSelection = window.GetComponentInChildren<DraggablePanelSelection>();
		return window;
	}

	private GameObject LevelPrefab(string level) {
		switch(level) {
		case "MainMenu": return menuBarPrefab;
		case "UserInfo": return userInfoPrefab;
		case "SocialShare": return socialSharePrefab;
		case "CharacterSelection": return characterSelectionPrefab;
		case "SceneSelection": return sceneSelectionPrefab;
		case "Options": return optionsPrefab;
		case "Help1": return help1Prefab;
		case "Help2": return help2Prefab;
		case "Credits": return creditsPrefab;
		case "Login": return loginPrefab;
		case "CreateAccount": return createAccountPrefab;
		case "ModifyAccount": return modifyAccountPrefab;
		case "ModifyAccountStep2": return modifyAccountStep2Prefab;
		case "ModifyAccountPassword": return modifyAccountPasswordPrefab;
		case "ModifyAccountMail": return modifyAccountMailPrefab;
		case "ForgotPassword": return forgotPasswordPrefab;
		case "Loading": return loadingPrefab;
		// _character indexes the four prefabs in the listed order; for example 2 selects
		// shadeDossierPrefab. Names not in this switch return null.
		case "Dossier": return new GameObject[] { ampDossierPrefab, stonewallDossierPrefab, shadeDossierPrefab, massDossierPrefab }[_character];
		}
		return null;
	}
}
