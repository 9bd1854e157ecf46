/*
 * Holds the pickup and weapon prefabs that PickupBehavior.GetPickupById chooses from, reached
 * through a lazily resolved singleton.
 */
using UnityEngine;

public class PickupController: MonoBehaviour
{
	public GameObject healthPickupPrefab;
	public GameObject energyPickupPrefab;
	public GameObject bonusPickupPrefab;
	public GameObject healthExtendPickupPrefab;
	public GameObject energyExtendPickupPrefab;
	public GameObject weaponStandardPrefab;
	public GameObject weaponBarracudaPrefab;
	public GameObject weaponReaperPrefab;
	public GameObject weaponManticorePrefab;
	public GameObject weaponGuardianPrefab;

	private static PickupController _instance;
	/// <summary>
	/// First use looks for an instance already in the scene, otherwise instantiates the
	/// PickupController prefab. The result is cached for later calls.
	/// </summary>
	public static PickupController Instance
	{
		get {
			if (_instance == null)
			{
				_instance = (PickupController)FindObjectOfType(typeof(PickupController));
				
				if (_instance == null)
				{
					GameObject container = (GameObject)Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("PickupController"));
					container.name = "PickupController";
					_instance = container.GetComponent<PickupController>();
				}
			}
			
			return _instance;
		}
	}
}
