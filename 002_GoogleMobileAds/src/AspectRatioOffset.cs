/*
 * Runs once on Awake and adds an offset to the object's local position. The offset is the one set
 * for the main camera's aspect ratio when that ratio equals 5:4, 4:3, 16:10 or 16:9 exactly; any
 * other ratio adds nothing.
 */
using UnityEngine;

public class AspectRatioOffset : MonoBehaviour {

	public Vector3 offset_5_4;
	public Vector3 offset_4_3;
	public Vector3 offset_16_10;
	public Vector3 offset_16_9;

	protected void Awake () {
		Vector3 initialPosition = this.transform.localPosition;

		Rect pixelRect = Camera.main.pixelRect;
		float ratio = pixelRect.width / pixelRect.height;
		Vector3 delta = Vector3.zero;
		
		if (ratio == (float)5 / 4) {
			delta = this.offset_5_4;
		} else if (ratio == (float)4 / 3) {
			delta = this.offset_4_3;
		} else if (ratio == (float)16 / 10) {
			delta = this.offset_16_10;
		} else if (ratio == (float)16 / 9) {
			delta = this.offset_16_9;
		}
		
		initialPosition += delta;
		
		this.transform.localPosition = initialPosition;
	}
}
