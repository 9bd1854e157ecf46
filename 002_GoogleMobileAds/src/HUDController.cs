using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Heads-Up Display controller for in-game interface. This class handles the GUI constantly
/// shown when playing a level. In addition, provides methods to call for alerts and pop-ups.
/// </summary>
public class HUDController : MonoBehaviour {

	public UITable ammoTable;
    public UIWidget ammoArea;
    public UITable[] healthTables;
	public GameObject centerAnchor;
	public GameObject crosshair;
	public GameObject bulletPrefab;
	public GameObject healthPrefab;
    public GameObject[] enhancedHealthPrefabs;
	public GameObject damageIndicatorPrefab;
	public GameObject warningPrefab;
	public GameObject shieldImpactPrefab;
	public GameObject reloadPrefab;
	public GameObject objectiveCompletePrefab;
	public GameObject firstObjectiveCompletePrefab;
	public GameObject shockwaveLoadPrefab;
	public GameObject shockwavePrefab;
	public GameObject shieldPrefab;
    public GameObject scoreBonusPrefab;
    public GameObject pauseWindow;
    public GameObject exitGameButton;
    public UILabel[] waveLabels;
    public UILabel wavesToUnlockLabel;
    public UISprite energySprite;
    public UISprite shieldSprite;
    public UISprite avatarSprite;
    public UISprite pauseSprite;
    public float ammoMargin;
    public float healthMargin;
    public float shieldMargin;
    public GameObject shotButton;
    public GameObject swButton;
    
    public GameObject killStreakHUD;
    public UILabel streakValue;
    
    public GameObject fastKillHUD;
    
    public SpriteChanger currentWeaponSprite;
    public GameObject switchWeaponButton;
    
    public AbstractAppear gameOverScreen;
    public AbstractAppear bossLevelCompleteScreen;
    
    public UIWidget bossHealthArea;
    public UIWidget scoreArea;
    
    public GameObject phaseHealthBar;
    public GameObject blurHealthBar;
    public GameObject dropshipHealthBar;
    
    public GameObject loadingIcon;
    
    /// <summary>
    /// Reloading state.
    /// </summary>
    protected static bool _isReloading = false;
	
    public UIDialogWindow dialogWindow;
    public UIDialogWindow confirmationWindow;
    
    public GameObject helpScreenPrefab;
    
    //=============================================
    // Singleton Implementation
    //=============================================
    
    private static HUDController _instance;
    
    public static HUDController Instance {
        get {
            if (_instance == null) {
                _instance = (HUDController) FindObjectOfType(typeof(HUDController));
                
                if (_instance == null) {
                    GameObject container = (GameObject) Instantiate(
                        PrefabDictionary.controllerDictionary.GetPrefabByName("HUDController"));

                    container.name = "HUDController";
                    _instance = container.GetComponent<HUDController>();
                }
            }
            return _instance;
        }
    }
    

	/// <summary>
	/// Starts or stops the blinking of all health icons.
	/// </summary>
	/// <param name="set">If set to <c>true</c> the icons start blinking.</param>
    protected void SetHealthBarBlink(bool set)
    {
        foreach(UIHealth health in UIHealth.allHealths)
        {
            if(set)
            {
                health.StartBlinking();
            }
            else
            {
                health.StopBlinking();
            }
        }
    }

    /// <summary>
    /// The color of the crosshair indicates if the player is aiming at an enemy or not.
    /// </summary>
    protected void UpdateCrosshairColor() {
		Ray ray = Camera.main.ScreenPointToRay(_screenCenter);
		RaycastHit hit;
		GameObject collider = null;
		
		if (Physics.Raycast(ray, out hit)) {
			collider = hit.collider.gameObject;

			if (collider.tag == "Enemy") {
				_crosshairSprite.color = Color.red;
			} else {
				_crosshairSprite.color = _crosshairColor;
			}
		} else {
			_crosshairSprite.color = _crosshairColor;
		}
	}

    /// <summary>
    /// Sets the shield avatar sprite according to the selected character.
    /// </summary>
    protected void SetupShieldPanel()
    {
        int characterId = PlayerPrefs.GetInt("character");
        
        switch (characterId) {
        case 0:
            avatarSprite.spriteName = "Shield_amp";
            break;
        case 1:
            avatarSprite.spriteName = "Shield_Stonewall";
            break;
        case 2:
            avatarSprite.spriteName = "Shield_shade";
            break;
        case 3:
            avatarSprite.spriteName = "Shield_mass";
            break;
        default:
            break;
        }
    }
    
