/*
 * Transform helpers that clear all children and convert points between two transforms' local
 * spaces.
 */
using UnityEngine;

public static class TransformExtensions{
	
	public static void DestroyAllChildren(this Transform tr)
	{
		if(tr != null)
		{
			int numc = tr.childCount;
			if(numc > 0)
			{
				// Children are copied into an array first so the loop that destroys them does not
				// enumerate a changing hierarchy.
				Transform[] copy = new Transform[numc];
				int u = 0;
				foreach(Transform c in tr)
					copy[u++] = c;
				
				foreach(Transform c in copy)
					Object.Destroy(c.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Maps a point from tr's local space, through world space, into rel's local space.
	/// </summary>
	public static Vector3 RelativePoint(this Transform tr, Vector3 point, Transform rel)
	{
		Vector3 world = tr.TransformPoint(point);
		Vector3 local = rel.InverseTransformPoint(world);
		
		return local;
	}
	
	/// <summary>
	/// Maps a point the other way, from rel's local space into tr's local space.
	/// </summary>
	public static Vector3 InverseRelativePoint(this Transform tr, Vector3 point, Transform rel)
	{
		Vector3 world = rel.TransformPoint(point);
		Vector3 local = tr.InverseTransformPoint(world);
		
		return local;
	}
}
