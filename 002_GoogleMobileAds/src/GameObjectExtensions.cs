/*
 * Extension lookups that find a component on a game object by an interface type rather than a
 * concrete class.
 */
using UnityEngine;

public static class GameObjectExtensions{
	/// <summary>
	/// Walks the MonoBehaviours in component order and returns the first whose runtime type is T,
	/// or null when none matches.
	/// </summary>
	public static MonoBehaviour GetInterfaceImplementation<T>(this GameObject obj)
	{
		MonoBehaviour[] scripts = obj.GetComponents<MonoBehaviour>();
		foreach(MonoBehaviour script in scripts)
		if(script is T)
			return(script);
		
		return(null);
	}
	
	/// <summary>
	/// The `as` cast yields null when no component of that type is attached.
	/// </summary>
	public static I GetInterfaceComponent<I>(this GameObject obj) where I: class
	{
		return obj.GetComponent(typeof(I)) as I;
	}
}
