/*
 * When the button is released, sends GoBack to the navigation controller's object and plays the
 * click sound; both singletons are cached in Start.
 */
using UnityEngine;

public class BackButtonBehavior : MonoBehaviour {

	private GameObject _navigationController;
	private AudioController _audio;


	void Start () {
		this._navigationController = NavigationController.Instance.gameObject;
		this._audio = AudioController.Instance;
	}

	private void OnPress (bool pressed) {
		if (!pressed) {
			this._navigationController.SendMessage ("GoBack");
			this._audio.Play ("buttonClick");
		}
	}


}