    /// <summary>
    /// Activates the shield particle explosion on the middle of the screen.
    /// </summary>
    /// <param name="active">If set to <c>true</c> the shield particles are shown; else they are hidden.</param>
    protected void ActivateShieldParticle(bool active) {
		if (active) {
			if (_shieldFX == null) {
				_shieldFX = NGUITools.AddChild(_uiCam.transform.gameObject, shieldPrefab);
				ParticleSystem[] fxs = _shieldFX.GetComponentsInChildren<ParticleSystem>();

				foreach (ParticleSystem fx in fxs) {
					fx.startSize = _shockwaveMultiplier;
				}
			}

			_shieldFX.SetActive(true);
			shieldSprite.alpha = 1f;
		} else {
			if (_shieldFX != null) {
				_shieldFX.SetActive(false);
			}
			shieldSprite.alpha = 0f;
		}
	}

    /// <summary>
    /// Activates the shield sprite to show a shield icon. This is possible because only one of the active weapons
    /// can charge its shield and shockwave.
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    protected void ActivateShieldSprite(bool active) {
        shieldSprite.gameObject.SetActive(active);
    }
    
    /// <summary>
    /// Sets the initial state of ammo icons according to the current weapon.
    /// </summary>
    protected void SetupAmmoPanel() {
        Weapon weapon = _playerController.GetCurrentWeapon();

        int currentAmmo = weapon.GetCurrentAmmo();
        _maxAmmo = weapon.ammo + _playerController.GetCurrentCharacter().maxAmmoAddition;
        bulletPrefab = weapon.bulletPrefab;
        
        ammoTable.transform.DestroyAllChildren();
        UIBullet prevBullet = null;
        UIBullet.allBullets = new List<UIBullet>();

        for (int i = 0; i < _maxAmmo; i++) {
            GameObject newBullet = NGUITools.AddChild(ammoTable.gameObject, bulletPrefab);            
            prevBullet = newBullet.GetComponent<UIBullet>();
            prevBullet.id = i;
            UIBullet.allBullets.Add(prevBullet);

            if (i >= currentAmmo) {
                prevBullet.Darken();
            }
        }

        ammoTable.onReposition = delegate () {
            Bounds ammoBounds = NGUIMath.CalculateRelativeWidgetBounds(ammoTable.transform);
            BoxCollider ammoBox = ammoTable.GetComponent<BoxCollider>();
            ammoBox.center = ammoBounds.center;
            ammoBox.size = ammoBounds.size + new Vector3(ammoBounds.size.x, 0, 0);
            if(currentAmmo > 0)
                _nextBullet = UIBullet.allBullets[currentAmmo - 1];
            else
                _nextBullet = null;
        };
        ammoTable.repositionNow = true;
    }
    
	/// <summary>
	/// Sets the initial state of health icons according to player HP.
	/// </summary>
    protected void SetupHealthPanel() {
        UIHealth prevHealth = null;
        UIHealth.allHealths = new List<UIHealth>();
        float maxDefaultHealth = Mathf.CeilToInt(_playerController.GetCurrentCharacter().maxHealth);
        int index = 0;
        
        for (int i = 0; i < maxDefaultHealth; i++) {
            GameObject health = NGUITools.AddChild(healthTables[0].gameObject, healthPrefab);
            health.name = string.Format("{0:0000}-health", i);
            prevHealth = health.GetComponent<UIHealth>();
            prevHealth.id = index++;
            prevHealth.Lighten();
            UIHealth.allHealths.Add(prevHealth);
        }    
        
        DefaultData dfData = SceneController.Instance.GetLevelDataContainer().data.defaultData;
        
        for(int i = 0; i < 3; i++)
        {
            UITable currentTable = healthTables[i + 1];
            for(int j = 0; j < dfData.healthPickup; j++)
            {
                GameObject health = NGUITools.AddChild(currentTable.gameObject, enhancedHealthPrefabs[i]);
                health.name = string.Format("{0:0000}-health", j);
                prevHealth = health.GetComponent<UIHealth>();
                prevHealth.id = index++;
                prevHealth.Lighten();
                UIHealth.allHealths.Add(prevHealth);
            }
        }

        foreach(UITable table in healthTables)
        {
            table.repositionNow = true;
        }

        _nextHealth = UIHealth.allHealths[UIHealth.allHealths.Count - 1];
        
        float currentHealth = Mathf.CeilToInt(_playerController.GetHealth());
        float maxLife = maxDefaultHealth + 3*dfData.healthPickup;
        UpdateHealth((int)(currentHealth-maxLife));
    }
    
