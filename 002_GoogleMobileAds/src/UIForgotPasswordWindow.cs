/*
 * Account recovery window that checks the entered username, then asks a LoginSession built from
 * the accountsURL preference to recover it, showing the loading indicator until OnRecoverData
 * answers. Every outcome hides this window and shows a message box created beside it. The button
 * on an error box reactivates the window, while the success box sends the username to the
 * navigation controller to open the password change level. A session is created for each request
 * and destroyed in its callback.
 */
using UnityEngine;

public class UIForgotPasswordWindow : UIWindow {
	
	public UILabel userInputLabel;
	
	public GameObject messageBoxPrefab;
	
	private LoginSession _loginSession;
	
	private AudioController _audio;
	private NavigationController _navigationController;

	// Use this for initialization
	void Start () {
		
		_audio = AudioController.Instance;
		_navigationController = NavigationController.Instance;

	}

	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnSubmit() {
		
		_audio.Play("buttonClick");
		
		string user = userInputLabel.text;
		
		// No username specified
		if (string.IsNullOrEmpty(user)) {
			// Hidden while the message box is shown; OnMessageBoxButtonPressed reactivates it.
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
				messageBoxPrefab, 
				gameObject, 
				"ERROR", 
				"You must enter your username to recover the user account."
				);
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
		}
		// Everything correct so far, sent request to the server
		else {
			
			GUIController.Instance.SetLoading(true);
			
			_loginSession = LoginSession.CreateInstance(PlayerPrefs.GetString("accountsURL"), false);
			_loginSession.RecoverData(user, OnRecoverData);
		}
	}
	
	private void OnRecoverData(bool success, string result, int error) {
		
		GUIController.Instance.SetLoading(false);
		
		if (success)
		{
			Debug.Log("Success!");
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
					messageBoxPrefab, 
					gameObject, 
					"SUCCESS", 
					"The recovery instructions have been sent to your e-mail address."
					);
			messageBox.OnButtonPressed += OnSuccessAcknowledged;
		}
		else
		{
			gameObject.SetActive(false);
			UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
					messageBoxPrefab, 
					gameObject, 
					"ERROR", 
					LoginSession.GetErrorMessage(error)
					);
			messageBox.OnButtonPressed += OnMessageBoxButtonPressed;
		}
		
		// Released after the message box is created, whatever the outcome, so a later submit
		// creates a fresh session.
		_loginSession.DestroyInstance();
	}
	
	private void OnMessageBoxButtonPressed(GameObject messageBox) {
		gameObject.SetActive(true);
		Destroy(messageBox);
	}
	
	private void OnSuccessAcknowledged(GameObject messageBox) {
		// Reads the username from the input label when the success box is acknowledged and passes
		// it as the message argument.
		_navigationController.SendMessage("LoadModifyAccountPasswordLevel", userInputLabel.text);
		Destroy(messageBox);
	}
}
