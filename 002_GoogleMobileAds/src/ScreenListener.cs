using UnityEngine;

// Told by SceneController when the screen size changes.
public interface ScreenListener {
	void OnScreenSizeChange(Vector2 newScreenSize);
}