    /// <summary>
    /// Warning the player about enemies out of his field of view.
    /// </summary>
    /// <param name="enemy">The enemy corresponding to the direction indicator.</param>
    protected void Warning(GameObject enemy) {
        GameObject warningGO = NGUITools.AddChild(centerAnchor, warningPrefab);
        warningGO.transform.localPosition = new Vector3(0, 0, 1.0f);
        DirectionIndicator warning = warningGO.GetComponent<DirectionIndicator>();
        warning.target = enemy;
        warning.playerCamera = _mainCam;
    }

    /// <summary>
    /// Cancels the warning, removing the direction indicator.
    /// </summary>
    /// <param name="enemy">The enemy corresponding to the direction indicator.</param>
    protected void CancelWarning(GameObject enemy) {
        DirectionIndicator.CancelIndicatorsWithTarget(enemy);
    }

    /// <summary>
    /// Warns when an enemy is about to shoot.
    /// </summary>
    /// <param name="enemy">The enemy corresponding to the direction indicator.</param>
    protected void EnemyAboutToShoot(GameObject enemy) {
        WarningIndicator[] indicators = 
            (WarningIndicator[]) FindObjectsOfType(typeof(WarningIndicator));
        
        foreach(WarningIndicator indicator in indicators) {
            if(indicator.target == enemy) {
                indicator.StartTransition(Color.white, Color.red, enemy.GetComponent<SoldierBehavior>().aimDuration);
            }
        }
    }
    /// <summary>
    /// Method for survival mode, when a wave is complete.
    /// </summary>
    protected IEnumerator WaveComplete() {
        GameObject waveCompleteObject = NGUITools.AddChild(_uiCam.gameObject, 
            _guiController.waveCompletePrefab);
        
        BlinkBehavior blinkBehavior = waveCompleteObject.GetComponent<BlinkBehavior>();
        
        _playerController.WaveComplete();
        
        //Wait for wave complete blink to finish before enabling Crosshair
        yield return new WaitForSeconds(blinkBehavior.duration);
        
        Destroy(waveCompleteObject);
        _spawnController.LoadSequence();
        _playerController.WaveStarted();
    }
    
