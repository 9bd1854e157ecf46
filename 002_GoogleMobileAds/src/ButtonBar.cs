/*
 * Adapts a button bar to 4:3 and 5:4 screens by hiding and shrinking its parts in Awake, then
 * shows them again once the table and its centring script have both finished repositioning.
 */
using UnityEngine;

public class ButtonBar : MonoBehaviour {
	public UITable table;
	public UISprite outbreakSprite;
	public UILabel[] labels;
	
	protected void Awake () {
		Rect area = Camera.main.pixelRect;
		float ratio = area.width/area.height;
		// A 1024x768 screen gives 1.333, which matches 4:3; other ratios leave the bar untouched
		// and visible.
		if (ratio == 4f/3f || ratio == 5f/4f) {
			ShowEverything(false);
			outbreakSprite.width = 150;
			outbreakSprite.height = 30;
			table.padding.x = 10; 
			foreach(UILabel label in labels){
				label.fontSize = 18;
			}
		}
	}
	
	protected void Start () {
		table.repositionNow = true;
		table.onReposition = () => {
			CenterTableOrGrid resizeScript = table.GetComponent<CenterTableOrGrid>();
			resizeScript.enabled = true;
			resizeScript.onReposition = () => {
				ShowEverything(true);
			};
		};
	}
	
	protected void ShowEverything (bool show) {
		foreach(UILabel label in labels){
			label.alpha = show ? 1f : 0f;
			TweenColor labelTweenColor = label.GetComponent<TweenColor>();
			if (labelTweenColor != null) {
				// Keeps the tween's target colour in step with the alpha just set.
				labelTweenColor.to = label.color;				
			}
		}
		outbreakSprite.alpha = show ? 1 : 0;
		TweenColor tweenColor = outbreakSprite.GetComponent<TweenColor>();
		if (tweenColor != null) {
			tweenColor.to = outbreakSprite.color;
		}
	}
}
