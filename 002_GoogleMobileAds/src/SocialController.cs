/*
 * Persistent singleton that builds share messages from game results and posts them to Facebook,
 * Twitter and Google+ through the UniShare platform instances. Instance finds an existing
 * controller or creates one from a prefab. Awake keeps the first controller across scene loads and
 * destroys any duplicate. Init subscribes once to each platform's update and auth callbacks and
 * fills the per-map picture tables. A Facebook or Twitter share made while not bound is stored as
 * pending and triggers an authorization request, and the matching auth callback resends it. Clean
 * removes the subscriptions Init added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialController : MonoBehaviour {

	/// <summary>
	/// Sent unchanged by FBShareInfo and TweetInfo, one chosen at random; an empty array gives
	/// index 0 and the lookup throws.
	/// </summary>
	public string[] shareMenuMessages = null;
	/// <summary>
	/// The score and record templates below are chosen at random by GetMessage, which fills [map],
	/// [boss], [score] and [waves] through ReplaceInMessage.
	/// </summary>
	public string[] scoreMessages = null;
	public string[] worldRecordMessages = null;
	public string[] scoreBossMessages = null;
	public string[] worldRecordBossMessages = null;
	public string[] scoreSurvivorMessages = null;
	public string[] worldRecordSurvivorMessages = null;
    public string[][]test = null;
	/// <summary>
	/// Used as the Facebook link and as the only content of GPBlankShare.
	/// </summary>
	public string webURL;
	/// <summary>
	/// Default Facebook picture when the level has no entry in mapPictures.
	/// </summary>
	public string pictureURL;
	/// <summary>
	/// Default tweet picture when the level has no entry in mapTwitterPictures.
	/// </summary>
	public string twitterPicURL;

    private System.Random _rnd = null;


    public System.Collections.Generic.Dictionary<string, string> mapPictures = new Dictionary<string, string>();
    public System.Collections.Generic.Dictionary<string, string> mapTwitterPictures = new Dictionary<string, string>();
	
	/// <summary>
	/// Kept with FBPendingMessage until Facebook authorization succeeds; the retry requires both to
	/// be non-null.
	/// </summary>
	private string pendingPicURL = null;
	
	private string FBPendingMessage = null;
	private string TwitterPendingMessage = null;
	private string GPPendingMessage = null;
	
	private bool shouldStopTimer = false;
	
	/// <summary>
	/// Realtime of the last authorization request; Authorize drops any request made within 2
	/// seconds of it.
	/// </summary>
	private float lastAuthSent = 0;
	
	
    private static SocialController _instance;

    public static SocialController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (SocialController)FindObjectOfType(typeof(SocialController));

                if (_instance == null)
                {
                    GameObject sc = (GameObject)Instantiate(
                        PrefabDictionary.controllerDictionary.GetPrefabByName("SocialController")
                    );

                    sc.name = "SocialController";

                    _instance = sc.GetComponent<SocialController>();

                    // A created instance is also initialized in its own Awake, so Init's early
                    // return keeps this second call from subscribing twice or adding duplicate
                    // dictionary keys, which Add would reject with an exception.
                    _instance.Init();
                }
            }

            return _instance;
        }
    }

    private void Awake()
    {
        SocialController sc = SocialController.Instance;
        //SocialController evaluates:
        //  1st awake if sc == this then it has the ownership of all references
        //  2nd awake if sc != this then it must destroy itself
        if (sc == this)
        {
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else
        {
            // The duplicate is destroyed before Init, so it never subscribes to platform
            // callbacks.
            Destroy(gameObject);
            return;
        }
    }

	void Start () 
	{
	}

	void OnDestroy()
	{
	}
	
    private void Init()
    {
        // The random generator doubles as the done flag: once it exists, later calls return before
        // any subscription or dictionary Add.
        if (_rnd != null)
            return;

        _rnd = new System.Random();

        Facebook.instance.OnCallBack += onFBUpdateReturn;
		Twitter.instance.OnCallBack += onTwitterUpdateReturn;
		GooglePlus.instance.OnCallBack += onGPUpdateReturn;
		
        Facebook.instance.OnOauthCallBack += onFBAuthReturn;
		Twitter.instance.OnOauthCallBack += onTwitterAuthReturn;
		GooglePlus.instance.OnOauthCallBack += onGPAuthReturn;
		

		FillMapPictureDictionaries();
    }
	
	private void FillMapPictureDictionaries()
	{
		// Keys must match the level string given to FBShareScore and TweetScore exactly, case
		// included.
		mapPictures.Add("REBOOT", "http://www.highscores.example/highscore/Reboot.png");
		mapPictures.Add("NEXUS", "http://www.highscores.example/highscore/Nexus.png");
		mapPictures.Add("GARDEN", "http://www.highscores.example/highscore/Garden.png");
		mapPictures.Add("ENTRANCE", "http://www.highscores.example/highscore/Entrance.png");
		mapPictures.Add("CRASH", "http://www.highscores.example/highscore/Crash.png");
		mapPictures.Add("OUTPOST", "http://www.highscores.example/highscore/Outpost.png");
		mapPictures.Add("VENDETTA", "http://www.highscores.example/highscore/Vendetta.png");
		mapPictures.Add("BACKBONE", "http://www.highscores.example/highscore/Backbone.png");
		mapPictures.Add("PODS", "http://www.highscores.example/highscore/Pods.png");
		mapPictures.Add("EPSILON", "http://www.highscores.example/highscore/Epsilon.png");
		mapPictures.Add("BASTION", "http://www.highscores.example/highscore/Bastion.png");
		mapPictures.Add("SHOWDOWN", "http://www.highscores.example/highscore/Showdown.png");
		mapPictures.Add("DISTRIBUTION", "http://www.highscores.example/highscore/Distribution.png");		
		mapPictures.Add("CRANE", "http://www.highscores.example/highscore/Crane.png");		
		mapPictures.Add("BELTS", "http://www.highscores.example/highscore/Belts.png");
		
		
		// These values are appended to tweets, so their length counts toward the 140-character
		// check in Tweet.
		mapTwitterPictures.Add("REBOOT", "pic.twitter.com/xEEBK3YHyD");
		mapTwitterPictures.Add("NEXUS", "pic.twitter.com/CHx7NESFh1");
		mapTwitterPictures.Add("GARDEN", "pic.twitter.com/hLBt5VXoQL");
		mapTwitterPictures.Add("ENTRANCE", "pic.twitter.com/nojQ8rZ4SI");
		mapTwitterPictures.Add("CRASH", "pic.twitter.com/7vPKbWmnBL");
		mapTwitterPictures.Add("OUTPOST", "pic.twitter.com/5sbGFfN1m8");
		mapTwitterPictures.Add("VENDETTA", "pic.twitter.com/a4ZRRcu1A5");
		mapTwitterPictures.Add("BACKBONE", "pic.twitter.com/arED1r97p5");
		mapTwitterPictures.Add("PODS", "pic.twitter.com/PA3ngP9IDc");
		mapTwitterPictures.Add("EPSILON", "pic.twitter.com/JistRmO6Vt");
		mapTwitterPictures.Add("BASTION", "pic.twitter.com/SEQ265HNLg");
		mapTwitterPictures.Add("SHOWDOWN", "pic.twitter.com/oUEZqlcnpB");
		mapTwitterPictures.Add("DISTRIBUTION", "pic.twitter.com/6SXtSZnAKX");
		mapTwitterPictures.Add("CRANE", "pic.twitter.com/RUktf5Xes2");		
		mapTwitterPictures.Add("BELTS", "pic.twitter.com/kheU2xCFIZ");
	}
	
    private void Authorize(UniShare.PlatformType platform)
    {
		// Uses real time, so it ignores time scale. Example: a request 1.5 seconds after the last
		// one does nothing, not even a timestamp update. Because lastAuthSent starts at 0,
		// requests in the first 2 seconds after startup are dropped as well.
		if(Time.realtimeSinceStartup - lastAuthSent > 2)
		{
			switch (platform)
			{
			    case UniShare.PlatformType.FACEBOOK:
			        Facebook.instance.Authorize();
			        break;
			    case UniShare.PlatformType.TWITTER:
			        Twitter.instance.Authorize();
			        break;
			    case UniShare.PlatformType.GOOGLEPLUS:
			        GooglePlus.instance.Authorize();
			        break;
			    default:
			        break;
			}
			
			lastAuthSent = Time.realtimeSinceStartup;
		}

    }
	
	
	public void TotalLogOut()
	{
        Facebook.instance.Logout();
		Twitter.instance.Logout();
		GooglePlus.instance.Logout();
	}
	
    public void Logout(UniShare.PlatformType platform)
    {
        switch (platform)
        {
            case UniShare.PlatformType.FACEBOOK:
                Facebook.instance.Logout();
                break;
            case UniShare.PlatformType.TWITTER:
                Twitter.instance.Logout();
                break;
            case UniShare.PlatformType.GOOGLEPLUS:
                GooglePlus.instance.Logout();
                break;
            default:
                break;
        }
    }

	
	private string ReplaceInMessage(string message, string level, string boss, int waves, int score)
	{
		message = message.Replace("[map]", level);
		// For non-boss messages boss is null, and Replace with a null value removes [boss] from
		// the text.
		message = message.Replace("[boss]", boss);
		
		message = message.Replace("[score]", score.ToString());
		// [waves] shows one less than a positive count: waves 5 prints 4, while waves 0 prints 0.
		message = message.Replace("[waves]", (waves > 0)? (waves-1).ToString() : waves.ToString());
		
		return message;
	}
	
	private string GetMessage(string level, string username, int waves, int score, int rank, bool record)
	{
        string message = null;

        string bossName = null;

        int random = 0;

        // World-record templates are used only with a username, a rank other than -1 and record
        // set; otherwise the plain score templates are used.
        if (username == null || rank == -1 || !record)
        {
	        // A boss level without a completed mission falls through to the survivor check and
	        // then to the plain templates.
	        if (LevelManager.Instance.IsBossLevel(level) && PlayerController.Instance.IsMissionCompleted())
	        {
				bossName = LevelManager.Instance.GetBossName(level);

	            random = _rnd.Next(scoreBossMessages.Length);

	            message = scoreBossMessages[random];
				message = ReplaceInMessage(message, level, bossName, waves, score);
	        }
            else if(LevelManager.Instance.IsSurvivorLevel(level))
            {
                random = _rnd.Next(scoreSurvivorMessages.Length);

                message = scoreSurvivorMessages[random];
				message = ReplaceInMessage(message, level, bossName, waves, score);
            }
	        else
	        {
                random = _rnd.Next(scoreMessages.Length);

                message = scoreMessages[random];
				message = ReplaceInMessage(message, level, bossName, waves, score);
	        }
        }
        else
        {
	        if (LevelManager.Instance.IsBossLevel(level) && PlayerController.Instance.IsMissionCompleted())
	        {
	            bossName = LevelManager.Instance.GetBossName(level);

	            random = _rnd.Next(worldRecordBossMessages.Length);

	            message = worldRecordBossMessages[random];
	            message = ReplaceInMessage(message, level, bossName, waves, score);
	        }
            else if(LevelManager.Instance.IsSurvivorLevel(level))
            {		
                random = _rnd.Next(worldRecordSurvivorMessages.Length);

                message = worldRecordSurvivorMessages[random];
                message = ReplaceInMessage(message, level, bossName, waves, score);
            }
	        else
	        {
                random = _rnd.Next(worldRecordMessages.Length);

                message = worldRecordMessages[random];
                message = ReplaceInMessage(message, level, bossName, waves, score);
	        }
        }
		
		return message;
	}

    /// <summary>
    /// Unsubscribes what Init added; _rnd stays set, so Init cannot resubscribe afterwards.
    /// </summary>
    public void Clean()
    {
        Facebook.instance.OnCallBack -= onFBUpdateReturn;
        Twitter.instance.OnCallBack -= onTwitterUpdateReturn;
        GooglePlus.instance.OnCallBack -= onGPUpdateReturn;

        Facebook.instance.OnOauthCallBack -= onFBAuthReturn;
        Twitter.instance.OnOauthCallBack -= onTwitterAuthReturn;
        GooglePlus.instance.OnOauthCallBack -= onGPAuthReturn;
    }
	
	// Facebook

    public bool IsFBLoggedIn()
    {
        return Facebook.instance.IsBinded;
    }

    /// <summary>
    /// The pictureURL parameter hides the field of the same name inside this method.
    /// </summary>
    public void FBShare(string text, string pictureURL)
    {
        if (Facebook.instance.IsBinded)
        {
            // The title and description are fixed; only the text, the webURL link and the picture
            // vary.
            Facebook.instance.ShareWithImage(text, "Scourge: Ambush", webURL, "Scourge: Ambush", "Play Scourge: Ambush for Android and IOS", pictureURL);
        }
        else
        {
			// Only the latest message is kept; a second share before authorization replaces the
			// first.
			FBPendingMessage = text;
			
			pendingPicURL = pictureURL;
            Authorize(UniShare.PlatformType.FACEBOOK);
        }
    }
	
	public void FBShareInfo()
	{
		Debug.Log("FBSharing info...");
		
        int random = _rnd.Next(shareMenuMessages.Length);
		
		string message = shareMenuMessages[random];
		
		FBShare(message, pictureURL);
	}

	public void FBShareScore(string level, string username, int waves, int score, int rank, bool record)
	{
		Debug.Log(string.Format("FBSharing score {0}, {1}, {2}, {3}, {4}, {5}", level, username, waves, score, rank, record));
		
		string message = GetMessage(level, username, waves, score, rank, record);
		
		if(message != null)
		{

			// When the level has no map picture, the pictureURL field is used instead.
			if(mapPictures.ContainsKey(level))
				FBShare(message, mapPictures[level]);
			else
				FBShare(message, this.pictureURL);
		}
		
		
	}
	
    public void onFBAuthReturn(UniShare.PlatformType platform, bool success)
    {
		Debug.Log("FB Authorised: " + success);
		
        if (success)
        {
            // FBShare is called again: it posts if the platform now reports bound, or stores the
            // message and re-requests authorization.
            if(FBPendingMessage != null && pendingPicURL != null)
			{
                FBShare(FBPendingMessage, pendingPicURL);
				
				FBPendingMessage = null;
				
				pendingPicURL = null;
			}
			
			Debug.Log("Facebook authorised");
        }
        else
        {
			Debug.Log("Error. Could not authorise Facebook");
        }
    }
	
    public void onFBUpdateReturn(UniShare.ResponseResult res)
    {
        string result = string.Empty;
        string info = string.Empty;

        if (res.returnType == UniShare.ReturnType.REQUEST_SUCCEED)
        {
            info = string.Format("Share to {0} success!\n", res.platformType.ToString());
        }
        else
        {
            info = string.Format("Share to {0} failed:{1}|{2}\n", res.platformType.ToString(), res.returnType.ToString(), res.description.ToString());
        }

        // result starts empty, so the logged line is just info.
        result = string.Format("{0}{1}", result, info);

        Debug.Log(result);
    }

	
	// Twitter
	
    public bool IsTwitterLoggedIn()
    {
        return Twitter.instance.IsBinded;
    }

	public void Tweet(string text, string pictureURL)
	{
        if (Twitter.instance.IsBinded)
        {
            // Example: a 120-character text with a 20-character link makes 141 including the
            // space, so the tweet is sent without the link.
            if (text.Length + 1 + pictureURL.Length <= 140)
            {
                Twitter.instance.Share(text + " " + pictureURL);
            }
			else if(text.Length <= 140)
			{
				Twitter.instance.Share(text);
			}
			else
			{
				Debug.Log("Twitter 140 chars exceeded");	
			}
        }
        else
        {	
			Authorize(UniShare.PlatformType.TWITTER);
			
			// When the link fits, the pending text already contains it, which is why
			// onTwitterAuthReturn resends with an empty picture.
			if(text.Length + 1 + pictureURL.Length <= 140)
            {
				TwitterPendingMessage = text + " " + pictureURL;
            }
			else if(text.Length <= 140)
			{
				TwitterPendingMessage = text;
			}
			else
			{
				// An over-long text leaves nothing pending, although authorization has still been
				// requested above.
				Debug.Log("Twitter 140 chars exceeded");	
			}
        }
	}
	
	public void TweetScore(string level, string username, int waves, int score, int rank, bool record)
	{
		Debug.Log(string.Format("Twitting score {0}, {1}, {2}, {3}, {4}, {5}", level, username, waves, score, rank, record));
		
		string message = GetMessage(level, username, waves, score, rank, record);
		
		if(message != null)
		{
			if(mapTwitterPictures.ContainsKey(level))
				Tweet(message, mapTwitterPictures[level]);
			else
				Tweet(message, twitterPicURL);
		}
	}
	
	public void TweetInfo()
	{
		UnityEngine.Debug.Log("Twitting Info...");
		
        int random = _rnd.Next(shareMenuMessages.Length);
		
		string message = shareMenuMessages[random];
		
		Tweet(message, twitterPicURL);
	}

    public void onTwitterAuthReturn(UniShare.PlatformType platform, bool success)
    {
        if (success)
        {
            // Success is logged only when a pending tweet was resent; a successful auth with
            // nothing pending logs nothing.
            if (TwitterPendingMessage != null)
            {
                // With an empty picture the first check becomes length plus 1: a 139-character
                // text goes out with a trailing space, while a 140-character text goes out as is.
                Tweet(TwitterPendingMessage, string.Empty);

				TwitterPendingMessage = null;
				
                UnityEngine.Debug.Log("Twitter authorised");
            }
        }
        else
        {
			UnityEngine.Debug.Log("Error. Could not authorise Twitter");
        }
    }
	
    public void onTwitterUpdateReturn(UniShare.ResponseResult res)
    {
        string result = string.Empty;
        string info = string.Empty;

        if (res.returnType == UniShare.ReturnType.REQUEST_SUCCEED)
        {
            info = string.Format("Share to {0} success!\n", res.platformType.ToString());
        }
        else
        {
            info = string.Format("Share to {0} failed:{1}|{2}\n", res.platformType.ToString(), res.returnType.ToString(), res.description.ToString());
        }

        result = string.Format("{0}{1}", result, info);

        UnityEngine.Debug.Log(result);
    }
	
	// G+
	
    public bool IsGPLoggedIn()
    {
        return GooglePlus.instance.IsBinded;
    }
	
    /// <summary>
    /// Shares without checking IsBinded and without the pending-message path the other platforms
    /// use.
    /// </summary>
    public void GPBlankShare()
    {
        GooglePlus.instance.ShareWithUrl(webURL);
    }

    public void onGPAuthReturn(UniShare.PlatformType platform, bool success)
    {
        if (success)
        {
            // A successful auth only clears GPPendingMessage; no Google+ share is sent from here.
            if (GPPendingMessage != null)
            {
				GPPendingMessage = null;
            }
        }
        else
        {
            UnityEngine.Debug.Log("Error. Could not authorise GooglePlus");
        }
    }

    public void onGPUpdateReturn(UniShare.ResponseResult res)
    {
        shouldStopTimer = true;           

        string result = res.returnType.ToString();

        if (res.returnType == UniShare.ReturnType.REQUEST_SUCCEED)
        {
            // The description is parsed as JSON only for the profile and moment-insert commands,
            // adding displayName or id to the log line.
            if (res.commandType == GooglePlus.instance.PEOPLE_ME)
            {
                Dictionary<string, object> dic = UniShare.Json.JsonReader.Deserialize<Dictionary<string, object>>(res.description);
                if (dic != null)
                {
                    string displayName = dic["displayName"].ToString();
                    result = result + " displayName: " + displayName;
                }
            }
            else if (res.commandType == GooglePlus.instance.MOMENTS_INSERT)
            {
                Dictionary<string, object> dic = UniShare.Json.JsonReader.Deserialize<Dictionary<string, object>>(res.description);
                if (dic != null)
                {
                    string activityId = dic["id"].ToString();
                    result = result + " Activity id: " + activityId;
                }
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(res.description))
            {
                // Failure text is cut to its first 100 characters in the combined line; the full
                // description is still logged separately below.
                if (res.description.Length > 100)
                {
                    result += res.description.Substring(0, 100);
                }
                else
                {
                    result += res.description;
                }
            }
        }

        UnityEngine.Debug.Log(result);         


        UnityEngine.Debug.Log(res.returnType.ToString());

        UnityEngine.Debug.Log(res.description);
    }
}
