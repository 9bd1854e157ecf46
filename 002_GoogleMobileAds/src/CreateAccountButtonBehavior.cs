/*
 * A button that, on release, sends the configured message to targetObject and plays the click
 * sound. SetText writes its caption into the child "Label".
 */
using UnityEngine;

public class CreateAccountButtonBehavior : MonoBehaviour {
    public GameObject targetObject;
    string _text;
    string _message;
    private AudioController _audio;

	// Use this for initialization
	void Start () {
        _audio = AudioController.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnPress(bool pressed) {
        if(!pressed) {
            // The string set by SetMessage is the method name invoked on targetObject, so
            // SetMessage must run before the first release.
            targetObject.SendMessage(_message);
            _audio.Play("buttonClick");
        }
    }

    public void SetText(string text) {
        _text = text;
        transform.FindChild("Label").GetComponent<UILabel>().text = _text;
    }

    public void SetMessage(string message) {
        _message = message;
    }
}
