/*
 * Fades a widget in or out with its TweenAlpha. The object is turned on before a fade-in and off
 * after a fade-out finishes, and a set menuController is told when the fade starts and stops.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(TweenAlpha))]
public class AlphaAppear: AbstractAppear {

	public MenuController menuController;

	protected UIWidget _widget;
	protected TweenAlpha _alphaTween;

	public override void SmoothEnable(){
		base.SmoothEnable ();
		// Already visible, so there is nothing to fade in.
		if (gameObject.activeInHierarchy) {
			return;
		}
		gameObject.SetActive (true);
		_widget.alpha = 0f;

		StartAnimation (true);
	}
	
	public override void SmoothDisable(){
		base.SmoothDisable ();
		if (!gameObject.activeInHierarchy) {
			return;
		}
		StartAnimation (false);
	}

	protected void StartAnimation(bool forwards){
		
		float endAlpha = forwards ? 1f : 0f;
		
		// Begin reuses the tween's own duration, so that inspector value sets the fade speed.
		this._alphaTween = TweenAlpha.Begin (this.gameObject, this._alphaTween.duration, endAlpha);

		if(this.menuController != null) {
			this.menuController.SetMoving (gameObject, true);
		}
	}

	protected void OnTweenFinished () {
		if(this.menuController != null) {
			this.menuController.SetMoving (gameObject, false);
		}

		// A target alpha of 0 marks a finished fade-out.
		if(this._alphaTween.to == 0) {
			this.gameObject.SetActive (false);
		}
	}

	protected void Awake () {
		this._widget = GetComponent<UIWidget> ();
		this._alphaTween = GetComponent<TweenAlpha> ();

		this._alphaTween.onFinished.Add (new EventDelegate (OnTweenFinished));
	}

	protected void Update () {
		
	}
}
