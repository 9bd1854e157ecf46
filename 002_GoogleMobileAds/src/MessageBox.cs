/*
 * Shows a titled message, and when OK is pressed it plays a click if an audio controller is set
 * and then calls the OnMessageBox handler if one is assigned.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour {
	public delegate void MessageBoxHandler();
	public UILabel titleLabel;
	public UILabel textLabel;
	public AudioController audioController;

	public MessageBoxHandler OnMessageBox;

	public void SetTitle(string title) {
		titleLabel.text = title;
	}

	public void SetWindowText(string text) {
		textLabel.text = text;
	}

	public void OK() {
		if (audioController != null) {
			audioController.Play("buttonClick", false, 0, -1f);
		}
		if (OnMessageBox != null) {
			OnMessageBox();
		}
	}
}
