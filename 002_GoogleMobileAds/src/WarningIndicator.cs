using UnityEngine;

// Direction indicator of an enemy that can blend its sprite colour, e.g. while the enemy aims.
public class WarningIndicator : DirectionIndicator {

	protected Color _fromColor;
	protected Color _toColor;
	protected float _transitionDuration;
	protected float _transitionStart = -1f;

	public void StartTransition(Color from, Color to, float duration) {
		_fromColor = from;
		_toColor = to;
		_transitionDuration = duration;
		_transitionStart = Time.time;
		UpdateTransition();
	}

	protected override void Update() {
		base.Update();
		UpdateTransition();
	}

	// Keeps the fading alpha the base class sets.
	protected void UpdateTransition() {
		if(_transitionStart < 0f) {
			return;
		}
		float t = _transitionDuration > 0f ? (Time.time - _transitionStart) / _transitionDuration : 1f;
		Color c = Color.Lerp(_fromColor, _toColor, t);
		c.a = sprite.alpha;
		sprite.color = c;
		if(t >= 1f) {
			_transitionStart = -1f;
		}
	}
}
