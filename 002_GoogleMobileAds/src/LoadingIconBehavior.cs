/*
 * Turns the attached sprite's transform in fixed steps on a real-time timer, restarting the timer
 * each time the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class LoadingIconBehavior : MonoBehaviour {

	public float updateTime;
	protected float _lastUpdate;
	protected UISprite _sprite;
	
	// Use this for initialization
	protected void Start () {
		_sprite = GetComponent<UISprite>();
	}
	
	protected void OnEnable() {
		_lastUpdate = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	protected void Update () {
		// Uses unscaled real time, so it keeps turning while the game's time scale is zero.
		if(Time.realtimeSinceStartup - _lastUpdate > updateTime) {
			Rotate();
			_lastUpdate = Time.realtimeSinceStartup;
		}
	}
	
	protected void Rotate() {
		// A 30-degree step gives twelve steps per full turn.
		_sprite.transform.Rotate(0, 0, -30);
		
	}
}
