/*
 * Toggles the target's alpha between 1 and 0 every blinkRate seconds until duration passes. Then
 * it raises OnBlinkFinished and removes either the whole object or only itself.
 */
using UnityEngine;

public class BlinkBehavior : MonoBehaviour {

	public delegate void BlinkFinished (BlinkBehavior blink);
	public event BlinkFinished OnBlinkFinished;

	public UIWidget target;
	public float duration;
	public float blinkRate;

	public bool destroyObject = true;

	protected float _aliveTime;

	private float _timeSinceLastBlink;

	private bool _visible = true;

	protected virtual void Start () {
		this._aliveTime = 0;
		this._timeSinceLastBlink = 0f;
	}

	protected virtual void Update () {

		this._aliveTime += Time.deltaTime;
		this._timeSinceLastBlink += Time.deltaTime;
		// Destroy after the animation has finished
		if (this._aliveTime > this.duration) {
			// The event is raised before destruction, so handlers can still read this component.
			if(OnBlinkFinished != null) {
				OnBlinkFinished (this);
			}
			if(destroyObject){
				Destroy (this.gameObject);
			}else{
				// Leaves the target visible even when the blinking stopped in an off phase.
				target.alpha = 1;
				Destroy (this);
			}
		}

		else if (_timeSinceLastBlink > blinkRate) {
			Blink ();
			_timeSinceLastBlink = 0;
		}

	}

	private void Blink(){

		_visible = !_visible;

		if (_visible) {
			target.alpha = 1;
		} else {
			target.alpha = 0;
		}
	}
}
