/*
 * Shows a collectible as an NGUI sprite that follows a world position projected through the main
 * camera and drifts upward. It destroys itself after _timeToLive seconds unless collected. A
 * press, or the sprite reaching screen centre with the gyroscope preference on, calls PickItem.
 * PickItem flies the sprite to its HUD element over half a second, shrinks it to half size, and
 * then hands it to HUDController.OnPickup. The static factories take a prefab from
 * PickupController, parent it under the HUD and tie it to a soldier's position.
 */
using UnityEngine;

public class PickupBehavior: SpawnBehavior
{
	public enum PickupType
	{
		Health = 1,
		Bonus = 2,
		Energy = 3,
		Weapon = 4
	}
	
	public PickupType pickupType;
	
	public float energy;
	public float health;
	public float bonus;
	
	
	public GameObject healthPickupPrefab;
	public GameObject bonusPickupPrefab;
	public GameObject energyPickupPrefab;
	public GameObject weaponPickupPrefab;
	
	public UISprite glow;
	public float glowDuration;
	public string extraData;
	public Transform spriteTransform;
	
	private GameObject _energySprite;
	private GameObject _healthSprite;
	private GameObject _ammoSprite;
	private Vector3 _startingPosition;
	private Vector3 _targetPosition;
	private Vector3 _startingScale;
	private Vector3 _targetScale;
	private bool _isMovingTowardsTarget;
	private float _startingTime;
	private HUDController _hudController;
	private UICamera _uiCam;
	private Camera _playerCamera;
	private Vector3 _worldPosition;
	private UIAnchor _anchor;
	private float _verticalSpeed = 2f;
	private float _animationDuration = 0.5f;
	private float _spawnTime;
	private float _timeToLive = 3.0f;
	
	private bool glowDirection = false;
	
	void Start()
	{
		base.Start();
		
		_playerCamera = Camera.main;
		_uiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
		_hudController = HUDController.Instance;
		
		_energySprite = _hudController.energySprite.gameObject;
		_healthSprite = _hudController.healthTables[0].gameObject;
		_ammoSprite = _hudController.ammoArea.gameObject;
		
		_anchor = GetComponent<UIAnchor>();
		
		// The first fade runs from 1 to 0. OnTweenFinished then reverses direction and restarts
		// the tween, adding a one-shot callback each time because it is removed after firing.
		TweenAlpha tween = UITweener.Begin<TweenAlpha>(glow.gameObject, glowDuration);
		tween.ignoreTimeScale = false;
		tween.from = 1.0f;
		tween.to = 0.0f;
		
		var eventDelegate = new EventDelegate(OnTweenFinished);
		eventDelegate.oneShot = true;
		tween.onFinished.Add(eventDelegate);
		
	}
	
	void Update()
	{
		if (!_isMovingTowardsTarget)
		{
			// Lifetime counts from _spawnTime, which Spawn sets.
			if(Time.time - _spawnTime > _timeToLive)
			{
				Destroy(gameObject);
			}

			if(_anchor != null)
			{
				// Rises 2 world units per second.
				_worldPosition.y += Time.deltaTime * _verticalSpeed;
				
				Vector3 relativePosition = _playerCamera.WorldToViewportPoint(_worldPosition);
				
				// Negative z means the point is behind the camera, so an offset of (-1, -1) moves
				// the sprite off-screen instead of showing a mirrored position.
				if(relativePosition.z >= 0)
				{
					_anchor.relativeOffset = new Vector2(relativePosition.x, relativePosition.y);
				}
				else{
					_anchor.relativeOffset = new Vector2(-1.0f, -1.0f);
				}
			}
		}
		else{
			float elapsed = Time.time - _startingTime;
			
			if (elapsed < _animationDuration)
			{
				// Interpolates viewport positions directly. At 0.25 s of 0.5 s, the sprite is
				// halfway to the target and at 75% of its starting scale.
				Vector3 position = Vector3.Lerp(_startingPosition, _targetPosition, elapsed / _animationDuration);
				_anchor.relativeOffset = new Vector2(position.x, position.y);
				transform.localScale = Vector3.Lerp(_startingScale, _targetScale, elapsed / _animationDuration);
			}
			else
			{
				_hudController.OnPickup(this);
				Destroy(gameObject);
			}
		} 
		if (PlayerPrefs.GetInt("gyroscope") == 1){
			// With gyroscope aiming, the pickup is collected when it lies in the 0.45..0.55 square
			// at the viewport centre on both axes.
			if (_anchor.relativeOffset.x >= 0.45f && _anchor.relativeOffset.x <= 0.55f && _anchor.relativeOffset.y >= 0.45f && _anchor.relativeOffset.y <= 0.55f && !_isMovingTowardsTarget){
				PickItem();
			}
		}
	}
	