    protected void InitializeAttributes() {

		_energyDivisor = 1 / (1 - _minEnergySpriteFill);
        _uiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
        _mainCam = Camera.main;
        _screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 100.0f);
        _guiController = GUIController.Instance;
        _playerController = PlayerController.Instance;
        _crosshairSprite = crosshair.GetComponent<UISprite>();
        _maxAmmo = _playerController.GetCurrentWeapon().ammo + 
            _playerController.GetCurrentCharacter().maxAmmoAddition;
        Transform parent = _uiCam.transform.parent;
        _shockwaveMultiplier = 0.014f / parent.localScale.x;
        _maxEnergySpriteFill = energySprite.fillAmount;
        _maxEnergy = _playerController.GetCurrentCharacter().maxEnergy;
        _spawnController = SpawnController.Instance;
        _audio = AudioController.Instance;
	}
    
    /// <summary>
    /// Update the current weapon sprite in GUI
    /// </summary>
    protected void UpdateCurrentWeaponSprite()
    {
        Weapon currentWeapon = _playerController.GetCurrentWeapon();
        currentWeaponSprite.SetSprite(currentWeapon.mainSpriteName);
    }
    
    /// <summary>
    /// Update the current alternative weapon sprite in Switch weapon button
    /// </summary>
    protected void UpdateSwitchWeaponButton()
    {
        Weapon alternativeWeapon = _playerController.GetAlternativeWeapon();
            
        if(alternativeWeapon != null)
        {
            switchWeaponButton.SendMessage("SwitchWeapon", alternativeWeapon);
            switchWeaponButton.SendMessage("Activate");
        }
        else
        {
            Weapon currentWeapon = _playerController.GetCurrentWeapon();
            
            switchWeaponButton.SendMessage("SwitchWeapon", currentWeapon);
            switchWeaponButton.SendMessage("Deactivate");
        }
    }
    
    /// <summary>
    /// Initialize the gyroscope state
    /// </summary>
    protected void InitializeGyroscope()
    {
        if(PlayerPrefs.GetInt("gyroscope") == 0) 
        {
            ToggleCrosshair(false);
            ToggleShotButton(false);
        }
        else
        {   
            ToggleCrosshair(true);
            ToggleShotButton(true);
        }
    }
    
    /// <summary>
    /// Pops boss health bar up or down.
    /// </summary>
    protected void SetBossHealthArea(bool set)
    {
        if(set)
        {
            bossHealthArea.bottomAnchor.absolute = -60;
        }
        else
        {
            bossHealthArea.bottomAnchor.absolute = 0;
        }
        bossHealthArea.UpdateAnchors();
    }
    
    protected void SetWaveLabel(bool set)
    {
        foreach(UILabel label in waveLabels)
        {
            label.gameObject.SetActive(set);
        }
        
        if(set)
        {
            scoreArea.bottomAnchor.absolute = -62;
            if(!_levelManager.IsBossLevel(Application.loadedLevelName.ToUpper())) {
                wavesToUnlockLabel.gameObject.SetActive(true);
            } else {
                wavesToUnlockLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            scoreArea.bottomAnchor.absolute = -29;
            wavesToUnlockLabel.gameObject.SetActive(false);
        }
        
        scoreArea.UpdateAnchors();
    }
    
    /// <summary>
    /// This method just sets the area for the boss health.
    /// </summary>
    protected void SetupBossHealthArea()
    {
        SetBossHealthArea(false);
        SetWaveLabel(true);
    }
    
    /// <summary>
    /// This method shows the boss health bar with respective boss image.
    /// </summary>
    protected void ShowBossHealth(int boss)
    {
        if(boss < 0)
        {
        }
        SetBossHealthArea(true);
        SetWaveLabel(false);
    }
    
	protected void OnBossSpawnEvent(BossSpawnEvent spawnEvent){
		SetBossHealthArea(true);
		SetWaveLabel(false);
		BossBehavior boss = spawnEvent.GetSender();
		switch(boss.name){
		case "Blur":
			blurHealthBar.SetActive(true);
			_bossHealthBar = blurHealthBar.GetComponent<BossHealth>();
			break;
		case "Phase":
			phaseHealthBar.SetActive(true);
			_bossHealthBar = phaseHealthBar.GetComponent<BossHealth>();
			break;
		case "Dropship":
			dropshipHealthBar.SetActive(true);
			_bossHealthBar = dropshipHealthBar.GetComponent<BossHealth>();		
			break;
		}
		_bossHealthBar.SetMaxHealth(boss.initialHealth);
		
	}
	
	protected void OnBossHealthEvent(BossHealthEvent healthEvent){
		float health = healthEvent.GetHealth();
		int healthFloor = Mathf.FloorToInt(health);
		float relativeHealth = health - healthFloor;
		if(relativeHealth == 0.0f && healthFloor > 0){
			_bossHealthBar.SetRelativeHealth(1.0f);
			_bossHealthBar.SetHealthLevel(healthFloor-1);
		}
		else{
			_bossHealthBar.SetRelativeHealth(relativeHealth);
			_bossHealthBar.SetHealthLevel(healthFloor);
		}
	}
	
	protected void OnBossWeakpointEvent(BossWeakPointEvent weakPointEvent){
		_bossHealthBar.SetCurrentWeakPoints(weakPointEvent.GetWeakPoints());
 	}
	
    /// <summary>
    /// Clears most of the GUI, for game over.
    /// </summary>
	protected void ClearScreen() {
		PickupBehavior[] pickups = _uiCam.GetComponentsInChildren<PickupBehavior>();

		foreach (PickupBehavior pickup in pickups) {
			pickup.gameObject.SetActive(false);
		}

		ParticleSystem[] fxs = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];

		foreach (ParticleSystem fx in fxs) {
			Destroy(fx.gameObject);	
		}
	}

    /// <summary>
    /// Deactivates the GUI and everything dynamic on the screen.
    /// </summary>
    protected void DeactivateHUD() {
        SetHealthBarBlink(false);
    }
    
    /// <summary>
    /// Setup wave labels according to level data.
    /// </summary>
    protected void SetupWaveLabels() {
        if(_levelManager.IsSurvivorLevel(Application.loadedLevelName.ToUpper())) {
            SetWaveLabel(false);
        } else {
            SetWaveLabel(true);
        }
    }
    
    //============================================
    // Public methods
    //============================================

	/// <summary>
	/// Resets all health bars.
	/// </summary>
    public void ResetHealth()
    {
        foreach(UITable ht in healthTables)
        {
            if(ht == healthTables[healthTables.Length - 1])
            {
                break;
            }
            ht.transform.DestroyAllChildren();
        }
        SetupHealthPanel();
    }

    public void ResetEnergy()
    {
    }

    /// <summary>
    /// When the player dies or the game is done, the game over event is fired.
    /// </summary>
    public void GameOver() {
        ClearScreen();
        DeactivateHUD();
        
        if(!GameController.Instance.gameOver) { 
            if(EnhancementsController.Instance.GetContinues() > 0) {
                //Continue
            } else {
                gameOverScreen.SmoothEnable();
                _audio.StopAll();
                _audio.Stop(Application.loadedLevelName);
                _audio.Play("gameOver", true, 0, -1);
            }
            GameController.Instance.gameOver = true;
        }
    }
    
    /// <summary>
    /// When boss dies or the game is done, this event is fired.
    /// </summary>
    public void EndLevel() 
    {
        ClearScreen();
        DeactivateHUD();
        bossLevelCompleteScreen.SmoothEnable();
    }
    
    /// <summary>
    /// Returns if mediator is reloading.
    /// </summary>
    public bool IsReloading() {
        return _isReloading;
    }

    /// <summary>
    /// Toggles the crosshair's visibility.
    /// </summary>
    /// <param name="show">If set to <c>true</c> the crosshair will show after this call;
    /// else <c>false</c> will hide it.</param>
    public void ToggleCrosshair(bool show) {
        crosshair.SetActive(show);
    }
    
    //Show or hide the shot button
    //Change the position of the bullets according
    public void ToggleShotButton(bool show)
    {
        if(show && !_wasShownShotButton)
        {
            ammoArea.bottomAnchor.absolute = 10;
            _wasShownShotButton = true;
        }
        else if(!show && _wasShownShotButton)
        {
            ammoArea.bottomAnchor.absolute = -140;
            _wasShownShotButton = false;
        }
        ammoArea.UpdateAnchors();
        shotButton.SetActive(show);
        swButton.SetActive(show);
    }

	/// <summary>
	/// Adds a new Direction Indicator for an enemy that hit the player.
	/// </summary>
	/// <param name="enemy">Enemy that hit the player.</param>
	public void AddDamageIcon(GameObject enemy) {
		GameObject damageIcon = NGUITools.AddChild(centerAnchor, damageIndicatorPrefab);
		DirectionIndicator indicator = damageIcon.GetComponent<DirectionIndicator>();
		indicator.target = enemy;
		indicator.playerCamera = _mainCam;
	}
    #region Shield Methods
    
    /// <summary>
    /// Toggles the virtual shield.
    /// </summary>
    public void ActivateShield(bool active) {
        ActivateShieldParticle(active);
        ActivateShieldSprite(active);
    }
    #endregion
    /// <summary>
    /// Changes the weapon, UI changes.
    /// </summary>
    public void ChangeWeapon() {
        
        UpdateCurrentWeaponSprite();
        UpdateSwitchWeaponButton();
        SetupAmmoPanel();
        _audio.Play("changeWeapon", false, 0, -1);
    }
    
    #region Shoot Methods
    /// <summary>
    /// Shoot from the player. Changes the number of visible bullets.
    /// </summary>
    public void Shoot(Vector3 shotPosition, GameObject playerShotPrefab) {
        Shoot(shotPosition, playerShotPrefab, true);
    }
    
    public void Shoot(Vector3 shotPosition, GameObject playerShotPrefab, bool updateAmmo)
    {
        if(updateAmmo)
        {
            UpdateAmmo(-1);
        }
        GameObject shotGO = NGUITools.AddChild(UICamera.currentCamera.gameObject, playerShotPrefab);
        PlayerShot ps = shotGO.GetComponent<PlayerShot>();
        ps.position = shotPosition;
        ps.mainCamera = _mainCam;
    }
    #endregion
    #region Shockwave methods

    /// <summary>
    /// Starts shockwave loading effect
    /// </summary>
    /// <param name="swPosition">Sw position.</param>
    public void ShockwaveStartLoad(Vector3 swPosition) {
        
        float requiredEnergy = (_playerController.characters[_playerController.currentCharacter].maxEnergy) * 0.23f;
        
        if(_playerController.GetShieldEnergy() >= requiredEnergy)
        {
            _swLoadObject = NGUITools.AddChild(gameObject, shockwaveLoadPrefab);
            ShockwaveLoad sw = _swLoadObject.GetComponent<ShockwaveLoad>();
            sw.position = swPosition;
        }
        else
        {
            Destroy(_swLoadObject, 0.5f);
            Invoke("ShockwaveStopLoad",0.5f);
            _swLoadObject = 
                NGUITools.AddChild(UICamera.currentCamera.gameObject, shockwaveLoadPrefab);
            ParticleSystem ps = _swLoadObject.GetComponent<ParticleSystem>();
            ps.startColor = new Color(114f / 255, 26f / 255, 0f, 247f / 255);
            ps.startSize = 0.750f;
            ShockwaveLoad sw = _swLoadObject.GetComponent<ShockwaveLoad>();
            sw.position = swPosition;
        }
    }

    /// <summary>
    /// Stops shockwave loading effect.
    /// </summary>
    public void ShockwaveStopLoad() {
        if(_swLoadObject != null) {
            Destroy(_swLoadObject);
        }
    }

    /// <summary>
    /// Releases the shockwave that will clean up all the enemy shots in range.
    /// </summary>
    public void Shockwave() {
        GameObject shockwaveGO = NGUITools.AddChild(_uiCam.gameObject, shockwavePrefab);
        shockwaveGO.particleSystem.startSize = _shockwaveMultiplier;
        Destroy(shockwaveGO, 2.0f);
    }
    #endregion
    /// <summary>
    /// Shows the effect when the shield takes an enemy shot.
    /// </summary>
    public void ShieldImpact() {
        float dx = (float) _rng.NextDouble();
        float dy = (float) _rng.NextDouble();
        Vector3 position = new Vector3(dx, dy, 0);
        GameObject shieldObject = NGUITools.AddChild(UICamera.currentCamera.gameObject, shieldImpactPrefab);
        ShieldImpact shield = shieldObject.GetComponent<ShieldImpact>();
        shield.position = position;
        shield.mainCamera = _mainCam;
    }

    /// <summary>
    /// Updates number of visible bullets on UI.
    /// </summary>
    /// <param name="delta">Difference between old ammo and ammo.
    /// If positive more ammo was gained; if negative lost.</param>
    public void UpdateAmmo(int delta) {

        if (delta == 0) {
            return;
        }

        if (delta < 0) {
            for (; delta < 0 && _nextBullet != null; delta++) {
                _nextBullet.Darken();
                _nextBullet = (UIBullet) _nextBullet.GetPreviousItem();
            }
        } else {
            _nextBullet = _nextBullet == null ? UIBullet.allBullets[0] : (UIBullet) _nextBullet.GetNextItem();

            for (; delta > 0 && _nextBullet != null; delta--) {
                _nextBullet.Lighten();
                _nextBullet = (UIBullet) _nextBullet.GetNextItem();
            }
            // back to the last lit bullet, the next one to darken
            _nextBullet = _nextBullet == null ? UIBullet.allBullets[UIBullet.allBullets.Count - 1] : (UIBullet) _nextBullet.GetPreviousItem();
        }
    }

	/// <summary>
	/// Reloads the bullet bar. Used after some time without shooting or after player has died.
	/// </summary>
	public void ReloadAmmo() {
		if (!_isReloading) {
			_isReloading = true;

			if (_nextBullet == null) {
				_nextBullet = UIBullet.allBullets[0];
			}
			
			while (_nextBullet != null) {
				_nextBullet.Lighten();
				_nextBullet = (UIBullet) _nextBullet.GetNextItem();
			}
			
			_nextBullet = UIBullet.allBullets[UIBullet.allBullets.Count - 1];
			
			if (ReloadBehavior.activeInstance != null) {
				Destroy(ReloadBehavior.activeInstance.gameObject);
				ReloadBehavior.activeInstance = null;
			}

			_isReloading = false;
		}
	}
	
    /// <summary>
    /// When player must reload weapon.
    /// </summary>
	public void MustReload()
    {
        if(ReloadBehavior.activeInstance == null)
        {
            NGUITools.AddChild(centerAnchor, reloadPrefab);
        }
    }

    /// <summary>
    /// Updates the energy bar.
    /// </summary>
    public void UpdateEnergyBar(float energy) {
        float fill = energy * _maxEnergySpriteFill / _maxEnergy;
        energySprite.fillAmount = fill;
    }

    /// <summary>
    /// Updates the Health bar when the player gets hit or heals.
    /// </summary>
    /// <param name="healthDelta">Health delta. Positive for recovery; negative for damage.</param>
    public void UpdateHealth(int healthDelta) {
        if (_nextHealth == null) {
            return;
        }

        if (healthDelta > 0) {
            for (int i = 0; i < healthDelta; i++) {
                if (_nextHealth != UIHealth.allHealths[UIHealth.allHealths.Count - 1]) {
                    _nextHealth = (UIHealth) _nextHealth.GetNextItem();
                    _nextHealth.Lighten();
                } else {
                	_nextHealth.Lighten();
            		break;
                }
            }

            if (_playerController.GetHealth() > _playerController.GetMaxHealth() / 4) {
                SetHealthBarBlink(false);
            }
        } else if (healthDelta < 0) {
            for (int i = 0; i > healthDelta; i--) {
                _nextHealth.Darken();

                if (_nextHealth != UIHealth.allHealths[0]) {
                    _nextHealth = (UIHealth) _nextHealth.GetPreviousItem();
                } else {
                    break;
                }
            }

            if (_playerController.GetHealth() < _playerController.GetMaxHealth() / 4) {
                SetHealthBarBlink(true);
            }
        } else {
            return;
        }
    }
    
    public void ShowFastKill()
    {
        fastKillHUD.SetActive(true);
        Invoke ("HideFastKill", 1.0f);
    }
    
    public void HideFastKill()
    {
        fastKillHUD.SetActive(false);
    }
    
    /// <summary>
    /// Shows the kill streak hud
    /// </summary>
    public void ShowKillStreak(int killStreak)
    {
        CancelInvoke("HideKillStreak");
        
        killStreakHUD.SetActive(true);
        
        // Update kill streak label
        streakValue.text = killStreak.ToString();
        
        Invoke("HideKillStreak", ScoreController.Instance.killStrikeTimeThreshold);        
    }
    
    public void HideKillStreak()
    {
        CancelInvoke("HideKillStreak");
        killStreakHUD.SetActive(false);
    }
    
    public void ShowScoreBonus() {
        GameObject bonus = 
            NGUITools.AddChild(gameObject, scoreBonusPrefab);
        Destroy(bonus, 1.0f);
    }
    
    /// <summary>
    /// Shows the help overlay screen.
    /// </summary>
    public void ShowHelp(bool show)
    {
        helpScreenPrefab.SetActive(show);
    }
    
    public void ShowHelp()
    {
        ShowHelp(true);
        HelpScreenIngame helpScreenIngame = helpScreenPrefab.GetComponent<HelpScreenIngame>();
        helpScreenIngame.DisableHUD();
    }
    
    public void HideHelp()
    {
        ShowHelp(false);
        HelpScreenIngame helpScreenIngame = helpScreenPrefab.GetComponent<HelpScreenIngame>();
        helpScreenIngame.EnableHUD();
    }
    
    /// <summary>
    /// If game identifies the Pause state, this method will be called.
    /// </summary>
    /// <param name="isGamePaused">If set to <c>true</c>, game is paused and the Pause
    /// window is showed; if set to <c>false</c>, the Pause
    /// window is ommited from the scene.</param>
    public void Pause(bool isGamePaused)
    {
        if (isGamePaused)
        {
            pauseWindow.SetActive(true);
        }
        else
        {
            pauseWindow.SetActive(false);
        }
    }

    protected void firstObjectiveCompletedOK(bool confirmed, GameObject dialog)
    {
        HideConfirmation(firstObjectiveCompletedOK);
        Time.timeScale = 1f;
    }

	public void ObjectiveComplete() {
        NGUITools.AddChild(_uiCam.gameObject, objectiveCompletePrefab);
        if (!PlayerPrefs.HasKey("firstObjectiveComplete") || PlayerPrefs.GetInt("firstObjectiveComplete") == 0) {
            Time.timeScale = 0f;

            ShowConfirmation("OBJECTIVE COMPLETE", "You can finish your game going to pause menu or you can keep playing to improve your score", "OK", firstObjectiveCompletedOK);
            PlayerPrefs.SetInt("firstObjectiveComplete", 1);
        }

	}

	public delegate void MessageBoxHandler();

    /// <summary>
    /// Sets the state of loading icon.
    /// </summary>
    /// <param name="loading">If set to <c>true</c>, the loading icon is visible.</param>
    public void SetLoading(bool loading) {
        loadingIcon.SetActive(loading);
    }

    public void ShowConfirmation(string title, string text, string accept, UIDialogWindow.UserChoice Delegate) {
        confirmationWindow.SetTitleText(title);
        confirmationWindow.SetWindowText(text);
        confirmationWindow.SetOKButtonText(accept);
        confirmationWindow.OnUserChoice += Delegate;
        confirmationWindow.gameObject.SetActive(true);

    }

    public void ShowDialog(string title, string text, string trueText, string falseText, UIDialogWindow.UserChoice Delegate) {
        dialogWindow.SetTitleText(title);
        dialogWindow.SetWindowText(text);
        dialogWindow.SetTrueButtonText(trueText);
        dialogWindow.SetFalseButtonText(falseText);
        dialogWindow.OnUserChoice += Delegate;
        dialogWindow.gameObject.SetActive(true);
    }

    public void HideConfirmation(UIDialogWindow.UserChoice Delegate) {
        confirmationWindow.gameObject.SetActive(false);
        confirmationWindow.OnUserChoice -= Delegate;
    }

    public void HideDialog(UIDialogWindow.UserChoice Delegate) {
		dialogWindow.gameObject.SetActive(false);
        dialogWindow.OnUserChoice -= Delegate;
	}

    public void ShowHelpMessage(string text) {

        GameObject messageObject = NGUITools.AddChild(_uiCam.gameObject, _guiController.helpMessagePrefab);
        HelpMessage message = messageObject.GetComponent<HelpMessage>();
        message.SetCamera(_uiCam.camera);
        message.SetMessage(text);
    }

    #region Input listener management

    public event InputController.InputEventHandler OnEvent;

    public void OnBossEvent(BossEvent bossEvent){
		Type type = bossEvent.GetType();
		if(type == typeof(BossSpawnEvent)){
			OnBossSpawnEvent(bossEvent as BossSpawnEvent);
		}
		else if(type == typeof(BossHealthEvent)){
			OnBossHealthEvent(bossEvent as BossHealthEvent);
		}
		else if(type == typeof(BossWeakPointEvent)){
			OnBossWeakpointEvent(bossEvent as BossWeakPointEvent);
		}
	}

    /// <summary>
    /// Registers the input listener.
    /// </summary>
    public void RegisterInputListener(InputListener inputListener){
        OnEvent += inputListener.OnInput;
    }

    /// <summary>
    /// Deregister input listener.
    /// </summary>
    public void DeRegisterInputListener(InputListener inputListener){
        OnEvent -= inputListener.OnInput;
    }

    /// <summary>
    /// Throws the event.
    /// </summary>
    public void ThrowEvent(HUDEvent hudEvent){
        if(OnEvent != null) {
            OnEvent(hudEvent);
        }
    }

    public void OnButtonEvent(HUDEvent.EventType eventType, bool pressed){
        ThrowEvent(new HUDEvent(eventType, pressed));
    }

    public void OnReload(){
        ThrowEvent(new HUDEvent(HUDEvent.EventType.RELOAD));
    }

    public void OnPickup(PickupBehavior pickup){
        ThrowEvent(new HUDEvent(HUDEvent.EventType.PICKUP, false, pickup));
    }
    #endregion

    #region Monobehaviour methods

    /// <summary>
    /// Caches the level manager.
    /// </summary>
	protected void Awake()
	{
        _levelManager = LevelManager.Instance;
	}

    /// <summary>
    /// Called before first frame.
    /// </summary>
	protected void Start () {
        InitializeAttributes();
        SetupAmmoPanel();
        SetupHealthPanel();
        SetupShieldPanel();
        SetupBossHealthArea();
        InitializeGyroscope();
        SetupWaveLabels();
        switchWeaponButton.SendMessage("Deactivate");
	}
	
    /// <summary>
    /// Called at every frame.
    /// </summary>
	protected void Update () {
        if(PlayerPrefs.GetInt("gyroscope") == 1) {
            UpdateCrosshairColor();
        }
	}
	#endregion
    #region Private members

    protected float _minEnergySpriteFill = 0.375f;
    protected int _maxAmmo;
    protected UIBullet _nextBullet;
    protected UIHealth _nextHealth;
    protected Vector3 _screenCenter;
    protected float _projectionDistance;
    protected float _fov;
    protected UICamera _uiCam;
    protected Camera _mainCam;
    protected float _shockwaveMultiplier;
    protected bool _wasShownShotButton = true;
    protected GameObject _shieldFX;
    protected GUIController _guiController;
    protected PlayerController _playerController;
    protected AudioController _audio;
    protected float _energyDivisor;
    protected UISprite _crosshairSprite;
    protected GameObject _swLoadObject;
    protected GameObject _scoreBonusHUD;
    protected float _maxEnergySpriteFill;
    protected float _maxEnergy;
    protected SpawnController _spawnController;
    protected BossHealth _bossHealthBar;
    protected LevelManager _levelManager;
    protected Color _crosshairColor = new Color(254f / 255, 197f / 255, 0);

    protected System.Random _rng = new System.Random();
    #endregion

    static Dictionary<string,int> gw;
}
