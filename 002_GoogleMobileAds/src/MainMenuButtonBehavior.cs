/*
 * Shows a confirmation dialog in place of this button: a yes answer restores normal time scale,
 * clears cached game data and loads the menu scene, while no hides the dialog and brings the
 * button back.
 */
using UnityEngine;

public class MainMenuButtonBehavior : MonoBehaviour {
	
	public GameObject confirmationDialog;
	private AudioController _audio;
	private UICamera _uiCam;
	// Use this for initialization
	void Start () {
		_audio = AudioController.Instance;
		_uiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
		UIDialogWindow dialog = confirmationDialog.GetComponent<UIDialogWindow>();
		dialog.OnUserChoice += HandleOnUserChoice;
	}
	
	void OnClick(){
		_audio.Play("buttonClick");
		confirmationDialog.SetActive(true);
		this.gameObject.SetActive(false);
	}
	void HandleOnUserChoice (bool choice, GameObject dialog)
	{
		dialog.SetActive (false);
		if (choice == true) {
			Time.timeScale = 1;
			GameController.Instance.ResetCachedData();
			Application.LoadLevel("menu");
		} else {
			this.gameObject.SetActive(true);
		}
	}
}
