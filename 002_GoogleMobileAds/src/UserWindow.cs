/*
 * Shows the stored user name and a score label that OnEnable always resets to 0. Logout clears the
 * stored user and token, returns the menu to login and calls TotalLogOut on the social controller.
 * Modify opens account editing.
 */
using UnityEngine;

public class UserWindow : BasicUserWindow {

	public MenuController menuController;
	public UILabel userLabel;
	public UILabel scoreLabel;

	protected void OnEnable() {
		SetUser(PlayerPrefs.GetString("user"));
		SetScore(0);
	}

	public void OnLogout() {
		ButtonSound();
		PlayerPrefs.SetString("user", string.Empty);
		PlayerPrefs.SetString("userToken", string.Empty);
		menuController.LoadLevel(MenuController.MenuLevel.USER_LOGIN);
	    SocialController.Instance.TotalLogOut();
	}

	public void OnModify() {
		ButtonSound();
		menuController.LoadLevel(MenuController.MenuLevel.USER_MODIFY_ACCOUNT);
	}

	public void SetScore(int score) {
		scoreLabel.text = string.Format("Your best score: {0} points", score);
	}

	public void SetUser(string user) {
		userLabel.text = user;
	}

	protected override void ClearAllFields() {
		// Nothing to do
	}

}
