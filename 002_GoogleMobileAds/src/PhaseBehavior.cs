/*
 * Drives a boss whose health is split into bars, with one bar used per spawn. Spawn works out the
 * health per bar and calls Reset, which moves to the next bar and starts the entrance and the
 * shooting cycle. ApplyDamage lowers the current bar. When the bar falls below half while any
 * barrel is enabled, the boss starts a heal, and Update fills it in over time once the heal
 * animation has begun. Most transitions are driven by animation events (teleport, shoot, heal,
 * die), so the animator clips must call them. Health figures and message flags are static and so
 * shared by every instance.
 */
using System;
using UnityEngine;

public class PhaseBehavior: BossBehavior
{
	protected const float _timeToRecover = 6.85f;

	/// <summary>
	/// Static, so the bar count and the current bar carry over between spawns. Awake sets three
	/// bars and bar zero, and each Reset adds one, so the first spawn runs bar 1.
	/// </summary>
	protected static int _healthStates = 1;
	protected static int _currentHealthState = 1;

	public SceneItemBehavior[] barrels;

	public GameObject teleportPS;
    public GameObject healPrefab;

    protected bool _healing;
	protected bool _healingAnimStart;
	protected string _rechargeMsg = "DON'T LET HIM RECHARGE!";

	/// <summary>
	/// Health of the current bar. The UI receives _currentHealth / _healthPerState plus the bars
	/// still left: 40 of 100 on bar 1 of 3 gives 0.4 + 2 = 2.4.
	/// </summary>
	protected static float _currentHealth;
	protected static float _healthPerState;
	
	protected ParticleSystem[] _shotPS;

    /// <summary>
    /// _recoverTime runs on a 0.._timeToRecover timeline where health equals _recoverTime *
    /// _healthPerState / _timeToRecover. _initialRecoverHealth is the bar fraction the heal started
    /// from.
    /// </summary>
    protected float _recoverTime;
    protected float _initialRecoverHealth;
    protected float _healIncrement;

    protected Material _energyMat;


	protected static bool _firstRechargeMsg = true;
	protected static bool _firstBarrelsMsg = true;
	protected string _barrelsMsg = "DEFEAT PHASE!";

