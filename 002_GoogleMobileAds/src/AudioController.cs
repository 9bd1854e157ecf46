using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {
	private const float maxVolume = 0.75f;
	
	private bool muted;
	private AudioSource ambientAS; // Keeps track of ambient sound to be able to change volume
	private AudioSource levelAS;
	private Hashtable audioLibrary; // The collection of sound resources
	private System.Random _rnd;
	
	// List of sounds that are fading in and out
	private List<AudioSource> fadingInSounds = new List<AudioSource>();
	private List<AudioSource> fadingOutSounds = new List<AudioSource>();
	
	// A list of sounds that are added manually from prefabs in the editor
	public List<AudioSource> extraSounds = new List<AudioSource>();
	
	// The sounds in the editor
	public AudioClip[] ingameMenuSounds;
	public AudioClip[] gameOverSounds;
	public AudioClip[] menuClickClips;
	public AudioClip[] changeWeaponClips;
	
	public AudioClip[] shieldSoldierAppearClips;
	public AudioClip[] shieldStayClips;
	public AudioClip[] superShieldStayClips;
	public AudioClip[] megaShieldStayClips;
	public AudioClip[] shieldChangeClips;
	
	public AudioClip[] enemyDieClips;
	public AudioClip[] enemyCompDieClips;
	public AudioClip[] enemySpeakingClips;
	public AudioClip[] enemyShieldHitClips;
	
	public AudioClip[] playerSpottedClips;
	public AudioClip[] playerKilledClips;

	public AudioClip[] AmpStartClips;
	public AudioClip[] ShadeStartClips;
	public AudioClip[] StoneWallStartClips;
	public AudioClip[] MassStartClips;
	
	public AudioClip[] AmpReloadClips;
	public AudioClip[] ShadeReloadClips;
	public AudioClip[] StoneWallReloadClips;
	public AudioClip[] MassReloadClips;
	
	public AudioClip[] AmpHitClips;
	public AudioClip[] ShadeHitClips;
	public AudioClip[] StoneWallHitClips;
	public AudioClip[] MassHitClips;
	
	public AudioClip[] AmpDeadClips;
	public AudioClip[] ShadeDeadClips;
	public AudioClip[] StoneWallDeadClips;
	public AudioClip[] MassDeadClips;
	
	public AudioClip[] noAmmoShotClips;
	public AudioClip[] weaponReloadClips;
	public AudioClip[] standardShotClips;
	public AudioClip[] manticoreShotClips;
	public AudioClip[] reaperShotClips;
	public AudioClip[] barracudaShotClips;
	public AudioClip[] guardianShotClips;
	public AudioClip[] gatlingShotClips;
	public AudioClip[] sniperShotClips;
	public AudioClip[] shockWaveClips;
	
	public AudioClip[] powerupClips;
	public AudioClip[] pickupClips;
	public AudioClip[] pickupAppearClips;
	public AudioClip[] powerupAppearClips;
	
	public AudioClip[] shieldClips;
	public AudioClip[] shieldImpactClips;
	
	public AudioClip[] barrelExplosionClips;
	public AudioClip[] gameLostClips;
	
	public AudioClip[] ambientSounds;

	// The audio sources placed in the scene, by object name
	Hashtable extraAudioLibrary;
	
	/* Properties */
	public float Volume { get; set; }
	public float Pitch { get; set; }
	
	/* AudioController instance (not really a singleton) */
	private static AudioController _instance;
	
	/* Return instance of singleton or create if one does not exist */
	public static AudioController Instance {
		get {
			if (_instance == null) {
                _instance = (AudioController) FindObjectOfType(typeof(AudioController));
				
				/* If no instance found, create it from prefab */
				if (_instance == null) {
					GameObject newObject = (GameObject) Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("AudioController"));
					newObject.name = "AudioController";
                    _instance = newObject.GetComponent<AudioController>();
					return _instance;
				}
            }
				
			return _instance;
		}
	}
	
	/* Initialize sound library */
	private void InitLibrary() {
		audioLibrary = new Hashtable();
		
		audioLibrary["ingameMenu"] = ingameMenuSounds;
		audioLibrary["gameOver"] = gameOverSounds;
		
		audioLibrary["shieldSoldierAppear"] = shieldSoldierAppearClips;
		audioLibrary["shieldStay"] = shieldStayClips;
		audioLibrary["superShieldStay"] = superShieldStayClips;
		audioLibrary["megaShieldStay"] = megaShieldStayClips;
		audioLibrary["shieldChange"] = shieldChangeClips;
		
		audioLibrary["enemyDie"] = enemyDieClips;
		audioLibrary["enemyCompDie"] = enemyCompDieClips;
		audioLibrary["enemySpeaking"] = enemySpeakingClips;
		audioLibrary["enemyShieldHit"] = enemyShieldHitClips;

		audioLibrary["playerSpotted"] = playerSpottedClips;
		audioLibrary["playerKilled"] = playerKilledClips;
		
		audioLibrary["AmpStart"] = AmpStartClips;
		audioLibrary["AmpReload"] = AmpReloadClips;
		audioLibrary["AmpHit"] = AmpHitClips;
		audioLibrary["AmpDead"] = AmpDeadClips;
		
		audioLibrary["ShadeStart"] = ShadeStartClips;
		audioLibrary["ShadeReload"] = ShadeReloadClips;
		audioLibrary["ShadeHit"] = ShadeHitClips;
		audioLibrary["ShadeDead"] = ShadeDeadClips;
		
		audioLibrary["StoneWallStart"] = StoneWallStartClips;
		audioLibrary["StoneWallReload"] = StoneWallReloadClips;
		audioLibrary["StoneWallHit"] = StoneWallHitClips;
		audioLibrary["StoneWallDead"] = StoneWallDeadClips;
		
		audioLibrary["MassStart"] = MassStartClips;
		audioLibrary["MassReload"] = MassReloadClips;
		audioLibrary["MassHit"] = MassHitClips;
		audioLibrary["MassDead"] = MassDeadClips;

		audioLibrary["noAmmoShot"] = noAmmoShotClips;
		audioLibrary["weaponReload"] = weaponReloadClips;
		audioLibrary["standardShot"] = standardShotClips;
		audioLibrary["manticoreShot"] = manticoreShotClips;
		audioLibrary["reaperShot"] = reaperShotClips;
		audioLibrary["barracudaShot"] = barracudaShotClips;
		audioLibrary["guardianShot"] = guardianShotClips;
		audioLibrary["gatlingShot"] = gatlingShotClips;
		audioLibrary["sniperShot"] = sniperShotClips;
		audioLibrary["shockWave"] = shockWaveClips;
		
		audioLibrary["powerup"] = powerupClips;
		audioLibrary["pickup"] = pickupClips;
		audioLibrary["pickupAppear"] = pickupAppearClips;
		audioLibrary["powerupAppear"] = powerupAppearClips;
		
		audioLibrary["shield"] = shieldClips;
		audioLibrary["shieldImpact"] = shieldImpactClips;
		
		audioLibrary["barrelExplosion"] = barrelExplosionClips;
		audioLibrary["ambient"] = ambientSounds;
		audioLibrary["gameLost"] = gameLostClips;
		
		audioLibrary["buttonClick"] = menuClickClips;
		audioLibrary["changeWeapon"] = changeWeaponClips;
	}
	
	/* Return if AudioSource is an ambient one */
	public bool IsAmbient(string clipName) {
		if(clipName == "ambient" || clipName == "Reboot" || clipName == "Nexus" ||
			clipName == "Garden" || clipName == "Entrance" || clipName == "Crash" ||
            clipName == "Outpost" || clipName == "Vendetta" || clipName == "Backbone" ||
            clipName == "Pods" || clipName == "Epsilon" ||
            clipName == "Bastion" || clipName == "Showdown" ||
            clipName == "Distribution" || clipName == "Crane" || clipName == "Belts")
			return true;
		return false;
	}
	
	/* Change volume of sound and return it */
	public bool ChangeVolume(string clipName, float newVolume) {
		if (IsAmbient(clipName)) {
			if (ambientAS != null && levelAS != null){
				ambientAS.volume = newVolume;
				levelAS.volume = newVolume;
				return true;
			}
		}
		else {
			AudioSource source = GetAudioSource(clipName);
			if (source != null) {
				source.volume = newVolume;
				return true;
			}
		}
		return false;
	}
	
	/* Change pitch of sound and return it */
	public bool ChangePitch(string clipName, float newPitch) {
		if (IsAmbient(clipName)) {
			if (ambientAS != null && levelAS != null){
				ambientAS.pitch = newPitch;
				levelAS.pitch = newPitch;
				return true;
			}
		}
		else {
			AudioSource source = GetAudioSource(clipName);
			if (source != null) {
				source.pitch = newPitch;
				return true;
			}
		}
		return false;
	}
	
	/* Get AudioSource from name */
	public AudioSource GetAudioSource(string clipName) {
		GameObject gameObj = GameObject.Find("Audio: " + clipName);
		AudioSource[] sources = null;
		if (gameObj == null) {
			gameObj = GameObject.Find(clipName);
			if (gameObj == null)
				return null;
			sources = gameObj.GetComponentsInChildren<AudioSource>();
		}
		else {
			sources = new AudioSource[1];
			sources[0] = gameObj.GetComponent<AudioSource>();
		}
		
		foreach (AudioSource source in sources) {
			if (source != null && source.isPlaying)
				return source;
		}
		return (sources == null || sources.Length == 0) ? null : sources[0];
	}
	
	/* Get a clip 
	 * If the clip is an array, it will return one of the clips randomly
	 */
	private AudioClip GetClipFromLibrary(string clipName) {
		AudioClip[] clips = (AudioClip[])audioLibrary[clipName];
		
		if (clips != null && clips.Length > 0) {
			int len = clips.Length;
			int rand = _rnd.Next(len);
			return clips[rand];
		}
		return null;
	}
	
	/* Get an audio source from the extra sounds library */
	private AudioSource GetAudioSourceFromExtraLib(string sourceName) {
		if (extraAudioLibrary == null)
			return null;
		AudioSource[] sources = (AudioSource[])extraAudioLibrary[sourceName];
		if (sources != null && sources.Length > 0) {
			int len = sources.Length;
			System.Random rnd = new System.Random(System.Environment.TickCount);
			int rand = rnd.Next(len);
			return sources[rand];
		}
		return null;
	}
	
	/* Play a sound with a specific name and return object */
    public AudioSource Play(string clipName, bool loop = false,
        float delay = 0.0f, float vol = -1.0f) {
        return Play(clipName, Vector3.zero, loop, delay, vol);
    }

    /* Play a sound with a specific name and return object */
    public AudioSource Play(string clipName, Vector3 position, bool loop = false,
        float delay = 0.0f, float vol = -1.0f) {
        if (muted) {
            return null;
        }
        AudioSource source = null;
        AudioClip clip = GetClipFromLibrary(clipName);
        if (clip != null) {
            GameObject audioObj = new GameObject("Audio: " + clipName);
            audioObj.tag = "Audio";
            audioObj.transform.position = position == Vector3.zero ?
                Camera.main.transform.position : position * 0.1f;
            source = audioObj.AddComponent<AudioSource>();
            source.clip = clip;
            
            if (!loop) {
                Destroy(audioObj, clip.length + delay);
            }
        }
        else {
            source = GetAudioSourceFromExtraLib(clipName);
        }

        if (source != null) {
            source.volume = vol < 0.0f ? Volume : vol;
            source.pitch = Pitch;
            source.loop = loop;
            
            if (IsAmbient(clipName)) {
                if (clipName == "ambient") {
                    ambientAS = source;
                }
                else{
                    levelAS = source;
                }
            }
            
            if (delay > 0.0f) {
                source.PlayDelayed(delay);
            }
            else {
                source.Play();
            }
        }
        return source;
    }
			
	/* Pause a sound with a specific name */
	public bool Pause(string clipName) {
		
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		string _clipName = "Audio: " + clipName;
		foreach (GameObject obj in go) {
			// If audio source is created through the script
			if (obj.name == _clipName) {
				AudioSource src = obj.GetComponent<AudioSource>();
				src.Pause();
				return true;
			}
			// If audio source is in editor
			else if (obj.name == clipName) {
				AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource src in srcs)
					src.Pause();
				return true;
			}
		}
		return false;
	}

	/* Stop a sound with a specific name */
	public bool Stop(string clipName) {
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		string _clipName = "Audio: " + clipName;
		foreach (GameObject obj in go) {
			if (obj.name == _clipName) {
				Destroy(obj);
				return true;
			}
			else if (obj.name == clipName) {
				AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource src in srcs)
					src.Stop();
				return true;
			}
		}
		return false;
	}
	
	/* Stop a sound with a specific AudioSource */
	public bool Stop(AudioSource audioSrc) {
		if (audioSrc != null) {
			if (audioSrc.gameObject.name.Contains("Audio: ")) {
				Destroy(audioSrc.gameObject);
			}
			else {
				audioSrc.Stop();
			}
			return true;
		}
		return false;
	}
	
	/* Stop all non-looping sound effects */
	public void StopEffects() {
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		foreach (GameObject obj in go) {
			if (obj.name.Contains("Audio: ")) {
				AudioSource src = obj.GetComponent<AudioSource>();
				if (src != null && !src.loop)
					Destroy(obj);
			}
			else {
				AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource src in srcs)
					src.Stop();
			}
		}
	}
	
	/* Stop all sounds */
	public void StopAll() {
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		foreach (GameObject obj in go) {
			if (obj.name.Contains("Audio: ")) {
				Destroy(obj);
			}
			else {
				AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
				foreach (AudioSource src in srcs)
					src.Stop();
			}
		}
	}
	
	/* Mute sound */
	public void Mute() {
		muted = true;
		Volume = 0f;
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		foreach (GameObject obj in go) {
			AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
			foreach (AudioSource src in srcs)
				src.volume = Volume;
		}
	}
	
	/* Unmute sound */
	public void Unmute() {
		muted = false;
		Volume = maxVolume;
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		foreach (GameObject obj in go) {
			AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
			foreach (AudioSource src in srcs)
				src.volume = Volume;
		}
	}
	
	/* Fade in sound */
	public void FadeIn(string clipName) {
		if (!muted) {
			fadingInSounds.Add(Play(clipName,false,0.0f,0.0f));
		}
	}
	
	/* Fade out sound */
	void FadeOut(string clipName) {
		if (!muted) {
			fadingOutSounds.Add(Play(clipName,false,0.0f,-1.0f));
		}
	}
	
	/* Initialize */
	private void Awake() {
		// if instance = singleton AudioController
		AudioController instance = Instance;
		if (this == instance) {
			DontDestroyOnLoad(this.gameObject);
		}
		else {
			Destroy (gameObject);
			return;
		}
		
		InitLibrary();
		Volume = maxVolume;
		Pitch = 1.0f;
		_rnd = new System.Random(System.Environment.TickCount);
		OnLevelWasLoaded(Application.loadedLevel); // the scene it starts in gets no OnLevelWasLoaded
	}

	/* Apply the saved audio setting */
	void Start() {
		if (PlayerPrefs.HasKey("audio") && PlayerPrefs.GetInt("audio") == 0)
			Mute();
	}

	/* fade effects in and out */
	void Update() {
		if (muted)
			return;
		
		// Drop the sounds that were never played or are gone (a non-looping clip ends by itself)
		fadingInSounds.RemoveAll(s => s == null);
		fadingOutSounds.RemoveAll(s => s == null);
		
		AudioSource fadeInDone = null;
		AudioSource fadeOutDone = null;
		
		// Fade in sounds presented in the list
		foreach (AudioSource fadeIn in fadingInSounds) {
			fadeIn.volume += 0.05f * Time.deltaTime;
			if (fadeIn.volume >= maxVolume) {
				fadeInDone = fadeIn;
			}
		}
		fadingInSounds.Remove(fadeInDone);
		
		// Fade out sounds presented in the list
		foreach (AudioSource fadeOut in fadingOutSounds) {
			fadeOut.volume -= 0.05f * Time.deltaTime;
			if (fadeOut.volume <= 0.0f) {
				fadeOut.Stop();
				fadeOutDone = fadeOut;
			}
		}
		fadingOutSounds.Remove(fadeOutDone);
	}
	
	// Collect the scene's audio sources when a new level is loaded
	protected void OnLevelWasLoaded(int level) {

		// Create new library for extra sounds
		extraAudioLibrary = new Hashtable();

		// Go through all extra sounds attached in the scene,
		// and add them to the extra library
		GameObject[] go = GameObject.FindGameObjectsWithTag("Audio");
		foreach (GameObject obj in go) {
			if (!obj.name.Contains("Audio: ")) {
				AudioSource[] srcs = obj.GetComponentsInChildren<AudioSource>();
				extraAudioLibrary[obj.name] = srcs;
			}
		}
	}
}
