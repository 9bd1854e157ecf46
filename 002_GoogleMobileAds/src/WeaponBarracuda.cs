/*
 * Spread weapon: each accepted trigger spends one round but fires several rays, one per impact.
 * Each ray is moved diagonally by spread pixels in a random direction. When ammo runs out, it
 * falls back to the standard weapon.
 */
using UnityEngine;

public class WeaponBarracuda : Weapon {
	private System.Random _rnd;

	public override void Init() {
		base.Init();
		this.dmgType = new DamageTypeProjectile();
		this._rnd = new System.Random();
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
			AudioController.Instance.Play("barracudaShot");

			// Ammo is counted here once per trigger, so ShootAtTarget gets updateAmmo false. The
			// HUD still drops by one even with infinite ammo.
			if (!CheatManager.Instance.InfiniteAmmo) this._currentAmmo--;
			HUDController.Instance.UpdateAmmo(-1);
			if (this._currentAmmo == 0) {
				this.NoAmmo();
			}

			for (int i = 0; i < this.impacts; i++) {
				Vector2 bulletPosition = new Vector2(position.x, position.y);
				if (this.spread > 0) {
					// The remainder of Next(100) divided by 4 picks the corner, and each corner is
					// equally likely because 100 divides by 4. For example, 37 gives 1, which
					// moves by +spread in x and -spread in y.
					int rnd = this._rnd.Next(100);
					switch (rnd % 4) {
						case 0: { 
							bulletPosition.x += this.spread;
							bulletPosition.y += this.spread;
						} break;

						case 1: {
							bulletPosition.x += this.spread;
							bulletPosition.y -= this.spread;
						} break;

						case 2: {
							bulletPosition.x -= this.spread;
							bulletPosition.y += this.spread;
						} break;

						case 3: {
							bulletPosition.x -= this.spread;
							bulletPosition.y -= this.spread;
						} break;
					}
				}

				Ray bulletRay = Camera.main.ScreenPointToRay(bulletPosition);
				this._lastShotPosition = this.GetShotPosition(bulletRay);
				RaycastHit hit;
				GameObject target = null;
				if (Physics.Raycast(bulletRay, out hit)) {
					target = hit.collider.gameObject;
				}
				
				// Each ray calls ShootAtTarget, so a trigger with five impacts reports five shot
				// events to PlayerController.
				this.ShootAtTarget(target, false);
			}
			
			return true;
		}
		
		return false;
	}
}
