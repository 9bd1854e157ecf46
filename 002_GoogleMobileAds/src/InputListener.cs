using UnityEngine;

// Told by InputController and HUDController of each input event.
public interface InputListener {
	void OnInput(InputEvent inputEvent);
}
