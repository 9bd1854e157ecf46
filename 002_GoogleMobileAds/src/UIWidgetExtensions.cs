/*
 * Widget helpers for setting alpha and for resizing one side while keeping the current aspect
 * ratio.
 */
using UnityEngine;

public static class UIWidgetExtensions{
	
	public static void SetAlpha(this UIWidget widget, float val)
	{
		Color c = widget.color;
		c.a = val;
		widget.color = c;
	}
	
	public static void SetWidthAR(this UIWidget widget, int width)
	{
		// The ratio comes from the current size: 200x100 resized to width 300 gives height 150,
		// rounded to the nearest whole number.
		float ar = (float)widget.width / (float)widget.height;
		widget.width = width;
		widget.height = Mathf.RoundToInt((float)width / ar);
	}
	
	public static void SetHeightAR(this UIWidget widget, int height)
	{
		float ar = (float)widget.width / (float)widget.height;
		widget.height = height;
		// With the same 200x100 widget, height 50 gives width 100.
		widget.width = Mathf.RoundToInt((float)height * ar);
	}
}
