/*
 * Keeps one ad controller alive across scenes. It loads a full-screen interstitial ad at start and
 * loads a fresh one each time the shown ad is closed. Instance finds an existing controller or
 * builds one from the prefab dictionary. Awake keeps that one and destroys any duplicate. Start
 * creates the request builder that the close handler reuses, so Start must run before any ad
 * closes.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdController : MonoBehaviour {

	protected AdRequest.Builder _builder;
	protected BannerView _bannerView;
	protected InterstitialAd _interstitial;

	protected bool _isBannerReady;
	protected string _adUnitID;

	protected bool _isActive;
	public string[] testDevices;

	/*
	 * Singleton Pattern:
	 * 
	 * This class will be static and therefore:
	 * 
	 * 		AdController.Instance.SomePublicMethod()
	 * 
	 * will be used to access its public methods and properties.
	*/

	private static AdController _instance = null;
	
	public static AdController Instance {
		get {
			if (_instance == null) {
				_instance = (AdController)GameObject.FindObjectOfType (typeof(AdController));

				if (_instance == null) {
					GameObject ob = (GameObject)Instantiate (PrefabDictionary.controllerDictionary.GetPrefabByName ("AdController"));
					ob.name = "AdController";
					_instance = ob.GetComponent<AdController> ();
				}
			}
			return _instance;
		}
	}

	protected void Awake () {
		AdController instance = AdController.Instance;

		// Instance may already point at another controller; this copy then removes itself and
		// skips the ad setup below.
		if (instance == this) {
			DontDestroyOnLoad (this.gameObject);
		} else {
			Destroy (this.gameObject);
			return;
		}

		_adUnitID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		_isActive = true;

	}

	protected void Start () {
		if(!_isActive) return;

		_builder = GetRequestBuilder ();

		Debug.Log (string.Format ("Loading interstitialAd with adUnitID {0}.", _adUnitID));
		_interstitial = new InterstitialAd (_adUnitID);
		_interstitial.AdLoaded += HandleInterstitialLoaded;
		_interstitial.AdClosed += HandleInterstitialClosed;
		_interstitial.LoadAd (_builder.Build ());
	}

	protected void HandleInterstitialLoaded (object sender, System.EventArgs args) {
		_isBannerReady = true;
	}
	
	protected void HandleInterstitialClosed (object sender, System.EventArgs args) {
		_isBannerReady = false;
		// The closed ad is destroyed, and a new one is created, wired to the same handlers and
		// loaded with the stored builder, so an ad is ready for the next ShowBanner.
		_interstitial.Destroy();
		_interstitial = new InterstitialAd(_adUnitID);
		_interstitial.AdLoaded += HandleInterstitialLoaded;
		_interstitial.AdClosed += HandleInterstitialClosed;
		_interstitial.LoadAd(_builder.Build());
	}

	protected AdRequest.Builder GetRequestBuilder () {
		AdRequest.Builder builder = new AdRequest.Builder ();
		
		// The simulator is always registered as a test device, ahead of the entries from
		// testDevices.
		builder.AddTestDevice (AdRequest.TestDeviceSimulator);
		
		foreach (string testDevice in testDevices) {
			builder.AddTestDevice (testDevice);
		}
		return builder;
	}

	public void ShowBanner () {
		if(!_isActive) return;
		_interstitial.Show ();
	}
	
	public void HideBanner () {
		if(!_isActive) return;
	}
}
