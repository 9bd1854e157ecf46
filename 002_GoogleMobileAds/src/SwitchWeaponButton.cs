/*
 * Shows a weapon on a switch button by setting its glow and main sprites from a Weapon's sprite
 * names, and forwards Activate and Deactivate messages to the weapon sprite's object.
 */
using UnityEngine;

public class SwitchWeaponButton : MonoBehaviour {
	
	public SpriteChanger weapon;
	public SpriteChanger glow;

	public void SwitchWeapon(Weapon newWeapon) {
		glow.SetSprite(newWeapon.glowSpriteName);
		weapon.SetSprite(newWeapon.mainSpriteName);
	}

	public void Activate () {
		weapon.gameObject.SendMessage("Activate");
	}

	public void Deactivate () {
		weapon.gameObject.SendMessage("Deactivate");
	}
}
