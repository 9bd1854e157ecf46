/*
 * Scans every scene game object and collects those carrying a component of the given interface
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectTools {
	public static List<I> FindObjectsOfInterface<I>() where I : class 
	{        
		// FindObjectsOfType returns only active objects, so inactive ones are never collected.
		Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
  
		List<I> retVal = new List<I>();
		foreach(Object obj in objs)
		{
			GameObject gameObject = (GameObject)obj;
			// At most one component per object is taken, even if several implement I.
			I comp = gameObject.GetComponent(typeof(I)) as I;
		    if(comp != null) 
		   	{
				retVal.Add(comp);
			}
		}  
		  
		return retVal;
	}
}
