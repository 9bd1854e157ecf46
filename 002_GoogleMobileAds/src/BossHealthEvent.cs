/*
 * Carries a boss health value; BlurBehavior sends current health over initial health.
 */
using UnityEngine;

public class BossHealthEvent: BossEvent
{
	protected float _health;

	public BossHealthEvent(BossBehavior sender, float health): base(sender)
	{
		_health = health;
	}

	public float GetHealth()
	{
		return _health;
	}
}
