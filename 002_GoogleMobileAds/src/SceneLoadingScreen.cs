/*
 * Runs a loading screen that keeps a scene load from activating until the player presses play.
 * Awake announces the instance through the static OnScreenReady handler, so a subscriber can pass
 * the load to SetAsyncOperation, which holds activation. Update fills the progress sprite. Once
 * progress reaches 0.9 and minimumViewingTime has passed, it enables the play button, and OnPlay
 * then lets the scene activate. A banner ad is shown on Start and hidden when the screen is
 * destroyed.
 */
using UnityEngine;

public class SceneLoadingScreen : MonoBehaviour {

	public delegate void ScreenReadyHandler(SceneLoadingScreen instance);

	public static ScreenReadyHandler OnScreenReady;

	public UISprite loadingSprite;
	public UISprite playButton;
	public UILabel playLabel;
	public float minimumViewingTime;
	public LevelSelectionWindow levelSelectionWindow;
	public UILabel missionLabel;

	// Internal vars
	protected AsyncOperation _asyncOperation;
	protected float _viewingTime;
	protected float _progress;
	protected bool _sceneReady;
	protected AdController _adController;

	protected void Awake () {
		_adController = AdController.Instance;
		OnScreenReady(this);
	}

	protected void Start () {
		_sceneReady = false;
		loadingSprite.fillAmount = 0f;
		playLabel.gameObject.SetActive(false);
		_viewingTime = 0f;
		_progress = 0f;
		playButton.collider.enabled = false;
		_adController.ShowBanner();
	}

	protected void Update () {
		if(_sceneReady) {
			return;
		}
		_viewingTime += Time.deltaTime;
		if(_asyncOperation != null) {
			_progress = _asyncOperation.progress;
			loadingSprite.fillAmount = _progress;
			// Scene is ready once loading is done and the screen was shown long enough
			if(_progress >= 0.9f && _viewingTime > minimumViewingTime) {
				_sceneReady = true;
				_progress = 1f;
				loadingSprite.fillAmount = _progress;
				playLabel.gameObject.SetActive(true);
				playButton.collider.enabled = true;
			}
		}
	}

	protected void OnDestroy() {
		if(Application.isPlaying && _adController != null) {
			_adController.HideBanner();
		}
	}

	public void OnPlay() {
		_asyncOperation.allowSceneActivation = true;
	}

	public void OnXBLA() {
		AudioController.Instance.Play("buttonClick");
		Application.OpenURL("http://marketplace.xbox.com/es-es/Product/Scourge-Outbreak/66acd000-77fe-1000-9115-d80258411212");
	}

	public void OnPSN() {
		AudioController.Instance.Play("buttonClick");
		Application.OpenURL("http://www.game-site.example");
	}

	public void OnSteam() {
		AudioController.Instance.Play("buttonClick");
		Application.OpenURL("http://store.steampowered.com/app/227560");
	}

	public void SetAsyncOperation(AsyncOperation asyncOperation) {
		_asyncOperation = asyncOperation;
		_asyncOperation.allowSceneActivation = false;
	}

	public void SetMissionMessage(string message) {
		missionLabel.text = message;
	}

	public void SetPlayButtonMessage(string message) {
		playLabel.text = message;
	}
}
