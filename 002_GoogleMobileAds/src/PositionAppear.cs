/*
 * Slides a widget in and out by tweening its local position between where it was placed and a
 * point one widget width or height off to one side. Awake records both positions and hooks
 * OnTweenFinished to the TweenPosition. SmoothEnable activates the object at the hidden position
 * and tweens it in, while SmoothDisable tweens it out. The finish handler then deactivates the
 * object once it rests at the hidden position. An optional MenuController is told when movement
 * starts and stops.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(TweenPosition))]
public class PositionAppear : AbstractAppear {

    public MenuController menuController;

	public AppearDirection appearDirection;

	protected UIWidget _widget;

	protected TweenPosition _positionTween;

	protected Vector3 _enabledPosition;
	protected Vector3 _disabledPosition;

	public enum AppearDirection {
		FROM_TOP,
		FROM_BOTTOM,
		FROM_LEFT,
		FROM_RIGHT
	}
	
	public override void SmoothEnable() {
		base.SmoothEnable();
		if(gameObject.activeInHierarchy) {
			return;
		}
		// Setup initial position
		gameObject.SetActive(true);
		transform.localPosition = _disabledPosition;
		// Animation start
		StartAnimation(true);
	}

	public override void SmoothDisable() {
		base.SmoothDisable();
		if(!gameObject.activeInHierarchy) {
			return;
		}
		// Animation start
		StartAnimation(false);
	}

	protected void StartAnimation(bool forwards) {
		Vector3 targetPosition = forwards ? _enabledPosition : _disabledPosition;
		// Reuses the duration set on the component so every slide takes the same time.
		_positionTween = TweenPosition.Begin(gameObject, _positionTween.duration, targetPosition);
		if(menuController != null) {
		    menuController.SetMoving(gameObject, true);
		}
	}

	protected void OnTweenFinished() {
		if(menuController != null) {
		    menuController.SetMoving(gameObject, false);
		}
		if(transform.localPosition == _disabledPosition) {
			gameObject.SetActive(false);
		}
	}

	protected void Awake () {
		_widget = GetComponent<UIWidget>();
		_enabledPosition = gameObject.transform.localPosition;
		_disabledPosition = _enabledPosition;
		// Compute enabled and disabled positions
		switch(appearDirection) {
			case AppearDirection.FROM_BOTTOM:
				// Example: a widget at (0, 50) with height 100 starts hidden at (0, -50) when it
				// appears from the bottom.
				_disabledPosition -= new Vector3(0f, _widget.height);
				break;
			case AppearDirection.FROM_TOP:
				_disabledPosition += new Vector3(0f, _widget.height);
				break;
			case AppearDirection.FROM_LEFT:
				_disabledPosition -= new Vector3(_widget.width, 0f);
				break;
			case AppearDirection.FROM_RIGHT:
				_disabledPosition += new Vector3(_widget.width, 0f);
				break;
		}
		// Assign tween component and add listener
		_positionTween = GetComponent<TweenPosition>();
		_positionTween.onFinished.Add(new EventDelegate(OnTweenFinished));
	}
}
