/*
 * Slides a widget in from one screen edge and back out by driving its anchor offsets each frame
 * from positionCurve over duration seconds of real time. Initialize runs once and records the
 * widget's size and resting offset. SmoothEnable parks the widget off-screen and starts a forward
 * run, and SmoothDisable starts a backward one. Update samples the curve through UpdateAnchors and
 * deactivates the object when a backward run ends.
 */
using UnityEngine;

/*
 * Fully self-controlled anchor-appearing object (Only active in its Update loop). Follows its own animation curve
 * which has to go from 0 to 1 in x axe.
 */
[RequireComponent(typeof(UIWidget))]
public class AnchorAppear : AbstractAppear {
	
	public enum AppearDirection {
		FROM_TOP,
		FROM_BOTTOM,
		FROM_LEFT,
		FROM_RIGHT,
	};
	
	public AnimationCurve positionCurve;
	
	public AppearDirection direction;
	
	public float duration;

	protected bool _hasInitialized = false;
	protected UIWidget _widget;
	protected bool _isAnimating;
	protected bool _forwards;
	/// <summary>
	/// Real-time start of the current run; ReverseAnimation shifts it so that elapsed time keeps
	/// matching the position.
	/// </summary>
	protected float _animationStartTime;
	
	protected int _initialSize;
	protected int _initialOffset;
	/// <summary>
	/// How far the widget's moving edge travels from off-screen to its resting offset.
	/// </summary>
	protected int _deltaPosition;

	public MenuController menuController;
	
	public override void SmoothEnable(){
		base.SmoothEnable ();
		if (gameObject.activeInHierarchy) {
			// Still hiding: turn back
			if (this._isAnimating && !this._forwards) {
				this.ReverseAnimation ();
			}
			return;
		}
		gameObject.SetActive (true);
		if (!this._hasInitialized) {
			this.Initialize();
		}
		
		this.SetDisabledPosition ();
		this.StartAnimation (true);
	}
	
	public override void SmoothDisable(){
		base.SmoothDisable ();
		if (!gameObject.activeInHierarchy) {
			return;
		}
		this.StartAnimation (false);
	}
	
	protected void StartAnimation (bool forwards) {

		this._isAnimating = true;
		this._forwards = forwards;
		// Real time keeps the slide running even when Time.timeScale is zero.
		this._animationStartTime = Time.realtimeSinceStartup;
		if (this.menuController != null) {
			this.menuController.SetMoving (gameObject, true);
		}
	}
	
	protected void UpdateAnchors (float t) {
		// Example for FROM_BOTTOM with height 100 and resting offset 20: delta is 120, so curve 0
		// gives -100 (just below the edge) and curve 1 gives 20, the resting offset.
		int newPosition = Mathf.FloorToInt(this.positionCurve.Evaluate(t) * this._deltaPosition - _initialSize);

		if (this.direction == AppearDirection.FROM_TOP || this.direction == AppearDirection.FROM_RIGHT) {
			newPosition = -newPosition;
		}

		switch (this.direction) {
		case AppearDirection.FROM_TOP:			
			this._widget.topAnchor.absolute = newPosition;
			// For FROM_TOP and FROM_RIGHT the moving anchor is the outer edge, so the inner edge
			// sits one size lower or further left.
			this._widget.bottomAnchor.absolute = newPosition - _initialSize;
			break;
		case AppearDirection.FROM_BOTTOM:
			this._widget.bottomAnchor.absolute = newPosition;
			this._widget.topAnchor.absolute = newPosition + _initialSize;
			break;
		case AppearDirection.FROM_LEFT:
			this._widget.leftAnchor.absolute = newPosition;
			this._widget.rightAnchor.absolute = newPosition + _initialSize;
			break;
		case AppearDirection.FROM_RIGHT:
			this._widget.rightAnchor.absolute = newPosition;
			this._widget.leftAnchor.absolute = newPosition - _initialSize;
			break;
		}

		this._widget.UpdateAnchors ();
	}
	
	protected void SetDisabledPosition () {
		switch (this.direction) {
		case AppearDirection.FROM_TOP:
			this._widget.topAnchor.absolute = this._initialSize;
			this._widget.bottomAnchor.absolute = 0;
			break;
		case AppearDirection.FROM_BOTTOM:
			this._widget.bottomAnchor.absolute = -this._initialSize;
			this._widget.topAnchor.absolute = 0;
			break;
		case AppearDirection.FROM_LEFT:
			this._widget.leftAnchor.absolute = -this._initialSize;
			this._widget.rightAnchor.absolute = 0;
			break;
		case AppearDirection.FROM_RIGHT:
			this._widget.rightAnchor.absolute = this._initialSize;
			this._widget.leftAnchor.absolute = 0;
			break;
		}
		
	}
	
	/// <summary>
	/// Flips direction and rewinds the start time so the run resumes at the mirrored point. For
	/// example, 0.3 s into a 1 s hide becomes 0.7 s into the show, which samples the same position.
	/// </summary>
	protected void ReverseAnimation () {
		
		this._forwards = !this._forwards;
		
		float now = Time.realtimeSinceStartup;
		
		float t = now - this._animationStartTime;
		float tR = this.duration - t;
		
		this._animationStartTime = now - tR;
	}
	
	protected void Initialize () {
		this._hasInitialized = true;
		this._widget = GetComponent<UIWidget>();
		
		switch (this.direction) {
		case AppearDirection.FROM_TOP:
			this._initialSize = this._widget.height;
			this._initialOffset = this._widget.topAnchor.absolute;
			break;
		case AppearDirection.FROM_BOTTOM:
			this._initialSize = this._widget.height;
			this._initialOffset = this._widget.bottomAnchor.absolute;
			break;
		case AppearDirection.FROM_LEFT:
			this._initialSize = this._widget.width;
			this._initialOffset = this._widget.leftAnchor.absolute;
			break;
		case AppearDirection.FROM_RIGHT:
			this._initialSize = this._widget.width;
			this._initialOffset = this._widget.rightAnchor.absolute;
			break;
		}
		
		// FROM_TOP and FROM_RIGHT positions are negated in UpdateAnchors, so they travel the other way to their offset
		this._deltaPosition = (this.direction == AppearDirection.FROM_TOP || this.direction == AppearDirection.FROM_RIGHT ? -this._initialOffset : this._initialOffset) + this._initialSize;
	}
	
	protected void Awake () {
		
		// Awake and SmoothEnable both call Initialize behind this flag, so size and offset are
		// captured once, from the first layout.
		if (!this._hasInitialized) {
			this.Initialize();
		}
		
	}
	
	protected void Update () {
		
		if (!this._isAnimating) {
			return;
		}
		
		// find the current time
		float now = Time.realtimeSinceStartup;
		
		float currentAnimationTime = now - this._animationStartTime;
		
		// Once elapsed time passes duration, the run is marked done and the menu is released; a
		// finished backward run also hides the object.
		if (currentAnimationTime > this.duration) {
			this._isAnimating = false;
			if (this.menuController != null) {
				this.menuController.SetMoving (gameObject, false);
			}

			if (!_forwards) {
				gameObject.SetActive(false);
			}
		}
		
		if (!this._forwards) {
			// reverse the animation
			currentAnimationTime = this.duration - currentAnimationTime;
		}
		
		// Example: with duration 0.5, 0.1 s into a hide the time becomes 0.4, so the curve is read
		// at 0.8, near the shown end.
		this.UpdateAnchors (currentAnimationTime / this.duration);
	}
}
