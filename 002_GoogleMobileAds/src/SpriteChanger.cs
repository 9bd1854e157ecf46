/*
 * Swaps the UISprite image on this object by name, optionally resizing it to native pixel size
 * while keeping a custom scale.
 */
using UnityEngine;

/// <summary>
/// charge un sprite UISprite depuis un script C# 
/// </summary>
[RequireComponent( typeof( UISprite )) ]
public class SpriteChanger : MonoBehaviour {
	protected UISprite _sprite;
	// Use this for initialization
	protected void Start () {
		_sprite = GetComponent<UISprite>();
	}

	/// <summary>
	/// Needs Start to have cached _sprite first.
	/// </summary>
	public void SetSprite( string sprite, bool makePixelPerfect ) {
		_sprite.spriteName = sprite;
		if( makePixelPerfect ) 
		{
			// need to save the and restore the scale
			Vector3 scale = _sprite.transform.localScale;
			_sprite.MakePixelPerfect();
	
			// A scale of exactly one counts as unset, so the pixel-perfect size stays.
			if( scale != Vector3.one )
				_sprite.transform.localScale = scale;
		}
		
	}
	
	
	
	public void SetSprite( string sprite ) {
		this.SetSprite( sprite , true);
	}
}