	public float GetTimeToLive ()
	{
		return _timeToLive;
	}
	
	public void Spawn(int spawnEvent, DefaultData defaultData, System.Collections.Hashtable  modifiers)
	{
		Spawn(spawnEvent);
		_spawnTime = Time.time;
		SetDefaultData(defaultData);

		// Modifiers are keyed by field name, and each value is cast to a string array for
		// ApplyModifier. Unknown keys are ignored.
		if(modifiers != null)
		{
			foreach (System.Collections.DictionaryEntry modifier in modifiers)
			{
				switch((string)modifier.Key)
				{
				case "energy":
					energy = ApplyModifier(energy, (string[])modifier.Value);
					break;
				case "health":
					health = ApplyModifier(health, (string[])modifier.Value);
					break;
				case "initial_time":
					initialTime = ApplyModifier(initialTime, (string[])modifier.Value);
					break;
				case "bonus":
					bonus = ApplyModifier(bonus, (string[])modifier.Value);
					break;
				default:
					break;
				}
			}
		}

		// Pickups that carry extra data play the power-up sound.
		if (extraData == null) {
			AudioController.Instance.Play("pickupAppear", false);
		}
		else {
			AudioController.Instance.Play("powerupAppear", false);
		}


	}
	
	void PickItem()
	{
		
		if (extraData == "EXTEND") {
			AudioController.Instance.Play("powerup", false);
		} else {
			AudioController.Instance.Play("pickup", false);
		}
		GameObject target = null;
		
		switch (pickupType)
		{
		case PickupType.Energy:
			target = _energySprite;
			break;
		case PickupType.Health:
			target = _healthSprite;
			break;
		case PickupType.Weapon:
			target = _ammoSprite;
			break;
		case PickupType.Bonus:
			target = _hudController.scoreArea.gameObject;
			break;
		default:
			break;
		}	       
		
		// Both ends are taken as viewport coordinates, the target from the UI camera and the start
		// from the player camera, so Update can lerp the anchor offset between them.
		_targetPosition = _uiCam.camera.WorldToViewportPoint(target.transform.position);
		_startingPosition = _playerCamera.camera.WorldToViewportPoint(_worldPosition);
		_startingScale = transform.localScale;
		_targetScale = _startingScale * 0.5f;
		_startingTime = Time.time;
		
		_isMovingTowardsTarget = true;
		
		// The pick is reported with id -1.
		SpawnController.Instance.SpawnEvent(_spawnEvent, -1, "picked");
	}
	
	void SetDefaultData(DefaultData defaultData)
	{
		health = defaultData.healthPickup;
		energy = defaultData.energyPickup;
		bonus = defaultData.bonusPickup;
	}

	void OnTweenFinished()
	{
		glowDirection = !glowDirection;
		
		TweenAlpha tween = UITweener.Begin<TweenAlpha>(glow.gameObject, glowDuration);
		tween.ignoreTimeScale = false;
		var eventDelegate = new EventDelegate(OnTweenFinished);
		eventDelegate.oneShot = true;
		tween.onFinished.Add(eventDelegate);
		
		if(glowDirection)
		{
			tween.from = 0.0f;
			tween.to = 1.0f;
		}
		else {
			tween.from = 1.0f;
			tween.to = 0.0f;
		}
	}
	
