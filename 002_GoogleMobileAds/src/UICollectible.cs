using UnityEngine;

public abstract class UICollectible : MonoBehaviour {
	public int id;
	public UISprite sprite;
	
	/// <summary>
	/// Darken this instance.
	/// </summary>
	public abstract void Darken();
	
	/// <summary>
	/// Lighten this instance.
	/// </summary>
	public abstract void Lighten();
	
	/// <summary>
	/// Gets the item by the specified id.
	/// </summary>
	/// <returns>
	/// The item.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	public abstract UICollectible GetItem(int id);
	
	/// <summary>
	/// Gets the next item.
	/// </summary>
	/// <returns>
	/// The next item.
	/// </returns>
	public UICollectible GetNextItem() {
		return this.GetItem(this.id + 1);
	}
	
	/// <summary>
	/// Gets the previous item.
	/// </summary>
	/// <returns>
	/// The previous item.
	/// </returns>
	public UICollectible GetPreviousItem() {
		return this.GetItem(this.id - 1);
	}
}
