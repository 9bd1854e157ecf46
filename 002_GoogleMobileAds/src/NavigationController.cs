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

	private GameObject confimationDialog;

    // Internal vars
    protected MenuController _menuController;

	#region Instance
	private static NavigationController _instance;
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
		if(this == Instance) {
			DontDestroyOnLoad(gameObject);		
		} else {
			Destroy(gameObject);
			return;
		}
		Init();
	}

	void OnLevelWasLoaded(int level) {
		// Add controllers
		if(level == mainMenuSceneIndex) {
		    GameObject camera = Instantiate(menuCameraPrefab) as GameObject;
		    camera.name = "CameraPrefab";
		    GameObject menuGameObject = Instantiate(menuPrefab) as GameObject;
		    menuGameObject.name = "UI Root";
		    _menuController = menuGameObject.GetComponent<MenuController>();
		    UICamera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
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
}
