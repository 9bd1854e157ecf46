/*
 * Burst weapon: each accepted trigger spends one round and schedules delayed shots, one per
 * impact, spaced 0.1 seconds apart. Every delayed shot casts its own ray at the stored screen
 * position and hits through ShootAtTarget without spending ammo.
 */
using UnityEngine;

public class WeaponReaper : Weapon {
	private const float _burstThreshold = 0.1f;
	private Vector2 _shotPosition;

	public override void Init() {
		base.Init();
		this.dmgType = new DamageTypeProjectile();
	}

	private void BurstShot() {
		Ray bulletRay = Camera.main.ScreenPointToRay(this._shotPosition);
		this._lastShotPosition = this.GetShotPosition(bulletRay);
		RaycastHit hit;
		GameObject target = null;
		if (Physics.Raycast(bulletRay, out hit)) {
			target = hit.collider.gameObject;
		}
		
		this.ShootAtTarget(target, false);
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
			AudioController.Instance.Play("reaperShot");

			if (!CheatManager.Instance.InfiniteAmmo) this._currentAmmo--;
			HUDController.Instance.UpdateAmmo(-1);
			if (this._currentAmmo == 0) {
				this.NoAmmo();
			}

			// Invoke cannot pass arguments, so the position is kept in a field, and a new trigger
			// during a burst moves the remaining shots of the earlier burst.
			this._shotPosition = position;
			for (int i = 0; i < this.impacts; i++) {
				// With 3 impacts the shots are scheduled 0, 0.1 and 0.2 seconds after the trigger.
				base.Invoke("BurstShot", i * WeaponReaper._burstThreshold);
			}
			
			return true;
		}
		
		return false;
	}
}
