/*
 * Marks a boss spawn; converts implicitly to the integer 1.
 */
using UnityEngine;

public class BossSpawnEvent: BossEvent
{
	public BossSpawnEvent(BossBehavior sender) : base(sender)
	{
	}
	
	public static implicit operator int(BossSpawnEvent bossEvent)
	{
		return 1;
	}
}
