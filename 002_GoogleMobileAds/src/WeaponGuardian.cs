/*
 * Single-shot weapon: each accepted trigger casts one ray from the screen point, and ShootAtTarget
 * spends one round. A trigger with no ammo left switches back to the standard weapon.
 */
using UnityEngine;

public class WeaponGuardian : Weapon {
	public override void Init() {
		base.Init();
		this.dmgType = new DamageTypeProjectile();
	}
	
	protected override void NoAmmo() {
		PlayerController.Instance.SetStandardWeapon();
	}
	
	public override bool Shoot(Vector2 position) {
		if (this._currentAmmo <= 0) {
			this.NoAmmo();
			return false;
		}
		
		if (base.Shoot(position)) {
			AudioController.Instance.Play("guardianShot");

			Ray bulletRay = Camera.main.ScreenPointToRay(position);
			this._lastShotPosition = this.GetShotPosition(bulletRay);
			RaycastHit hit;
			GameObject target = null;
			if (Physics.Raycast(bulletRay, out hit)) {
				target = hit.collider.gameObject;
			}
			
			// The one-argument overload spends ammo, so no count is kept here.
			this.ShootAtTarget(target);
			
			return true;
		}
		
		return false;
	}
}
