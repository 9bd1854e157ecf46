/*
 * Base for scene objects that spawn events switch on. _spawnEvent holds the event id, with -1
 * meaning idle, and Spawn records the id together with the time. SetVisible hides or shows the
 * object by switching its renderers and colliders, and ApplyModifier applies one operator and
 * value pair from level data to a stat.
 */
using UnityEngine;

public class SpawnBehavior : MonoBehaviour
{
	// Basics
	public int id;
	/// <summary>
	/// -1 means not spawned; IsSpawned, GetSpawnByEvent and the soldier lookups all test this
	/// value.
	/// </summary>
	protected int _spawnEvent = -1;
	public int spawnEvent
	{
		get
		{
			return _spawnEvent;
		}
	}
	public float initialTime;
	protected bool _isVisible;
	public bool isVisible
	{
		get
		{
			return _isVisible;
		}
	}
	protected float _lastSpawnTime;
	public float lastSpawnTime
	{
		get
		{
			return _lastSpawnTime;
		}
	}
	protected float _lastDeathTime;
	public float lastDeathTime
	{
		get
		{
			return _lastDeathTime;
		}
	}
	protected float _lastDamageReceivedTime;
	public float lastDamageReceivedTime
	{
		get
		{
			return _lastDamageReceivedTime;
		}
	}
	
	
	
	protected AudioController _audio;
	
	#region Base Methods
	protected virtual void Start()
	{
		_audio = AudioController.Instance;
	}
	#endregion
	
	#region Custom Methods
	protected void SetVisible(bool visible)
	{
		_isVisible = visible;
		// The search includes components on the object itself. Disabled colliders take no part in
		// physics or raycasts, so a hidden object cannot be hit.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in renderers)
		{
			rend.enabled = visible;
		}
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach(Collider colr in colliders)
		{
			colr.enabled = visible;
		}
	}
	
	#endregion
	
	#region Public Methods
	
	public void Spawn(int spawnEvent)
	{
		// Spawning an object that is already spawned only logs a warning; the new event id still
		// overwrites the old one.
		if(_spawnEvent >= 0)
			Debug.LogWarning(string.Format("Spawning an object with spawnEvent {0} in another with spawnEvent {1}",spawnEvent,_spawnEvent));
		
		_spawnEvent = spawnEvent;
		_lastSpawnTime = Time.time;
	}
	
	protected float ApplyModifier(float baseValue, string[] modifier)
	{
		// modifier[0] is the operator and modifier[1] the number. "=" and any unknown operator
		// replace the base value. For example, base 10 with {"-","3"} gives 7, and with {"^","2"}
		// gives 100. float.Parse throws on text that is not a number.
		float val = float.Parse(modifier[1]);
		switch(modifier[0])
		{
		case "+":
			return baseValue+val;
		case "-":
			return baseValue-val;
		case "*":
			return baseValue*val;
		case "/":
			return baseValue/val;   
		case "=":
			return val;
		case "^":
			return Mathf.Pow(baseValue,val);
		default:
			return val;
		}
	}
	
	public static SpawnBehavior GetSpawnByEvent(int eventId)
	{
		// FindObjectsOfType scans the loaded scene for active objects of this type; the first one
		// with the event id is returned.
		SpawnBehavior[] spawns = (SpawnBehavior[])FindObjectsOfType(typeof(SpawnBehavior));
		foreach(SpawnBehavior spawn in spawns)
		{
			if(spawn._spawnEvent == eventId)
				return spawn;
		}
		return null;
	}
	
	public bool IsSpawned()
	{
		return _spawnEvent > -1 ? true : false;
	}
	#endregion
}
