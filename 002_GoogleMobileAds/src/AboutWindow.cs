/*
 * Scrolls a credits label upward in a loop: Awake fills the label and measures the content height,
 * OnEnable returns the view to initialPosition, and Update moves it up each frame until it has
 * risen one content height, then snaps it back.
 */
using UnityEngine;

public class AboutWindow : MonoBehaviour {
	public TextAsset creditsText;
	public UILabel creditsLabel;
	public float autoScrollSpeed;
	public UIScrollView scrollView;
	public Vector3 initialPosition;
	
	protected float _scrollHeight;
	
	// Use this for initialization
	protected void Awake () {
		creditsLabel.text = creditsText.text;
 		_scrollHeight = NGUIMath.CalculateRelativeWidgetBounds(scrollView.transform).size.y;
	}
	
	protected void OnEnable () {
		ResetScroll ();
	}
	
	protected void Update () {
		if (autoScrollSpeed == 0) {
			return;
		}
		MoveScrollPanel (new Vector3(0, autoScrollSpeed * Time.deltaTime, 0));
		if (scrollView.transform.localPosition.y > initialPosition.y + _scrollHeight) {
			ResetScroll ();
		}
	}
	
	protected void ResetScroll () {
		// Move shifts the view by an offset, so the offset back to initialPosition is worked out
		// from the current position.
		Vector3 delta = initialPosition - scrollView.transform.localPosition;
		MoveScrollPanel (delta);
	}
	
	protected void MoveScrollPanel (Vector3 delta) {
		scrollView.Move (delta);
		
	}
}
