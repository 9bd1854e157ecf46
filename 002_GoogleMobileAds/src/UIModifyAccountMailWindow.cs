/*
 * E-mail change window: OnSubmit sends the stored user, the entered token and the new address
 * through a LoginSession built from the accountsURL preference. The window then hides behind a
 * message box. The button on an error box reactivates it, while the success box's button loads the
 * account modification level.
 */
using UnityEngine;

public class UIModifyAccountMailWindow : UIWindow {
	
	public UILabel tokenLabel;
	public UILabel emailLabel;
	public GameObject messageBoxPrefab;
	
	private AudioController _audio;
	private LoginSession _loginSession;
	
	private GameObject _navigation;

	// Use this for initialization
	void Start () {
		
		_audio = AudioController.Instance;
		
		_navigation = NavigationController.Instance.gameObject;

	}

	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnSubmit() {
		
		_audio.Play("buttonClick");
		
		// The user comes from saved preferences, not from an input field.
		string user = PlayerPrefs.GetString("user");
		string token = tokenLabel.text;
		string email = emailLabel.text;
		
		_loginSession = LoginSession.CreateInstance(PlayerPrefs.GetString("accountsURL"), false);
		// The loading indicator is cleared at the start of the callback, before any message box
		// appears.
		GUIController.Instance.SetLoading(true);
		
		_loginSession.NewMail(user, email, token, delegate(bool success, string result, int error) {
			
			GUIController.Instance.SetLoading(false);
			
			if (success) {
				// A successful request whose result is the text false still counts as a refusal.
				if (result.CompareTo("false") == 0) {
					gameObject.SetActive(false);
					UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
						messageBoxPrefab, 
						gameObject, 
						"ERROR", 
						"Unable to change e-mail.");
					messageBox.OnButtonPressed += OnMessageBoxPress;
				} else {
					gameObject.SetActive(false);
					UIMessageBoxWindow message = UIMessageBoxWindow.CreateMessageBox(
						messageBoxPrefab, 
						gameObject, 
						"SUCCESS", 
						"E-mail address successfully changed.");
					message.OnButtonPressed += OnMailChangeAcknowledged;
				}
			} else {
				gameObject.SetActive(false);
				UIMessageBoxWindow messageBox = UIMessageBoxWindow.CreateMessageBox(
					messageBoxPrefab, 
					gameObject, 
					"ERROR", 
					LoginSession.GetErrorMessage(error));
				messageBox.OnButtonPressed += OnMessageBoxPress;
			}
			
			// Released once the answer is handled, on every branch.
			_loginSession.DestroyInstance();
		});
	}
	
	private void OnMailChangeAcknowledged(GameObject messageBox) {
		Destroy(messageBox);
		_navigation.SendMessage("LoadModifyAccountLevel");
	}
	
	private void OnMessageBoxPress(GameObject messageBox) {
		gameObject.SetActive(true);
		Destroy(messageBox);
	}
}
