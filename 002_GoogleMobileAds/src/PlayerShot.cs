/*
 * Places a short-lived particle effect over a world position. Start schedules destruction after
 * duration seconds, and each frame Update converts position to the main camera's viewport
 * coordinates for the anchor offset, starting the particles once.
 */
using UnityEngine;

[RequireComponent(typeof(UIAnchor))]
public class PlayerShot : MonoBehaviour {

	public Vector3 position;
	public float duration = 0.01f;
	
	public Camera mainCamera;
	private UIAnchor _anchor;
	
	private bool _isParticlePlaying;
	
	private void Start() {
        // Destroy by time.
        Destroy(gameObject, duration);
		_anchor = GetComponent<UIAnchor>();
		_anchor.side = UIAnchor.Side.BottomLeft;
		_anchor.relativeOffset = new Vector2(2, 0);
		if(mainCamera == null) {
			mainCamera = Camera.main;
		}
	}
	
	private void Update() {
		Vector3 pos = mainCamera.WorldToViewportPoint(position);
        _anchor.relativeOffset.x = pos.x;
        _anchor.relativeOffset.y = pos.y;
		if(!_isParticlePlaying) {
			particleSystem.Play();
			_isParticlePlaying = true;
		}
	}
}
