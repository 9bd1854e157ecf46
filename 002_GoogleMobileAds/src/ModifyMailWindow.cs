/*
 * Collects a new e-mail address twice plus a token, and rejects mismatched addresses before
 * contacting the server. It then sends the change for the stored user through the login session,
 * with the loading icon shown while waiting, and returns to user info on success or logs an error.
 */
using UnityEngine;

public class ModifyMailWindow : BasicUserWindow
{
	public MenuController menuController;
	public UIInput mail1Input;
	public UIInput mail2Input;
	public UIInput tokenInput;
	protected string _user;

	public void OnSubmit()
	{
		ButtonSound();

		string newMail1 = mail1Input.value;
		string newMail2 = mail2Input.value;
		// Only the token is trimmed; the two addresses are compared and sent as typed.
		string token = tokenInput.value.Trim();
		string user = PlayerPrefs.GetString("user");
		
		if (newMail1.CompareTo(newMail2) != 0) 
		{
			LogError("E-mails do not match!");
			return;
		}
		
		menuController.SetLoadingIcon(true);
		_LoginSession.NewMail(user, newMail1, token, delegate(bool success, string result, int error) 
		{
			menuController.SetLoadingIcon(false);
			if (success) 
			{
				menuController.LoadLevel(MenuController.MenuLevel.USER_INFO);
			} 
			else 
			{
				LogError("Mail modification failed. Please try again later.");
			}
		});
	}

	protected override void ClearAllFields()
	{
		mail1Input.ResetText();
		mail2Input.ResetText();
		tokenInput.ResetText();
	}
}
