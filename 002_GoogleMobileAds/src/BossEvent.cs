/*
 * Base for boss notifications; stores the boss that raised it.
 */
using UnityEngine;

public abstract class BossEvent
{
	protected BossBehavior _sender;
	
	public BossEvent(BossBehavior sender)
	{
		_sender = sender;
	}

	public BossBehavior GetSender()
	{
		return _sender;
	}
}
