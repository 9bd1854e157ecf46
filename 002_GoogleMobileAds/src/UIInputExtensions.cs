/*
 * Restores an input field's value to its default text.
 */
using UnityEngine;

public static class UIInputExtensions{
	
	public static void ResetText(this UIInput input)
	{
		input.value = input.defaultText;
	}
}
