/*
 * Both answers close the advice window; Yes then also opens the user window.
 */
using UnityEngine;

public class FirstLoginAdviceWindow : MonoBehaviour {
	
	public MenuController menuController;
	
	public void OnYes () {
		menuController.SetFirstLoginAdviceWindow(false);
		menuController.ShowUserWindow();
	}
	
	public void OnNo () {
		menuController.SetFirstLoginAdviceWindow(false);
	}
}
