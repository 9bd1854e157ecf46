using System;
using UnityEngine;

public class SplashController : MonoBehaviour {
    // Prefabs for auto instantation
    public String sceneToLoad;

    private float lastChangeTime;
    private int currentLogoIndex;
    private int logoCount;

    private AsyncOperation async;

	public UISprite[] logos;

    public readonly int timeBetweenLogos = 3;

    private void Awake () {
        // Screen orientation setup used on android. Another orientation forcing might be required on ios
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

	// Use this for initialization
	void Start () {
        string[] columns =
        {
            "Scene", "Message", "Script"
        };
        CSVLogger.Init(columns, @"C:\Users\Public\AmbushCSV.log");
        logoCount = logos.Length;
        // Control vars init
        lastChangeTime = Time.time;
        // First logo enable
        logos[currentLogoIndex].enabled = true;
        // Level prepare to load (asyncronous)
		async = Application.LoadLevelAsync(sceneToLoad);
		async.allowSceneActivation=false;
	}

    // Update is called once per frame
	void Update () {
        float time = Time.time;
        if (time - lastChangeTime > timeBetweenLogos)
        {
            if (currentLogoIndex == logoCount - 1)
            {
                async.allowSceneActivation = true;
            }
            else
            {
                // Change between one logo and the next
                logos[currentLogoIndex].enabled = false;
                logos[++currentLogoIndex].enabled = true;
                lastChangeTime = time;
            }
        }
	}
}
