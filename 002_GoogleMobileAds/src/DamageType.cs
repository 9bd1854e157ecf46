using UnityEngine;

/// <summary>
/// Defines 3 subclases of damage type.
/// </summary>
public abstract class DamageType
{
	// Indexes the resistance arrays: skill, projectile, explosion.
	public enum DmgType { DMGTYPE_SKILL = 0, DMGTYPE_PROJ = 1, DMGTYPE_EXPL = 2 }

	/// <summary>
	/// Calcs the damage depending on the resistances that an enemy has to a certain damage type.
	/// </summary>
	/// <returns>The damage.</returns>
	/// <param name="baseDamage">Base damage.</param>
	/// <param name="resistances">Resistances.</param>
	abstract public float CalcDamage(float baseDamage, float[] resistances);

	/// <summary>
	/// Gets the type of the damage.
	/// </summary>
	/// <returns>The damage type.</returns>
	abstract public DmgType GetDmgType();
}

/// <summary>
/// Damage type explotion.
/// </summary>
public class DamageTypeExplosion : DamageType
{
	/// <summary>
	/// Calcs the damage depending on the resistances that an enemy has to a certain damage type.
	/// </summary>
	/// <returns>The damage.</returns>
	/// <param name="baseDamage">Base damage.</param>
	/// <param name="resistances">Resistances.</param>
	override public float CalcDamage(float baseDamage, float[] resistances)
	{
		if (resistances == null || resistances.Length == 0)
		{
			return baseDamage;
		}

		float calc = baseDamage - resistances[(int)GetDmgType()];
		return (calc < 0f)? 0f: calc;
	}

	/// <summary>
	/// Gets the type of the damage.
	/// </summary>
	/// <returns>The damage type.</returns>
	override public DmgType GetDmgType()
	{
		return DmgType.DMGTYPE_EXPL;
	}
}

/// <summary>
/// Damage type projectile.
/// </summary>
public class DamageTypeProjectile : DamageType
{
	/// <summary>
	/// Calcs the damage depending on the resistances that an enemy has to a certain damage type.
	/// </summary>
	/// <returns>The damage.</returns>
	/// <param name="baseDamage">Base damage.</param>
	/// <param name="resistances">Resistances.</param>
	override public float CalcDamage(float baseDamage, float[] resistances)
	{
		if (resistances == null || resistances.Length == 0)
		{
			return baseDamage;
		}

		float calc = baseDamage - resistances[(int)GetDmgType()];
		return (calc < 0f)? 0f: calc;
	}

	/// <summary>
	/// Gets the type of the damage.
	/// </summary>
	/// <returns>The damage type.</returns>
	override public DmgType GetDmgType()
	{
		return DmgType.DMGTYPE_PROJ;
	}
}

/// <summary>
/// Damage type skill.
/// </summary>
public class DamageTypeSkill : DamageType
{
	/// <summary>
	/// Calcs the damage depending on the resistances that an enemy has to a certain damage type.
	/// </summary>
	/// <returns>The damage.</returns>
	/// <param name="baseDamage">Base damage.</param>
	/// <param name="resistances">Resistances.</param>
	override public float CalcDamage(float baseDamage, float[] resistances)
	{
		if (resistances == null || resistances.Length == 0)
		{
			return baseDamage;
		}

		float calc = baseDamage - resistances[(int)GetDmgType()];
		return (calc < 0f)? 0f: calc;
	}

	/// <summary>
	/// Gets the type of the damage.
	/// </summary>
	/// <returns>The damage type.</returns>
	override public DmgType GetDmgType()
	{
		return DmgType.DMGTYPE_SKILL;
	}
}
