/*
 * Anchors a UI effect once, in Start, at the main camera's viewport point for a world position;
 * this component neither moves it later nor destroys it.
 */
using UnityEngine;

[RequireComponent(typeof(UIAnchor))]
public class ShockwaveLoad : MonoBehaviour {

	public Vector3 position;
	public float duration = 0.01f;
	
	private UIAnchor _anchor;
	
	private void Start() {
		_anchor = GetComponent<UIAnchor>();
		_anchor.side = UIAnchor.Side.BottomLeft;
		_anchor.relativeOffset = Vector2.zero;
		// Placement
	    Vector3 pos = Camera.main.WorldToViewportPoint(position);
	    _anchor.relativeOffset.x = pos.x;
	    _anchor.relativeOffset.y = pos.y;
	}
	
	private void Update() {
	    
	}
}
