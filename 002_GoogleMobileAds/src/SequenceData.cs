/*
 * Parses one sequence from a JSON object. A missing id or level, or a missing spawns array,
 * throws; a missing or -1 drop amount falls back to the given defaults. Each spawns entry becomes
 * a SpawnData with its mutator lists filled. The sequence counts as a boss sequence once any spawn
 * reports being a boss. Once all spawns are loaded, each spawn's prev ids are resolved to list
 * indices to build parent and child links.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

[Serializable]
public class SequenceData : ImportData
{
	//Id to identify sequence
	public int id = -1;

	//Level this sequence belongs to
	public int level = -1;

	protected bool _isBossSeq = false;
	public bool IsBossSeq{
		get{return _isBossSeq;}
	}

	public int dropHealth = 0;
	public int dropEnergy = 0;

    //Spawns in this sequence
    public List<SpawnData> spawns = new List<SpawnData>();	

	public void LoadData(JSONObject data, DefaultData defaultData)
	{
		//Read id of sequence (Mandatory)
		id = GetInt(data, "id", -1);		
		if (id == -1)
		{
			throw new System.Exception("Parser error: You must provide a id for the sequence");
		}
		
		//Read level of sequence (Mandatory)
		level = GetInt(data, "level", -1);		
		if (level == -1)
		{
			throw new System.Exception("Parser error: You must provide a level for the sequence");
		}

		dropHealth = GetInt(data, "drop_health", -1);
		if(dropHealth == -1)
			dropHealth = defaultData.dropHealth;

		dropEnergy = GetInt(data, "drop_energy", -1);
		if(dropEnergy == -1)
			dropEnergy = defaultData.dropEnergy;

        //Read spawns, they are mandatory
        JSONArray spawnsArray = GetArray(data, "spawns");        
		if (spawnsArray == null)
        {
        	throw new System.Exception("Parser error: No spawns for this sequence");  
        }    

        foreach(JSONValue spawnValue in spawnsArray)
		{
			SpawnData spawnData = new SpawnData();
			spawnData.LoadData(spawnValue.Obj);		

			spawnData.FillMutatorLists();
			
			//Add to enemy list
			spawns.Add(spawnData);

			if(!_isBossSeq)
			{
				if(spawnData.isBoss())
					_isBossSeq = true;
			}
		}

		// Links are resolved only after every spawn is loaded, so a prev id may name a spawn
		// listed later. Example: if spawns[2].prev is {5} and spawns[0].id is 5, index 0 goes into
		// spawns[2].parents and 2 into spawns[0].children.
		for(int i = 0; i < spawns.Count; i++)
		{
			for(int j = 0; j < spawns[i].prev.Length; j++)
			{
				int spawnId = spawns[i].prev[j];

				if(spawnId != -1)
				for(int k = 0; k < spawns.Count; k++)
				{
					if(spawns[k].id == spawnId)
					{
						spawns[i].parents.Add(k);
						spawns[k].children.Add(i);
					}
				}
			}
		}
    }
}
