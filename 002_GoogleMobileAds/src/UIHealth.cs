/*
 * Health icon whose sprite switches between a white and a translucent tint and can blink. While it
 * blinks, a 1.5 second colour tween runs from the base colour to red, then the sprite snaps back
 * and the tween starts again. _initialColor holds that base colour and is shared by Darken,
 * Lighten and the blink loop. Neighbouring icons are found by index in the static allHealths list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHealth : UICollectible {
	public static List<UIHealth> allHealths = null;
	
	#region Colors
	
	private static Color redLightColor = Color.red;
	private static Color redDarkColor = new Color(255f / 255, 0.0f, 0.0f, 0.3137255f);
	
	public Color darkColor = new Color(255f / 255, 255f / 255, 255f / 255, 0.3137255f);
	public Color lightColor = Color.white;
	
	#endregion
	
	#region Blinking
	
	private bool _blinking = false;
	private Color _initialColor;
	
	#endregion
	
	public void Start() {
		
	}
	
	public override void Darken() {
		this._initialColor = this.darkColor;
		this.sprite.color = this._initialColor;
	}
	
	public override void Lighten() {
		this._initialColor = this.lightColor;
		this.sprite.color = this._initialColor;
	}
	
	public override UICollectible GetItem(int id) {
		try {
			return allHealths[id];
		}
		catch {
			return null;
		}
	}
	
	public void StartBlinking() {
		if (!this._blinking) {
			this._blinking = true;
			// The base colour is chosen by alpha: a fully opaque sprite counts as lit, and any
			// other alpha counts as dark.
			this._initialColor = this.sprite.color.a == 1.0f ? this.lightColor : this.darkColor;
			this.RepeatBlinking();
		}
	}
	
	public void StopBlinking() {
		if (this._blinking) {
			this._blinking = false;
			// Only a sprite exactly at opaque red goes back to lightColor; any other colour,
			// including one mid-tween, becomes darkColor.
			if (this.sprite.color == redLightColor) {
				this.sprite.color = lightColor;
			}
			else {
				this.sprite.color = darkColor;
			}
		}
	}
	
	private void RepeatBlinking() {
		TweenColor tween = UITweener.Begin<TweenColor>(this.sprite.gameObject, 1.5f);
		tween.from = this._initialColor;
		// The red target keeps the base colour's alpha: lit goes to opaque red, dark goes to
		// translucent red.
		tween.to = tween.from == this.lightColor ? redLightColor : redDarkColor;
		EventDelegate oneShotDelegate = new EventDelegate(this.TweenFinished);
		// One-shot, so each cycle's callback is removed after it fires and callbacks do not pile
		// up on the reused tween.
		oneShotDelegate.oneShot = true;
		tween.onFinished.Add(oneShotDelegate);
	}
	
	/// <summary>
	/// StopBlinking only clears the flag, so the current tween still finishes here and restores the
	/// base colour without restarting.
	/// </summary>
	private void TweenFinished() {
		this.sprite.color = this._initialColor;
		if (this._blinking) {
			this.RepeatBlinking();
		}
	}
}
