using UnityEngine;

// Anything shots, skills and explosions can hurt; DamageController hands damage on through it.
public interface IDamagable {
	void ApplyDamage(float baseDamage, DamageType dmgType);
}
