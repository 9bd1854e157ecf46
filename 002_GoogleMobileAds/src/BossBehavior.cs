using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BossBehavior : SoldierBehavior, IDamagable
{
	public string name;
	protected static BossBehavior _boss = null;
	protected static List<BossBehavior> _bosses = new List<BossBehavior>();
	protected Dictionary<int, bool> _maxResDict = new Dictionary<int, bool>();
	protected bool _appearing = false;
	protected  static PlayerController _playerController = null;

	/// <summary>
	/// Awake this instance.
	/// Adds boss to boss´s list and sets boss references
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (_boss == null)
		{
			_boss = this;
		}

		_bosses.Add(this);
		_maxResDict[(int)DamageType.DmgType.DMGTYPE_SKILL] = false;
		_maxResDict[(int)DamageType.DmgType.DMGTYPE_EXPL] = false;
		_maxResDict[(int)DamageType.DmgType.DMGTYPE_PROJ] = false;
		_playerController = PlayerController.Instance;
	}

	/// <summary>
	/// Appear this instance.
	/// Adds appear function to the boss behavior and turn on its animator
	/// </summary>
	protected override void Appear()
	{
		animator.enabled = true;
		base.Appear();
	}

	/// <summary>
	/// Disappear this instance.
	/// Adds disappear function to the boss behavior and turn off its animator
	/// </summary>
	protected override void Disappear()
	{
		animator.enabled = false;
		base.Disappear();
	}

	/// <summary>
	/// Die this instance.
	/// When boss dies, stops the music and disappears
	/// </summary>
	protected virtual void Die()
	{
		_audio.Stop("ambient");
		_audio.Stop(Application.loadedLevelName);
		_audio.Play("bossFinished", false);
		Disappear();
	}

	/// <summary>
	/// Applies the damage from an enemy.
	/// </summary>
	/// <param name="baseDamage">Amount of damage.</param>
	/// <param name="dmgType">Type of damage.</param>
	public override void ApplyDamage(float baseDamage, DamageType dmgType)
	{
		int index = (int) dmgType.GetDmgType();
		if (_maxResDict[index] == true)
		{
			return;
		}

		if (!_dying)
		{
			float dmg = dmgType.CalcDamage(baseDamage, resistances);
			_health -= dmg;
			_lastDamageReceivedTime = Time.time;
			SpawnController.Instance.SpawnEvent(_spawnEvent, id, "hit");
			if (_health <= 0f)
			{
				Die();
			}
		}
	}

	/// <summary>
	/// Spawn the specified spawnEvent, defaultData and modifiers.
	/// </summary>
	/// <param name="spawnEvent">Spawn event.</param>
	/// <param name="defaultData">Default data.</param>
	/// <param name="modifiers">Modifiers.</param>
	public virtual void Spawn(int spawnEvent, DefaultData defaultData, Hashtable modifiers)
	{
		Spawn(spawnEvent); //sets _spawnEvent
		_boss= this;
		SetDefaultData(defaultData);
		ApplyModifiers(modifiers);
	}
    
	/// <summary>
	/// Collects the boss´s references given its id
	/// </summary>
	/// <returns>The boss by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public static BossBehavior GetBossById(int id)
	{
		foreach(BossBehavior boss in _bosses)
		{
			if (boss.id == id)
			{
				return boss;
			}
		}
		return null;
	}

	/// <summary>
	/// Collects the boss´s references given its zone
	/// </summary>
	/// <returns>The boss by zone.</returns>
	/// <param name="zone">Zone.</param>
	public static BossBehavior GetBossByZone(String zone){
		return null;
	}

	/// <summary>
	/// Gets the boss
	/// </summary>
	/// <returns>The boss.</returns>
	public static BossBehavior GetBoss()
	{
		return _boss;
	} 

	/// <summary>
	/// Clears the bosses.
	/// </summary>
	public static void ClearBosses()
	{
		_boss = null;
		_bosses.Clear();
	}

	/// <summary>
	/// Restart the boss
	/// </summary>
	public virtual void Restart()
	{
		_boss = null;
		_bosses.Clear();
	}
}
