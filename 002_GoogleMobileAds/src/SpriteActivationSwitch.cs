/*
 * Base for sprite components with Activate and Deactivate, giving subclasses the UISprite fetched
 * on first use and then cached.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public abstract class SpriteActivationSwitch : MonoBehaviour {

	private UISprite __sprite;

	// Lazily fetched sprite component
	protected UISprite _sprite {
		get {
			if(__sprite == null) {
				__sprite = GetComponent<UISprite>();
			}
			return __sprite;
		}
	}

	public abstract void Activate();

	public abstract void Deactivate();
}
