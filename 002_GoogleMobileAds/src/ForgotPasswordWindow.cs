/*
 * Asks the login session to recover data for the entered user and, on success, passes that user to
 * the change password window before loading it, so its submit knows whose password to set.
 */
using UnityEngine;


public class ForgotPasswordWindow : BasicUserWindow {
	public MenuController menuController;
	public LoginWindow loginWindow;
	public ChangePasswordWindow changePasswordWindow;
	public UIInput userInput;

	public void OnNext () {
		ButtonSound ();
		string user = userInput.value.Trim();
		
		menuController.SetLoadingIcon (true);
		_LoginSession.RecoverData (user, (bool success, string result, int error) => {
			menuController.SetLoadingIcon (false);
			if (success) {
				changePasswordWindow.SetUser(user);
				menuController.LoadLevel(MenuController.MenuLevel.USER_CHANGE_PASSWORD);
			} else {
				LogError("Recover account information failed. Please try again later.");
			}
		});
	}
	
	protected override void ClearAllFields () {
		userInput.ResetText ();
	}
}
