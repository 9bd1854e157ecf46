/*
 * Takes a user name and password, logs in through the shared login session and opens the user info
 * screen, or shows the session's error text; two buttons switch to the forgot password and create
 * account screens.
 */
using UnityEngine;

public class LoginWindow : BasicUserWindow {
	public MenuController menuController;
	public UILabel windowTitle;
	public UIInput userInput;
	public UIInput passwordInput;
	public ForgotPasswordWindow forgotPasswordWindow;
	public CreateAccountWindow createAccountWindow;

	public void OnLogin () {
		ButtonSound();
		string user = userInput.value.Trim();
		string pass = passwordInput.value;
		
		// The name is trimmed before the empty check, so a name of only spaces is rejected; the
		// password is used as typed.
		if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pass)) {
			LogError("String or password empty!");
			return;
		}
		
		menuController.SetLoadingIcon (true);
		_LoginSession.LoginUser (user, pass, (bool success, string result, int error) => {
			menuController.SetLoadingIcon (false);
			if (success) {
				menuController.LoadLevel (MenuController.MenuLevel.USER_INFO);
			} else {
				LogError(LoginSession.GetErrorMessage(error));
			}
		});
	}
	public void OnForgotPassword () {
		ButtonSound();
		menuController.LoadLevel (MenuController.MenuLevel.USER_FORGOT_PASSWORD);
	}
	
	public void OnCreateAccount () {
		ButtonSound();
		menuController.LoadLevel (MenuController.MenuLevel.USER_CREATE_ACCOUNT);
	}
	
	protected override void ClearAllFields () {
		userInput.ResetText ();
		passwordInput.ResetText ();
	}
}
