using UnityEngine;

public class ShowWave : MonoBehaviour {


	protected UILabel _label;
	
    protected ScoreController _scoreController;
	
	// Use this for initialization
	protected void Start () {
		_label = gameObject.GetComponent<UILabel>();
		_scoreController = ScoreController.Instance;
        InvokeRepeating("UpdateLabel", 0f, 0.1f);
	}
	
	// Update is called once per frame
	protected void UpdateLabel () {
		_label.text = _scoreController.GetPlayerWave().ToString();
    }
}
