/*
 * Animates a line filling in and out, with a point at its tip, when the object is shown or hidden.
 * The smooth enable and disable calls start a timed animation, Update drives the fill through an
 * animation curve, and the menu controller, if set, is told when the object starts and stops
 * moving.
 */
using UnityEngine;

public class MarkerLineAppear : AbstractAppear {
	public UISprite line;
	public UISprite point;
	public float duration;
	public AnimationCurve animationCurve;
	public MenuController menuController;
	
	protected bool _isAnimating;
	protected bool _forwards;
	protected float _animationStartTime;
	
	public override void SmoothEnable () {
		base.SmoothEnable ();
		if (gameObject.activeInHierarchy) {
			return;
		}
		
		DisabledState ();
		gameObject.SetActive (true);
		StartAnimation (forwards:true);
	}

	public override void SmoothDisable () {
		base.SmoothDisable ();
		if (!gameObject.activeInHierarchy) {
			return;
		}
		StartAnimation (forwards:false);
	}
	
	protected void StartAnimation (bool forwards) {
		_isAnimating = true;
		_forwards = forwards;
		// Real time keeps the animation running while the time scale is zero.
		_animationStartTime = Time.realtimeSinceStartup;
		if (menuController != null) {
			menuController.SetMoving (gameObject, true);
		}
		if (forwards) {
			point.alpha = 1;
		}
	}
	
	protected void DisabledState () {
		point.alpha = 0;
		line.fillAmount = 0;
	}
	
	protected void UpdateFill (float t) {
		float percent = animationCurve.Evaluate(t);
		line.fillAmount = percent;
	}
	
	protected void Update () {
		if (!_isAnimating) {
			return;
		}
		float elapsedTime = Time.realtimeSinceStartup - _animationStartTime;
		if (elapsedTime > duration) {
			_isAnimating = false;
			if (menuController != null) {
				menuController.SetMoving (gameObject, false);
			}
			if (!_forwards) {
				point.alpha = 0;
				gameObject.SetActive (false);
			}
		}
		if (!_forwards) {
			// When played in reverse with duration 0.5 and 0.2 s elapsed, t is 0.6 instead of 0.4.
			elapsedTime = duration - elapsedTime;
		}
		UpdateFill (elapsedTime/duration);
	}
}
