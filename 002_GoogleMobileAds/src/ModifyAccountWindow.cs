/*
 * Lets a logged-in user choose, through two toggles, whether to change the e-mail or the password.
 * OnNext first asks the login session to recover data for the stored user, showing the loading
 * icon while it waits. On success, the e-mail toggle takes precedence, and the password path
 * passes the user name to the change-password window before switching level.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class ModifyAccountWindow : BasicUserWindow 
{
	public MenuController menuController;
	public UIToggle emailToggle;
	public UIToggle passTogle;
	public ChangePasswordWindow changePasswordWindow;

	public void OnNext()
	{
		ButtonSound();

		string user = PlayerPrefs.GetString("user");

		// Get token from e-mail
		menuController.SetLoadingIcon(true);
		_LoginSession.RecoverData(user, delegate(bool success, string result, int error)
		{
			menuController.SetLoadingIcon(false);
			if (success)
			{
                // If neither toggle is on, a successful recovery leaves the current screen
                // unchanged.
                if (emailToggle.value)
				{
					menuController.LoadLevel(MenuController.MenuLevel.USER_MODIFY_MAIL);
				}
                else if(passTogle.value)
                {
                    changePasswordWindow.SetUser(PlayerPrefs.GetString("user"));
                    menuController.LoadLevel(MenuController.MenuLevel.USER_CHANGE_PASSWORD);
                }
			}
			else
			{
				LogError("Could not retrieve security token from server. Please try again later.");
			}
		});

	}

	protected override void ClearAllFields()
	{
	}
}
