/*
 * Runs the front-end menu as a state machine in which each MenuLevel value is one screen.
 * LoadLevel moves between screens by hiding every widget and then showing only the ones the target
 * level needs. The input handlers ignore clicks while any object is registered as moving, play a
 * click sound, and then pick the next level from the current one. SetMoving keeps a shared list of
 * animating objects, and LoadLevelCoroutine waits for that list to empty before it swaps the
 * static widgets. Character browsing cross-fades the face sprites, and the chosen index is stored
 * in PlayerPrefs before scene selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuController : MonoBehaviour {
	/// <summary>
	/// LoadLevelCoroutine has a case for every value except HELP_GYRO, so loading HELP_GYRO through
	/// LoadLevel leaves every widget hidden.
	/// </summary>
	public enum MenuLevel {
		MAIN,

		SCENE_SELECTION,

		CHARACTER_SELECTION,

		SCENE_LOADING,

		USER_INFO,

		USER_LOGIN,

		USER_FORGOT_PASSWORD,

		USER_CREATE_ACCOUNT,

		USER_CHANGE_PASSWORD,

		USER_MODIFY_ACCOUNT,

		USER_MODIFY_MAIL,

		LEADERBOARDS,
	
		SETUP,

		ABOUT,

		HELP_TAP,

		HELP_GYRO,

		SOCIAL,
	};

	public GameObject buttonBar;

	/// <summary>
	/// These are shown and hidden together with topButtons through SetCornerButtons and
	/// SetMainElements.
	/// </summary>
	public GameObject[] bottomButtons;

	public GameObject[] topButtons;

	public GameObject logo;

	public AbstractAppear setupWindow;

	public AbstractAppear exitConfirmationWindow;

	public AbstractAppear socialConfirmationWindow;

	public AbstractAppear publishConfirmationWindow;

	public AbstractAppear firstLoginAdviceWindow;

	public AbstractAppear characterInformationWindow;

	public AbstractAppear characterBiographyWindow;

	public AbstractAppear characterImageWindow;

	public AbstractAppear characterSelectionMenu;
	
	public AbstractAppear sceneSelectionWindow;

	public AbstractAppear sceneInformationWindow;

	public AbstractAppear backButton;

	public AbstractAppear selectButton;

	public AbstractAppear playButton;

	public UILabel characterNameLabel;

	public UILabel characterNationalityLabel;

	public UILabel characterDOBLabel;

	public UILabel characterPOBLabel;

	public UILabel characterBiographyLabel;

	public UISprite characterFaceSprite;

	public UITexture characterFullPicture;

	public UITexture characterBackground;

	public GameObject[] characterSelectionButtons;

	/// <summary>
	/// Characters are browsed in list order, and _currentCharacterIndex indexes this list, so that
	/// index must stay within its bounds.
	/// </summary>
	public List<CharacterDescription> availableCharacters;

	public CharacterStrengths characterStrenghts;

	public SceneLoadingScreen sceneLoadingScreen;

	public GameObject loadingIcon;

	public GameObject leaderboardsWindow;

	public AnchorAppear aboutWindow;

	public AbstractAppear userWindow;

	public AbstractAppear loginWindow;

	public AbstractAppear forgotPasswordWindow;

	public AbstractAppear createAccountWindow;

	public AbstractAppear changePasswordWindow;

	public AbstractAppear modifyAccountWindow;

	public AbstractAppear modifyMailWindow;

	public AbstractAppear helpScreen;

	public AbstractAppear socialWindow;

	public AbstractAppear cheatWindow;
	
	/// <summary>
	/// This is the level the menu shows or is moving to; LoadLevelCoroutine sets it before the hide
	/// animations finish.
	/// </summary>
	protected MenuLevel _currentLevel;

	/// <summary>
	/// This is the level that was current before the last LoadLevel call; OnBack uses it to tell
	/// whether the change-password screen was opened from account modification.
	/// </summary>
	protected MenuLevel _previousLevel;

	protected int _currentCharacterIndex;

	/// <summary>
	/// Holds the fade-in tween of the newest face sprite, so OnFaceTweenFinished can reach the
	/// clone it created. It assumes one transition at a time, which the disabled selection
	/// colliders help enforce.
	/// </summary>
	protected TweenAlpha _tweenIn;

	protected AudioController _audioController;

	private NavigationController _navigationController;

	/// <summary>
	/// Holds the objects reported as animating through SetMoving; while it is non-empty, the input
	/// handlers ignore clicks and level loading waits.
	/// </summary>
	protected List<GameObject> _movingObjects = new List<GameObject>();

	/// <summary>
	/// Counts the taps on the title for OnTitle, and nothing in this class resets it.
	/// </summary>
	protected int _cheatTouchCount;

	protected enum TransitionDirection {
		LEFT,
		RIGHT
	};

	// Use this for initialization
	protected void Start () {
		if (PlayerPrefs.HasKey("character")) {
			// Restores the last chosen character without a bounds check, so the saved index must
			// still fit availableCharacters.
			_currentCharacterIndex = PlayerPrefs.GetInt("character");
		}

		_audioController = AudioController.Instance;
		_currentLevel = MenuLevel.MAIN;
		LoadLevel(_currentLevel);

		// Need to check if first time playing
		if (!PlayerPrefs.HasKey("firstTime") || PlayerPrefs.GetInt("firstTime")==0) {
			// A first launch shows the advice window, records the flag and skips the user check.
			// Later launches open the login or user screen only when the stored user name is
			// missing or empty.
			SetFirstLoginAdviceWindow(true);
			PlayerPrefs.SetInt("firstTime", 1);
		} else {
			string user = string.Empty;
			if (PlayerPrefs.HasKey("user")) {
				user = PlayerPrefs.GetString("user");
			}
			if (string.IsNullOrEmpty(user)) {
				ShowUserWindow();
			}
		}
	}

	/// <summary>
	/// Runs when NGUI sends a click to this object. Any confirmation dialog is closed first, and
	/// the overlay-style levels listed below also return to MAIN.
	/// </summary>
	protected void OnClick() {
		if (IsAnythingMoving()) {
			return;
		}

		HideConfirmationDialogs();
		switch (_currentLevel) {
		case MenuLevel.USER_INFO:
		case MenuLevel.USER_LOGIN:
		case MenuLevel.USER_FORGOT_PASSWORD:
		case MenuLevel.USER_CREATE_ACCOUNT:
		case MenuLevel.USER_CHANGE_PASSWORD:
		case MenuLevel.USER_MODIFY_ACCOUNT:
		case MenuLevel.USER_MODIFY_MAIL:
		case MenuLevel.LEADERBOARDS:
		case MenuLevel.SETUP:
		case MenuLevel.ABOUT:
		case MenuLevel.SOCIAL:
			LoadLevel(MenuLevel.MAIN);
			break;
		}
	}

	public void OnExit() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		SetExitConfirmationWindow(true);
	}
	
	public void OnAbout() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		// Pressing the button again while its own screen is shown works as a toggle back to MAIN;
		// OnSetup and OnSocial follow the same pattern.
		if (_currentLevel == MenuLevel.ABOUT) {
			LoadLevel(MenuLevel.MAIN);
		} else {
			LoadLevel(MenuLevel.ABOUT);
		}
	}
	
	public void OnHelp() {
		if (IsAnythingMoving()) {
			return;
		}

		ButtonSound();
		LoadLevel(MenuLevel.HELP_TAP);
	}

	public void OnSetup() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();

		if (_currentLevel == MenuLevel.SETUP) {
			LoadLevel(MenuLevel.MAIN);
		} else {
			LoadLevel(MenuLevel.SETUP);
		}
	}

	public void OnGame() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		LoadLevel(MenuLevel.CHARACTER_SELECTION);
	}

	public void OnScourgeOutbreak() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		Application.OpenURL("http://www.game-site.example");
	}

	public void OnBack() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		HideConfirmationDialogs();

		// Each level steps back to its parent screen.
		switch (_currentLevel) {
		case MenuLevel.CHARACTER_SELECTION:
		case MenuLevel.LEADERBOARDS:
		case MenuLevel.HELP_TAP:
			LoadLevel(MenuLevel.MAIN);
			break;
		case MenuLevel.HELP_GYRO:
			// The help screen steps back a page by itself, and only the level value changes here
			// without LoadLevel, so the help screen stays visible.
			helpScreen.SendMessage("OnBack");
			_currentLevel = MenuLevel.HELP_TAP;
			break;
		case MenuLevel.SCENE_SELECTION:
			LoadLevel(MenuLevel.CHARACTER_SELECTION);
			break;
		case MenuLevel.USER_FORGOT_PASSWORD:
		case MenuLevel.USER_CREATE_ACCOUNT:
			LoadLevel(MenuLevel.USER_LOGIN);
			break;
		case MenuLevel.USER_CHANGE_PASSWORD:
			// When change-password was opened from account modification, back returns there;
			// otherwise it goes to the forgot-password screen.
			if (_previousLevel == MenuLevel.USER_MODIFY_ACCOUNT) {
				LoadLevel(MenuLevel.USER_MODIFY_ACCOUNT);
			} else {
				LoadLevel(MenuLevel.USER_FORGOT_PASSWORD);
			}
			break;
		case MenuLevel.MAIN:
			// At MAIN, back opens the exit confirmation, which HideConfirmationDialogs has just
			// hidden above.
			exitConfirmationWindow.SmoothSetActive(true);
			break;
		case MenuLevel.USER_MODIFY_MAIL:
			LoadLevel(MenuLevel.USER_MODIFY_ACCOUNT);
			break;
		case MenuLevel.USER_INFO:
		case MenuLevel.USER_LOGIN:
		case MenuLevel.SETUP:
		case MenuLevel.ABOUT:
		case MenuLevel.SOCIAL:
			LoadLevel(MenuLevel.MAIN);
			break;
		case MenuLevel.USER_MODIFY_ACCOUNT:
			LoadLevel(MenuLevel.USER_INFO);
			break;
		}
	}

	public void OnSelectItem() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		
		// At any level other than character or scene selection, these item handlers only play the
		// click sound.
		if (_currentLevel == MenuLevel.CHARACTER_SELECTION) {
			SelectCharacter();
		} else if (_currentLevel == MenuLevel.SCENE_SELECTION) {
			SelectScene();
		}
	}

	public void OnNextItem() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		
		if (_currentLevel == MenuLevel.CHARACTER_SELECTION) {
			NextCharacter();
		} else if (_currentLevel == MenuLevel.SCENE_SELECTION) {
			NextScene();
		}
	}

	public void OnPreviousItem() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		
		if (_currentLevel == MenuLevel.CHARACTER_SELECTION) {
			PreviousCharacter();
		} else if (_currentLevel == MenuLevel.SCENE_SELECTION) {
			PreviousScene();
		}
	}

	public void SetCurrentLevel(MenuLevel menuLevel) {
		_currentLevel = menuLevel;
	}

	public void ShowUserWindow() {
		// Need to create an empty user?
		if (!PlayerPrefs.HasKey("user")) {
			// Creates empty user and token entries the first time, so a missing user name and an
			// empty one both lead to the login screen.
			PlayerPrefs.SetString("user", string.Empty);
			PlayerPrefs.SetString("userToken", string.Empty);
		}

		string user = PlayerPrefs.GetString("user");
		// An empty user?
		if (string.IsNullOrEmpty(user)) {
			LoadLevel(MenuLevel.USER_LOGIN);
		} else {
			LoadLevel(MenuLevel.USER_INFO);
		}
	}

	public void OnUser() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();

		// From these levels the user button closes the user screens. USER_MODIFY_ACCOUNT and
		// USER_MODIFY_MAIL are not in this list, so from those screens it reopens login or user
		// info instead.
		if (_currentLevel == MenuLevel.USER_CHANGE_PASSWORD
		    || _currentLevel == MenuLevel.USER_CREATE_ACCOUNT
		    || _currentLevel == MenuLevel.USER_FORGOT_PASSWORD
		    || _currentLevel == MenuLevel.USER_INFO
		    || _currentLevel == MenuLevel.USER_LOGIN) 
		{
			LoadLevel(MenuLevel.MAIN);

			return;
		}

		ShowUserWindow();
	}
		
	public void OnLeaderboards() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();
		LoadLevel(MenuLevel.LEADERBOARDS);
	}

	public void OnSocial() {
		if (IsAnythingMoving()) {
			return;
		}
		
		ButtonSound();

		if (_currentLevel == MenuLevel.SOCIAL) {
			LoadLevel(MenuLevel.MAIN);
		} else {
			LoadLevel(MenuLevel.SOCIAL);
		}
	}

	public void SetButtonBar(bool visible) {
		buttonBar.SetActive(visible);
	}

	public void SetBottomButtons(bool visible) {
		foreach (GameObject bottomButton in bottomButtons) {
			bottomButton.SetActive(visible);
		}
	}

	public void SetTopButtons(bool visible) {
		foreach (GameObject topButton in topButtons) {
			topButton.SetActive(visible);
		}
	}

	public void SetCornerButtons(bool visible) {
		SetTopButtons(visible);
		SetBottomButtons(visible);
	}

	public void SetLogo(bool visible) {
		logo.SetActive(visible);
	}

	public void SetCharacterInformationWindow(bool visible) {
		characterInformationWindow.SmoothSetActive(visible);
	}

	public void SetCharacterBiographyWindow(bool visible) {
		characterBiographyWindow.SmoothSetActive(visible);
	}

	public void SetCharacterImageWindow(bool visible) {
		characterImageWindow.SmoothSetActive(visible);
	}

	public void SetCharacterSelectionMenu(bool visible) {
		characterSelectionMenu.SmoothSetActive(visible);
	}

	public void SetBackButton(bool visible) {
		backButton.SmoothSetActive(visible);
	}
	
	public void SetSelectButton(bool visible) {
		selectButton.SmoothSetActive(visible);
	}
	
	public void SetPlayButton(bool visible) {
		playButton.SmoothSetActive(visible);
	}

	public void SetSetupWindow(bool visible) {
		setupWindow.SmoothSetActive(visible);
	}

	public void SetSceneSelectionWindow(bool visible) {
		sceneSelectionWindow.SmoothSetActive(visible);
	}

	public void SetSceneInformationWindow(bool visible) {
		sceneInformationWindow.SmoothSetActive(visible);
	}

	public void SetLoadingScreen(bool visible) {
		// Uses plain SetActive, like the button bar, corner buttons, logo, loading icon and
		// leaderboard, so these switch at once and HideStaticWidgets handles them after the
		// animations end.
		sceneLoadingScreen.gameObject.SetActive(visible);
	}

	/// <summary>
	/// The main elements are the button bar, the top and bottom corner buttons, and the logo.
	/// </summary>
	public void SetMainElements(bool visible) {
		SetButtonBar(visible);
		SetCornerButtons(visible);
		SetLogo(visible);
	}

	public void SetLoginWindow(bool visible) {
		loginWindow.SmoothSetActive(visible);
	}

	public void SetForgotPasswordWindow(bool visible) {
		forgotPasswordWindow.SmoothSetActive(visible);
	}

	public void SetCreateAccountWindow(bool visible) {
		createAccountWindow.SmoothSetActive(visible);
	}

	public void SetChangePasswordWindow(bool visible) {
		changePasswordWindow.SmoothSetActive(visible);
	}

	public void SetUserWindow(bool visible) {
		userWindow.SmoothSetActive(visible);
	}

	public void SetModifyAccountWindow(bool visible) {
		modifyAccountWindow.SmoothSetActive(visible);
	}

	public void SetModifyMailWindow(bool visible) {
		modifyMailWindow.SmoothSetActive(visible);
	}

	public void SetLoadingIcon(bool visible) {
		loadingIcon.SetActive(visible);
	}

	public void SetLeaderboardWindow(bool visible) {
		leaderboardsWindow.SetActive(visible);
	}

	public void SetAboutWindow(bool visible) {
		aboutWindow.SmoothSetActive(visible);
	}

	public void SetHelpScreen(bool visible) {
		helpScreen.SmoothSetActive(visible);
	}

	public void SetSocialWindow(bool visible) {
		socialWindow.SmoothSetActive(visible);
	}

	public void SetExitConfirmationWindow(bool visible) {
		exitConfirmationWindow.SmoothSetActive(visible);
	}

	public void SetSocialConfirmationWindow(bool visible) {
		if (!visible) {
			// Closing this dialog also cancels the pending publish. Because
			// HideConfirmationDialogs passes false, every click, back press and level change
			// cancels it, and socialWindow must carry a SocialWindow component.
			socialWindow.GetComponent<SocialWindow>().CancelPublish();
		}
		socialConfirmationWindow.SmoothSetActive(visible);
	}

	public void SetPublishConfirmationWindow(bool visible) {
		publishConfirmationWindow.SmoothSetActive(visible);
	}

	public void SetFirstLoginAdviceWindow(bool visible) {
		firstLoginAdviceWindow.SmoothSetActive(visible);
	}

	public void SetCheatWindow(bool visible) {
		cheatWindow.SmoothSetActive(visible);
	}

	public int GetSelectedCharacter() {
		return 1;
	}

	public void LoadLevel(MenuLevel level) {
		// Returns at once and finishes the switch over later frames.
		StartCoroutine(LoadLevelCoroutine(level));
	}

	public IEnumerator LoadLevelCoroutine(MenuLevel level) {
		// Both level fields change before the wait, so any handler that reads _currentLevel during
		// the fade already sees the target level.
		_previousLevel = _currentLevel;
		_currentLevel = level;
		HideAnimatedWidgets();

		// Checks once per frame until no object is registered as moving, so the old widgets are
		// fully hidden before the static ones change and the new ones appear.
		while (IsAnythingMoving()) {
			yield return null;
		}

		HideStaticWidgets();
		
		// For example, CHARACTER_SELECTION shows the four character panels plus the back and
		// select buttons, and fills them from the current index.
		switch (level) {
		case MenuLevel.MAIN:
			SetMainElements(true);
			break;
		case MenuLevel.CHARACTER_SELECTION:
			SetCharacterInformationWindow(true);
			SetCharacterBiographyWindow(true);
			SetCharacterImageWindow(true);
			SetCharacterSelectionMenu(true);
			SetBackButton(true);
			SetSelectButton(true);
			UpdateCharacterInformation();
			break;
		case MenuLevel.SCENE_SELECTION:
			SetSceneSelectionWindow(true);
			SetSceneInformationWindow(true);
			SetBackButton(true);
			SetPlayButton(true);
			break;
		case MenuLevel.SCENE_LOADING:
			SetLoadingScreen(true);
			break;
		case MenuLevel.USER_LOGIN:
			SetMainElements(true);
			SetLoginWindow(true);
			break;
		case MenuLevel.USER_FORGOT_PASSWORD:
			SetMainElements(true);
			SetForgotPasswordWindow(true);
			break;
		case MenuLevel.USER_CHANGE_PASSWORD:
			SetMainElements(true);
			SetChangePasswordWindow(true);
			break;
		case MenuLevel.USER_CREATE_ACCOUNT:
			SetMainElements(true);
			SetCreateAccountWindow(true);
			break;
		case MenuLevel.USER_INFO:
			SetMainElements(true);
			SetUserWindow(true);
			break;
		case MenuLevel.LEADERBOARDS:
			// Leaderboards and help get a back button in place of the main elements.
			SetLeaderboardWindow(true);
			SetBackButton(true);
			break;
		case MenuLevel.ABOUT:
			SetMainElements(true);
			SetAboutWindow(true);
			break;
		case MenuLevel.SETUP:
			SetMainElements(true);
			SetSetupWindow(true);
			break;
		case MenuLevel.HELP_TAP:
			SetHelpScreen(true);
			SetBackButton(true);
			break;
		case MenuLevel.SOCIAL:
			SetMainElements(true);
			SetSocialWindow(true);
			break;
		case MenuLevel.USER_MODIFY_ACCOUNT:
			// The account and mail modification levels show only their own window, with neither
			// the main elements nor a back button.
			SetModifyAccountWindow(true);
			break;
		case MenuLevel.USER_MODIFY_MAIL:
			SetModifyMailWindow(true);
			break;
		}
	}

	public void SetMoving(GameObject go, bool moving) {
		// Each object appears in the list at most once: adding one that is already there, or
		// removing one that is absent, logs a warning and leaves the list unchanged.
		int idx = _movingObjects.IndexOf(go);
		if (moving) {
			if (idx >= 0) {
				Debug.LogWarning(string.Format("GameObject {0} was already moving!", go.name));
			} else {
				_movingObjects.Add(go);
			}
		} else {
			if (idx < 0) {
				Debug.LogWarning(string.Format("GameObject {0} was not moving!", go.name));
			} else {
				_movingObjects.RemoveAt(idx);
			}
		}
	}

	public bool IsAnythingMoving() {
		return _movingObjects.Count>0;
	}

	/// <summary>
	/// This runs on clicks, on back presses and on every level change.
	/// </summary>
	protected void HideConfirmationDialogs() {
		SetExitConfirmationWindow(false);
		SetSocialConfirmationWindow(false);
		SetPublishConfirmationWindow(false);
		SetFirstLoginAdviceWindow(false);
	}

	/// <summary>
	/// Starts the hide animation of every SmoothSetActive widget; LoadLevelCoroutine then waits for
	/// the moving list to empty.
	/// </summary>
	protected void HideAnimatedWidgets() {
		SetSetupWindow(false);
		SetAboutWindow(false);

		HideConfirmationDialogs();
		SetBackButton(false);
		SetSelectButton(false);
		SetPlayButton(false);
		SetUserWindow(false);
		SetLoginWindow(false);
		SetForgotPasswordWindow(false);
		SetCreateAccountWindow(false);
		SetChangePasswordWindow(false);
		SetModifyAccountWindow(false);
		SetModifyMailWindow(false);

		SetCharacterImageWindow(false);
		SetCharacterBiographyWindow(false);
		SetCharacterInformationWindow(false);
		SetCharacterSelectionMenu(false);
		SetSceneSelectionWindow(false);
		SetSceneInformationWindow(false);
		SetHelpScreen(false);
		SetSocialWindow(false);
		SetCheatWindow(false);
	}

	private void HideStaticWidgets() {
		SetMainElements(false);
		SetLoadingIcon(false);
		SetLeaderboardWindow(false);
		SetLoadingScreen(false);
	}

	protected void NextCharacter() {
		// Wraps past the end: with 3 characters, index 2 becomes 3 % 3 = 0. An empty list would
		// throw on the modulo.
		_currentCharacterIndex = (++_currentCharacterIndex) % availableCharacters.Count;
		MakeCharacterTransition(availableCharacters[_currentCharacterIndex], TransitionDirection.RIGHT);
	}

	protected void PreviousCharacter() {
		int numCharacters = availableCharacters.Count;
		// The C# remainder keeps the sign, so from index 0 with 3 characters, -1 % 3 is -1, and
		// adding 3 gives 2, the last character.
		_currentCharacterIndex = (--_currentCharacterIndex) % numCharacters;
		if (_currentCharacterIndex < 0) {
			_currentCharacterIndex += numCharacters;
		}
		MakeCharacterTransition(availableCharacters[_currentCharacterIndex], TransitionDirection.LEFT);
	}

	protected void NextScene() {
		Debug.LogWarning("Not implemented!");
	}

	protected void PreviousScene() {
		Debug.LogWarning("Not implemented!");
	}

	protected void MakeCharacterTransition(CharacterDescription newCharacter, TransitionDirection direction) {
		Transform characterFaceSpriteParent = characterFaceSprite.transform.parent;
		// Clones the face sprite as a sibling under the same parent and draws it one depth above,
		// so the clone fades in over the old face while the old face fades out over the same 0.5
		// s.
		GameObject newGO = NGUITools.AddChild(characterFaceSpriteParent.gameObject, characterFaceSprite.gameObject);
		newGO.name = "Character face";
		Transform newTransform = newGO.transform;
		UISprite newSprite = newGO.GetComponent<UISprite>();
		newSprite.spriteName = newCharacter.faceSpriteName;
		newSprite.depth = characterFaceSprite.depth+1;

		// Animate in
		_tweenIn = UITweener.Begin<TweenAlpha>(newGO, 0.5f);
		_tweenIn.from = 0f;
		_tweenIn.to = 1f;
		EventDelegate ed = new EventDelegate(new EventDelegate.Callback(OnFaceTweenFinished));
		// The oneShot flag lets the callback fire once for this transition.
		ed.oneShot = true;
		_tweenIn.onFinished.Add(ed);

		// Animate out
		TweenAlpha tweenOut = UITweener.Begin<TweenAlpha>(characterFaceSprite.gameObject, 0.5f);
		tweenOut.from = 1f;
		tweenOut.to = 0f;

		// Disable colliders to avoid multiple triggerings
		SetColliders(characterSelectionButtons, false);
	}

	/// <summary>
	/// Runs when the fade-in ends. The old sprite is destroyed and the clone takes its place, and
	/// lowering the depth by one undoes the +1, so repeated transitions keep the same depth. The
	/// labels then refresh for the index that changed before the fade.
	/// </summary>
	protected void OnFaceTweenFinished() {
		GameObject newGO = _tweenIn.gameObject;
		UISprite newSprite = newGO.GetComponent<UISprite>();

		// Fix the new element
		Destroy(characterFaceSprite.gameObject);
		characterFaceSprite = newSprite;
		characterFaceSprite.depth--;

		UpdateCharacterInformation();

		// Enable colliders
		SetColliders(characterSelectionButtons, true);
	}

	/// <summary>
	/// Objects without a Collider are skipped.
	/// </summary>
	protected void SetColliders(GameObject[] objects, bool active) {
		foreach (GameObject go in objects) {
			Collider col = go.GetComponent<Collider>();
			if (col != null) {
				col.enabled = active;
			}
		}
	}

	/// <summary>
	/// Copies the text, the three strengths and the images of the indexed character into the
	/// widgets. The full image also goes into a named texture property on two materials.
	/// </summary>
	protected void UpdateCharacterInformation() {
		CharacterDescription currentCharacter = availableCharacters[_currentCharacterIndex];

		characterNameLabel.text = currentCharacter.fullName;
		characterNationalityLabel.text = string.Format("Nationality: {0}", currentCharacter.nationality);
		characterPOBLabel.text = string.Format("P.O.B: {0}", currentCharacter.placeOfBirth);
		characterDOBLabel.text = string.Format("D.O.B: {0}", currentCharacter.dateOfBirth);
		characterBiographyLabel.text = currentCharacter.biography.text;
		characterStrenghts.SetS(currentCharacter.s);
		characterStrenghts.SetA(currentCharacter.a);
		characterStrenghts.SetV(currentCharacter.v);
		characterFaceSprite.spriteName = currentCharacter.faceSpriteName;
		characterFullPicture.mainTexture = currentCharacter.fullImage;
		characterFullPicture.material.SetTexture("_imagen_principal", currentCharacter.fullImage);
		characterBackground.material.SetTexture("_foto_character", currentCharacter.fullImage);
	}

	protected void SelectCharacter() {
		// The index is saved to disk before leaving, so Start restores it on the next launch.
		PlayerPrefs.SetInt("character", _currentCharacterIndex);
		PlayerPrefs.Save();

		LoadLevel(MenuLevel.SCENE_SELECTION);
	}

	protected void SelectScene() {
		LevelSelectionWindow LSW = sceneSelectionWindow.GetComponent<LevelSelectionWindow>();

		// Get the level to load
		LevelAssetDescription level = LSW.GetSelectedLevel();
		// The level loads only when cheats have unlocked levels or the selected level is not
		// LOCKED; otherwise the press does nothing beyond the click sound.
		if (CheatManager.Instance.LevelsUnlocked || level.levelStatus!=LevelAssetDescription.LevelStatus.LOCKED) {
			string levelToLoad = level.sceneToLoad;

			// Do it
			SceneController.Instance.LoadLevelAsync(levelToLoad);
		}
		
	}

	protected void ButtonSound() {
		_audioController.Play("buttonClick", false, 0f, -1f);
	}

	public void OnTitle() {
		// Every fifth tap on the title opens the cheat window
		if (++_cheatTouchCount % 5 == 0) {
			SetCheatWindow(true);
		}
	}

	public void OnCheat() {
		Debug.Log("Cheat entered!");

		// Get UIInput
		UIInput input = cheatWindow.GetComponentInChildren<UIInput>();
		if (input != null) {
			CheatManager.Instance.ManageCode(input.value);
		}
	}
}
