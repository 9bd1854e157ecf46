/*
 * Mirrors Unity log output into a label. Start clears the label and registers a callback that
 * appends each message on a new line, prefixed by its log type, and OnDestroy unregisters the
 * callback.
 */
using UnityEngine;

public class UILogWindow : MonoBehaviour {

	public UILabel logLabel;

	// Use this for initialization
	void Start () {
		logLabel.text = string.Empty;
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) {
			logLabel.text += "\n";
			// Assert messages get no prefix because that type has no case.
			switch(type) {
				case LogType.Error:
					logLabel.text += "Error: ";
					break;
				case LogType.Exception:
					logLabel.text += "Exception: ";
					break;
				case LogType.Log:
					logLabel.text += "Log: ";
					break;
				case LogType.Warning:
					logLabel.text += "Warning: ";
					break;
			}
			logLabel.text += condition;
		});
	}

	void OnDestroy () {
		Application.RegisterLogCallback(null);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
