using UnityEngine;

// Base of the NGUI windows: a title label and a background whose width can be set.
public class UIWindow : MonoBehaviour {

	public UILabel titleText;
	public UIWidget background;

	public void SetTitleText(string text) {
		titleText.text = text;
	}

	public void SetWidth(int width) {
		background.width = width;
	}
}
