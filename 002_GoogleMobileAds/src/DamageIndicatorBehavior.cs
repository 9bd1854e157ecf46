/*
 * Fades a UI panel's alpha linearly from 1 to 0 over lifeTime seconds, then destroys it; a static
 * list lets every live indicator be destroyed at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageIndicatorBehavior : MonoBehaviour
{
	protected static List<DamageIndicatorBehavior> _allIndicators = new List<DamageIndicatorBehavior>();

	private float _startingTime;
	private float _slope;
	private UIPanel _panel;
	private float _alpha = 1.0f;

	public float lifeTime;


	protected void Start()
	{
		_allIndicators.Add(this);
		_startingTime = Time.time;
		// Example: lifeTime 2 gives slope -0.5, so alpha is 0.5 after one second and 0 after two.
		_slope = -1.0f/lifeTime;
		_panel = gameObject.GetComponent<UIPanel>();
	}
	
	protected void Update()
	{
		float currentT = Time.time - _startingTime;
		_alpha = _slope * currentT + 1.0f;
		_panel.alpha = _alpha;

		if (_alpha <= 0)
		{
			_allIndicators.Remove(this);
			Destroy(gameObject);
		}
	}

	protected void OnDestroy()
	{
		_allIndicators.Remove(this);
	}

	public static void CancelAllIndicators() {
		foreach( DamageIndicatorBehavior indicator in _allIndicators ) {
			Destroy( indicator.gameObject );
		}
		_allIndicators.Clear();
	}
}
