/*
 * A breakable part with health that takes typed damage and explodes the first time its health
 * falls below zero. Exploding spawns the explosion prefab, tells a DropshipBehavior on root which
 * part broke, starts the smoke that Start stopped, and disables the collider. Colliders also start
 * disabled, so EnableColliders must be called before hits can land.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamagableElement : MonoBehaviour, IDamagable
{
	public GameObject root;
	public GameObject smokePrefab;
	public GameObject explosionPrefab;
	/// <summary>
	/// Passed to DropshipBehavior.ComponentBroken to say which part broke; new hides the inherited
	/// Object.name.
	/// </summary>
	public new string name = string.Empty;
	protected bool _broken = false;
	/// <summary>
	/// Starts at zero, so unless Health is set first, any hit with positive damage pushes it below
	/// zero and breaks the part.
	/// </summary>
	protected float _health = 0f;
	protected Dictionary<int, bool> _maxResDict = new Dictionary<int, bool>();
	/// <summary>
	/// Indexed by DmgType: skill, projectile, explosion; zero entries leave base damage unreduced.
	/// </summary>
	protected float[] resistances = new float[3];

	public bool IsBroken
	{
		get
		{
			return _broken;
		}
	}

	public float Health
	{
		get
		{
			return _health;
		}
		
		set
		{
			_health = value;
		}
	}
	
	void Start()
	{
		ParticleSystem[] smokes = smokePrefab.GetComponents<ParticleSystem>();
		foreach (ParticleSystem smoke in smokes)
		{
			smoke.Stop();
		}

		// A true entry would make ApplyDamage ignore that damage type entirely.
		_maxResDict[(int) DamageType.DmgType.DMGTYPE_SKILL] = false;
		_maxResDict[(int) DamageType.DmgType.DMGTYPE_EXPL] = false;
		_maxResDict[(int) DamageType.DmgType.DMGTYPE_PROJ] = false;
		DisableColliders();
	}

	/// <summary>
	/// Invokes the explosion.
	/// </summary>
	protected void Explode()
	{
		Instantiate(explosionPrefab, transform.position, transform.rotation);
		_broken = true;

		DropshipBehavior db = root.GetComponent<DropshipBehavior>();
		if (db != null)
		{
			db.ComponentBroken(this.name);
		}
		ParticleSystem[] smokes = smokePrefab.GetComponents<ParticleSystem>();
		foreach (ParticleSystem smoke in smokes)
		{
			smoke.Play();
		}

		GetComponent<Collider>().enabled = false;
		AudioController.Instance.Play("barrelExplode", false);
	}

	public void Finish()
	{
		smokePrefab.SetActive(false);
	}

	public void EnableColliders()
	{
		GetComponent<Collider>().enabled = true;
	}

	public void DisableColliders()
	{
		GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// Applies the damage.
	/// </summary>
	/// <param name="baseDamage">Damage.</param>
	/// <param name="dmgType">Type of damage.</param>
	public void ApplyDamage(float baseDamage, DamageType dmgType)
	{
		int index = (int) dmgType.GetDmgType();
		if (_maxResDict[index] == true)
		{
			return;
		}

		float dmg = dmgType.CalcDamage(baseDamage, resistances);
		_health -= dmg;

		AudioController.Instance.Play("DropshipComponentHit", false);

		// The check is strictly below zero: with health 10, a hit of 10 leaves 0 and nothing
		// happens, and the next hit breaks it; _broken keeps the explosion to one time.
		if (_health < 0 && !_broken)
		{
			Explode();
		}
	}
}
