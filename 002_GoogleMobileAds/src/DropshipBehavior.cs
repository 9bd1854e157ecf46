/*
 * Drives a boss that turns visible shortly after spawning, shoots the player on a repeating timer,
 * and can only lose hull health once every child DamagableElement is broken. Reset sets hull
 * health to half of initialHealth and splits the same amount evenly across the components.
 * Breaking a component swaps its material, plays a hit animation and restarts the shooting timer.
 * Animation events sequence sounds, one-time help messages, the start of shooting and the death
 * cleanup that ends in a level event and Die. Every state change reaches the HUD as a
 * PlayerController boss event.
 */
using System.Collections;
using UnityEngine;

public class DropshipBehavior : BossBehavior
{
    protected DamagableElement[] _components;

    public Material regularMaterial;	
	public Material shineMaterial;	
	public Material damagedMaterial;	
	
	public GameObject[] damagableComponents;
	
	public GameObject explosionPrefab;
	
	public ParticleSystem[] shotPS;
	public GameObject flare;
	
	protected bool _firstAppearMsg = true;
	protected bool _firstEnginesMsg = true;

	protected string _appearMsg = "DESTROY THE ENGINES!";
	protected string _enginesMsg = "DEFEAT WASP!";
	
	protected override void Awake()
	{
		base.Awake();
		name = "Dropship";
		
		// Skill damage is marked fully resisted, so ApplyDamage returns before touching health for
		// that type.
		_maxResDict[(int) DamageType.DmgType.DMGTYPE_SKILL] = true;
				
		// The animator stays off until Reset enables it during Spawn, so no animation plays before
		// spawning.
		animator.enabled = false;
		explosionPrefab.SetActive(false);		
		StopShotParticles();
	}
	
	protected override void Start()
	{
		_playerController = PlayerController.Instance;		
		_hudController = HUDController.Instance.gameObject;
		
		if (_audio == null)
		{
			_audio = AudioController.Instance;
		}
		
		SetVisible(false);	
		// Reset divides by the number of components gathered here, so Spawn relies on Start having
		// run first.
		_components = GetComponentsInChildren<DamagableElement>();
	}	
	
	protected void PlayShotParticles()
	{
		foreach (ParticleSystem ps in shotPS)
		{
			ps.Play();
		}
	}
	
	protected void StopShotParticles()
	{
		foreach (ParticleSystem ps in shotPS)
		{
			ps.Stop();
		}	
	}
	
	public override void Spawn (int spawnEvent, DefaultData defaultData, Hashtable modifiers)
	{		
		base.Spawn(spawnEvent, defaultData, modifiers);
		// Appear is delayed by 0.15 s, so renderers and colliders come on only after Reset has set
		// the animator and health.
		Invoke("Appear", 0.15f);
		Reset();		
		
		_playerController.OnBossEvent(new BossSpawnEvent(this));		
		// The ratio 1.0 matches the starting state, because the bar treats half of initialHealth
		// as full.
		_playerController.OnBossEvent(new BossHealthEvent(this, 1.0f));	
		_playerController.OnBossEvent(new BossWeakPointEvent(this, ComponentsAvailable()));
	}
	
	public void ComponentBroken(string name)
	{
		Debug.Log("Broken: " + name);
		
		StopShotParticles();
		// Cancelling before re-invoking keeps a single shooting schedule: the next shot comes 3 s
		// after each break, then every 6 s.
		CancelInvoke("Shoot");
		InvokeRepeating("Shoot", 3.0f, 6);
		
		_audio.Play("DropshipComponentExplode");
		
		int idx = -1;
		
		switch(name)
		{
		case "MLEFT1":
			animator.SetInteger("hit", 1);
			idx = 0;
			break;
		case "MRIGHT1":
			animator.SetInteger("hit", 2);
			idx = 1;
			break;
		case "MLEFT2":
			animator.SetInteger("hit", 1);
			idx = 2;
			break;
		case "MRIGHT2":
			animator.SetInteger("hit", 2);
			idx = 3;
			break;
		}
		
		// Names outside the four cases keep idx at -1, so the material is not swapped, but the
		// break still counts in the checks below.
		if (idx >= 0)
		{
			var renderer2 = damagableComponents[idx].GetComponent<SkinnedMeshRenderer>();	
			renderer2.material = damagedMaterial;
		}
		
		// Once all components are broken, enabling every child BoxCollider exposes the hull, the
		// only stage in which ApplyDamage lowers health.
		if (!AreComponentsAvailable())
		{
			if (_firstEnginesMsg)
			{
				_firstEnginesMsg = false;
				HUDController.Instance.ShowHelpMessage(_enginesMsg);
			}
			
			BoxCollider [] c = GetComponentsInChildren<BoxCollider>();
			
			foreach(BoxCollider cs in c)
			{
				cs.enabled = true;	
			}
		}
		
		_playerController.OnBossEvent(new BossWeakPointEvent(this, ComponentsAvailable()));		
	}
	
