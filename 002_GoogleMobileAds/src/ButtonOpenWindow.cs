using UnityEngine;

public class ButtonOpenWindow : MonoBehaviour {
    private AudioController _audio;
    public string targetLevel;
    private GameObject _navigationController;

    /*
     * Class that handles all the information that a windows needs to handle a button click.
     */
    public class ButtonInformation {
        public string targetLevel;
        public GameObject sender;

        public ButtonInformation(string targetLevel, GameObject sender) {
            this.targetLevel = targetLevel;
            this.sender = sender;
        }
    }

	// Use this for initialization
	void Start () {
        _navigationController = NavigationController.Instance.gameObject;
        _audio = AudioController.Instance;
	}

    private void OnPress(bool pressed) {
        if(!pressed) {
            _navigationController.SendMessage("LoadLevel", new ButtonInformation(targetLevel, gameObject));
            _audio.Play("buttonClick");
        }
    }
}
