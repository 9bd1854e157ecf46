/*
 * Checks the sign-up form, creates the account through the shared login session, then logs the new
 * user in and opens the user info screen, or the login screen if that login fails.
 */
using UnityEngine;

public class CreateAccountWindow : BasicUserWindow {
	public MenuController menuController;
	public LoginWindow loginWindow;
	public UIInput mailInput;
	public UIInput userInput;
	public UIInput pass1Input;
	public UIInput pass2Input;
	
	public void OnSubmit () {
		ButtonSound();
		string mail = mailInput.value.Trim();
		string user = userInput.value.Trim();
		string pass1 = pass1Input.value;
		string pass2 = pass2Input.value;
		
		// The password match is checked before the empty user and mail check; passwords are not
		// trimmed and may be empty.
		if (pass1.CompareTo (pass2) != 0) {
			LogError("Passwords do not match!");
			return;
		}
		
		if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(mail)) {
			LogError("User and mail should not be emtpy!");
			return;
		}
		
		menuController.SetLoadingIcon(true);
		_LoginSession.CreateUser (user, pass1, mail, (bool success, string result, int error) => {
			menuController.SetLoadingIcon(false);
			if (success) {
				menuController.SetLoadingIcon(true);
				_LoginSession.LoginUser(user, pass1, (bool success2, string result2, int error2) => {
					if (success2) {
						menuController.LoadLevel(MenuController.MenuLevel.USER_INFO);
					} else {
						LogError(LoginSession.GetErrorMessage(error2));
						// The account exists at this point, so the user is sent to the login
						// screen to log in by hand.
						menuController.LoadLevel(MenuController.MenuLevel.USER_LOGIN);
					}
				});
			} else {
				LogError(LoginSession.GetErrorMessage(error));
			}
		});
	}

	protected override void ClearAllFields () {
		mailInput.ResetText ();
		userInput.ResetText ();
		pass1Input.ResetText ();
		pass2Input.ResetText ();
	}
}
