/*
 * Controls a pooled enemy soldier through spawn, aiming, shooting, shield damage, death and reset,
 * and keeps every instance in a static registry for lookup by id, zone or spawn state. Spawn
 * applies the spawn data and modifiers, starts the shield sounds, then calls Reset. Reset restores
 * health and shield levels and starts the timed aim and shoot cycle. ApplyDamage drains the
 * layered shield before health and calls Die when health reaches zero. Die cancels the timers,
 * reports the death to SpawnController and the player, and schedules the disappearance and the
 * level event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StandardSoldierBehavior : SoldierBehavior, IDamagable
{
    /// <summary>
    /// Instances are added in Awake and removed only by ClearAllStdSoldiers, so the list also holds
    /// soldiers that are not currently spawned.
    /// </summary>
    static protected List<StandardSoldierBehavior> _allStdSoldiers = new List<StandardSoldierBehavior>();

    public bool stand;
    public bool mantle;
    public int lean;
    public bool full;

    protected AudioSource _shieldAS = null;

    protected override void Awake()
    {
        base.Awake();
        _allStdSoldiers.Add(this);
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        
        foreach (ParticleSystem ps in particleSystems)
        {
            // Particle systems are found by child GameObject name; a child with any other name is
            // ignored.
            if (ps.gameObject.name == "Particle System")
            {
                _shotParticleSystem = ps;
            }
            else if (ps.gameObject.name == "Red_Dot_Laser_FX")
            {
                _aimParticleSystem = ps;
            }
        }

        _shotParticleSystem.Stop();
        _aimParticleSystem.startSize = 2.0f;
        // Scales playback so one full aim effect lasts aimDuration seconds. Example: a 1 s effect
        // with aimDuration 0.5 plays at speed 2.
        _aimParticleSystem.playbackSpeed = _aimParticleSystem.duration / aimDuration;
        _aimParticleSystem.Stop();
    }

    protected void GetOutAndAim() 
    {
        animator.SetInteger("leanInt", lean);
        animator.SetBool("stand", stand);
        animator.SetBool("mantle", mantle);
        animator.SetBool("full", full);

        Invoke("Appear", 0.15f);
        // AboutToShoot fires aimDuration seconds before each Shoot. Example: shootingRate 3 and
        // aimDuration 1 give aim cues at 2, 5, 8 s and shots at 3, 6, 9 s.
        InvokeRepeating("AboutToShoot", shootingRate - aimDuration, shootingRate);
        InvokeRepeating("Shoot", shootingRate, shootingRate);
        Warning();
    }

    static public void ClearAllStdSoldiers()
   {
        _allStdSoldiers.Clear();
    }

    public void Spawn(int spawnEvent, DefaultData defaultData, Hashtable modifiers) 
    {
        Spawn(spawnEvent);
        // Positive infinity marks that no death or damage has happened yet in this life.
        _lastDeathTime = float.PositiveInfinity;
        _lastDamageReceivedTime = float.PositiveInfinity;
        SetDefaultData(defaultData);
        ApplyModifiers(modifiers);

        // say is 0 to 3, so the fourth audio argument ranges from 0.3 to 1.2. Shield types outside
        // 0 to 3 play no spawn sound.
        int say = rnd.Next(4);

        switch (shieldType)
        {
            case 0:
                _audio.Play("enemySpeaking", gameObject.transform.position, false, 0.3f*(say+1), -1.0f);
                break;
            case 1:
                _audio.Play("soldierShieldAppear", gameObject.transform.position, false, 0.3f*(say+1), -1.0f);
                _shieldAS = _audio.Play("shieldStay", gameObject.transform.position, true, 0.0f, -1.0f);
                break;
            case 2:
                _audio.Play("superShieldSoldierAppear", gameObject.transform.position, false, 0.3f*(say+1), -1.0f);
                _shieldAS = _audio.Play("superShieldStay", gameObject.transform.position, true, 0.0f, -1.0f);
                break;
            case 3:
                _audio.Play("megaShieldSoldierAppear", gameObject.transform.position, false, 0.3f*(say+1), -1.0f);
                _shieldAS = _audio.Play("megaShieldStay", gameObject.transform.position, true, 0.0f, -1.0f);
                break;
        }

        // Must come after SetDefaultData and ApplyModifiers, because Reset reads initialHealth,
        // shieldType and shieldStepSize.
        Reset();
    }

    public override void ApplyDamage(float baseDamage, DamageType dmgType)
    {
        if (!_dying)
        {
            if (_shieldEnergy > 0.0f)
            {
                _audio.Play("enemyShieldHit", false, 0.0f, -1.0f);

                // While a shield is up, explosion damage only plays the hit sound; it reaches
                // neither the shield nor health.
                if (dmgType.GetDmgType() == DamageType.DmgType.DMGTYPE_EXPL) return;

                ShieldImpactEffect();

                float shieldE = _shieldEnergy;

                _shieldEnergy -= baseDamage;

                if (_shieldEnergy > 0.0f)
                {
                    // The floor is one step below the current level. Example: shieldType 3 and
                    // step 100 give energy 300 and floor 200; a 120 hit leaves 180, so the level
                    // drops to 2, the floor becomes 100 and the super shield loop plays.
                    if (_shieldEnergy <= _currentEnergyFloor)
                    {
                        --_currentShieldLevel;
                        _currentEnergyFloor = (_currentShieldLevel - 1) * shieldStepSize;
                        shield.renderer.material.SetFloat("_energy_waves", (float)(_currentShieldLevel));

                        _audio.Stop(_shieldAS);
                        _shieldAS = null;

                        switch (_currentShieldLevel)
                        {
                            case 1:
                                _shieldAS = _audio.Play("shieldStay", gameObject.transform.position, true, 0.0f, -1.0f);
                                break;
                            case 2:
                                _shieldAS = _audio.Play("superShieldStay", gameObject.transform.position, true, 0.0f, -1.0f);
                                break;
                        }
                        
                    }

                    // Damage fully absorbed by the shield does not touch health and sends no hit
                    // event.
                    return;
                }
                else
                {
                    if (_shieldAS != null) _audio.Stop(_shieldAS);
                    _shieldEnergy = 0.0f;
                    SetShieldActive(false);
                    _audio.Stop("shieldStay");
                    _audio.Play("shieldChange", false, 0.0f, -1.0f);

                    // Only the overflow past the remaining shield reaches health. Example: 50
                    // shield energy and an 80 hit leave 30 base damage for the resistance
                    // calculation.
                    baseDamage -= shieldE;
                }
            }

            float calculatedDamage = dmgType.CalcDamage(baseDamage, resistances);

            _health -= calculatedDamage;

            _lastDamageReceivedTime = Time.time;
            
            SpawnController.Instance.SpawnEvent(_spawnEvent, id, "hit");

            if (_health <= 0.0f)
            {
                Die();
            }
        }
    }
    
    public void Kill()
    {
        if (!_dying)
        {
            // Bypasses the shield and resistances entirely.
            _health = 0;
            _lastDamageReceivedTime = Time.time;
            Die();
        }
    }
    
    protected void SendDeadLevelEvent()
    {
        SpawnController.Instance.CheckLevelEvent("enemy_dead");
    }

    protected void Die()
    {
        // The _dying guard makes repeat calls no-ops until Reset clears it.
        if(!_dying) {
            _dying = true;
            animator.SetBool("die", true);
            CancelInvoke("Shoot");
            CancelInvoke("AboutToShoot");
            _shotParticleSystem.Stop();
            _shotParticleSystem.Clear();
            _aimParticleSystem.Stop();
            _aimParticleSystem.Clear();
            SetShieldActive(false);
            CancelWarning();
            Invoke("Disappear", 2.0f);
            
            _lastDeathTime = Time.time;
            SpawnController.Instance.SpawnEvent(_spawnEvent, id, "death");
            _player.SendMessage("EnemyKilled", this);
            _audio.Play("enemyDie", gameObject.transform.position, false, 0, -1);

            // About one death in five plays the extra voice line.
            int say = rnd.Next(5);
            if (say == 0)
            {
                _audio.Play("enemyCompDie", gameObject.transform.position, false, 1f, -1);
            }

            // The level event is delayed, so it is sent after the death spawn event and the player
            // notification.
            Invoke("SendDeadLevelEvent", 0.5f);
        }
    }
    
    protected void ShieldImpactEffect()
    {
        shield.renderer.material.SetFloat("_impacto", 1.0f);
        Invoke("CancelShieldImpactEffect", 0.5f);
    }
    
    protected void CancelShieldImpactEffect()
    {
        shield.renderer.material.SetFloat("_impacto", 0.0f);
    }

    public void Reset()
    {
        animator.SetBool("reset", true);
        animator.SetBool("die", false);
        _health = initialHealth;
        
        // Shield energy is shieldType full steps. With shieldType 0 the energy is 0, so
        // ApplyDamage skips the shield branch; the floor is then -shieldStepSize.
        _shieldEnergy = shieldType * shieldStepSize;
        _currentShieldLevel = shieldType;
        _currentEnergyFloor = (_currentShieldLevel - 1) * shieldStepSize;
        shield.renderer.material.SetFloat("_energy_waves", (float)(_currentShieldLevel));

        _hasShot = false;
        _dying = false;
        
        // Starts the timers again; Die cancelled them, so a dead soldier only resumes shooting
        // through Reset.
        GetOutAndAim();
    }

    static public List<StandardSoldierBehavior> GetSpawnedStdSoldiers()
    {
        List<StandardSoldierBehavior> stdSoldiers = new List<StandardSoldierBehavior>();

        foreach (StandardSoldierBehavior stdSoldier in _allStdSoldiers)
        {
            // _spawnEvent -1 marks a soldier that is free; any other value counts as spawned.
            if (stdSoldier._spawnEvent > -1)
            {
                stdSoldiers.Add(stdSoldier);
            }
        }

        return stdSoldiers;
    }

    static public StandardSoldierBehavior GetStdSoldierById(int id)
    {
        foreach (StandardSoldierBehavior stdSoldier in _allStdSoldiers)
        {
            // Returns the first match in registration order, or null if no soldier has the id.
            if (stdSoldier.id == id)
            {
                return stdSoldier;
            }
        }
        
        return null;
    }

    static public StandardSoldierBehavior GetStdSoldierByZone(string zone)
    {
        List<StandardSoldierBehavior> stdSoldiers = new List<StandardSoldierBehavior>();

        // Recogemos todos los soldados que están libres
        foreach (StandardSoldierBehavior stdSoldier in _allStdSoldiers)
        {
            if ((stdSoldier.zone == zone) && (stdSoldier._spawnEvent == -1))
            {
                stdSoldiers.Add(stdSoldier);
            }
        }

        // Elegimos un soldado de la lista de los que están libres de zona
        int count = stdSoldiers.Count;
        if (count <= 0)
        {
            return null;
        }
        else if (count == 1)
        {
            return stdSoldiers[0];
        }
        else
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so sel always
            // indexes the list.
            int sel = Random.Range(0, count);
            return stdSoldiers[sel];
        }
    }
}
