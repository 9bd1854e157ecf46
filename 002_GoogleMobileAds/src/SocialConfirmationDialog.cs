/*
 * Yes publishes the share pending on the social window and closes this dialog; No only closes it,
 * leaving the pending choice set.
 */
using UnityEngine;

public class SocialConfirmationDialog : MonoBehaviour
{
    public MenuController menuController;

    public void OnYes()
    {
        menuController.socialWindow.GetComponent<SocialWindow>().DoPublish();
        menuController.SetSocialConfirmationWindow(false);
    }

    public void OnNo()
    {
        menuController.SetSocialConfirmationWindow(false);
    }
}
