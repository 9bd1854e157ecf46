/*
 * Moves a scroll view's panel and then refreshes its scrollbars; it does nothing when there is no
 * panel.
 */
using UnityEngine;

public static class UIScrollViewExtensions{
	public static void Move(this UIScrollView scrollView, Vector3 delta)
	{
		if(scrollView.panel == null)
			return;
		scrollView.panel.Move(delta);
		scrollView.UpdateScrollbars(true);
	}
}
