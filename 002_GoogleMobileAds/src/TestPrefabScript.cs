using UnityEngine;

// This script keeps the player healed and filled with mana for testing.
public class TestPrefabScript : MonoBehaviour {

	// Set to false to function as the original game.
	public bool beInvincible = true;

	void Start()
	{}

	void Update() {
		if(beInvincible) {
			PlayerController.Instance.Heal(50);
			PlayerController.Instance.Energize(50);
		}
	}
}
