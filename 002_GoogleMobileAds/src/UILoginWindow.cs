/*
 * Login window that reads the username and password from fixed label paths, checks that neither is
 * empty, and sends them through a LoginSession built from the accountsURL preference. The answer,
 * or the empty-field error, hides the window behind a message box. Acknowledging success asks the
 * navigation controller to load the main menu, while an error box reactivates the window. Cancel
 * swaps the window for a confirmation dialog, and the remaining buttons forward navigation
 * messages.
 */
using UnityEngine;

public class UILoginWindow : UIWindow {

	public GameObject confirmCancelLoginPrefab;
	
	private NavigationController _navigationController;

	private GameObject _dialogObject;
	
	private AudioController _audio;
	private LoginSession _loginSession;

	private void Awake() {
		
		_navigationController = NavigationController.Instance;
		_audio = AudioController.Instance;
	}

	private void Login() {
		
		_audio.Play("buttonClick");
		// Created before validation, so the empty-field path also holds a session, which
		// OnMessageBoxButtonPressed destroys.
		_loginSession = LoginSession.CreateInstance(PlayerPrefs.GetString("accountsURL"), false);
		
		LoginData loginData = GetLoginData();
		string user = loginData.GetUsername();
		string password = loginData.GetPassword();
		
		// The username is trimmed only for this check, so spaces alone count as empty, but the
		// untrimmed name is what gets sent; the password is not trimmed.
		if (string.IsNullOrEmpty(user.Trim()) || string.IsNullOrEmpty(password)) {
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				_navigationController.messageBoxPrefab, 
				transform.gameObject, 
				"ERROR", 
				"Username and password can not be empty.");
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
		} else {
			
			GUIController.Instance.SetLoading(true);
			
			_loginSession.LoginUser(user, password, delegate(bool success, string result, int error) {
				
				GUIController.Instance.SetLoading(false);
				
				if (success) {
					gameObject.SetActive(false);
					UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
						_navigationController.messageBoxPrefab, 
						transform.gameObject, 
						"SUCCESS", 
						"User correctly logged in");
					messageBox.OnButtonPressed += OnSuccessAcknowledged;
				} else {
					string message = LoginSession.GetErrorMessage(error);
					gameObject.SetActive(false);
					UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
						_navigationController.messageBoxPrefab, 
						transform.gameObject, 
						"ERROR", 
						message);
					messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
				}
			});
		}
	}
	
	private void OnMessageBoxButtonPressed(GameObject messageBox) {
		gameObject.SetActive(true);
		Destroy(messageBox);
		
		// Each message box path ends in this handler or OnSuccessAcknowledged, and both destroy
		// the session.
		_loginSession.DestroyInstance();
	}
	
	private void OnSuccessAcknowledged(GameObject messageBox) {
		_navigationController.SendMessage("LoadMainMenuLevel");
		Destroy(messageBox);
		
		_loginSession.DestroyInstance();
	}
	
	private void Cancel() {
		
		_audio.Play("buttonClick");
		
		GameObject parent = transform.parent.gameObject;
		_dialogObject = NGUITools.AddChild(parent, confirmCancelLoginPrefab);
		_dialogObject.GetComponent<UIDialogWindow>().OnUserChoice += HandleOnUserChoice;
		gameObject.SetActive(false);
	}
	
	private void HandleOnUserChoice(bool choice, GameObject dialog) {
		// False destroys the dialog and brings the login window back; true sends GoBack and
		// destroys this window, without destroying the dialog here.
		if (choice == false) {
			Destroy(dialog);
			gameObject.SetActive(true);
		} else {
			_navigationController.SendMessage("GoBack");
			Destroy(gameObject);
		}
	}
	
	private LoginData GetLoginData() {
		UILabel userLabel = transform.Find("Body/Contents/1Table/2NameInput/Input/Panel/Label").GetComponent<UILabel>();
		string user = userLabel.text;
		UILabel passwordLabel = transform.Find("Body/Contents/1Table/4PassInput/Input/Panel/Label").GetComponent<UILabel>();
		string password = passwordLabel.text;
		
		return new LoginData(user, password);
	}
	
	private void RecoverData() {
		_navigationController.SendMessage("LoadForgotPasswordLevel");
	}
	
	private void CreateAccount() {
		_navigationController.SendMessage("LoadCreateAccountLevel");
	}
}
