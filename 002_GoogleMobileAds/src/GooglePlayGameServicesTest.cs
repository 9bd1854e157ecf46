/*
 * Activates the Google Play Games platform with debug logging and loads a top banner ad when the
 * component starts. It also offers public login and logout handlers, and destroys the banner
 * together with the component.
 */
using UnityEngine;
using GooglePlayGames;
using GoogleMobileAds.Api;

public class GooglePlayGameServicesTest : MonoBehaviour
{
	protected BannerView _bannerView;

	protected void Start() {
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;

		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();

		// Initialize Ads banner
		_bannerView = new BannerView("YOUR_AD_UNIT_ID", AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder().AddKeyword("unity").Build();
		_bannerView.LoadAd(request);
	}

	protected void OnDestroy() {
		// The banner is created in Start, so the null check covers a component destroyed before
		// Start ran.
		if (_bannerView != null) _bannerView.Destroy();
	}

	public void OnLogin() {
		// authenticate user:
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				Debug.Log("Login successful");
			}
			else {
				Debug.Log("Login failed");
			}
		});
	}

	public void OnLogout() {
		((GooglePlayGames.PlayGamesPlatform) Social.Active).SignOut();
	}
}
