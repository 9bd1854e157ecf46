/*
 * Carries a weak-point count; BlurBehavior sends the number of its copies still standing.
 */
using UnityEngine;

public class BossWeakPointEvent: BossEvent
{
	protected int _weakPoints;

	public BossWeakPointEvent(BossBehavior sender, int weakPoints) : base(sender)
	{
		_weakPoints = weakPoints;
	}

	public int GetWeakPoints()
	{
		return _weakPoints;
	}
}
