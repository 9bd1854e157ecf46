using UnityEngine;

public class NavigationBehavior : MonoBehaviour {

	// for buttons
	private GameObject _navigationController;

	// Use this for initialization
	void Start () {
		_navigationController = NavigationController.Instance.gameObject;
		
		// Set navigation controller to all UIButtonMessage buttons (which should exist in these options)
		UIButtonMessage[] buttonsMessage = GetComponentsInChildren<UIButtonMessage>();
		foreach (UIButtonMessage button in buttonsMessage)
		{
			button.target = _navigationController;
		}
			
	}
	
	// Update is called once per frame
	void Update () {
	}
}
