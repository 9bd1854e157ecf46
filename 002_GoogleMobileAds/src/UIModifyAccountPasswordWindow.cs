/*
 * Password change window: OnSubmit checks that both password fields match, then sends the user,
 * the new password and the token through a LoginSession built from accountsURL. OnNewPassword
 * reports the result in a message box. The user comes from the user preference in Start or from
 * SetUser. The button on an error box reactivates the window, while the success box loads the
 * account modification level.
 */
using UnityEngine;

public class UIModifyAccountPasswordWindow : UIWindow {
	
	public UILabel tokenInput;
	public UILabel passwordInput;
	public UILabel password2Input;
	public GameObject messageBoxPrefab;
	
	private AudioController _audio;
	private LoginSession _loginSession;
	
	private GameObject _navigation;
	
	/// <summary>
	/// Set in Start only when the preference exists and is non-empty, or by SetUser at any time.
	/// </summary>
	private string _user;

	// Use this for initialization
	void Start () {
		
		_audio = AudioController.Instance;
		_navigation = NavigationController.Instance.gameObject;
		
		if (PlayerPrefs.HasKey("user") && !string.IsNullOrEmpty(PlayerPrefs.GetString("user"))) {
			_user = PlayerPrefs.GetString("user");
		}

	}

	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnSubmit() {
		
		_audio.Play("buttonClick");
		
		string token = tokenInput.text;
		string password = passwordInput.text;
		string password2 = password2Input.text;
		
		// Mismatched fields stop here, before any session is created.
		if (password.CompareTo(password2) != 0) {
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				messageBoxPrefab, 
				gameObject, 
				"ERROR", 
				"Passwords do not match.");
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
		} else {
			_loginSession = LoginSession.CreateInstance(PlayerPrefs.GetString("accountsURL"), false);
			Debug.Log("_user: " + _user);
			GUIController.Instance.SetLoading(true);
			_loginSession.NewPass(_user, password, token, OnNewPassword);
		}
	}
	
	private void OnNewPassword(bool success, string result, int error) {
		
		GUIController.Instance.SetLoading(false);
		
		if (success) {
			// A successful request whose result text is false is treated as a refusal.
			if (result.CompareTo("false") == 0) {
				gameObject.SetActive(false);
				UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
					messageBoxPrefab, 
					gameObject, 
					"ERROR", 
					"Unable to change password.");
				messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
			} else {
				gameObject.SetActive(false);
				UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
					messageBoxPrefab, 
					gameObject, 
					"SUCCESS", 
					"Password has been successfully changed.");
				messageBox.OnButtonPressed += OnPasswordChangeAcknowledged;
			}
		} else {
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				messageBoxPrefab, 
				gameObject, 
				"ERROR", 
				LoginSession.GetErrorMessage(error));
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
		}
		
		// Released after the message box is shown, on every branch.
		_loginSession.DestroyInstance();
		
	}
	
	private void OnPasswordChangeAcknowledged(GameObject messageBox) {
		Destroy(messageBox);
		_navigation.SendMessage("LoadModifyAccountLevel");
	}
	
	private void OnMessageBoxButtonPressed(GameObject messageBox) {
		gameObject.SetActive(true);
		Destroy(messageBox);
	}
	
	/// <summary>
	/// Replaces the user read in Start; if Start runs later with a stored user, that value
	/// overwrites this one.
	/// </summary>
	public void SetUser(string user) {
		_user = user;
	}
}
