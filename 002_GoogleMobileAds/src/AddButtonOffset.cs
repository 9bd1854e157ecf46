/*
 * Adds a UIButtonOffset with zero duration on its first frame, then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class AddButtonOffset : MonoBehaviour {

	protected void Update () {
		
		UIButtonOffset offset = gameObject.AddComponent<UIButtonOffset> ();
		offset.duration = 0;
		
		Destroy (this);
	}
	
}
