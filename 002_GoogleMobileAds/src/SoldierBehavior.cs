/*
 * Enemy soldier built on the spawn base class. Each instance adds itself to a static list in
 * Awake, and the static lookups search that list to find free or spawned soldiers by zone, id or
 * spawn state. Level data sets the stats through SetDefaultData, and ApplyModifiers then adjusts
 * them, so SetDefaultData must run first to create the resistance array. Every frame LateUpdate
 * watches the animator and shows the shield again when a looping state settles with energy left. A
 * shot plays the aim effect and HUD warning first; Shoot then sends damage to the player, and
 * Disappear returns the soldier to its starting pose, free for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Animator))]
public class SoldierBehavior : SpawnBehavior, IDamagable
{
	
	#region Variables
	/// <summary>
	/// Compared exactly with the zone string given to GetSoldierByZone.
	/// </summary>
	public string zone;
	
	// Shots
	public float damage; // Base damage
	/// <summary>
	/// Seconds the shot particle effect plays before StopParticleSystem is invoked.
	/// </summary>
	public float shotDuration = 0.1f;
	public float aimDuration = 0.5f;
	
	// Health, Shield & Resistances
	public float initialHealth;
	public float shieldStepSize;
	public int shieldType;
	
	// Pattern
	public float firstShotTime;
	public float shootingRate;
	
	// Drop and score
	public int dropHealth;
	public int score;
	
	// Resistances
	public float[] resistances;
	
	// Visualization
	public byte depth;
	public GameObject shieldSlot;
	public GameObject shield;
	
	
	// Components
	protected System.Random rnd = new System.Random();
	/// <summary>
	/// Fetched in Awake, and fetched again by UpdateAnimator after ClearAllSoldiers has set it to
	/// null.
	/// </summary>
	protected Animator animator;
	/// <summary>
	/// Static registry shared by every soldier; entries are added one by one in Awake and only
	/// removed all at once by ClearAllSoldiers.
	/// </summary>
	protected static List<SoldierBehavior> _allSoldiers = new List<SoldierBehavior>(); // Maintainig a list is faster than calling FindObjectOfType
	/// <summary>
	/// Recorded in Awake and restored by Disappear, so a recycled soldier comes back at the spot
	/// where it was placed.
	/// </summary>
	protected Vector3 _initialPosition;
	protected Quaternion _initialRotation;
	// Health & Shield status
	protected float _health;
	protected float _shieldEnergy;
	// Soldier state
	protected bool _hasShot;
	protected bool _dying;
	protected ParticleSystem _shotParticleSystem;
	protected ParticleSystem _aimParticleSystem;
	// Controllers
	protected GameObject _player;
	protected GameObject _hudController;
	
	//-- Animations
	protected AnimatorStateInfo _previousState;
	/// <summary>
	/// Compared with the current state hash so the shield check runs once per state change, not
	/// every frame.
	/// </summary>
	protected int _previousStateHash;
	protected AnimatorStateInfo _currentState;
	protected int _currentStateHash;
	
	// Modifyable parameters
	protected int _currentShieldLevel;
	protected float _currentEnergyFloor;  // Minimum quantity of shield energy that can be drained in case of explosion
	
	#endregion
	
	#region Base Methods
	
	/// <summary>
	/// Captures the placed transform before anything moves the soldier, and registers it so the
	/// static lookups see it even while it is hidden.
	/// </summary>
	protected virtual void Awake()
	{
		_initialPosition = transform.position;
		_initialRotation = transform.rotation;
		animator = gameObject.GetComponent<Animator>();
		_allSoldiers.Add(this);
	}
	
	protected override void Start()
	{
		base.Start();
		_player = PlayerController.Instance.gameObject;
		_hudController = HUDController.Instance.gameObject;
		// The base Start has already fetched the audio controller; this only fills it in if that
		// fetch returned null.
		if(_audio == null) _audio = AudioController.Instance;
		// Soldiers start hidden with their colliders off; Appear shows them again.
		SetVisible(false);
	}
	
	protected void LateUpdate()
	{
		UpdateAnimator();
	}
	
	#endregion
	
	#region Custom Methods
	
	protected void UpdateAnimator()
	{
		// Re-fetches the animator after ClearAllSoldiers has set the reference to null.
		if(animator == null)
		{
			animator = gameObject.GetComponent<Animator>();
		}
		
		// Clears the reset flag as soon as the next state is tagged Start, so the flag does not
		// stay set once the transition has begun.
		if(animator.GetNextAnimatorStateInfo(0).IsTag("Start"))
		{
			animator.SetBool("reset",false);
		}
		
		_currentState = animator.GetCurrentAnimatorStateInfo(0);
		_currentStateHash = _currentState.nameHash;
		
		// When entering in idle state, show the shield it it still has energy
		if(_currentStateHash != _previousStateHash && !animator.IsInTransition(0))
		{
			if(_currentState.IsTag("Loop"))
			{
				if(_shieldEnergy > 0)
				{
					SetShieldActive(true);
				}
			}
			
			// The hash is recorded only when no transition is running, so during a blend the old
			// hash is kept and the check repeats until the new state settles.
			_previousState = _currentState;
			_previousStateHash = _currentStateHash;
		}
	}
	
	protected void SetShieldActive(bool visible)
	{
		shield.SetActive(visible);
	}
	
	protected void ActivateShield()
	{
		if(shieldSlot != null)
		{
			Vector3 target = Vector3.zero; // Center of the camera 
			Vector3 shieldPos = shieldSlot.transform.position;
			
			// A unit vector from the slot toward the world origin. For example, a slot at (0,0,10)
			// with scale 1 gives direction (0,0,-1) and a shield at (0,0,9.2).
			Vector3 _direction = (target - shieldPos).normalized;
			float scale = transform.localScale.x;
			Vector3 _position = shieldPos + (_direction * 0.8f * scale);
			
			// We update shield position
			shield.transform.position = _position;
			
			// Update shield rotation
			Quaternion _rotation = Quaternion.LookRotation(Vector3.up,-_direction);
			// Sets the shield's forward axis to world up and points its up axis away from the
			// origin.
			shield.transform.rotation = _rotation;
		}
		// Runs even when there is no slot; the shield then keeps its last position.
		shield.SetActive(true);
	}
	
	protected void Shoot()
	{
		// If either effect is missing, the soldier neither shoots nor damages the player, and
		// _hasShot stays false.
		if(_aimParticleSystem == null || _shotParticleSystem == null) return;
		
		// We finish aiming, so there will be no more warnings
		_aimParticleSystem.Stop();
		_aimParticleSystem.Clear();
		
		// Start a shot
		_shotParticleSystem.Play(false);
		
		// Invoke finds the method by its name, so renaming StopParticleSystem would leave the shot
		// effect playing.
		Invoke("StopParticleSystem", shotDuration);
		
		// SendMessage calls the player's ApplyDamage by name and passes this soldier's GameObject
		// as the source.
		_player.SendMessage("ApplyDamage",gameObject);
		
		_hasShot = true;
	}
	
	protected void StopParticleSystem()
	{
		if(_shotParticleSystem == null) return;
		_shotParticleSystem.Stop();
		_shotParticleSystem.Clear();
	}
	
	protected void Warning()
	{
		// Passes this GameObject so the HUD can tell which soldier the message is about.
		_hudController.SendMessage("Warning",gameObject);
	}
	
	protected void AboutToShoot()
	{
		if(_aimParticleSystem == null) return;
		_aimParticleSystem.Play();
		_hudController.SendMessage("EnemyAboutToShoot",gameObject);
	}
	
	protected void CancelWarning()
	{
		_hudController.SendMessage("CancelWarning",gameObject);
	}
	
	/// <summary>
	/// Setting _spawnEvent back to -1 makes GetSoldierByZone treat the soldier as free and makes
	/// GetSpawnedSoldiers skip it.
	/// </summary>
	protected virtual void Disappear()
	{
		SetVisible(false);
		_spawnEvent = -1;
		transform.position = _initialPosition;
		transform.rotation = _initialRotation;
	}
	
	protected virtual void Appear()
	{
		SetVisible(true);
	}
	
	// Data coming from XML asset
	protected void SetDefaultData(DefaultData data)
	{
		// Only health, damage, cadence, health drop and shield step are copied. The resistances
		// field is rebuilt as a new three-slot array indexed by damage type, and ApplyModifiers
		// later writes into it.
		initialHealth = data.health;
		damage = data.damage;
		shootingRate = data.cadence;
		dropHealth = data.dropHealth;
		shieldStepSize = data.shieldStepSize;
		resistances = new float[3];
		resistances[(int)DamageType.DmgType.DMGTYPE_EXPL] = data.explosionRes;
		resistances[(int)DamageType.DmgType.DMGTYPE_PROJ] = data.projectileRes;
		resistances[(int)DamageType.DmgType.DMGTYPE_SKILL] = data.skillRes;
	}
	
	protected void ApplyModifiers(Hashtable modifiers)
	{
		// Each entry maps a stat name to an operator and value pair handled by ApplyModifier. For
		// example, "health" with {"*","2"} turns an initialHealth of 50 into 100. Unknown keys are
		// ignored.
		foreach(DictionaryEntry entry in modifiers)
		{
			string key = (string)entry.Key;
			switch(key)
			{
			case "damage":
				damage = ApplyModifier(damage,(string[])entry.Value);
				break;
			case "health":
				initialHealth = ApplyModifier(initialHealth,(string[])entry.Value);
				break;
			case "initial_time":
				initialTime = ApplyModifier(initialTime,(string[])entry.Value);
				break;
			case "skill_res":
				resistances[(int)DamageType.DmgType.DMGTYPE_SKILL] = ApplyModifier(resistances[(int)DamageType.DmgType.DMGTYPE_SKILL],(string[])entry.Value);
				break;
			case "projectile_res":
				resistances[(int)DamageType.DmgType.DMGTYPE_PROJ] = ApplyModifier(resistances[(int)DamageType.DmgType.DMGTYPE_PROJ],(string[])entry.Value);
				break;
			case "explosion_res":
				resistances[(int)DamageType.DmgType.DMGTYPE_EXPL] = ApplyModifier(resistances[(int)DamageType.DmgType.DMGTYPE_EXPL],(string[])entry.Value);
				break;
			case "shield_step_size":
				shieldStepSize = ApplyModifier(shieldStepSize,(string[])entry.Value);
				break;
			default:
				break;
			}
		}
	}
	
	#endregion
	
	#region Static Methods
	
	/// <summary>
	/// Nulls each animator so UpdateAnimator fetches it again, then empties the list; the static
	/// lookups find nothing until new soldiers run Awake.
	/// </summary>
	public static void ClearAllSoldiers()
	{
		foreach(SoldierBehavior s in _allSoldiers)
		{
			s.animator = null;
		}
		_allSoldiers.Clear();
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Hides the base method without adding anything, so a call through either type records the
	/// event id and the spawn time.
	/// </summary>
	new public void Spawn(int spawnEvent)
	{
		base.Spawn(spawnEvent);
	}

	/// <summary>
	/// Virtual with an empty body, so a soldier type that does not override it ignores damage.
	/// </summary>
	public virtual void ApplyDamage(float baseDamage, DamageType dmgType)
	{

	}
	
	public bool HasShot()
	{
		return _hasShot;
	}
	
	/// <summary>
	/// Gets all spawned soldiers
	/// </summary>
	/// <returns>List of all spawned soldiers</returns>
	public static List<SoldierBehavior> GetSpawnedSoldiers()
	{
		// A soldier counts as spawned when _spawnEvent is above -1. Each call returns a fresh
		// list, so callers can change it without touching the registry.
		List<SoldierBehavior> soldiers = new List<SoldierBehavior>();
		foreach(SoldierBehavior s in _allSoldiers)
		{
			if(s._spawnEvent > -1)
			{
				soldiers.Add(s);
			}
		}
		return soldiers;
	}
	
	public static SoldierBehavior GetSoldierById(int id)
	{
		// Linear scan; the first soldier with a matching id is returned, or null if none matches.
		foreach(SoldierBehavior s in _allSoldiers)
		{
			if(s.id == id)
			{
				return s;
			}
		}
		return null;
	}
	
	/// <param name="zone">The zone of the stage</param>
	/// <returns>A soldier that is not spawned</returns>
	public static SoldierBehavior GetSoldierByZone(string zone)
	{
		// Candidates are unspawned soldiers in exactly this zone. With none it returns null, with
		// one it returns that soldier, and otherwise it makes a uniform pick with Unity's
		// Random.Range, whose integer form excludes the upper bound.
		List<SoldierBehavior> availableSoldiers = new List<SoldierBehavior>();
		foreach(SoldierBehavior sb in _allSoldiers)
		{
			if(sb.zone == zone && sb._spawnEvent == -1)
			{
				availableSoldiers.Add(sb);
			}
		}
		
		int ssCount = availableSoldiers.Count;
		if(ssCount == 0) return null;
		if(ssCount == 1) return availableSoldiers[0];
		
		int rnd = UnityEngine.Random.Range(0, ssCount);
		return availableSoldiers[rnd];
	}
	
	public static void SetAllDefaultData(DefaultData data)
	{

	}
	#endregion
}
