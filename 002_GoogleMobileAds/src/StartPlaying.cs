/*
 * On release, looks up the scene definition at the panel's selected index and sends its scene name
 * to the navigation controller's LoadScene, keeping the name for GetTargetLevel.
 */
using UnityEngine;

public class StartPlaying : MonoBehaviour {

	public DraggablePanelSelection draggablePanelSelection;

	private GameObject _navCtrl;
	private AudioController _audio;
	private string _targetLevel;

	// Use this for initialization
	void Start () {
		_navCtrl = NavigationController.Instance.gameObject;
		_audio = AudioController.Instance;
	}

	void OnPress(bool pressed) {
		if(!pressed) {
			_audio.Play("buttonClick");
			int selected = draggablePanelSelection.GetSelected();
			SceneDefinition sceneDefinition = AvailableScenesSingleton.Instance.GetSceneDefinitionAt(selected);
			_targetLevel = sceneDefinition.sceneToLoadByName;
			// SendMessage reaches the controller's private LoadScene by name.
			_navCtrl.SendMessage("LoadScene", _targetLevel);
		}
	}

	public string GetTargetLevel() {
		return _targetLevel;
	}
}
