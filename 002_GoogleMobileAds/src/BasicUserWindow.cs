/*
 * Base for the account windows: it holds one lazily created login session, an error label and side
 * buttons, and each time a window is enabled it wipes that window's input fields and error text.
 */
using UnityEngine;

public abstract class BasicUserWindow : MonoBehaviour {
	/// <summary>
	/// The field is static, so every account window uses the same session, and the URL is read from
	/// PlayerPrefs only on first access.
	/// </summary>
	private static LoginSession __loginSession;
	public UITable sideButtons;
	public UILabel errorLabel;
	
	protected LoginSession _LoginSession {
		get {
			if (__loginSession == null) {
				string url = PlayerPrefs.GetString("accountsURL");
				__loginSession = LoginSession.CreateInstance(url, false);
			}
			return __loginSession;
		}
	}
	protected AudioController _audioController;
	
	public virtual void SetSideButtons (bool active) {
		sideButtons.gameObject.SetActive(active);
	}
	
	public virtual void LogError (string error) {
		errorLabel.text = error;
	}
	
	protected void ClearError () {
		errorLabel.text = string.Empty;
	}
	
	protected virtual void ButtonSound () {
		_audioController.Play("buttonClick");
	}
	
	protected virtual void OnEnable () {
		ClearAllFields ();
		ClearError ();
	}
	
	protected abstract void ClearAllFields ();

	protected virtual void Start () {
		_audioController = AudioController.Instance;
	}
}
