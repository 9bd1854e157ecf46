/*
 * Shrinks the logo to 80% on 4:3 screens and 70% on 5:4 screens; other ratios keep its scale.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
	protected void Awake() {
		Rect area = Camera.main.pixelRect;
		float ratio = area.width/area.height;
		if (ratio == 4f/3f) {
			this.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		} else if (ratio == 5f/4f) {
			this.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		}
	}
}
