/*
 * Yes quits the application; No only hides this dialog through the menu controller.
 */
using UnityEngine;

public class ExitConfirmationDialog : MonoBehaviour {
	
	public MenuController menuController;
	
	public void OnYes () {
		Application.Quit();
	}
	
	public void OnNo () {
		menuController.SetExitConfirmationWindow(false);
	}
}
