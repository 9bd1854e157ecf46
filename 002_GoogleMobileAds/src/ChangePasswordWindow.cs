/*
 * Sets a new password for the user handed over by SetUser, using a token the user enters, then
 * logs in with the new password and opens the user info screen.
 */
using UnityEngine;

public class ChangePasswordWindow : BasicUserWindow {
	public MenuController menuController;
	public LoginWindow loginWindow;
	public UIInput pass1Input;
	public UIInput pass2Input;
	public UIInput tokenInput;

	
	protected string _user;
	
	public void OnSubmit () {
		ButtonSound ();
		
		string pass1 = pass1Input.value;
		string pass2 = pass2Input.value;
		string token = tokenInput.value.Trim();
		
		// The token is trimmed but the passwords are used as typed, so two empty entries pass this
		// check.
		if (pass1.CompareTo (pass2) != 0) {
			LogError("Passwords do not match!");
			return;
		}
		
		menuController.SetLoadingIcon (true);
		_LoginSession.NewPass (_user, pass1, token, (bool success, string result, int error) => {
			menuController.SetLoadingIcon (false);
			if (success) {
				menuController.SetLoadingIcon(true);
				_LoginSession.LoginUser(_user, pass1, (bool success2, string result2, int error2) => {
					menuController.SetLoadingIcon(false);
					if (success2) {
						menuController.LoadLevel (MenuController.MenuLevel.USER_INFO);
					} else {
						LogError(LoginSession.GetErrorMessage(error2));
					}
				});
			} else {
				LogError("Password change failed: " + LoginSession.GetErrorMessage(error) + ".");
			}
		});
	}
	
	/// <summary>
	/// Must be called before submit; ForgotPasswordWindow does this before loading this window.
	/// </summary>
	public void SetUser (string user) {
		_user = user;
	}
	
	protected override void ClearAllFields () {
		pass1Input.ResetText();
		pass2Input.ResetText();
		tokenInput.ResetText();
	}
}
