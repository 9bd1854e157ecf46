/*
 * A configurable button. SetText sets the child "Label" caption. SetSize scales the "Background"
 * sprite and gives the BoxCollider the same size, so the clickable area matches the visuals. On
 * release, the method named by SetMessage is sent to targetObject and a click sound plays.
 */
using UnityEngine;

public class LoginButtonBehavior : MonoBehaviour {
    public GameObject targetObject;
    string _text;
    string _message;
    private AudioController _audio;

    // Use this for initialization
    void Start() {
        _audio = AudioController.Instance;
    }

    private void OnPress(bool pressed) {
        if(!pressed) {
            // SetMessage must be called before the first release, since _message is the method
            // name passed to SendMessage.
            targetObject.SendMessage(_message);
            _audio.Play("buttonClick");
        }
    }

    #region API

    public void SetText(string text) {
        _text = text;
        UpdateButtonLabel(_text);
    }

    public void SetMessage(string message) {
        _message = message;
    }

    public void SetSize(Vector3 size) {
        UpdateButtonSize(size);
    }

    #endregion

    private void UpdateButtonLabel(string text) {
        transform.FindChild("Label").GetComponent<UILabel>().text = text;
    }

    private void UpdateButtonSize(Vector3 size) {
        transform.FindChild("Background").GetComponent<UISprite>().transform.localScale = size;
        GetComponent<BoxCollider>().size = size;
    }
}
