using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blur behavior.
/// Inherits of <c>BossBehavior</c>
/// </summary>
public class BlurBehavior: BossBehavior
{
	protected const float _timeToRecover = 12f;
	public bool activeOne = false;
	public GameObject shotParticle;
	public Material[] regularMaterials;
	public Material[] flickerMaterials;

	protected List<Material> _materialInstances = null;
	protected System.Random _rnd = null;
	protected bool _flicker = false;
	protected float _accFlickerFade = 0f;
	protected static int _firstTime = 0;
	protected static bool _copyAssigned = false;
	protected static bool _countDown = false;
	protected static int _copiesUp = 0;
	protected static bool _fullyDead = false;
	protected float _recoverTime;
	protected bool _copy = true;
	protected int _shotsToMake = 1;
	protected static float _iHealth;
	protected static float _iDamage;
	protected static float _iShootingRate;
	protected int _shotCount = 0;
	protected Vector3 _basePosition;
	protected Vector3 _basePositionLocal;
	protected static List<BlurBehavior> _blurs = new List<BlurBehavior>();
	protected static List<BlurBehavior> _activeBlurs = new List<BlurBehavior>();
	protected static List<BlurBehavior> _inactiveBlurs = new List<BlurBehavior>();
	protected string _appearMsg = "KILL THE REAL BLUR!";
	protected string _stunnedMsg = "KILL THE COPIES!";
	protected static bool _firstAppearMsg = true;
	protected static bool _firstStunnedMsg = true;

	/// <summary>
	/// Awake this instance.
	/// Inits random seed and creates a list of blurs
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		_rnd = new System.Random((int) Time.time);
		name = "Blur";
		_maxResDict[(int)DamageType.DmgType.DMGTYPE_SKILL] = true;
		_audio = AudioController.Instance;
		animator.enabled = false;

		_blurs.Add(this);

