using UnityEngine;

public class UIModifyAccountStep2Window : UIWindow {
    
	private NavigationController _navigationController;
	
	private AudioController _audio;

	// Use this for initialization
	void Start () {
		
		_audio = AudioController.Instance;
		_navigationController = NavigationController.Instance;
	}
	
	private void ChangePassword() {
		
		_audio.Play("buttonClick");
		
		_navigationController.SendMessage("LoadModifyAccountPasswordLevel", PlayerPrefs.GetString("user"));
	}
	
	private void ChangeMail() {
		
		_audio.Play("buttonClick");
		
		// Change user token for the one sent to the user mail address
		// Ask user to enter his new e-mail address
		_navigationController.SendMessage("LoadModifyAccountMailLevel");
	}
}