	protected void Reset()
	{
		animator.enabled = true;
		animator.SetBool("die", false);
		animator.SetInteger("speed", 1);
		animator.SetInteger("direction", 1);
		animator.SetBool("reload", false);
		animator.SetInteger("hit", 0);
		
		_hasShot = false;
		_dying = false;
		_appearing = true;
		_health = initialHealth / 2;
		
		// Example: initialHealth 400 with 4 components gives hull health 200 and 50 per component.
		var r = initialHealth / (2 * _components.Length);
		
		foreach (DamagableElement c in _components)
		{
			c.Health = r;
		}
	}
		
	protected void Reload()
	{
		StopShotParticles();
		animator.SetBool("reload", true);
	}
	
	protected void Shoot()
	{
		Debug.Log("Shoot");
		PlayShotParticles();
		_audio.Play("DropshipAttack");
		Invoke("Reload", 1);
		_playerController.ApplyDamage(this.gameObject);	
	}
	
	/// <summary>
	/// Die runs only during the death sequence, and clearing the flag keeps base Die from running
	/// twice.
	/// </summary>
	protected override void Die()
	{		
		if (_dying == true)
		{
			base.Die();
			_dying = false;
		}
	}
	
	protected void Appear()
	{
		SetVisible(true);
		
		foreach (DamagableElement d in _components)
		{
			d.EnableColliders();	
		}
		
		flare.SetActive(true);
	}
	
	protected void SetVisible(bool visible)
	{	
		_isVisible = visible;
				
		Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.enabled = visible;
		}
	}
	
	protected int ComponentsAvailable ()
	{
		int r = 0;
		
		foreach(DamagableElement c in _components)
		{
			if (!c.IsBroken)
			{
				r++;	
			}
		}
		
		return r;
	}
	
	protected bool AreComponentsAvailable ()
	{		
		foreach(DamagableElement c in _components)
		{
			if (!c.IsBroken)
			{
				return true;
			}
		}
		
		return false;
	}
	
	
	public override void ApplyDamage (float baseDamage, DamageType dmgType)
	{
		if (_maxResDict[(int) dmgType.GetDmgType()]) return;
		
		// Hull damage is ignored while any component is still intact.
		if (AreComponentsAvailable()) return;
		
		var dmg = dmgType.CalcDamage(baseDamage, resistances);
		
		_health -= dmg;
		_health = Mathf.Clamp (_health, 0f, initialHealth);
		
		AudioController.Instance.Play("DropshipComponentHit");
		
		// Example: _health 100 with initialHealth 400 reports 100 / 200 = 0.5.
		_playerController.OnBossEvent(new BossHealthEvent(this, _health / (initialHealth / 2)));
		
		// The _dying flag keeps later hits at zero health from re-triggering the explosion and
		// rescheduling PreDie.
		if (_health <= 0 && _dying == false)
		{
			explosionPrefab.SetActive(true);
			
			// PreDie starts the die animation, whose events run OnDeathInitEvent and then
			// OnDeathEndEvent.
			Invoke("PreDie", 0.3f);
		   	_dying = true;
			
        }
		
		_lastDamageReceivedTime = Time.time;
		
		SpawnController.Instance.SpawnEvent(_spawnEvent, this.id, "hit");
	}
	
	protected void PreDie()
	{
		animator.SetBool("die", true);
		
		ParticleSystem [] ps = GetComponentsInChildren<ParticleSystem>();
		
		foreach(ParticleSystem p in ps)
		{
			p.Stop();	
		}
	}
	
	/// ANIMATION EVENTS
	
	/// APPEAR
	
	void OnAppearInitEvent ()
	{
		_audio.Play("DropshipApproach");
	}
	
	void OnAppearEndEvent ()
	{	
		if (_firstAppearMsg)
		{
			_firstAppearMsg = false;
			HUDController.Instance.ShowHelpMessage(_appearMsg);
		}
		
		_audio.Play("DropshipAppear");		
		// Shooting first starts here, 3 s after the appear animation ends.
		InvokeRepeating("Shoot", 3.0f, 6);
		_audio.Play("DropshipStay", true);	
	}
	
	
	// IDLE
	
	void OnIdleInitEvent()
	{
		
	}
	void OnIdleEndEvent()
	{
		
	}

	// HIT
	
	void OnHitLeftEvent()
	{
		animator.SetInteger("hit", 0);	
	}
	
	void OnHitRightEvent()
	{
		animator.SetInteger("hit", 0);	
	}
	
	// RELOAD
	void OnReloadInitEvent()
	{
		_audio.Play("DropshipReloadInit");
	}
	
	void OnReloadEndEvent()
	{
		_audio.Play("DropshipReloadEnd");
		animator.SetBool("reload", false);
	}
	// DIE
	
	void OnDeathInitEvent()
	{
		flare.SetActive(false);
		
		foreach(DamagableElement c in _components)
		{
			c.Finish();
		}
		
		_audio.Play("DropshipExplode");
		// Clearing die right after the death animation starts stops it from re-entering.
		animator.SetBool("die", false);
				
		CancelInvoke("Shoot");
		_audio.Stop("DropshipStay");
	}	
	
	void OnDeathEndEvent()
	{
		SpawnController.Instance.CheckLevelEvent("boss_dead");
		Die();	
	}
}
