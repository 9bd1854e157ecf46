/*
 * Runs the player in a wave-based shooter as a single scene component: it holds the chosen
 * character's health and shield energy, the primary and pickup weapons, and per-wave telemetry
 * counters. Touch and HUD input reach it through OnInput, and Update turns a held press into a
 * charging shockwave while draining energy for an active shield. Damage, pickups, healing and
 * energizing all change health or energy and then push the new value to the HUD. Telemetry events
 * are batched into a stats session created in Start and committed at wave end or on death. Awake
 * must run first so duplicates are destroyed and stats start from base values.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour, ScreenListener, InputListener {
	
	/// <summary>
	/// Per-character stats; currentCharacter indexes this array in nearly every method, so it must
	/// hold an entry for every index stored under the "character" pref.
	/// </summary>
	public CharacterData[] characters;
	public int currentCharacter;
	/// <summary>
	/// Seconds a press must be held before the shockwave starts charging; a release sooner than
	/// this fires a normal shot instead.
	/// </summary>
	public float swStartThreshold = 0.5f;
	/// <summary>
	/// Extra seconds of charging after swStartThreshold before the shockwave fires; with the
	/// defaults it fires once the press reaches 0.5 + 2 = 2.5 seconds.
	/// </summary>
	public float swLaunchThreshold = 2f;
	
	protected float _energy;
	protected bool _isShieldActive;
	protected float _health;
    /// <summary>
    /// Enhancement bonuses keyed by "energy" and "health", read in Start; while it is null,
    /// ResetValues falls back to the plain character maximums.
    /// </summary>
    protected Dictionary<string, int> _enhancements;

    protected Weapon _primaryWeapon;
    protected Weapon _secondaryWeapon;
    /// <summary>
    /// The weapon that shots use; it is always either _primaryWeapon or _secondaryWeapon.
    /// </summary>
    protected Weapon _currentWeapon;
    /// <summary>
    /// The weapon not in use, shown by the HUD; it is null when there is no secondary weapon.
    /// </summary>
    protected Weapon _alternativeWeapon;
    
    protected bool _hasCompletedMission;
	
	/// <summary>
	/// Press state shared by OnTouchEvent, OnHUDEvent and UpdatePress; _pressTime counts seconds
	/// held and _isShockwaveLoading marks that charging has begun.
	/// </summary>
	protected bool _isPressing;
	protected float _pressTime;
	protected bool _isShockwaveLoading;
	protected Vector2 _lastPressPosition;
	
	/// <summary>
	/// Screen point that HUD shot buttons fire at, updated by OnScreenSizeChange.
	/// </summary>
	protected Vector2 _screenCenter;
	
	protected DamageTypeSkill _dmgTypeSkill = new DamageTypeSkill();
	
	protected SceneController _sceneController;
	private static PlayerController _instance = null;
	/// <summary>
	/// Lazily resolves the single controller: it first looks for one in the scene and otherwise
	/// instantiates the "PlayerController" prefab, so reading Instance can create the object.
	/// </summary>
	public static PlayerController Instance {
		get { 
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(PlayerController)) as PlayerController;
				if(_instance == null) {
					GameObject player = Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("PlayerController")) as GameObject;
					player.name = "PlayerController";
					_instance = player.GetComponent<PlayerController>();
				}
			}
			return _instance; 
		}
	}
	
	protected InputController _inputController;
	protected HUDController _hudController;
	protected AudioController _audio;

	/// <summary>
	/// Shield drain in energy units per second, applied in UpdateShieldEnergy.
	/// </summary>
	protected float _shieldDischargeRate = 5f;
    /// <summary>
    /// Time.time when the shield was last switched off; it stays negative infinity until that first
    /// happens.
    /// </summary>
    protected float _lastShieldUsedTime = float.NegativeInfinity;
    /// <summary>
    /// Drag distance above which a press stops counting toward a shockwave.
    /// </summary>
    protected float _dragCancelShockwaveThreshold = 3f;
	
	protected ScoreController _scoreController;
	
	/// <summary>
	/// Telemetry session, created in Start only when stats are allowed; the counters below are
	/// per-wave totals cleared by ResetTelemetryValues.
	/// </summary>
	protected TelemetricStatsSession _stats;
    protected int _numHits = 0;
    protected int _numShots = 0;
    protected int _numShockwaves = 0;
    protected int _numReloads = 0;
    protected int _numPickups = 0;
    protected int _numMissed = 0;
    protected int _numKilled = 0;
    protected int _numShield = 0;
    protected float _lostHealth = 0f;
    /// <summary>
    /// Energy at the start of the current wave; WaveComplete reports the difference to the final
    /// energy as used energy.
    /// </summary>
    protected float _initialEnergy = 0f;
    protected float _finalEnergy = 0f;
    protected int _numBulletsReloaded = 0;
	
	public float GetShieldEnergy() {
		return _energy;
	}
	
	public float GetHealth() {
		return _health;
	}
	
	public int GetEnemiesKilled() {
		return _numKilled;
	}
	
	/// <summary>
	/// Fills energy to the character's total including its bonus, which can exceed maxEnergy.
	/// </summary>
	public void EnhanceEnergy() {
		_energy = characters[currentCharacter].GetTotalEnergy();
		HUDController.Instance.UpdateEnergyBar(_energy);
	}
	
	public void BackToRegularEnergy() {
		// Clamps energy down to maxEnergy after an enhancement ends; values already at or below
		// the maximum are kept.
		_energy = _energy < characters[currentCharacter].maxEnergy ? _energy : characters[currentCharacter].maxEnergy;
		HUDController.Instance.UpdateEnergyBar(_energy);
	}
	
	public void EnhanceHealth() {
		_health = characters[currentCharacter].GetTotalHealth();
		HUDController.Instance.ResetHealth();
	}
	
	public void BackToRegularHealth() {
		// Same clamp for health; e.g. 130 health with maxHealth 100 becomes 100, while 60 stays
		// 60.
		_health = _health < characters[currentCharacter].maxHealth ? _health : characters[currentCharacter].maxHealth;
		HUDController.Instance.ResetHealth();
	}
	
	public float GetMaxHealth() {
        return characters[currentCharacter].maxHealth;
	}
	
	public CharacterData GetCurrentCharacter() {
        return characters[currentCharacter];
	}
	
	protected void InitializeController() {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the first character is the
        // default.
        currentCharacter = PlayerPrefs.GetInt("character");
        // Called from Awake, before Start reads the enhancements, so this first reset uses the
        // unenhanced maximums.
        ResetValues();
        // Baseline for the first wave's used_energy figure.
        _initialEnergy = _energy;
	}
	
	protected void InitializeWeapon() {
        // Creates the standard weapon as a child of this object from the pickup controller's
        // prefab.
        GameObject weaponObject = NGUITools.AddChild(gameObject, PickupController.Instance.weaponStandardPrefab);
        weaponObject.name = "StandardWeapon";

        _primaryWeapon = weaponObject.GetComponent<Weapon>();
        _currentWeapon = _primaryWeapon;
        // _secondaryWeapon has not been assigned yet, so the alternative starts as null.
        _alternativeWeapon = _secondaryWeapon;
        _currentWeapon.Init();
	}

    /// <summary>
    /// Returns to the primary weapon and keeps the secondary as the alternative only while it still
    /// has ammo; otherwise both secondary references are cleared.
    /// </summary>
    public void SetStandardWeapon() {
        _currentWeapon = _primaryWeapon;
        if (_secondaryWeapon.GetCurrentAmmo() <= 0)
            _alternativeWeapon = _secondaryWeapon = null;
        else
            _alternativeWeapon = _secondaryWeapon;
        _hudController.ChangeWeapon();
    }

	public void SwitchWeapon() {
        // Switching away from the primary needs a secondary weapon; without one the call returns
        // before the HUD is told anything.
        if (_currentWeapon == _primaryWeapon)
        {
            if (_secondaryWeapon != null) {
                _currentWeapon = _secondaryWeapon;
                _alternativeWeapon = _primaryWeapon;
            }
            else
                return;
        }
		else
        {
            _currentWeapon = _primaryWeapon;
            _alternativeWeapon = _secondaryWeapon;
        }
		_hudController.ChangeWeapon();
	}
	
	public void Shoot(Vector2 screenPosition) {
        _currentWeapon.Shoot(screenPosition);
	}
	
	/// <summary>
	/// Restores full health and energy with enhancement bonuses added; e.g. maxEnergy 100 with an
	/// "energy" bonus of 25 gives 125. It also clears the mission flag, so it also serves as the
	/// reset after death.
	/// </summary>
	public void ResetValues() {
		if(_enhancements != null) {
            _energy = _enhancements.ContainsKey("energy") ? characters[currentCharacter].maxEnergy + _enhancements["energy"] : characters[currentCharacter].maxEnergy;
            _health = _enhancements.ContainsKey("health") ? characters[currentCharacter].maxHealth + _enhancements["health"] : characters[currentCharacter].maxHealth;
		}
		else{
			_energy = characters[currentCharacter].maxEnergy;
			_health = characters[currentCharacter].maxHealth;
		}
		
		_hasCompletedMission = false;
	}
	
	/// <summary>
	/// Adds energy up to maxEnergy, comparing rounded-up whole values; energy already above the
	/// maximum (from an enhancement) is left untouched. Non-positive amounts are ignored.
	/// </summary>
	public void Energize(int energyValue) {
		if(energyValue > 0) {
			int maxEnergy = Mathf.CeilToInt(characters[currentCharacter].maxEnergy);
			int energy = Mathf.CeilToInt(_energy);
			if(energy > maxEnergy)
				return;
				
			// Trims the gain so the rounded energy lands on the maximum; e.g. max 100, energy 95.2
			// (rounds to 96) and a gain of 10 becomes 4, leaving 99.2.
			if(energy + energyValue > maxEnergy)
				energyValue = maxEnergy - energy;
			_energy += energyValue;
			_hudController.UpdateEnergyBar(_energy);
		}
	}
	
	/// <summary>
	/// Sets energy to maxEnergy plus the bonus regardless of the current value, so it can raise or
	/// lower energy.
	/// </summary>
	public void EnhancementEnergize(int energyValue) {
		if(energyValue > 0) {
			_energy = characters[currentCharacter].maxEnergy + energyValue;
			_hudController.UpdateEnergyBar(_energy);
		}
	}
	
	/// <summary>
	/// Works like Energize for health; the HUD receives the clamped amount actually added, not the
	/// requested one.
	/// </summary>
	public void Heal(int healValue) {
		if(healValue > 0) {
			int maxHealth = Mathf.CeilToInt(characters[currentCharacter].maxHealth);
			int health = Mathf.CeilToInt(_health);
			if(health > maxHealth)
				return;

			if(health + healValue > maxHealth)
                healValue = maxHealth - health;
			_health += healValue;
			_hudController.UpdateHealth(healValue);
		}
	}
	
	public void EnhancementHeal(int healValue) {
		if(healValue > 0) {
			// Health is set straight to maxHealth plus the bonus; the HUD gets the rounded-up
			// gain, e.g. max 100, bonus 20 and health 70.5 give 120 and a reported gain of
			// ceil(49.5) = 50.
			float maxHealth = characters[currentCharacter].maxHealth + healValue;
			int health = Mathf.CeilToInt(maxHealth - _health);
			_health = maxHealth;
			_hudController.UpdateHealth(health);
		}
	}
	
	public void HealAll() {
		// Passes the total including bonus, but Heal clamps to maxHealth, so this fills health to
		// the unenhanced maximum.
		int health = (int)characters[currentCharacter].GetTotalHealth();
		Heal(health);
	}
	
	/// <summary>
	/// An active shield absorbs every hit completely; otherwise the enemy's SoldierBehavior damage
	/// is truncated to an int, e.g. 7.9 becomes 7.
	/// </summary>
	public void ApplyDamage(GameObject enemy) {
		if(_isShieldActive) {
			_audio.Play("shieldImpact");
			_hudController.ShieldImpact();
		}
		else {
            int damage = (int)enemy.GetComponent<SoldierBehavior>().damage;
			// Forcing damage to zero skips the whole block below, so no sound, score penalty,
			// telemetry or death check happens.
			if (CheatManager.Instance.Invincible) damage = 0;
			if (damage > 0){
				_health -= damage;
			
				_hudController.UpdateHealth(-damage);
				_hudController.AddDamageIcon(enemy);

				_scoreController.PlayerHit();
				
				// Hit sound per character index; indexes beyond 3 play no sound.
				switch(currentCharacter) {
				case 0:
					_audio.Play("AmpHit");
					break;
				case 1:
					_audio.Play("StoneWallHit");
					break;
				case 2:
					_audio.Play("ShadeHit");
					break;
				case 3:
					_audio.Play("MassHit");
					break;
				}
				
                DamageEvent(damage);
                _lostHealth += (float)damage;

				// Death is checked after the hit is recorded, so the fatal hit is counted in lost
				// health and telemetry.
				if(_health <= 0) {
					Die();
				}
			}
		}
	}
	
	/// <summary>
	/// Each telemetry method returns early unless the "isStatsAllowed" pref exists and is non-zero;
	/// the location string is the level name plus the current spawn sequence number.
	/// </summary>
	public void WaveStarted() {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("game.wave.started"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));

		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
	}
	
	/// <summary>
	/// Sends the wave summary built from the per-wave counters, commits every batched event, then
	/// clears the counters for the next wave.
	/// </summary>
	public void WaveComplete() {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("game.wave.ended"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
        extra.Add("num_shots", new Boomlagoon.JSON.JSONValue(_numShots));
		extra.Add("num_hits", new Boomlagoon.JSON.JSONValue(_numHits));
		extra.Add("num_missed", new Boomlagoon.JSON.JSONValue(_numMissed));
		extra.Add("num_shockwaves", new Boomlagoon.JSON.JSONValue(_numShockwaves));
        extra.Add("num_reloads", new Boomlagoon.JSON.JSONValue(_numReloads));
        // Average bullets per reload, guarded against zero reloads; e.g. 18 bullets over 3 reloads
        // gives 6.
        float avg = (_numReloads == 0) ? 0f : (float)_numBulletsReloaded / _numReloads;
        extra.Add("avg_reload", new Boomlagoon.JSON.JSONValue(avg));
        extra.Add("num_reloads", new Boomlagoon.JSON.JSONValue(_numReloads));
		extra.Add("num_pickups", new Boomlagoon.JSON.JSONValue(_numPickups));
        extra.Add("num_killed", new Boomlagoon.JSON.JSONValue(_numKilled));
		extra.Add("num_shield", new Boomlagoon.JSON.JSONValue(_numShield));
		extra.Add("lost_health", new Boomlagoon.JSON.JSONValue(_lostHealth));
        // used_energy is energy at wave start minus energy now, so energy gained during the wave
        // lowers the figure and can make it negative.
        _finalEnergy = _energy;
		extra.Add("used_energy", new Boomlagoon.JSON.JSONValue(_initialEnergy - _finalEnergy));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
		_stats.CommitBatchedEvents(delegate(bool success, string[] results, int[] errors) {
			if(!success)
				Debug.LogError("Error committing gameplay events");
		}); 	
		
		ResetTelemetryValues();
	}
	
	/// <summary>
	/// A picked-up weapon replaces any previous secondary and becomes active at once, with the
	/// primary as the alternative.
	/// </summary>
	public void SetNewWeapon(Weapon wt) {
		_secondaryWeapon = wt;
		_currentWeapon = _secondaryWeapon;
		_alternativeWeapon = _primaryWeapon;
		_currentWeapon.Init();
		_hudController.ChangeWeapon();
	}
	
	public Weapon GetCurrentWeapon() {
		return _currentWeapon;
	}
	
	public Weapon GetAlternativeWeapon() {
		return _alternativeWeapon;
	}
	
	/// <summary>
	/// Per frame: advance the held press and shockwave charge, set the ambient pitch from health,
	/// then drain shield energy.
	/// </summary>
	protected void Update() {
		UpdatePress();
		UpdatePitch();
		UpdateShieldEnergy();
	}
	
	public void Shockwave() {
		// A shockwave costs 23% of maxEnergy; e.g. maxEnergy 100 costs 23 and needs at least 23
		// energy.
		float shockWaveCost = characters[currentCharacter].maxEnergy * 0.23f;
		if(_energy >= shockWaveCost) {
			List<StandardSoldierBehavior> soldiers = StandardSoldierBehavior.GetSpawnedStdSoldiers();
			// Damages every spawned standard soldier at once with the character's shockwave
			// damage.
			foreach(StandardSoldierBehavior soldier in soldiers) {
				soldier.ApplyDamage(GetCurrentCharacter().shockwaveDamage, _dmgTypeSkill);
			}

			if (!CheatManager.Instance.InfiniteEnergy){
				_energy -= shockWaveCost;
			}

			_hudController.UpdateEnergyBar(_energy);
			_hudController.Shockwave();
            _audio.Play("shockWave");
            _numShockwaves ++;
            ShockwaveEvent();
		}
		
		// Runs whether or not there was enough energy, so the press and charge state are always
		// cleared after an attempt.
		CancelShockwave();
	}
	
	public void ShotEvent(bool hit) {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
        // The shot counters advance only when stats are allowed, because of the early return
        // above.
        _numShots ++;
		if(hit)
            _numHits ++;
		else
            _numMissed ++;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.offensive.shot"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
	}
	
	public void ReloadEvent() {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
        _numReloads ++;

		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.action.reload"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
	}
	
	public void StartShockwave(Vector2 screenPosition) {
		_isShockwaveLoading = true;
		// The charge effect is placed 100 world units along the camera ray through the press
		// point.
		_hudController.ShockwaveStartLoad(GetWorldPosition(screenPosition, 100f));
	}
	
	/// <summary>
	/// Clears the charge and the press together, so UpdatePress stops until the next press starts a
	/// new one.
	/// </summary>
	public void CancelShockwave() {
		_isShockwaveLoading = false;
		_hudController.ShockwaveStopLoad();
		_isPressing = false;
		_pressTime = 0f;
	}

	public void CancelEvents() {
		_hudController.ThrowEvent(new HUDEvent(HUDEvent.EventType.SHOCKWAVE, false));
		_hudController.ThrowEvent(new HUDEvent(HUDEvent.EventType.SHIELD, false));
	}
	
	/// <summary>
	/// Toggles pause: timeScale 0 freezes gameplay, and any charging shockwave and active shield
	/// are cancelled before the menu music starts.
	/// </summary>
	public void Pause() {
		GameController.Instance.paused = !GameController.Instance.paused;
		if(GameController.Instance.paused){
			Time.timeScale = 0f;
			CancelShockwave();
			ActivateShield(false);
			
			_audio.Stop("shield");
			_audio.Stop("ambient");
			_audio.Stop(Application.loadedLevelName);
			_audio.Play("ingameMenu", true);
		}
		else{
			Time.timeScale = 1f;
			
			_audio.Stop("ingameMenu");
			// Resumed tracks are started again with the extra arguments this AudioController
			// takes; the level track is keyed by the scene name.
			_audio.Play("ambient", true, 0f, 0.5f);
			_audio.Play(Application.loadedLevelName, true, 0f, 0.5f);
		}
		
		_hudController.Pause(GameController.Instance.paused);
	}
	
	public void OnBossEvent(BossEvent bossEvent) {
		_hudController.OnBossEvent(bossEvent);
	}
	
	/// <summary>
	/// Only the first call reaches the HUD; ResetValues clears the flag again.
	/// </summary>
	public void MissionCompleted() {
		if(!_hasCompletedMission) {
			_hasCompletedMission = true;
			_hudController.ObjectiveComplete();
		}
	}
	
	public bool IsMissionCompleted() {
		return _hasCompletedMission;
	}
	
	/// <summary>
	/// Compares the exact runtime type, so only TouchEvent itself takes the touch path; every other
	/// event is cast to HUDEvent.
	/// </summary>
	public void OnInput(InputEvent inputEvent) {
		if(inputEvent.GetType() == typeof(TouchEvent)) {
			TouchEvent te = inputEvent as TouchEvent;
			OnTouchEvent(te);
		}
		else {
			HUDEvent he = inputEvent as HUDEvent;
			OnHUDEvent(he);	
		}
	}
	
	protected void OnTouchEvent(TouchEvent touchEvent) {
		TouchEvent.EventType eventType = touchEvent.GetEventType();
		// A press only records its start; UpdatePress decides over later frames whether it becomes
		// a shockwave.
		if(eventType == TouchEvent.EventType.PRESS) {
			_isPressing = true;
			_pressTime = 0f;
			_lastPressPosition = touchEvent.GetScreenPosition();
		}
		else if(eventType == TouchEvent.EventType.RELEASE && _isPressing) {
			_isPressing = false;
			_pressTime = touchEvent.GetPressTime();
			
			if(_isShockwaveLoading)
				CancelShockwave();
			else if(_pressTime < swStartThreshold) {
                _currentWeapon.Shoot(_lastPressPosition);
			}
		}
		else if(eventType == TouchEvent.EventType.DRAG) {
			// Dragging further than the threshold ends the press so a swipe never charges a
			// shockwave.
			if(touchEvent.GetDragDelta().magnitude > _dragCancelShockwaveThreshold) {
				_isPressing = false;
				if(_isShockwaveLoading)
					CancelShockwave();
			}
		}
	}
	
	protected void OnHUDEvent(HUDEvent hudEvent) {
		HUDEvent.EventType eventType = hudEvent.GetEventType();
		if(eventType == HUDEvent.EventType.SHOT) {
			if(hudEvent.GetFlag())
                _currentWeapon.Shoot(_screenCenter);
		}
		else if(eventType == HUDEvent.EventType.SHOCKWAVE) {
			// Starting pressTime at the threshold makes the next UpdatePress begin charging at
			// once, skipping the hold delay; the charge uses _lastPressPosition from the latest
			// touch.
			if(hudEvent.GetFlag()) {
				_isPressing = true;
				_pressTime = swStartThreshold;
			}
			else {
				CancelShockwave();
			}
		}
		else if(eventType == HUDEvent.EventType.RELOAD) {
            Reload();
		}
		else if(eventType == HUDEvent.EventType.SHIELD) {
			ActivateShield(hudEvent.GetFlag());
		}
		else if(eventType == HUDEvent.EventType.PAUSE) {	
			// The pause toggle runs on the event whose flag is false.
			if(!hudEvent.GetFlag()){
				Pause();
			}
		}
		else if(eventType == HUDEvent.EventType.PICKUP) {
			PickupBehavior pickup = (hudEvent.GetSource() as PickupBehavior);
			OnPickup(pickup);
		}
		else if(eventType == HUDEvent.EventType.SW_WEAPON) {
			if(hudEvent.GetFlag())
				SwitchWeapon();
		}
	}
	
	/// <summary>
	/// Two stages: once held for swStartThreshold seconds charging starts, and once held past
	/// swStartThreshold + swLaunchThreshold the shockwave fires, which also clears the press.
	/// </summary>
	protected void UpdatePress() {
		if(!_isPressing)
			return;
		
		_pressTime += Time.deltaTime;
		
		if(_pressTime >= swStartThreshold && !_isShockwaveLoading) {
			StartShockwave(_lastPressPosition);
		}
		else if(_isShockwaveLoading && _pressTime > swStartThreshold + swLaunchThreshold) {
			Shockwave();
		}
	}
	
	protected void UpdatePitch() {
        // Lower ambient pitch at low health; e.g. with maxHealth 120, under 30 health gives 0.65,
        // under 40 gives 0.8, otherwise 1.
        if (_health < (characters[currentCharacter].maxHealth / 4))
			AudioController.Instance.ChangePitch("ambient", 0.65f);
        else if (_health < (characters[currentCharacter].maxHealth / 3))
			AudioController.Instance.ChangePitch("ambient", 0.8f);
		else
			AudioController.Instance.ChangePitch("ambient", 1f);
	}
	
	/// <summary>
	/// Turning the shield on always counts a use and logs it; turning it off only has an effect
	/// when it was on, which records the time and stops the loop.
	/// </summary>
	protected void ActivateShield(bool active) {
		_hudController.ActivateShield(active);
		if(active) {
			_isShieldActive = true;
			
			_audio.Play("shield", true);
			_numShield ++;
			ShieldEvent();
		}
		else {
			if(_isShieldActive) {
				_isShieldActive = false;
				
				_lastShieldUsedTime = Time.time;
				
				_audio.Stop("shield");
			}
		}
	}
	
	protected void UpdateShieldEnergy() {
		if(_isShieldActive) {
			// An empty shield raises a shield-off HUD event instead of switching off directly;
			// energy can dip slightly below zero because the drain happens before the next frame's
			// check.
			if(_energy <= 0f) {
				_hudController.ThrowEvent(new HUDEvent(HUDEvent.EventType.SHIELD, false));
			}
			else {
				if (!CheatManager.Instance.InfiniteEnergy){
					_energy -= _shieldDischargeRate * Time.deltaTime;
				}
				_hudController.UpdateEnergyBar(_energy);
			}
		}
	}
	
	protected void Reload() {
        // Reload returns the bullets it added, which feed the wave's average reload figure.
        _numBulletsReloaded += _currentWeapon.Reload();
	}
	
	/// <summary>
	/// Death sound per character index, then logs and commits telemetry and ends the level:
	/// finishing the mission first counts as a level end, not a game over. Values are reset
	/// afterward.
	/// </summary>
	protected void Die() {
		switch(currentCharacter) {
		case 0:
			_audio.Play("AmpDead");
			break;
		case 1:
			_audio.Play("StoneWallDead");
			break;
		case 2:
			_audio.Play("ShadeDead");
			break;
		case 3:
			_audio.Play("MassDead");
			break;
		}
		_audio.Play("gameLost");
		
		DeathEvent();
		if (_hasCompletedMission){
			GameController.Instance.EndLevel();
		}else{
			GameController.Instance.GameOver();
		}
        ResetValues();
	}
	
	/// <summary>
	/// Kill count feeding GetEnemiesKilled; ResetTelemetryValues does not clear it, so it keeps the
	/// running total across waves.
	/// </summary>
	protected void EnemyKilled(SoldierBehavior enemy) {
		_scoreController.ScoreKill(enemy);
        _numKilled ++;
	}
	
	protected void OnPickup(PickupBehavior pickup) {
        // Pickups carrying extraData stop the power-up appear sound, plain ones the normal one.
        if (pickup.extraData == null)
            _audio.Stop("pickupAppear");
        else
            _audio.Stop("powerupAppear");
        
		switch(pickup.pickupType) {
		case PickupBehavior.PickupType.Bonus:
			_scoreController.StartBonus((int)pickup.bonus);
			break;
		case PickupBehavior.PickupType.Energy:
            // An "EXTEND" energy pickup becomes an enhancement of energy * 2 - 1, e.g. 10 gives
            // 19; other energy pickups refill up to the normal maximum.
            if (pickup.extraData == "EXTEND")
                EnhancementsController.Instance.ApplyEnergyEnhancement((int)pickup.energy * 2 - 1, true);
            else
                Energize((int)(pickup.energy));
			break;
		case PickupBehavior.PickupType.Health:
            if (pickup.extraData == "EXTEND")
                EnhancementsController.Instance.ApplyHealthEnhancement((int)pickup.health, true);
            else
                Heal((int)(pickup.health));
			break;
		case PickupBehavior.PickupType.Weapon:
				GameObject weaponPrefab = pickup.GetWeaponPrefab();
				// Pickups without a weapon prefab change nothing except the counters below.
				if(weaponPrefab != null) {
					GameObject weaponObject = NGUITools.AddChild(gameObject, weaponPrefab);
					weaponObject.name = "BonusWeapon";
					
					SetNewWeapon(weaponObject.GetComponent<Weapon>());
				}
			break;
		}
        // Counted and logged for every pickup type, including weapon pickups that had no prefab.
        _numPickups ++;
        PickupEvent(pickup.pickupType);
	}
	
	public void OnScreenSizeChange(Vector2 newScreenSize) {
		_screenCenter = newScreenSize * 0.5f;
	}
	
	/// <summary>
	/// Wires up singletons and listeners, starts the stats session when allowed, and on the first
	/// run freezes time to show the help screen, marking it as seen. Enhancements are read last, so
	/// they apply from the next ResetValues on.
	/// </summary>
	protected void Start() {
		_inputController = InputController.Instance;
		_inputController.RegisterInputListener(this);
		HUDController.Instance.RegisterInputListener(this);
		
		_sceneController = SceneController.Instance;
		_screenCenter = _sceneController.GetScreenSize() * 0.5f;
		_sceneController.RegisterScreenListener(this);
		
		_scoreController = ScoreController.Instance;
		
		_hudController = HUDController.Instance;
		_hudController.ActivateShield(false);

		_audio = AudioController.Instance;
		
		if(PlayerPrefs.HasKey("isStatsAllowed") && PlayerPrefs.GetInt("isStatsAllowed") == 1) {
			_stats = TelemetricStatsSession.CreateInstance(PlayerPrefs.GetString("statsURL"), false);
			_stats.StartSession(PlayerPrefs.GetString("user"), delegate(bool success, string result, int error) {
				if(!success)
					Debug.LogError("Error starting the gameplay stats session.");
			});
		}
		
		if(!PlayerPrefs.HasKey("firstHelp") || PlayerPrefs.GetInt("firstHelp") == 0) {
			Time.timeScale = 0f;
			HUDController.Instance.helpScreenPrefab.SetActive(true);
			PlayerPrefs.SetInt("firstHelp", 1);
		}
		
		// init values from enhancement controller
        _enhancements = EnhancementsController.Instance.GetAllEnhancements();
	}
	
	/// <summary>
	/// Reading Instance makes the first controller the single one; any other copy destroys its own
	/// GameObject before initializing.
	/// </summary>
	protected void Awake() {
		PlayerController pController = Instance;
		if(pController == this) {
			InitializeController();
			InitializeWeapon();
		}
		else {
			Destroy(gameObject);
		}
	}
	
	protected void OnDestroy() {
		// Only the input controller listener is removed here; the HUD and scene registrations made
		// in Start are left as they are.
		if(Application.isPlaying && _inputController != null) {
			_inputController.DeRegisterInputListener(this);
		}
	}
	
	/// <summary>
	/// Projects a screen point into the world at a fixed distance along the main camera's ray.
	/// </summary>
	protected Vector3 GetWorldPosition(Vector2 screenPosition, float distance) {
		Ray r = Camera.main.ScreenPointToRay(screenPosition);
		Vector3 wPos = r.GetPoint(distance);
		return wPos;
	}
	
	protected void ShockwaveEvent() {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.offensive.shockwave"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
    }
	
	protected void ShieldEvent() {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.defensive.shield"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
    }
	
	protected void PickupEvent(PickupBehavior.PickupType pickup) {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.action.pickup"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("type", new Boomlagoon.JSON.JSONValue((int)pickup));
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
	}
	
	protected void DamageEvent(int damage) {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.passive.damage"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("amount", new Boomlagoon.JSON.JSONValue(damage));
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
	}
	
	/// <summary>
	/// Commits the batch right away, so events logged before a death are sent even though
	/// WaveComplete is never reached.
	/// </summary>
	protected void DeathEvent() {
		if(!PlayerPrefs.HasKey("isStatsAllowed") || PlayerPrefs.GetInt("isStatsAllowed") == 0)
			return;
		
		Boomlagoon.JSON.JSONObject data = new Boomlagoon.JSON.JSONObject();
		data.Add("tag", new Boomlagoon.JSON.JSONValue("player.passive.death"));
		data.Add("location", new Boomlagoon.JSON.JSONValue(Application.loadedLevelName + ".wave" + SpawnController.Instance.GetCurrentSeqNumber()));
		
		Boomlagoon.JSON.JSONObject extraData = new Boomlagoon.JSON.JSONObject();
		Boomlagoon.JSON.JSONObject extra = new Boomlagoon.JSON.JSONObject();
		extra.Add("wave_progress", new Boomlagoon.JSON.JSONValue(SpawnController.Instance.GetSeqSpawnPercentage()));
		extraData.Add("extra", extra);
		
		TelemetricEvent te = new TelemetricEvent(data, extraData, TelemetricEvent.TelemetricEventType.EV_GAMEPLAY);
		
		_stats.AddBatchedEvent(te);
		_stats.CommitBatchedEvents(delegate(bool success, string[] results, int[] errors) {
			if(!success)
				Debug.LogError("Error comitting gameplay events");
		}); 	
	}
	
	protected void ResetTelemetryValues() {
        _numShots = 0;
        _numShockwaves = 0;
        _numReloads = 0;
        _numPickups = 0;
        _numHits = 0;
        _numMissed = 0;
        _numShield = 0;
        _lostHealth = 0f;
        _numBulletsReloaded = 0;
        // The next wave's used energy is measured from the energy left at the end of this one.
        _initialEnergy = _finalEnergy;
	}
}