	protected override void Awake()
	{
		base.Awake();

		name = "Phase";

		// Skill damage is fully resisted, because ApplyDamage returns before touching health when
		// this entry is set.
		_maxResDict[(int)DamageType.DmgType.DMGTYPE_SKILL] = true;
		_healthStates = 3;
		_currentHealthState = 0;

		_audio = AudioController.Instance;

		_currentHealth = _health;

		// The animator stays off until Reset enables it, so no animation events fire before the
		// first Spawn.
		animator.enabled = false;

		_shotPS = GetComponentsInChildren<ParticleSystem>();
		StopShotParticles();
		SetHealingFXActive(false);
        _energyMat = healPrefab.GetComponent<MeshRenderer>().material;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected void Update()
	{
		// The fill only advances after OnHealInitEvent sets _healingAnimStart. OnStunnedEvent
		// clears that flag, which pauses the fill but keeps _recoverTime.
		if(_healing && _healingAnimStart){
			_recoverTime += Time.deltaTime;
			
			// The cap is checked before the new value is computed, so health can pass a full bar
			// for one frame and is clamped on the next.
			if(_currentHealth >= _healthPerState){
				_currentHealth = _healthPerState;
			}
			else {
				_currentHealth = (_recoverTime * _healthPerState) / _timeToRecover;
			}
            // Seconds since the heal began, because HealFromBarrels preset _recoverTime to
            // _initialRecoverHealth * _timeToRecover. The flow factor is elapsed * 5 / 3.425 until
            // 2.74 s and _timeToRecover minus that afterwards. At 1.37 s it is 2.0, and at 3.425 s
            // it is 6.85 - 5 = 1.85.
            float tempRecoverTime = _recoverTime - _initialRecoverHealth * _timeToRecover;
            float startAmbrosia = (tempRecoverTime * 5.0f) / 3.425f;
            float finalValue = _timeToRecover - (tempRecoverTime * 5.0f) / 3.425f;
            if (tempRecoverTime < 2.74f)
            {
                _energyMat.SetFloat("_ambrosia_flow_factor", startAmbrosia);
            }
            else
            {
                _energyMat.SetFloat("_ambrosia_flow_factor", finalValue);
            }
                

            // Enabled barrels show their energy wave and get the same flow factor, so they animate
            // in step with the boss.
            foreach (SceneItemBehavior s in barrels)
            {
                if (s.IsEnabled())
                {
                    s.energyWavePrefab.SetActive(true);
                    if (tempRecoverTime < 2.74f)
                    {
                        s.GetMaterial().SetFloat("_ambrosia_flow_factor", startAmbrosia);
                    }
                    else
                    {
                        s.GetMaterial().SetFloat("_ambrosia_flow_factor", finalValue);
                    }
                    
                }
            }

			// FROM UI
			_playerController.OnBossEvent(new BossHealthEvent(this, (_currentHealth / _healthPerState) + (_healthStates - _currentHealthState)));
		}
	}

	protected void PlayShotParticles()
	{
		foreach (ParticleSystem p in _shotPS)
		{
			p.Play();
		}
	}

	protected void StopShotParticles()
	{
		foreach (ParticleSystem p in _shotPS)
		{
			p.Stop();
		}
	}

	/// <summary>
	/// True if at least one barrel is enabled. An empty array gives false, which rules out healing.
	/// </summary>
	protected bool IsBarrelAvailable()
	{
		foreach (SceneItemBehavior s in barrels)
		{
			if (s.IsEnabled())
			{
				return true;
			}
		}
		return false;
	}

	protected void HealFromBarrels()
	{
		animator.SetBool("hit", false);
        _healing = true;
		// Starts the heal timeline at the point that matches current health. For 40 of 100 this
		// gives 0.4 and a _recoverTime of 2.74 s, so Update continues from 40 and not from zero.
		_initialRecoverHealth = _currentHealth / _healthPerState;
		_recoverTime = _initialRecoverHealth * _timeToRecover;

		animator.SetBool("healing", _healing);
	}

	/// <summary>
	/// Shoot and Tease reschedule each other through Invoke. A tease comes 1.5 s after Shoot, and
	/// Shoot runs again 1 s after each tease.
	/// </summary>
	protected void Shoot()
	{
		Invoke("Tease", 1.5f);
		
	}

	protected void Tease()
	{
		System.Random rnd = new System.Random();
		// Next(3) yields 0..2, so the animator receives 1, 2 or 3.
		int num = rnd.Next(3);
		animator.SetInteger("tease", num + 1);
		
		Invoke("Shoot", 1.0f);
	}

	protected void StartFiring()
	{
		Invoke ("Appear", 0.8f);
	}
		
	protected override void Disappear()
	{
		base.Disappear();
	}

	/// <summary>
	/// Calls the base only while _dying is set and then clears the flag, so a second call does
	/// nothing.
	/// </summary>
	protected override void Die()
	{
		if(_dying){
			base.Die();
			_dying = false;
		}
	}

	protected void Reset()
	{
		_hasShot = false;
		_dying = false;
		_appearing = true;
		// Moves to the next bar and refills one bar's worth. _appearing stays true until
		// OnTeleportEndEvent, which blocks damage during the entrance.
		_currentHealthState++;

		_currentHealth = initialHealth / _healthStates;

		animator.enabled = true;
		animator.SetBool("reset", true);
		animator.SetInteger("healthPoints", (int)_currentHealth);
		animator.SetBool("healing", false);
		animator.SetBool("maxHealthBars", false);
		
		StartFiring();
	}

	/// <summary>
	/// Cancels any heal and applies zero base damage. _healing is cleared first so that
	/// ApplyDamage's healing guard does not reject the call.
	/// </summary>
	public void Hit()
	{
		_audio.StopEffects();
		StopShotParticles();
		
		if(_appearing || _dying)
		{
			return;
		}
		
		animator.SetBool("hit", true);
		_healing = false;
		animator.SetBool("healing", _healing);

		ApplyDamage(0.0f, new DamageTypeExplosion());


		SetHealingFXActive(false);
		
		// Static flag, so this hint appears only on the first hit that finds no barrel left.
		if (_firstBarrelsMsg && !IsBarrelAvailable())
		{
			_firstBarrelsMsg = false;
			HUDController.Instance.ShowHelpMessage(_barrelsMsg);
		}
	}

	public override void Spawn(int spawnEvent, DefaultData defaultData, System.Collections.Hashtable modifiers)
	{
		base.Spawn(spawnEvent, defaultData, modifiers);
		// Must be set before Reset and the health event below, since both divide by it.
		_healthPerState = initialHealth / _healthStates;

		Reset();

		// Only the first bar announces the boss; later bars just refresh the health display.
		if(_currentHealthState == 1)
		{
			// FROM UI
			_playerController.OnBossEvent(new BossSpawnEvent(this));
		}
		// FROM UI
		_playerController.OnBossEvent(new BossHealthEvent(this, (_currentHealth / _healthPerState) + (_healthStates - _currentHealthState)));
	}
	
	public override void ApplyDamage(float baseDamage, DamageType dmgType)
	{
		if (_maxResDict[(int)dmgType.GetDmgType()]){
			return;
		}
		
		if(_appearing || _dying || _healing)
		{
			return;
		}
		
		float dmg = dmgType.CalcDamage(baseDamage, resistances);
		
		_currentHealth -= dmg;
		// The animator receives the unclamped value, which can be negative; only the stored health
		// is clamped to zero.
		animator.SetInteger("healthPoints", (int)_currentHealth);
		_currentHealth = _currentHealth < 0.0f ? 0.0f : _currentHealth;

		// FROM UI
		_playerController.OnBossEvent(new BossHealthEvent(this, (_currentHealth / _healthPerState) + (_healthStates - _currentHealthState)));
		
		if(_currentHealth <= 0)
		{
			_audio.StopEffects();
			StopShotParticles();
			
			if(_currentHealthState == _healthStates)
			{
				animator.SetBool("maxHealthBars", true);
			}
			else {
				animator.SetBool("hit", true);
				animator.SetBool("maxHealthBars", false);
			}

			_dying = true;
		}
		// Barrels healing
		else if(_currentHealth < _healthPerState * 0.5f && IsBarrelAvailable())
		{
			// Below half a bar with a barrel still enabled, the boss recharges and ignores damage
			// until the heal ends or Hit interrupts it.
			HealFromBarrels();
		}

		_lastDamageReceivedTime = Time.time;

		SpawnController.Instance.SpawnEvent(_spawnEvent, id, "hit");
	}

    protected void SetHealingFXActive(bool active)
    {
        healPrefab.SetActive(active);
        foreach (SceneItemBehavior s in barrels)
        {
            if (s.IsEnabled())
            {
                s.energyWavePrefab.SetActive(active);
            }
        }

    }

	// Animation events

	private void OnTeleportInitEvent()
	{
		animator.SetBool("reset", false);
		// On entrance only, every barrel is respawned and the shooting cycle is started.
		if(_appearing)
		{
			foreach (SceneItemBehavior s in barrels)
			{
				s.Spawn();
			}
			Shoot();
		}
	}

	private void OnTeleportMidEvent()
	{
		_audio.Play("PhaseTeleport", false);

		if(teleportPS != null)
		{
			Instantiate(teleportPS, transform.position, teleportPS.transform.rotation);
		}
	}

	private void OnTeleportEndEvent()
	{
		// A bar lost outside the entrance reports death and disappears. Only the last bar also
		// raises boss_dead.
		if(_dying && !_appearing)
		{
			SpawnController.Instance.SpawnEvent(_spawnEvent, id, "death");
			Disappear();
            if (_currentHealthState == _healthStates)
            {
                SpawnController.Instance.CheckLevelEvent("boss_dead");
            }
		}

		// Clearing this lets ApplyDamage accept damage.
		_appearing = false;
    }
    
    private void OnTauntEvent()
    {
        _audio.Play("PhaseStart", false);
    }

    private void OnShootInitEvent()
	{
		_audio.Play("gatlingShot", false);

		// Particle systems are collected again before each volley, so children added since Awake
		// are included.
		_shotPS = GetComponentsInChildren<ParticleSystem>();
		PlayShotParticles();
	}

	private void OnShootEndEvent()
	{
		// The player is damaged at the end of the shot animation, not at its start.
		_playerController.ApplyDamage(gameObject);
		StopShotParticles();
	}  
	 
    private void OnReloadInitEvent()
	{
		_audio.Play("PhaseReload", false);
	}

	private void OnReloadEndEvent()
	{
		_audio.Play("PhaseReload", false);
	}
	
	private void OnLaughEvent()
	{
		_audio.Play("PhaseLaugh", false);
	}
	
	private void OnStunnedEvent()
	{
		_audio.Play("PhaseHurt", false);
		animator.SetBool("hit", false);
        _healingAnimStart = false;
	}
	
	private void OnHealInitEvent()
	{
        SetHealingFXActive(true);
		_audio.Play("PhaseHeal", false);
        _healingAnimStart = true;

		// The final blow cannot be healed
		if(_currentHealth <= 0.0f && _currentHealthState == _healthStates)
		{
			animator.SetInteger("healthPoints", 1);
		}
		else if(_firstRechargeMsg)
		{
			_firstRechargeMsg = false;
			HUDController.Instance.ShowHelpMessage(_rechargeMsg);
		}
	}
	
	private void OnHealEndEvent()
	{
        // Acts only if Hit did not cancel the heal. It grants a full bar however far the timed
        // fill had got.
        if(_healing){
            SetHealingFXActive(false);
            _healing = false;
            animator.SetBool("healing", _healing);
            
            _currentHealth = _healthPerState;

            _recoverTime = 0.0f;
            _initialRecoverHealth = 0.0f;
            
            // FROM UI
		    _playerController.OnBossEvent(new BossHealthEvent(this, (_currentHealth / _healthPerState) + (_healthStates - _currentHealthState)));
        }
        _healingAnimStart = false;
	}
	
	private void OnDieEvent()
	{
		// Both die events act only while _dying is set, which ApplyDamage does when a bar reaches
		// zero.
		if(_dying)
		{
			_audio.StopEffects();
			_audio.Play("PhaseDie", false);
			
			animator.SetBool("maxHealthBars", false);
			animator.SetInteger("healthPoints", 1);
		}
	}
	
	private void OnDieEndEvent()
	{
		if(_dying)
		{
			SpawnController.Instance.SpawnEvent(_spawnEvent, id, "death");
			SpawnController.Instance.CheckLevelEvent("boss_dead");
			Die();
		}
	}

}
