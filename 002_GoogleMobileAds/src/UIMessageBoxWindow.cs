/*
 * Single-button message box. CreateMessageBox instantiates the prefab as a sibling of the caller,
 * sets its title and text, and returns the script. The caller can then subscribe to
 * OnButtonPressed, which OK raises with the box's GameObject.
 */
using UnityEngine;

public class UIMessageBoxWindow : UIWindow {
	
	private string _windowText;
	private string _okButtonText;
	
	private AudioController _audio;
	
	public delegate void ButtonPressed(GameObject messageBox);
	
	public event ButtonPressed OnButtonPressed;
	
	// Use this for initialization
	private void Start () {
		
		_audio = AudioController.Instance;
		
	}
	
	private void OK() {
		
		_audio.Play("buttonClick");
		
		if (OnButtonPressed != null) {
			OnButtonPressed(gameObject);
		}
	}
	
	public void SetWindowText(string text) {
		_windowText = text;
		UILabel label = transform.Find("Body/Anchor/Offset/Text").GetComponent<UILabel>();
		label.text = _windowText;
	}
	
	public void SetOKButtonText(string text) {
		_okButtonText = text;
		UILabel label = transform.Find("Body/Buttons/Panel/Button/Label").GetComponent<UILabel>();
		label.text = _okButtonText;
	}
	
	public static UIMessageBoxWindow CreateMessageBox(GameObject prefab, GameObject caller, string title, string text) {
		// The caller must have a parent; the box joins that parent, so hiding the caller does not
		// hide the box.
		GameObject messageBox = NGUITools.AddChild(caller.transform.parent.gameObject, prefab);
		UIMessageBoxWindow messageBoxScript = messageBox.GetComponent<UIMessageBoxWindow>();
		messageBoxScript.SetTitleText(title);
		messageBoxScript.SetWindowText(text);
		return messageBoxScript;
	}
}
