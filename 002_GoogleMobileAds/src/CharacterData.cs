/*
 * Per-character stat block whose total health and energy add the bonuses reported by
 * EnhancementsController to the base maximums.
 */
using UnityEngine;

public class CharacterData : MonoBehaviour
{
	public enum CharacterName{
		Amp,
		StoneWall,
		Shade,
		Mass
	}

	public CharacterName characterName; //used as id
	public int maxAmmoAddition;
	public float maxEnergy = 100;
	public float shieldCoolDownKick = 1f;
	public float shieldCoolDownSpeed = 1f;
	public float shockWaveCoolDownKick = 1f;
	public float shockWaveCoolDownSpeed = 30f;
	public float weaponDamageMultiplier = 1f;
	public float maxHealth = 10f;
	public float shockwaveDamage = 1000;

	/// <summary>
	/// Example: maxHealth 10 with 5 extra health returns 15.
	/// </summary>
	public float GetTotalHealth()
	{
		return maxHealth + EnhancementsController.Instance.GetExtraHealth();
	}

	public float GetTotalEnergy()
	{
		return maxEnergy + EnhancementsController.Instance.GetExtraEnergy();
	}
}
