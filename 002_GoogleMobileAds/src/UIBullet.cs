/*
 * Bullet icon that switches its sprite between a translucent dark red tint and white, and finds
 * its neighbours in the shared static allBullets list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBullet : UICollectible {
	public static List<UIBullet> allBullets = null;
	
	#region Colors
	
	private static Color darkColor = new Color(60.0f / 255, 15.0f / 255, 15.0f / 255, 0.745098039f);
	private static Color lightColor = Color.white;
	
	#endregion
	
	public override void Darken() {
		this.sprite.color = darkColor;
	}
	
	public override void Lighten() {
		this.sprite.color = lightColor;
	}
	
	/// <summary>
	/// Returns null for an index out of range or for a null list, which ends next/previous
	/// traversal.
	/// </summary>
	public override UICollectible GetItem(int id) {
		try {
			return allBullets[id];
		}
		catch {
			return null;
		}
	}
}
