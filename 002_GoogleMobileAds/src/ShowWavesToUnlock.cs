/*
 * Reads the current level's unlock amount once at start, shows it as "/N" (12 becomes "/12") and
 * returns it from GetUnlockAmount.
 */
using UnityEngine;

public class ShowWavesToUnlock : MonoBehaviour {
	
	protected int _unlockAmount;

	// Use this for initialization
	protected void Start () {
        UILabel label = gameObject.GetComponent<UILabel>();
		SceneController sceneController = SceneController.Instance;
		_unlockAmount = sceneController.GetLevelDataContainer().level.data.unlockAmount;
		label.text = string.Format("/{0}",_unlockAmount.ToString());
	}

	// Interface methods
	public int GetUnlockAmount() {
		return _unlockAmount;
	}
}
