/*
 * Remembers which share button was pressed, asks the menu for a confirmation dialog, and on
 * DoPublish performs that one share. The three waiting flags are checked in a fixed order. If more
 * than one is set, only the first is published and cleared, and the others stay set until
 * CancelPublish.
 */
using UnityEngine;

public class SocialWindow : MonoBehaviour {

    public MenuController menuController;

    protected SocialController _socialController;

    protected bool _waitingForFacebook;

    protected bool _waitingForTwitter;

    protected bool _waitingForGooglePlus;

	// Use this for initialization
	protected void Awake () {
		_socialController = SocialController.Instance;
	}

    public void OnFacebook() {
        menuController.SetSocialConfirmationWindow(true);
        _waitingForFacebook = true;
    }

    public void OnTwitter() {
        menuController.SetSocialConfirmationWindow(true);
        _waitingForTwitter = true;
    }

    public void OnGooglePlus() {
        menuController.SetSocialConfirmationWindow(true);
        _waitingForGooglePlus = true;
    }

    public void DoPublish() {
        if (_waitingForFacebook)
        {
            _socialController.FBShareInfo();

            _waitingForFacebook = false;

            // The publish confirmation appears only if the controller reports the matching account
            // as logged in after the share call.
            if (_socialController.IsFBLoggedIn())
            {
                menuController.SetPublishConfirmationWindow(true);
            }

        }
        else if (_waitingForTwitter)
        {
            _socialController.TweetInfo();

            _waitingForTwitter = false;

            if (_socialController.IsTwitterLoggedIn())
            {
                menuController.SetPublishConfirmationWindow(true);
            }

        }
        else if (_waitingForGooglePlus)
        {
            _socialController.GPBlankShare();

            _waitingForGooglePlus = false;

            if (_socialController.IsGPLoggedIn())
            {
                menuController.SetPublishConfirmationWindow(true);
            }
        }
    }

    /// <summary>
    /// Clears all three flags so a later DoPublish publishes nothing.
    /// </summary>
    public void CancelPublish()
    {
        _waitingForFacebook = _waitingForTwitter = _waitingForGooglePlus = false;
    }
	
}
