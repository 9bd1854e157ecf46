/*
 * Opens the configured url when the pressed button is released.
 */
using UnityEngine;

public class ButtonOpenURL : MonoBehaviour {
	
	public string url;
	
	private void OnPress (bool pressed) {
		if (!pressed) {
			Application.OpenURL (url);
		}
	}

}
