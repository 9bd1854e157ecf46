/*
 * Finds where the grid should sit in its parent's space so its block of cells centres on a widget.
 */
using UnityEngine;

public static class UIGridExtensions{
	public static Vector3 GetPositionToCenterOnWidget(this UIGrid grid, UIWidget widget)
	{
		// Puts the widget's position into the grid's local space.
		Vector3 pos = grid.transform.InverseRelativePoint(widget.transform.localPosition, widget.transform.parent);
		
		Vector2 wVec = new Vector2(widget.width, widget.height);
		// Moves from the widget's pivot to its centre: a top-left pivot (0,1) gives (-0.5, 0.5),
		// shifting by half its width right and half its height down.
		Vector2 wAdjust = widget.pivotOffset - new Vector2(0.5f, 0.5f);
		pos -= new Vector3(wVec.x * wAdjust.x, wVec.y * wAdjust.y, 0.0f);
		
		int childCnt = grid.transform.childCount;
		if(childCnt == 0)
		{
			return grid.transform.RelativePoint(pos, grid.transform.parent);
		}
		float cellWidth = grid.cellWidth;
		float cellHeight = grid.cellHeight;
		int maxPerLine = grid.maxPerLine;
		
		int numLines = 1;
		int perLine = childCnt;
		// With maxPerLine 0, all children form one line; for example 5 children and maxPerLine 3
		// give 2 lines of 3.
		if(maxPerLine > 0)
		{
			numLines = Mathf.CeilToInt((float)childCnt / (float)maxPerLine);
			perLine = childCnt > maxPerLine ? maxPerLine : childCnt;
		}
		
		Vector3 firstPos = new Vector3(
				pos.x - (float)perLine * cellWidth * 0.5f, 
				pos.y + (float)numLines * cellHeight * 0.5f,
				pos.z);
		
		// Steps from the block's top-left corner to the first cell's centre: with cells 100x50 and
		// 3x2 cells, x ends at pos.x - 100 and y at pos.y + 25.
		firstPos = firstPos + new Vector3(cellWidth * 0.5f, -cellHeight * 0.5f, 0.0f);
		
		return grid.transform.RelativePoint(firstPos, grid.transform.parent);
	}
}
