/*
 * Holds default stats for any kind of enemy, filled from a JSON object by LoadData, which reads
 * each field from its own key with GetInt or GetFloat.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

/// <summary>
/// Default data.
///  defines sets of default values for attributes of every kind of enemies (soldiers or bosses)
/// </summary>
[Serializable]
public class DefaultData: ImportData
{
	/// <summary>
	/// These initializers hold only until LoadData runs, since LoadData assigns every field.
	/// </summary>
	public int health = -1;
	public int damage = -1;
	public float initTime = -1f;
	public float cadence = -1f;

	public int dropHealth = 0;
	public int dropEnergy = 0;

	public int healthPickup;
	public int energyPickup;
	public int bonusPickup;

	public int skillRes = 0;
	public int projectileRes = 0;
	public int explosionRes = 0;

	public int shieldStepSize;

	public void LoadData(JSONObject data)
	{
		health = GetInt(data, "health", 1);
		damage = GetInt(data, "damage", 1);
		// Some keys differ from field names: initTime reads initial_time, and the three pickup
		// fields read the keys ending in _pu.
		initTime = GetFloat(data, "initial_time", 1f);
		cadence = GetFloat(data, "cadence", 3f);

		dropHealth = GetInt(data, "drop_health", 0);
		dropEnergy = GetInt(data, "drop_energy", 0);

		healthPickup = GetInt(data, "health_pu", 50);
		energyPickup = GetInt(data, "energy_pu", 50);
		bonusPickup = GetInt(data, "bonus_pu", 5);

		skillRes = GetInt(data, "skill_res", 0);
		projectileRes = GetInt(data, "projectile_res", 0);
		explosionRes = GetInt(data, "explosion_res", 0);

		shieldStepSize = GetInt(data, "shield_step_size", 0);
	}
}
