/*
 * Edits the audio, gyroscope and sensitivity settings stored in PlayerPrefs and applies them to
 * the audio and input controllers. On each enable it loads the stored values once, snapshots them
 * for Cancel, syncs the widgets and picks the apply mode. In scene 1 each toggle or slider change
 * is applied and saved at once; elsewhere only Save applies them. Cancel restores the snapshot
 * and, in auto-apply mode, applies it again. Save and Cancel both hide this window and reactivate
 * the pause menu.
 */
using UnityEngine;

public class SetupWindow : MonoBehaviour {

	public UISlider sensitivitySlider;
	public UIToggle gyroscopeToggle;
	public UIToggle audioToggle;
	public GameObject pauseMenu;

	public AbstractAppear markerLine;

	// Internal vars
	protected bool _isGyroscopeEnabled;
	protected bool _wasGyroscopeEnabled;
	protected bool _isAudioEnabled;
	protected bool _wasAudioEnabled;
	protected float _sensitivity;
	protected float _previousSensitivity;
	protected InputController _inputController;
	protected AudioController _audioController;
	protected bool _playerPreferencesRead;
	protected bool _autoNotify;
	protected Camera _mainCamera;
	protected AbstractAppear _appear;
	
	// Use this for initialization
	protected void Awake () {
		_inputController = InputController.Instance;
		_audioController = AudioController.Instance;
		_mainCamera = Camera.main;
		_appear = GetComponent<AbstractAppear>();
	}

	protected void OnEnable() {
		// Only used on first page load
		if(!_playerPreferencesRead) {
			ReadPlayerPreferences();
		}
		SavePreviousValues();
		SetInitialState();
		SetupAutoNotify();
		if(markerLine != null) {
			markerLine.SmoothEnable();
		}
	}

	public void OnGyroscope() {
		ButtonSound();
		_isGyroscopeEnabled = gyroscopeToggle.value;
		if(_autoNotify) {
			NotifyGyroscope();
		}
	}

	public void OnAudio() {
		ButtonSound();
		_isAudioEnabled = audioToggle.value;
		if(_autoNotify) {
			NotifyAudio();
		}
	}

	public void OnSlider() {
		float value = sensitivitySlider.value;
		// The slider's 0..1 value is scaled to a sensitivity of 0.1..10. For example, 0.35 gives
		// 3.5, and 0 is raised to 0.1.
		_sensitivity = Mathf.Clamp(value * 10, 0.1f, 10);
		if(_autoNotify) {
			NotifySensitivity();
		}
	}

	public void OnSave() {
		ButtonSound();
		NotifyGyroscope();
		NotifyAudio();
		NotifySensitivity();
		_appear.SmoothDisable();
		pauseMenu.SetActive(true);
	}

	public void OnCancel() {
		ButtonSound();
		_isGyroscopeEnabled = _wasGyroscopeEnabled;
		_sensitivity = _previousSensitivity;
		_isAudioEnabled = _wasAudioEnabled;
		// Auto-notified changes were already applied and saved: apply and save the old values again
		if(_autoNotify) {
			NotifyGyroscope();
			NotifyAudio();
			NotifySensitivity();
		}
		_appear.SmoothDisable();
		pauseMenu.SetActive(true);
	}

	protected void NotifyAudio() {
		if(_isAudioEnabled) {
			PlayerPrefs.SetInt("audio", 1);
			_audioController.Unmute();
			// Only play music if we are in the main menu
			if(Application.loadedLevel == 1 && _audioController.GetAudioSource("frontend") == null) {
				_audioController.Play("frontend");
			}
		} else {
			PlayerPrefs.SetInt("audio", 0);
			_audioController.Mute();
		}
		PlayerPrefs.Save();
	}

	protected void NotifyGyroscope() {
		_inputController.SetGyroscope(_isGyroscopeEnabled);
		if(_isGyroscopeEnabled) {
			PlayerPrefs.SetInt("gyroscope", 1);
			_mainCamera.GetComponent<GyroController>().AttachGyro();
		} else {
			PlayerPrefs.SetInt("gyroscope", 0);
			_mainCamera.GetComponent<GyroController>().DetachGyro();
		}
		PlayerPrefs.Save();
	}

	protected void NotifySensitivity() {
		_inputController.SetSensitivity(_sensitivity);
		PlayerPrefs.SetFloat("sensitivity", _sensitivity);
		PlayerPrefs.Save();
	}

	protected void SetupAutoNotify() {
		// Auto-apply is on only in scene index 1; in any other scene changes wait for OnSave.
		_autoNotify = Application.loadedLevel == 1;
	}

	protected void ReadPlayerPreferences() { 
		// Init audio
		if(PlayerPrefs.HasKey("audio")) {
			_isAudioEnabled = PlayerPrefs.GetInt("audio") == 0 ? false : true;
		} else {
			PlayerPrefs.SetInt("audio", 1);
			_isAudioEnabled = true;
		}
		// Init gyroscope
		if(PlayerPrefs.HasKey("gyroscope")) {
			_isGyroscopeEnabled = PlayerPrefs.GetInt("gyroscope") == 0 ? false : true;
		} else if(SystemInfo.supportsGyroscope) {
			PlayerPrefs.SetInt("gyroscope", 1);
			_isGyroscopeEnabled = true;
		} else {
			PlayerPrefs.SetInt("gyroscope", 0);
			_isGyroscopeEnabled = false;
		}
		// Init sensitivity
		if(PlayerPrefs.HasKey("sensitivity")) {
			_sensitivity = PlayerPrefs.GetFloat("sensitivity");
		} else {
			// The default sensitivity of 1 puts the slider at 0.1 in SetInitialState.
			PlayerPrefs.SetFloat("sensitivity", 1);
			_sensitivity = 1;
		}
		_playerPreferencesRead = true;
	}

	protected void SavePreviousValues() {
		_wasGyroscopeEnabled = _isGyroscopeEnabled;
		_wasAudioEnabled = _isAudioEnabled;
		_previousSensitivity = _sensitivity;
	}

	protected void SetInitialState() {
		audioToggle.value = _isAudioEnabled;
		// Without a gyroscope the toggle is forced off and disabled whatever the stored preference
		// says; the stored key itself is left unchanged here.
		if(!SystemInfo.supportsGyroscope) {
			_isGyroscopeEnabled = false;
			gyroscopeToggle.value = false;
			gyroscopeToggle.enabled = false;
		} else {
			gyroscopeToggle.value = _isGyroscopeEnabled;
		}
		// Reverses OnSlider's scaling, so a sensitivity of 3.5 puts the slider at 0.35.
		sensitivitySlider.value = Mathf.Clamp(_sensitivity * 0.1f, 0.1f, 1f);
	}

	protected void ButtonSound() {
		_audioController.Play("buttonClick");
	}

}
