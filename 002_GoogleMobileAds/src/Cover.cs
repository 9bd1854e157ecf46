/*
 * Finds the soldier nearest to this cover and caches it for later calls.
 */
using UnityEngine;

public class Cover : MonoBehaviour {
	private SoldierBehavior _soldier;

	void Start () {
	
	}

	public SoldierBehavior GetEnemyCovered()
	{
		// The scene search runs only while nothing is cached, so a closer soldier arriving later
		// is not picked up; with no soldiers the result is null and the search repeats on the next
		// call.
		if (_soldier == null)
		{
			float minDistance = float.MaxValue;
			SoldierBehavior covered = null;
			SoldierBehavior[] soldiers = (SoldierBehavior[])GameObject.FindObjectsOfType(typeof(SoldierBehavior));
			
			foreach (SoldierBehavior soldier in soldiers)
			{
				float distance = Vector3.Distance(gameObject.transform.position, soldier.gameObject.transform.position);
				if (distance < minDistance)
				{
					minDistance = distance;
					covered = soldier;
				}
			}
			_soldier = covered;
		}

		return _soldier;
	}
}
