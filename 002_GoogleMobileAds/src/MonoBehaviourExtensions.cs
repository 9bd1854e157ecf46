/*
 * Defers a callback by a number of frames, using a coroutine that runs on the calling behaviour.
 */
using UnityEngine;
using System.Collections;

public static class MonoBehaviourExtensions{
	public delegate void ActionHandler();
	
	/// <summary>
	/// The coroutine belongs to this behaviour, so it stops if that behaviour is destroyed before
	/// the frames pass.
	/// </summary>
	public static void WaitAndExecute(this MonoBehaviour behavior, int frames, ActionHandler Delegate)
	{
		behavior.StartCoroutine(WaitAndExecuteCoroutine(frames, Delegate));
	}
	
	/// <summary>
	/// Waits one end-of-frame per count, so frames 2 runs the delegate after the second frame ends;
	/// zero or negative runs it at once.
	/// </summary>
	public static IEnumerator WaitAndExecuteCoroutine(int frames, ActionHandler Delegate)
	{	
		while(frames > 0)
		{
			yield return new WaitForEndOfFrame();
			frames--;
		}
		
		Delegate();
	}
}
