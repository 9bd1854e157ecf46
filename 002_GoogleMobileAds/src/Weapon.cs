/*
 * Base weapon holding inspector settings plus ammo and timing state; Init must run before
 * shooting. The base Shoot only enforces ammo and cadence and records the shot time. Subclasses
 * cast a ray from the screen point, set _lastShotPosition and pass the hit object to
 * ShootAtTarget. ShootAtTarget spends ammo, picks the HUD effect by the target's tag, applies
 * damage and reports the result to PlayerController. NoAmmo is the hook for running dry, and total
 * ammo and damage combine the weapon's values with the current character's modifiers.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
	public string name;
	public DamageType dmgType;
	public float damage;
	/// <summary>
	/// Minimum number of seconds between accepted shots, checked in Shoot.
	/// </summary>
	public float cadence;
	public int ammo;
	public int impacts;
	public float spread;
	public GameObject bulletPrefab;
	public GameObject shotPrefab;
	public GameObject shotHitPrefab;
	public GameObject shotElementPrefab;
	public GameObject shotDropshipPrefab;
	public string shotSound;
	public string mainSpriteName;
	public string glowSpriteName;
	public string buttonSpriteName;

	protected int _currentAmmo;
	protected float _lastShotTime;
	protected float _lastReloadTime;
	protected float _timeBetweenReloads;
	/// <summary>
	/// Minimum number of seconds between reloads; Init sets it to 1 and WeaponStandard.Reload
	/// checks it.
	/// </summary>
	protected float _reloadThreshold;
	protected int _numBulletsReloaded;
	protected Vector3 _lastShotPosition = Vector3.zero;

	/// <summary>
	/// Ammo starts at the weapon's own value, without the character bonus that GetTotalAmmo adds.
	/// </summary>
	public virtual void Init() {
		this._currentAmmo = this.ammo;
		this._lastShotTime = 0.0f;
		this._lastReloadTime = 0.0f;
		this._timeBetweenReloads = 0.0f;
		this._reloadThreshold = 1.0f;
	}

	/// <summary>
	/// Spends no ammo itself. With cadence 0.5 and a last shot at 10.0, a call at 10.3 fails
	/// because 0.3 &lt; 0.5. A call at 10.6 passes and records 10.6 as the new shot time.
	/// </summary>
	public virtual bool Shoot(Vector2 position) {
		if (this._currentAmmo > 0) {
			float elapsed = Time.time - this._lastShotTime;
			if (elapsed < this.cadence) {
				return false;
			}
			
			this._lastShotTime = Time.time;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// The base weapon reloads nothing and reports zero bullets.
	/// </summary>
	public virtual int Reload() {
		return 0;
	}

	public Vector3 GetLastShotPosition() {
		return this._lastShotPosition;
	}

	public int GetCurrentAmmo() {
		return this._currentAmmo;
	}

	#region Private

	protected int GetTotalAmmo() {
		// For example, ammo 12 plus a character addition of 3 gives 15.
		return PlayerController.Instance.GetCurrentCharacter().maxAmmoAddition + this.ammo;
	}

	protected float GetTotalDamage() {
		return PlayerController.Instance.GetCurrentCharacter().weaponDamageMultiplier * this.damage;
	}

	protected Vector3 GetShotPosition(Ray ray) {
		// The effect point is always 100 units along the ray, whatever the real hit distance.
		return ray.GetPoint(100.0f);
	}

	protected virtual void NoAmmo() { }

	protected virtual void ShootAtTarget(GameObject target) {
		this.ShootAtTarget(target, true);
	}

	/// <summary>
	/// Passing updateAmmo false lets a multi-impact shot spend ammo once per trigger; the flag is
	/// also forwarded to the HUD.
	/// </summary>
	protected virtual void ShootAtTarget(GameObject target, bool updateAmmo) {
		// Flag to notify if the shot achieved the target
		bool success = false;

		Vector3 lastShotPosition = this.GetLastShotPosition();

		// Update ammo if needed
		if (updateAmmo && !CheatManager.Instance.InfiniteAmmo) {
			this._currentAmmo--;
			if (this._currentAmmo <= 0) {
				this.NoAmmo();
			}
		}

		if (target != null) {
			// Test if we shot at some target with a damage controller
			DamageController controller = target.GetComponent<DamageController>();
			if (controller != null) {
				// The tag only chooses the effect: Enemy uses shotHitPrefab, SceneItem uses
				// shotElementPrefab, Dropship uses shotDropshipPrefab, and anything else uses
				// shotPrefab. Damage and success depend only on the DamageController being
				// present.
				if (target.tag == "Enemy") {
					HUDController.Instance.Shoot(lastShotPosition, this.shotHitPrefab, updateAmmo);
				}
				else if (target.tag == "SceneItem") {
					HUDController.Instance.Shoot(lastShotPosition, this.shotElementPrefab, updateAmmo);
				}
				else if (target.tag == "Dropship") {
					HUDController.Instance.Shoot(lastShotPosition, this.shotDropshipPrefab, updateAmmo);
				}
				else {
					HUDController.Instance.Shoot(lastShotPosition, this.shotPrefab, updateAmmo);
				}

				controller.ApplyDamage(GetTotalDamage(), this.dmgType);
				success = true;
			}
			// ... or not
			else {
				HUDController.Instance.Shoot(lastShotPosition, this.shotPrefab, updateAmmo);
			}
		}
		// ... or not
		else {
			HUDController.Instance.Shoot(lastShotPosition, this.shotPrefab, updateAmmo);
		}
		
		// Notify the player controller
		PlayerController.Instance.ShotEvent(success);
	}

	#endregion

}
