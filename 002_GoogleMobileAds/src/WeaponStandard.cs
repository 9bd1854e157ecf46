/*
 * Default weapon: shots spend ammo through ShootAtTarget, and an empty clip asks the HUD for a
 * reload instead of switching weapons. Reload refills to the character-adjusted total at most once
 * per _reloadThreshold seconds and returns the number of bullets added.
 */
using UnityEngine;

public class WeaponStandard : Weapon {
	public override void Init() {
		base.Init();
		this.dmgType = new DamageTypeProjectile();
	}
	
	protected override void NoAmmo() {
		HUDController.Instance.MustReload();
	}
	
	public override bool Shoot(Vector2 position) {
		if (base.Shoot(position)) {
			Ray bulletRay = Camera.main.ScreenPointToRay(position);
			this._lastShotPosition = this.GetShotPosition(bulletRay);
			RaycastHit hit;
			GameObject target = null;
			if (Physics.Raycast(bulletRay, out hit)) {
				target = hit.collider.gameObject;
			}
			
			this.ShootAtTarget(target);
			AudioController.Instance.Play("standardShot");
			return true;
		}

		// The empty-click sound plays only when the shot was refused for lack of ammo, not because
		// of cadence.
		if (this._currentAmmo <= 0) {
			AudioController.Instance.Play("noAmmoShot");
		}
		
		return false;
	}
	
	public override int Reload() {
		AudioController ac = AudioController.Instance;
		
		this._timeBetweenReloads = Time.time - this._lastReloadTime;
		this._numBulletsReloaded = 0; // PlayerController adds up what each reload returns
		// With a threshold of 1, a reload at 5.0 after one at 4.5 gives 0.5 and returns 0.
		// Otherwise, a total of 15 with 4 left returns 11.
		if (this._timeBetweenReloads > this._reloadThreshold) {
			this._numBulletsReloaded += this.GetTotalAmmo() - this._currentAmmo;
			this._currentAmmo = this.GetTotalAmmo();
			HUDController.Instance.ReloadAmmo();
			ac.Play("weaponReload");
			
			// Characters 0 to 3 get their own reload voice line; any other index plays only the
			// weapon sound.
			switch (PlayerController.Instance.currentCharacter) {
			case 0:
				ac.Play("AmpReload");
				break;
			case 1:
				ac.Play("StoneWallReload");
				break;
			case 2:
				ac.Play("ShadeReload");
				break;
			case 3:
				ac.Play("MassReload");
				break;
			}
			
			this._lastReloadTime = Time.time;
			PlayerController.Instance.ReloadEvent();
		}
		
		return this._numBulletsReloaded;
	}
}