	void OnPress (bool pressed)
	{
		if(pressed && !_isMovingTowardsTarget)
		{
			PickItem();
			
		}
	}
	
	/// <summary>
	/// Builds a pickup at the soldier with this id. Weapons need one of four named extra data
	/// values; otherwise the method logs an error and returns null.
	/// </summary>
	public static PickupBehavior GetPickupById(int id, PickupType pickupType, string extraData = null)
	{
		PickupController pc = PickupController.Instance;
		GameObject pickupPrefab = null;
		
		switch (pickupType) {
		case PickupType.Health:
			if (extraData == "EXTEND")
			{
				pickupPrefab = pc.healthExtendPickupPrefab;
			}
			else {
				pickupPrefab = pc.healthPickupPrefab;
			}
			break;
		case PickupType.Bonus:
			pickupPrefab = pc.bonusPickupPrefab;
			break;
		case PickupType.Energy:
			if (extraData == "EXTEND")
			{
				pickupPrefab = pc.energyExtendPickupPrefab;
			}
			else {
				pickupPrefab = pc.energyPickupPrefab;
			}
			break;
		case PickupType.Weapon:
			if (extraData == "BARRACUDA")
			{
				pickupPrefab = pc.weaponBarracudaPrefab;
			}
			else if(extraData == "REAPER") 
			{
				pickupPrefab = pc.weaponReaperPrefab;
			}
			else if(extraData == "MANTICORE") 
			{
				pickupPrefab = pc.weaponManticorePrefab;
			}
			else if(extraData == "GUARDIAN")
			{
				pickupPrefab = pc.weaponGuardianPrefab;
			}
			else {
				Debug.LogError("ERROR: Could not spawn weapon prefab");
				return null;
			}
			
			break;
		}
		
		UICamera uiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
		GameObject pickup = NGUITools.AddChild(HUDController.Instance.centerAnchor, pickupPrefab);
		Vector3 localPos = pickup.transform.localPosition;
		localPos.z = 1;
		pickup.transform.localPosition = localPos;
		UIAnchor anchor = pickup.AddComponent<UIAnchor>();
		anchor.uiCamera = uiCam.camera;
		anchor.side = UIAnchor.Side.BottomLeft;
		// Starts off-screen at (-1, -1). runOnlyOnce is false so the anchor keeps applying the
		// offsets that Update writes every frame.
		anchor.relativeOffset = new Vector2(-1.0f, -1.0f);
		anchor.runOnlyOnce = false;
		
		PickupBehavior toReturn = null;
		
		SoldierBehavior sold = SoldierBehavior.GetSoldierById(id);
		
		// The component is configured and returned only when the soldier exists; otherwise the
		// result is null.
		if(sold != null)
		{
			Vector3 worldpos = sold.transform.position;
			toReturn = pickup.GetComponent<PickupBehavior>();
			toReturn._worldPosition = worldpos;
			toReturn._uiCam = uiCam;
			toReturn.pickupType = pickupType;
			toReturn.extraData = extraData;
		}
		
		
		return toReturn;
	}
	
	public static PickupBehavior GetPickupByZone(string zone, PickupType pickupType, string extraData = null)
	{
		SoldierBehavior sold = SoldierBehavior.GetSoldierByZone(zone);
		
		if(sold != null)
		{
			// Resolves the zone to a soldier and delegates with that soldier's id.
			PickupBehavior toReturn = GetPickupById(sold.id, pickupType, extraData);
			return toReturn;
		}
		
		return null;
	}
	
	public GameObject GetWeaponPrefab()
	{
		return weaponPickupPrefab; 
	}
}
