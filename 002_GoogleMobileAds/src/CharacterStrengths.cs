/*
 * Lights indicator sprites in one of three tables: each setter passes its table and count to
 * SetIndicator.
 */
using UnityEngine;

public class CharacterStrengths : MonoBehaviour {
	public string offSpriteName;
	public string onSpriteName;
	public Transform sTable;
	public Transform aTable;
	public Transform vTable;
	
	public void SetA (int a) {
		SetIndicator(aTable, a);
	}
	
	public void SetS (int s) {
		SetIndicator(sTable, s);
	}
	
	public void SetV (int v) {
		SetIndicator(vTable, v);
	}
	
	protected void SetIndicator (Transform t, int x) {
		int count = t.childCount;
		// Child 0 is skipped: with x = 3 and six children, children 1 to 3 get the on sprite and 4
		// to 5 the off sprite.
		for (int i = 1; i < count; i++,x--) {
			Transform indicator = t.GetChild(i);
			UISprite sprite = indicator.GetComponent<UISprite>();
			if (x > 0) {
				sprite.spriteName = onSpriteName;
			} else {
				sprite.spriteName = offSpriteName;
			}
			sprite.MakePixelPerfect();
		}
	}
}
