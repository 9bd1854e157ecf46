/*
 * Destructible scene item that, at Awake, adds itself to a static list of all items and to a
 * static dictionary of lists keyed by its id, with its collider off until it is enabled. Spawn
 * with a teleport effect reveals the item half a second later through Appear, while the
 * three-argument Spawn enables it and takes its health from default data. Non-explosive damage
 * lowers health only while the item is enabled. At zero health, Explode removes the item from its
 * id list, hits a boss named Phase and fires the spawn controller's death event. The static
 * collections keep their entries until ClearAllSceneItems runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SceneItemBehavior : SpawnBehavior, IDamagable {
	public GameObject explosionPrefab;

	public GameObject energyWavePrefab;
	public float initialHealth = 100;
	public GameObject teleportPS;
	protected bool _enabled;
	protected float _health;
	protected Material _energyMat;
	
	protected static List<SceneItemBehavior> _allSceneItems = new List<SceneItemBehavior>();

	protected static Dictionary<int, List<SceneItemBehavior>> _spotItemDict = new Dictionary<int, List<SceneItemBehavior>>();

	protected void Awake()
	{
		_allSceneItems.Add(this);
	
		List<SceneItemBehavior> items = null;

		// Items with the same id are appended to one shared list.
		if(_spotItemDict.ContainsKey(id))
		{
			items = _spotItemDict[id];
		}

		if(items == null)
		{
			items = new List<SceneItemBehavior>();
		}

		items.Add(this);

		_spotItemDict[id] = items;

		_health = initialHealth;

		GetComponent<Collider>().enabled = false;

		energyWavePrefab.SetActive(false);

		// Reading material gives this renderer its own material instance, which GetMaterial hands
		// out.
		_energyMat = energyWavePrefab.GetComponent<MeshRenderer>().material;
	}

	public Material GetMaterial()
	{
		return _energyMat;
	}

	public void Spawn() {
		if(teleportPS != null)
		{
			Instantiate(teleportPS, transform.position, teleportPS.transform.rotation);
			// Appear is invoked by name, so renaming it breaks the delayed reveal; without
			// teleportPS this overload does nothing.
			Invoke("Appear", 0.5f);
		}
	}

	public void Spawn(int spawnEvent, DefaultData defaultData, Hashtable modifiers)
	{
		Enable();
		SetDefaultData(defaultData);
		Spawn(spawnEvent);
	}

	protected void SetDefaultData(DefaultData data)
	{
		initialHealth = data.health;
		_health = initialHealth;
	}

	public void ApplyDamage(float baseDamage, DamageType dmgType)
	{
		if(dmgType.GetDmgType() == DamageType.DmgType.DMGTYPE_EXPL)
		{
			return;
		}

		if(!_enabled)
		{
			return;
		}

		_health -= baseDamage;

		Debug.Log(string.Format("Barrel health: {0}", _health));

		// Example: with health 100, two hits of 50 reach 0 and cause an explosion; later hits
		// return early because Explode clears _enabled.
		if(_health <= 0)
			Explode();
	}

	public void Appear()
	{
		gameObject.SetActive(true);
		SetVisible(true);

		Enable();
	}

	public void Explode() {
		Debug.Log("Barrel EXPLODE");

		_enabled = false;

		Instantiate(explosionPrefab, transform.position, transform.rotation);
		
		SetVisible(false);

		List<SceneItemBehavior> items = _spotItemDict[id];

		if(items == null)
		{
			items = new List<SceneItemBehavior>();
		}

		// After removal, GetFreeItemsInSpot for this id returns the list without this item.
		items.Remove(this);

		BossBehavior boss = BossBehavior.GetBoss();

		if(boss != null && boss.name == "Phase")
		{
			PhaseBehavior phase = (PhaseBehavior) boss;
			phase.Hit();
		}

		GetComponent<Collider>().enabled = false;

		SpawnController.Instance.SpawnEvent(_spawnEvent, -1, "death");

		_audio.Play ("barrelExplosion");
	}

	public void Enable()
	{
		if(_enabled)
			return;

		_enabled = true;

		GetComponent<Collider>().enabled = true;
	}

	public void Disable()
	{
		if(!_enabled)
			return;

		_enabled = false;

		GetComponent<Collider>().enabled = false;
	}

	public bool IsEnabled()
	{
		return _enabled;
	}

	public static void ClearAllSceneItems()
	{
		_allSceneItems.Clear();
		_spotItemDict.Clear();
	}

	public static List<SceneItemBehavior> GetAllSceneItems()
	{
		return _allSceneItems;
	}

	public static List<SceneItemBehavior> GetFreeItemsInSpot(int spot)
	{
		return _spotItemDict[spot];
	}
}
