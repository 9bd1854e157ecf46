/*
 * Runs a level's spawn sequences. Init copies the level's sequences and calls LoadSequence, which
 * picks a sequence near the current index. It then sorts that sequence's spawns into pending ones,
 * which have no prerequisite, and inactive ones waiting on parent events. Every frame Update calls
 * CheckSpawn, which turns pending entries whose delay has passed into soldiers, bosses, barrels or
 * pickups and moves them to the active list. SpawnEvent handles events from active spawns,
 * releasing children whose triggers are met, and CheckLevelEvent records progress and unlocks
 * levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpawnController : MonoBehaviour {
	
	public LevelDataContainer ldc;
	private string currentLevelName;
	
	/// <summary>
	/// Copy of the level's sequence list, indexed by activeSeqIndex.
	/// </summary>
	private ArrayList sequences;
	/// <summary>
	/// Spawns still waiting for events from their parents.
	/// </summary>
	private ArrayList inactiveSpawns = new ArrayList();
	/// <summary>
	/// Spawns that have been released and are waiting for their delay, which is measured from
	/// SpawnData.time.
	/// </summary>
	private ArrayList timePendingSpawns = new ArrayList();
	/// <summary>
	/// Spawns in play; entries leave on death events or, for pickups, when their lifetime ends.
	/// </summary>
	private ArrayList activeSpawns = new ArrayList();
	
	private SequenceData activeSequence;
	/// <summary>
	/// Number of sequences loaded so far; it becomes 1 after the first LoadSequence and is used for
	/// the waves unlock.
	/// </summary>
	private int sequenceCount;
	private bool sequenceFinished;
	
	private AudioController _audio;
	
	/// <summary>
	/// Spawn data id of the most recent spawn of any kind.
	/// </summary>
	public int lastEventSpawned;
	/// <summary>
	/// Starts at -1 so the first LoadSequence moves to index 0.
	/// </summary>
	private int activeSeqIndex = -1;
	
	private System.Random rnd = new System.Random();
	
	#region Singleton Methods
	
	public static SpawnController Instance
	{
		get
		{
			// Looks for a controller already in the scene, and only creates one from the prefab
			// dictionary when none is found.
			if(_instance == null)
			{
				_instance = (SpawnController)FindObjectOfType(typeof(SpawnController));
				
				if(_instance == null)
				{
					GameObject container = (GameObject)Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("SpawnController"));
					container.name = "SpawnController";
					_instance = container.GetComponent<SpawnController>();
				}
			}
			
			return _instance;
		}
	}
	
	private static SpawnController _instance;
	
	#endregion
	
	private int spawnCountInSeq;
	
	public int GetCurrentSeqNumber()
	{
		// -1 until a sequence is active.
		return activeSequence == null ? -1 : sequenceCount;
	}
	
	public float GetSeqSpawnPercentage()
	{
		// Fraction of the active sequence's spawns already spawned; for example, 3 of 12 gives
		// 0.25. A sequence must be loaded.
		return (float)spawnCountInSeq/(float)activeSequence.spawns.Count;
	}
	
	#region Public Methods
	
	public void Init()
	{
		// Order matters: ldc must be set before LoadSequence and CheckLevelEvent read it, and
		// _audio must be set before LoadSequence plays the start sound.
		ldc = SceneController.Instance.GetLevelDataContainer();
		// The upper-cased scene name is the key used with LevelManager.
		currentLevelName = Application.loadedLevelName.ToUpper();
		SoldierBehavior.SetAllDefaultData(ldc.data.defaultData);
		sequences = new ArrayList();
		for(int i=0;i<ldc.data.sequences.Count;i++)
		{
			sequences.Add(ldc.data.sequences[i]);
		}
		
		_audio = AudioController.Instance;
		
		LoadSequence();
		
		CheckLevelEvent("start");
	}

	#endregion

	/// <summary>
	/// Update and SpawnEvent both lock this object. CheckSpawn calls SpawnEvent inside Update's
	/// lock, which works because C# locks can be re-entered by the same thread.
	/// </summary>
	UnityEngine.Object mLock = new UnityEngine.Object();
	#region Monobehaviour Methods
	void Update()
	{
		lock(mLock)
		{
			// If finished send msg to hud and check level data
			if(IsSequenceFinished()&& sequenceFinished == false)
			{
				CheckLevelEvent("wave_completed");
				HUDController.Instance.gameObject.SendMessage("WaveComplete");
				// Keeps the wave-completed event and HUD message to one per sequence, until
				// LoadSequence clears the flag.
				sequenceFinished = true;
			}
			// Check if we have to spawn something
			CheckSpawn();
		}
	}
	
	private bool IsSequenceFinished()
	{
		// Finished means all three lists are empty. Spawns that never find a free soldier or spot
		// stay pending and keep the sequence open.
		return inactiveSpawns.Count == 0 && timePendingSpawns.Count == 0 && activeSpawns.Count == 0;
	}
	
	public void LoadSequence()
	{
		sequenceFinished = false;
		// Advances the index but stays on the last sequence once the end is reached.
		activeSeqIndex += 1;
		if(activeSeqIndex >= sequences.Count) activeSeqIndex -= 1;
		
		// Get next sequence from the list
		SequenceData seq = ((SequenceData)sequences[activeSeqIndex]);
		// Boss sequences are played exactly at their index, without the random window.
		if(seq.IsBossSeq)
		{
			activeSequence = seq;
		}
		
		else
		{
			// Get a close random sequence with a defined margin
			int min = activeSeqIndex-ldc.data.movAvg < 0 ? 0 : activeSeqIndex-ldc.data.movAvg;
			// The window reaches movAvg either side and Random.Next excludes max. With movAvg 2,
			// index 0 picks 0 or 1, and index 4 of 5 picks 2, 3 or 4.
			int max = activeSeqIndex+ldc.data.movAvg > sequences.Count ? sequences.Count : activeSeqIndex+ldc.data.movAvg;
			int randSeq = rnd.Next(min,max);
			
			// Get the actual sequence from list
			activeSequence = ((SequenceData)sequences[randSeq]);
		}
		if(activeSequence != null)
		{
			// SpawnData's static generator is replaced with a new one for each sequence.
			SpawnData.rnd = new System.Random();
			// Fresh lists drop anything left over from the previous sequence.
			inactiveSpawns = new ArrayList();
			timePendingSpawns = new ArrayList();
			activeSpawns = new ArrayList();
			
			for(int i=0;i<activeSequence.spawns.Count;i++)
			{
				SpawnData sData = activeSequence.spawns[i];
				
				// A prev list of exactly {-1} marks a spawn with no prerequisite; it goes straight
				// to pending, with its delay starting now.
				if(sData.prev.Length==1 && sData.prev[0]==-1)
				{
					sData.time = Time.time;
					timePendingSpawns.Add(sData);
				}
				else inactiveSpawns.Add(sData);
			}

			foreach(SpawnData s in activeSequence.spawns)
			{
				
				// parentsToCheck is a working copy. SpawnEvent removes parents from it as they
				// report, while the parents list stays whole for comparison.
				s.parentsToCheck = new List<int>(s.parents);
			}
			
			// The start sound is chosen by the stored character index; values other than 0 to 3
			// play nothing.
			int chrtr = PlayerPrefs.GetInt("character");
			switch(chrtr)
			{
				case 0:
					_audio.Play("AmpStart");
					break;
				case 1:
					_audio.Play("StoneWallStart");
					break;
				case 2:
					_audio.Play("ShadeStart");
					break;
				case 3:
					_audio.Play("MassStart");
					break;
			}
			
			spawnCountInSeq = 0;
			sequenceCount++;
		}
		else
		{
			Debug.LogError("ERROR while loading sequence");
		}
	}
	
	/// <summary>
	/// Returns the delay in seconds before a pending spawn fires: the level default adjusted by the
	/// spawn's "initial_time" mutator. For example, default 1 with {"+","2"} gives 3. Unlike
	/// ApplyModifier there is no "^", and an unknown operator leaves the default unchanged.
	/// </summary>
	private float GetSpawnTime(Hashtable mutTable,float defaultTime)
	{
		float prevTime = defaultTime;
		string[] modifier = (string[])mutTable["initial_time"];
		if(modifier != null && modifier.Length==2)
		{
			float val = float.Parse(modifier[1]);
			switch(modifier[0])
			{
			case "+":
				prevTime += val;
				break;
			case "-":
				prevTime -= val;
				break;
			case "*":
				prevTime *= val;
				break;
			case "/":
				prevTime /= val;
				break;   
			case "=":
				prevTime = val;
				break;
			default:
				break;
			}
		}
		
		return prevTime;
	}
	
	public void CheckSpawn()
	{
		// One timestamp for the whole pass, so every entry is compared against the same moment.
		float _time = Time.time;
		ArrayList spawnedList = new ArrayList();
		
		if(timePendingSpawns == null)
		{
			return;
		}
		// Loops over a copy because SpawnEvent, called for each spawn below, can add children to
		// timePendingSpawns during the loop; those children are checked on the next frame.
		ArrayList tempTimePendingSpawns = (ArrayList)timePendingSpawns.Clone();
		foreach(SpawnData data in tempTimePendingSpawns)
		{
			
			// Falls back to a 1 second delay when the level has no default data.
			float defaultTime = 1;
			if(ldc.data.defaultData != null)
				defaultTime = ldc.data.defaultData.initTime;
			
			Hashtable mutTable = data.GetMutatorsSolved();
			
			float prevTime = GetSpawnTime(mutTable,defaultTime);
			
			// The test is strictly greater than: with a time of 10 and a delay of 3, the spawn
			// fires on the first frame after 13.
			if(_time-data.time>prevTime)
			{
				if(data.isStandardEnemy())
				{
					StandardSoldierBehavior stdSB = null;
					
					// Spot ids take precedence over zone names; either way, one is picked at
					// random.
					if(data.spotInt.Count > 0)
					{
						int rnd = this.rnd.Next(data.spotInt.Count);
						stdSB = StandardSoldierBehavior.GetStdSoldierById(data.spotInt[rnd]);
					}
					else if(data.spotString.Count > 0)
					{
						int rnd = this.rnd.Next(data.spotString.Count);
						stdSB = StandardSoldierBehavior.GetStdSoldierByZone(data.spotString[rnd]);
					}
					else Debug.LogError("Error: Spawn with id: "+ data.id +" has no spawn point or zone");
					if(stdSB != null) 
					{
						// extraData selects the shield tier: SHIELD gives 1, SUPER_SHIELD 2,
						// MEGA_SHIELD 3, and anything else none. It is set before Spawn runs.
						if(data.extraData == "SHIELD")
						{
							stdSB.shieldType = 1;
						}
						else if(data.extraData == "SUPER_SHIELD")
						{
							stdSB.shieldType = 2;
						}
						else if(data.extraData == "MEGA_SHIELD")
						{
							stdSB.shieldType = 3;
						}
						else stdSB.shieldType = 0;
						
						stdSB.Spawn(data.id,ldc.data.defaultData,mutTable);
						lastEventSpawned = data.id;
						spawnCountInSeq++;
						activeSpawns.Add(data);
						spawnedList.Add(data);
						
						// Reports the spawn at once, so children with spawn triggers are released
						// in the same pass.
						SpawnEvent(data.id,stdSB.id,"spawn");
					}
				}
				else if(data.isBoss())
				{
					// Bosses use only the first spot id.
					BossBehavior bossBh = BossBehavior.GetBossById(data.spotInt[0]);
					if(bossBh != null)
					{
						bossBh.Spawn(data.id,ldc.data.defaultData,mutTable);
						lastEventSpawned = data.id;
						spawnCountInSeq++;
						activeSpawns.Add(data);
						spawnedList.Add(data);
						SpawnEvent(data.id,bossBh.id,"spawn");
					}
				}
				else if(data.isSceneItem())
				{
					
					List<SceneItemBehavior> itemsInSpot = SceneItemBehavior.GetFreeItemsInSpot(data.spotInt[0]);
					
					if(itemsInSpot != null && itemsInSpot.Count > 0)
					{
						SceneItemBehavior sceneItemBh = itemsInSpot[0];
						// Only entries tagged BARREL are spawned, using the first free item in the
						// spot.
						if(sceneItemBh != null && data.extraData == "BARREL")
						{
							sceneItemBh.Spawn(data.id,ldc.data.defaultData,mutTable);
							lastEventSpawned = data.id;
							spawnCountInSeq++;
							activeSpawns.Add(data);
							spawnedList.Add(data);
							
							SpawnEvent(data.id,sceneItemBh.id,"spawn");
						}
					}
				}
				// PICKUPS
				else
				{
					PickupBehavior pb = null;
					if(data.spotInt.Count > 0)
					{
						int rnd = this.rnd.Next(data.spotInt.Count);
						// Health, energy and weapon pickups pass extraData and bonus pickups do
						// not; any other type leaves pb null.
						if(data.type == SpawnData.Type.health)
						{
							pb = PickupBehavior.GetPickupById(data.spotInt[rnd],PickupBehavior.PickupType.Health,data.extraData);
						}
						else if(data.type == SpawnData.Type.energy)
						{
							pb = PickupBehavior.GetPickupById(data.spotInt[rnd],PickupBehavior.PickupType.Energy,data.extraData);
						}
						else if(data.type == SpawnData.Type.bonus)
						{
							pb = PickupBehavior.GetPickupById(data.spotInt[rnd],PickupBehavior.PickupType.Bonus,null);
						}
						else if(data.type == SpawnData.Type.weapon)
						{
							pb = PickupBehavior.GetPickupById(data.spotInt[rnd],PickupBehavior.PickupType.Weapon,data.extraData);
						}
					}
					else if(data.spotString.Count > 0)
					{
						int rnd = this.rnd.Next(data.spotString.Count);
						if(data.type == SpawnData.Type.health)
						{
							pb = PickupBehavior.GetPickupByZone(data.spotString[rnd],PickupBehavior.PickupType.Health,data.extraData);
						}
						else if(data.type == SpawnData.Type.energy)
						{
							pb = PickupBehavior.GetPickupByZone(data.spotString[rnd],PickupBehavior.PickupType.Energy,data.extraData);
						}
						else if(data.type == SpawnData.Type.bonus)
						{
							pb = PickupBehavior.GetPickupByZone(data.spotString[rnd],PickupBehavior.PickupType.Bonus,null);
						}
						else if(data.type == SpawnData.Type.weapon)
						{
							pb = PickupBehavior.GetPickupByZone(data.spotString[rnd],PickupBehavior.PickupType.Weapon,data.extraData);
						}
					}
					else Debug.LogError("Error: Spawn with id: "+ data.id +" has no spawn point or zone");
					if(pb != null)
					{
						pb.Spawn(data.id,ldc.data.defaultData,mutTable);
						lastEventSpawned = data.id;
						spawnCountInSeq++;
						activeSpawns.Add(data);
						spawnedList.Add(data);
						// Pickups report spot -1.
						SpawnEvent(data.id,-1,"spawn");
						// Queues the pickup so RemoveSpawnFromActive drops it from activeSpawns
						// after its lifetime; the sequence can then finish without a death event.
						_activeSpawnsToRemove.Add(data);
						Invoke("RemoveSpawnFromActive",pb.GetTimeToLive());
					}
				}
			}
		}
		// Spawned entries leave the pending list only after the loop. Entries whose soldier or
		// spot was busy stay there and are retried next frame.
		foreach(SpawnData data in spawnedList)
		{
			timePendingSpawns.Remove(data);
		}
	}
	
	/// <summary>
	/// parentsToCheck holds indices into the active sequence's spawns. This finds the entry whose
	/// spawn id equals parent and removes it, returning false when it was already gone, so each
	/// parent counts once.
	/// </summary>
	private bool RemoveParent(SpawnData sd, int parent)
	{
		int parentsCount = sd.parentsToCheck.Count;
		int[] parCopy = new int[sd.parentsToCheck.Count];
		sd.parentsToCheck.CopyTo(parCopy);
		for(int i=0; i<parentsCount; i++)
		{
			if(activeSequence.spawns[parCopy[i]].id == parent)
			{
				sd.parentsToCheck.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
	
	private ArrayList _activeSpawnsToRemove = new ArrayList();
	/// <summary>
	/// Runs through Invoke by name; each call removes one queued entry.
	/// </summary>
	public void RemoveSpawnFromActive()
	{
		lock(_activeSpawnsToRemove)
		{
			// each pickup's own timer: they all live as long, so the oldest queued is the one whose time is up
			if(_activeSpawnsToRemove.Count > 0)
			{
				activeSpawns.Remove(_activeSpawnsToRemove[0]);
				_activeSpawnsToRemove.RemoveAt(0);
			}
		}
	}
	
	/// <summary>
	/// Checks each child of the active spawn with this id against the event. A plain trigger fires
	/// the child on the first matching event from any parent. An _all trigger waits for every
	/// parent: for a death_all child of A and B, A's death leaves {B}, and B's death empties the
	/// list and makes the child pending.
	/// </summary>
	public void SpawnEvent(int spawnEvent, int spot, string eventStr)
	{
		lock(mLock)
		{
			bool addSpawn = false;
			bool forceSpawn = false;
			SpawnData spawnToRemove = null;
			foreach(SpawnData sData in activeSpawns)
			{
				
				if(spawnEvent == sData.id)
				{
					// "death_copy" removes the spawn like a death but releases no children,
					// because it matches no case below.
					if(eventStr == "death" || eventStr == "death_copy")
					{
						spawnToRemove = sData;
					}
					foreach(int i in sData.children)
					{
						SpawnData childSData = activeSequence.spawns[i];
						
						// Update the spawns with the events
						switch(eventStr)
						{
						case "picked":
							break;
						case "hit":
							if(childSData.prevTrigger == SpawnData.Trigger.damage)
							{
								addSpawn = true;
								// Equal counts mean no parent has reported yet, so only the first
								// event releases a plain-trigger child; later events only shrink
								// the list.
								if(childSData.parents.Count == childSData.parentsToCheck.Count)
								{
									forceSpawn = true;
								}
								else addSpawn = false;
								RemoveParent(childSData,sData.id);
							}
							else if(childSData.prevTrigger == SpawnData.Trigger.damage_all)
							{
								forceSpawn = true;
								RemoveParent(childSData,sData.id);
							}
							break;
						case "death":
							if(childSData.prevTrigger == SpawnData.Trigger.death)
							{
								addSpawn = true;
								if(childSData.parents.Count == childSData.parentsToCheck.Count)
								{
									forceSpawn = true;
								}
								else addSpawn = false;
								RemoveParent(childSData,sData.id);
							}
							else if(childSData.prevTrigger == SpawnData.Trigger.death_all)
							{
								forceSpawn = true;
								RemoveParent(childSData,sData.id);
							}
							break;
						case "spawn":
							if(childSData.prevTrigger == SpawnData.Trigger.spawn)
							{
								addSpawn = true;
								if(childSData.parents.Count == childSData.parentsToCheck.Count)
								{
									forceSpawn = true;
								}
								else addSpawn = false;
								RemoveParent(childSData,sData.id);
							}
							else if(childSData.prevTrigger == SpawnData.Trigger.spawn_all)
							{
								forceSpawn = true;
								RemoveParent(childSData,sData.id);
							}
							break;
						default:
							break;
						}
						
						// For _all triggers the child is released only once parentsToCheck is
						// empty.
						addSpawn = childSData.parentsToCheck.Count==0 && forceSpawn ? true : addSpawn;
						
						if(addSpawn)
						{
							// Restarts the child's delay from now; the Contains check prevents a
							// duplicate pending entry.
							childSData.time = Time.time;
							if(!timePendingSpawns.Contains(childSData))timePendingSpawns.Add(childSData);
							inactiveSpawns.Remove(childSData);
							addSpawn = false;
						}
						forceSpawn = false;
						// The flags are cleared for each child, so one child's result does not
						// carry over to the next.
						addSpawn = false;
					}
				}
			}
			if(spawnToRemove != null)
			{
				// Bosses stay in activeSpawns unless tagged BLUR, and only spawns removed here try
				// to drop a pickup.
				if(!spawnToRemove.isBoss() || spawnToRemove.extraData == "BLUR")
				{
					TryDropPickup(spot);
					activeSpawns.Remove(spawnToRemove);
				}
			}
		}
	}
	
	/// <summary>
	/// Rolls 0 to 99 against the sequence's percentages. Health is tried first and energy only when
	/// the health roll fails; for example, dropHealth 30 and a roll of 25 gives health. The pickup
	/// is looked up by the spot id passed in.
	/// </summary>
	public void TryDropPickup(int spot)
	{
		int healthPerc = activeSequence.dropHealth;
		int energyPerc = activeSequence.dropEnergy;
		
		int randHealth = rnd.Next(100);
		int randEnergy = rnd.Next(100);

		if(randHealth < healthPerc)
		{
			PickupBehavior pb = PickupBehavior.GetPickupById(spot,PickupBehavior.PickupType.Health,null);
			if(pb != null)
			{
				pb.Spawn(spot,ldc.data.defaultData,null);
			}
		}
		else if(randEnergy < energyPerc)
		{
			PickupBehavior pb = PickupBehavior.GetPickupById(spot,PickupBehavior.PickupType.Energy,null);
			if(pb != null)
			{
				pb.Spawn(spot,ldc.data.defaultData,null);
			}
		}
	}
	
	public void CheckLevelEvent(string pEvent)
	{
		// Does nothing until Init has set the level data.
		if(ldc == null)
		{
			return;
		}
		
		int unlockAmount = ldc.data.unlockAmount;
		switch(pEvent)
		{
		case "start":
			// Marks the level as played and saves.
			LevelManager.Instance.SetLevelStatus(currentLevelName,LevelAssetDescription.LevelStatus.PLAYED);
			LevelManager.Instance.Save();
			break;
		case "enemy_dead":
			// Enemies compares kills and Points compares score with unlockAmount on every enemy
			// death.
			if(ldc.data.unlockType == LevelData.UnlockType.Enemies)
			{
				if(PlayerController.Instance.GetEnemiesKilled() >= unlockAmount)
				{
					LevelManager.Instance.UnlockNextLevel(currentLevelName);
					PlayerController.Instance.MissionCompleted();
				}
			}
			else if(ldc.data.unlockType == LevelData.UnlockType.Points)
			{
				if(ScoreController.Instance.GetPlayerScore() >= unlockAmount)
				{
					LevelManager.Instance.UnlockNextLevel(currentLevelName);
					PlayerController.Instance.MissionCompleted();
				}
			}
			break;
		case "boss_dead":
			if(ldc.data.unlockType == LevelData.UnlockType.Boss)
			{
				LevelManager.Instance.UnlockNextLevel(currentLevelName);
				PlayerController.Instance.MissionCompleted();
			}
			// A boss death ends the level whatever the unlock type.
			GameController.Instance.EndLevel();
			break;
		case "wave_completed":
			if(ldc.data.unlockType == LevelData.UnlockType.Waves)
			{
				// sequenceCount counts loaded sequences, including the one just finished.
				if(sequenceCount >= unlockAmount)
				{
					LevelManager.Instance.UnlockNextLevel(currentLevelName);
					PlayerController.Instance.MissionCompleted();
				}
			}
			break;
		}
	}
	
	#endregion
}

/// <summary>
/// Serializable, so Unity can save its public fields in scenes and assets.
/// </summary>
[System.Serializable]
public class Mutator
{
	public string[] mOps;
	public int[] mValues;
	public bool bRand;
}
