/*
 * Label sizing helpers. The measuring method and the two-limit restriction always throw an
 * exception, and the four-limit overload calls the two-limit one first.
 */
using UnityEngine;

public class UILabelTools{

	public static Vector2 GetPrintedSize(UILabel label)
	{
		throw new System.Exception("UIFonts have changed (improved), check that this function is still useful.");
	}
	
	public static void RestrictLabelSize(ref UILabel label, int maxLabelWidth, int maxLabelHeight)
	{
		throw new System.Exception("UIFonts have changed (improved), check that this function is still useful.");
	}
	
	public static void RestrictLabelSize(ref UILabel label, int minLabelWidth, int maxLabelWidth, int minLabelHeight, int maxLabelHeight)
	{
		RestrictLabelSize(ref label, maxLabelWidth, maxLabelHeight);
		
		// Only grows width or height up to the minimums and leaves larger sizes unchanged.
		Vector2 oLblSize = label.localSize;
		if(oLblSize.x < minLabelWidth)
			label.width = minLabelWidth;
		if(oLblSize.y < minLabelHeight)
			label.height = minLabelHeight;
	}
}
