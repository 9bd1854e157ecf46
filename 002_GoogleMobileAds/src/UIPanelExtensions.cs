/*
 * Panel helpers that force a refresh by nudging alpha, and that move a panel while keeping its
 * clipped region in place.
 */
using UnityEngine;

public static class UIPanelExtensions{
	public static void ForceUpdate(this UIPanel panel)
	{
		float origAlpha = panel.alpha;
		
		// The temporary value always differs from the original, so both assignments are real
		// changes.
		panel.alpha = origAlpha > 0.5f ? 0.4f : 0.6f;
		panel.alpha = origAlpha;
	}
	
	public static void Move(this UIPanel panel, Vector3 delta)
	{	
		panel.transform.localPosition += delta;
 		// The clip offset moves opposite to the panel, so shifting x by +10 lowers clipOffset.x by
 		// 10.
 		panel.clipOffset = panel.clipOffset - new Vector2(delta.x, delta.y);
	}
}
