/*
 * Makes a button switch a chosen object on or off when clicked.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a button will activate the specified object when the button is clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Game object to activate.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether the target will be activated or deactivated.
	/// </summary>

	public bool state = true;

	/// <summary>
	/// Called by NGUI on click; it does nothing without a target, and a false state deactivates the
	/// target.
	/// </summary>
	void OnClick ()
	{
		if (target != null) NGUITools.SetActive(target, state);
	}
}