		if (activeOne)
		{
			_activeBlurs.Add(this);
		}
		else
		{
			_inactiveBlurs.Add(this);
		}
	}

	/// <summary>
	/// Raises the start event.
	/// Inits base possition variables
	/// </summary>
	protected override void Start()
	{
		base.Start();

		_basePosition = transform.position;
		_basePositionLocal = transform.localPosition;
	}

	/// <summary>
	/// Updates the lifepoints of the copies and deal fade-in/fade-out animation.
	/// Fade-in and fade-out have opposite toggeling criterion, but the same animation timer
	/// </summary>
	protected void Update()
	{
		if (_countDown && _copiesUp > 0 && _copy == false)
		{
			_recoverTime += Time.deltaTime;
			_health = _recoverTime * _iHealth / _timeToRecover;
			_health = Mathf.Clamp(_health, 0f, _iHealth);
			_playerController.OnBossEvent(new BossHealthEvent(this, _health / _iHealth));
		}

		if (_flicker && _dying)
		{
			FadeOut();
		}
		else if (_flicker && _appearing)
		{
			FadeIn();
		}
	}

	/// <summary>
	/// Sets the colliders active. Activates or deactivates all copies collisions  by deactivating the collider of its first child
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	protected void SetCollidersActive(bool active)
	{
		CapsuleCollider c = GetComponentInChildren<CapsuleCollider>();
		c.enabled = active;
	}

	/// <summary>
	/// Fades the in.
	/// Fades-in animation
	/// </summary>
	protected void FadeIn()
	{
		if (_materialInstances == null)
		{
			return;
		}

		_accFlickerFade += Time.deltaTime;
		if (_accFlickerFade >= 3f)
		{
			foreach (Material ma in _materialInstances)
			{
				ma.SetFloat("_fade", 1f);
			}
			animator.enabled = true;
			ChangeMaterials(false);
		}
		else
		{
			foreach (Material ma in _materialInstances)
			{
				ma.SetFloat("_fade", _accFlickerFade / 3f);
			}
		}

	}

	protected void SetToBasePosition()
	{
		animator.Play("Appear_Init");
		animator.StartPlayback();
	}

	/// <summary>
	/// Fades the out.
	/// Fades-out  animation
	/// </summary>
	protected void FadeOut()
	{
		if (_materialInstances == null)
		{
			return;
		}

		_accFlickerFade += Time.deltaTime;
		if (_accFlickerFade >= 3f)
		{
			foreach (Material ma in _materialInstances)
			{
				ma.SetFloat("_fade", 0f);
			}
			SetToBasePosition();
			_dying = false;
		}
		else
		{
			foreach (Material ma in _materialInstances)
			{
				ma.SetFloat("_fade", 1f - (_accFlickerFade / 3f));
			}
		}
	}

	/// <summary>
	/// Changes the materials of the copy.
	/// Changes from normal materials to glicth effect´s materials and viceversa
	/// </summary>
	/// <param name="flicker">If set to <c>true</c> normal materials to glitch effect´s materials.</param>
	protected void ChangeMaterials(bool flicker)
	{
		if (flicker == _flicker)
		{
			return;
		}
		SkinnedMeshRenderer[] childRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		_materialInstances = new List<Material>();
		_accFlickerFade = 0f;
		foreach(SkinnedMeshRenderer rend in childRenderers)
		{
			Material[] rendMaterials = rend.materials;
			for (int i = 0; i < rendMaterials.Length; i++)
			{
				Material[] sourceMaterials;
				Material[] destinationMaterials;

				if (flicker)
				{
					sourceMaterials = regularMaterials;
					destinationMaterials = flickerMaterials;
				}
				else
				{
					sourceMaterials = flickerMaterials;
					destinationMaterials = regularMaterials;
				}

				
				for (int j = 0; j < sourceMaterials.Length; j++)
				{
					string rendMaterialName = rendMaterials[i].name;
					string copyMaterialName = sourceMaterials[j].name + " (Instance)";
					if (rendMaterialName == copyMaterialName)
					{
						Destroy(rendMaterials[i]);
						rendMaterials[i] = destinationMaterials[j];
					}
				}
			}
			rend.materials = rendMaterials;
			foreach(Material m in rend.materials)
			{
				_materialInstances.Add(m);
			}
		}

		_flicker = flicker;
	}

	/// <summary>
	/// Determines whether this instance is copy.
	/// </summary>
	/// <returns><c>true</c> if this instance is copy; otherwise, <c>false</c>.</returns>
	protected bool IsCopy()
	{
		return _copy;
	}

	/// <summary>
	/// Determines whether this instance are copies available.
	/// </summary>
	/// <returns><c>true</c> if this instance are copies available; otherwise, <c>false</c>.</returns>
	protected bool AreCopiesAvailable()
	{
		return _copiesUp > 0;
	}

	/// <summary>
	/// Recover the blur.
	/// Restarts the blur, a random copy become the real action and other copies start a countdown to recover the blur
	/// </summary>
	protected void Recover()
	{
		foreach (BlurBehavior blur in _activeBlurs)
		{
			blur._copy = true;
			if (blur._copy)
			{
				blur.Reset();
			}
			else
			{
				blur._health = 100f;
			}
		}

		int i = _rnd.Next(_activeBlurs.Count);
		_activeBlurs[i]._copy = false;
		_activeBlurs[i]._health = _iHealth;

		_copiesUp = _activeBlurs.Count - 1;
		_playerController.OnBossEvent(new BossWeakPointEvent(this, _copiesUp));
	}

	/// <summary>
	/// Assigns the first copy. It runs after the first time the blurs appears
	/// </summary>
	protected void AssignCopy()
	{
		if (_copyAssigned == false)
		{
			int count = _activeBlurs.Count;
			int i = _rnd.Next(count);

			_activeBlurs[i]._copy = false;

			_copyAssigned = true;
		}
	}

	/// <summary>
	/// Copies the appear.
	/// It runs by the copies after they disappear before they appear again 
	/// </summary>
	protected void CopyAppear()
	{
		animator.SetBool("init", false);
		Appear();
		animator.StartPlayback();
		_appearing = true;
		_flicker = false;
		ChangeMaterials(true);
		transform.localPosition = _basePositionLocal;
		transform.position = _basePosition;
	}

	/// <summary>
	/// Sets the default values to all blurs fields
	/// </summary>
	protected void SetDefaultValues()
	{
		_hasShot = false;
		_dying = false;
		_appearing = true;
		animator.enabled = true;
		animator.StopPlayback();
		animator.SetBool("reset", true);
		animator.SetInteger("die", 0);
		animator.SetBool("copy", _copy);
		animator.SetBool("shooting", false);
		animator.SetBool("taunt", false);
		animator.SetBool("recover", false);

		if (_copy)
		{
			_health = 100f;
		}
		else
		{
			_health = _iHealth;
		}
		damage = _iDamage;
		shootingRate = _iShootingRate;
	}

	/// <summary>
	/// Resets the blur.
	/// It runs until the fight begins
	/// </summary>
	protected void Reset()
	{
		if (_firstTime == 0)
		{
			Appear();
			SetDefaultValues();
			animator.SetBool("init", true); //- to get false after the first animation
			_firstTime++;
			_copiesUp = _activeBlurs.Count - 1;
		}
		else if (_firstTime >= _activeBlurs.Count)
		{
			_copiesUp++;
			_recoverTime = 0f;

			CopyAppear();
			Invoke("SetDefaultValues", 3f);
		}
		else if (_firstTime > 0)
		{
			float time = (float) _rnd.NextDouble() + (float) _rnd.NextDouble() + _firstTime;
			Invoke("CopyAppear", time + 0.15f);
			Invoke("SetDefaultValues", time + 3f);
			_firstTime++;
		}

		SetCollidersActive(true);
		_playerController.OnBossEvent(new BossWeakPointEvent(this, _copiesUp));
	}

	/// <summary>
	/// Spawn the specified spawnEvent, defaultData and modifiers.
	/// </summary>
	/// <param name="spawnEvent">Spawn event.</param>
	/// <param name="defaultData">Default data.</param>
	/// <param name="modifiers">Modifiers.</param>
	public override void Spawn(int spawnEvent, DefaultData defaultData, Hashtable modifiers)
	{
		_playerController.OnBossEvent(new BossSpawnEvent(this));
		base.Spawn(spawnEvent, defaultData, modifiers);
		_iHealth = initialHealth;
		_iDamage = damage;
		_iShootingRate = shootingRate;

		AssignCopy();
		foreach (BlurBehavior blur in _activeBlurs)
		{
			blur.Reset();
		}
	}

	/// <summary>
	/// Cancels the countdown to recover the blur
	/// </summary>
	protected void CancelCountdown()
	{
		_countDown = false;
		_recoverTime = 0;
	}
			
	/// <summary>
	/// Overrided function.
	/// Kills the blur
	/// </summary>
	protected override void Die()
	{
		if (_dying)
		{
			base.Die();
			_dying = false;
			_activeBlurs.Clear();
			_inactiveBlurs.Clear();
			_blurs.Clear();
		}
	}

	/// <summary>
	/// Launches a new copy of the blur and removes it from the list of inactive blurs
	/// </summary>
	protected void RestartCopy()
	{
		if (_fullyDead == false && _inactiveBlurs.Count > 0)
		{
			BlurBehavior blur = _inactiveBlurs[0];
			_inactiveBlurs.RemoveAt(0);
			blur.activeOne = true;
			_activeBlurs.Remove(this);
			_activeBlurs.Add(blur);
			activeOne = false;
			_inactiveBlurs.Add(this);
			blur.Reset();
		}
	}

	/// <summary>
	/// Kills the copy
	/// </summary>
	protected void CopyDie()
	{
		SetCollidersActive(false);
		ChangeMaterials(true);
		Invoke("RestartCopy", 3.5f);
	}

	/// <summary>
	/// Gets the blur or the copy damaged
	/// </summary>
	/// <param name="baseDamage">Base damage.</param>
	/// <param name="dmgType">Dmg type.</param>
	public override void ApplyDamage(float baseDamage, DamageType dmgType)
	{
		int index = (int) dmgType.GetDmgType();
		if (_maxResDict[index] == true)
		{
			return;
		}

		if (_dying == true || _appearing == true)
		{
			return;
		}

		float dmg = dmgType.CalcDamage(baseDamage, resistances);
		_health -= dmg;

		if (_copy == false)
		{
			_health = _health < 0f ? 0f : _health;
			_playerController.OnBossEvent(new BossHealthEvent(this, _health / _iHealth));
		}

		if (_health <= 0)
		{
			animator.SetInteger("die", (int)LifepointsLevel.Dead);
			animator.SetBool("copy", _copy);
			_dying = true;

			if (_copy)
			{
				_copiesUp--;

				if (!_countDown)
				{
					CopyDie();
				}

				_playerController.OnBossEvent(new BossWeakPointEvent(this, _copiesUp));
			}
			else
			{
				if (AreCopiesAvailable())
				{
					_countDown = true;
					
					
					Invoke("CancelCountdown", _timeToRecover);

					if (_firstStunnedMsg)
					{
						_firstStunnedMsg = false;
						HUDController.Instance.ShowHelpMessage(_stunnedMsg);
					}
				}
			}
		}
		_lastDamageReceivedTime = Time.time;
		SpawnController.Instance.SpawnEvent(_spawnEvent, id, "hit");
	}

	/// <summary>
	/// Overrided Restart function.
	/// Restart fields as new blur
	/// </summary>
	public override void Restart()
	{
		base.Restart();
		_activeBlurs.Clear();
		_inactiveBlurs.Clear();
		_blurs.Clear();
		_firstTime = 0;
		_copyAssigned = false;

		_countDown = false;
		_copiesUp = 0;
		_recoverTime = 0f;
		_fullyDead = false;
	}

	private void OnAppearInitEvent()
	{
		if (_firstAppearMsg)
		{
			_firstAppearMsg = false;
			HUDController.Instance.ShowHelpMessage(_appearMsg);
		}

		animator.SetBool("reset", false);
		_audio.Play("BlurAppear", transform.position, false);
	}

	private void OnAppearEndEvent()
	{
		_appearing = false;
	}

	private void OnSpeakInitEvent()
	{
		animator.SetBool("taunt", false);
		animator.SetBool("init", false);
		_audio.Play("BlurSpeak", transform.position, false);
	}

	private void OnSpeakEndEvent()
	{
	}

	private void OnShootInitEvent()
	{
		shotParticle.SetActive(true);

		if (_shotsToMake > 0)
		{
			if (_shotCount == _shotsToMake)
			{
				_shotsToMake = 0;
				_shotCount = 0;
				animator.SetBool("shooting", false);

				int nextMove = _rnd.Next(100);
				if (nextMove < 20)
				{
					animator.SetBool("taunt", true);
				}
			}
			else
			{
				_shotCount++;
			}
		}
		else
		{
			_shotsToMake = _rnd.Next(4);
			if (_shotsToMake == 0)
			{
				animator.SetBool("shooting", false);
				int nextMove = _rnd.Next(100);
				if (nextMove < 20)
				{
					animator.SetBool("taunt", true);
				}
			}
			else
			{
				animator.SetBool("shooting", true);
			}
		}

		_audio.Play("sniperShot", transform.position, false);
		_hasShot = true;

		_playerController.ApplyDamage(gameObject);
	}

	private void OnShotEndEvent()
	{
		shotParticle.SetActive(false);
	}

	private void OnReloadInitEvent()
	{
		_audio.Play("BlurReload", transform.position, false);
	}

	private void OnStunnedInitEvent()
	{
		shotParticle.SetActive(false);
		_audio.StopEffects();
		animator.SetInteger("die", (int)DieLevel.Level_2);
	}

	private void OnStunnedMidEvent()
	{
		if (!_countDown)
		{
			if (AreCopiesAvailable())
			{
				animator.SetBool("recover", true);
				Recover();
			}
			else
			{
				animator.SetBool("recover", false);
			}

			animator.SetInteger("die", (int)DieLevel.Level_1);
		}
	}

	private void OnStunnedEndEvent()
	{
		animator.SetInteger("die", (int)DieLevel.Alive);
	}

	private void OnDeathCopyEvent()
	{
		ChangeMaterials(true);
		animator.SetInteger("die", (int)DieLevel.Alive);
		_audio.Play("BlurTease", transform.position, false);
		SpawnController.Instance.TryDropPickup(id);
	}

	private void OnDeathCopyEndEvent()
	{
		shotParticle.SetActive(false);
		_audio.Play("BlurCopyKilled", transform.position, false);
	}

	private void OnDeathOriginalEvent()
	{
		shotParticle.SetActive(false);
		_audio.StopEffects();
		_audio.Play("BlurDie");
	}

	private void OnDeathOriginalEndEvent()
	{
		_fullyDead = true;
		SpawnController.Instance.SpawnEvent(_spawnEvent, id, "death");
		SpawnController.Instance.CheckLevelEvent("boss_dead");
		Die();
	}
}
