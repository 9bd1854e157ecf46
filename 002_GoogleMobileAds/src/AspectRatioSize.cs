/*
 * Runs on Awake and sizes the widget from the inspector value chosen for the main camera's aspect
 * ratio.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class AspectRatioSize : MonoBehaviour {

	public Vector2 size_5_4;
	public Vector2 size_4_3;
	public Vector2 size_16_10;
	public Vector2 size_16_9;

	protected UIWidget _widget;

	protected void Awake () {
		this._widget = GetComponent<UIWidget> ();

		Rect pixelRect = Camera.main.pixelRect;
		float ratio = pixelRect.width / pixelRect.height;
		Vector2 size = Vector2.zero;
		
		// The first listed ratio not below the screen's, 16:9 for any wider screen (1366x768)
		if (ratio <= (float)5 / 4) {
			size = this.size_5_4;
		} else if (ratio <= (float)4 / 3) {
			size = this.size_4_3;
		} else if (ratio <= (float)16 / 10) {
			size = this.size_16_10;
		} else {
			size = this.size_16_9;
		}

		// The cast truncates each dimension, so 120.9 becomes 120.
		this._widget.width = (int)size.x;
		this._widget.height = (int)size.y;

	}
}
