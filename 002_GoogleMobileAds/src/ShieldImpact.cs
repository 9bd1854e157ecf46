/*
 * Shows a UI effect anchored at the bottom-left for duration seconds, copying position's x and y
 * straight into the anchor's relative offset every frame.
 */
using UnityEngine;

public class ShieldImpact : MonoBehaviour {

	public Vector3 position;
	public float duration = 0.01f;
	
	public Camera mainCamera;
	
	private UIAnchor _anchor;
	
	private void Start() {
        // Destroy by time.
        Destroy(gameObject, duration);
		_anchor = GetComponent<UIAnchor>();
		_anchor.side = UIAnchor.Side.BottomLeft;
		_anchor.relativeOffset = Vector2.zero;
	}
	
	private void Update() {
        _anchor.relativeOffset.x = position.x;
        _anchor.relativeOffset.y = position.y;
	}
}
