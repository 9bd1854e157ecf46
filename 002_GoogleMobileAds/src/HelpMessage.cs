/*
 * Shows help text in an NGUI label whose height grows to fit, and can stretch that label across a
 * given camera's full view width.
 */
using UnityEngine;

public class HelpMessage : MonoBehaviour {
	public UILabel label;
	// Use this for initialization
	protected void Start () {
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
	}

	public void SetMessage(string text)
	{
		label.text = text;
	}

	public void SetCamera(Camera cam)
	{
		label.leftAnchor.targetCam = cam;
		label.rightAnchor.targetCam = cam;
		// Relative 0 and 1 with zero offsets pin the label's edges exactly to the camera's left
		// and right edges.
		label.leftAnchor.relative = 0f;
		label.leftAnchor.absolute = 0;
		label.rightAnchor.relative = 1f;
		label.rightAnchor.absolute = 0;
		label.UpdateAnchors();
	}
}
