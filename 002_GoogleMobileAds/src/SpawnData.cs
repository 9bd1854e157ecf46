/*
 * Describes one spawn event read from a JSON object and answers questions about what it spawns.
 * LoadData runs the private setters in a fixed order: event id, spots, previous events, type and
 * extra subtype, trigger, then mutators. Mutators are held twice: in a dictionary for lookup and
 * in parallel key/value lists. FillMutatorTable rebuilds the dictionary from those lists.
 * GetMutatorsSolved picks one operation and value per mutator with the shared static random
 * generator and caches the result, so later calls return the same choices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

[System.Serializable]
public class SpawnData : ImportData
{
    public enum Type
    {
        enemy,
        health,
        bonus,
        energy,
        weapon,
        item
    };

    public enum Trigger
    {
        death,      // Kill previous event (only one)
        death_all,  // Kill previous event (all)
        damage,     // Hit previous event (only one)
        damage_all, // Hit previous event (all)
        spawn,      // If the previous event has been spawned (only one)
        spawn_all   // If the previous event has been spawned (all)
    };

    /// <summary>
    /// -1 means no id has been parsed; setEventID throws if the JSON leaves it at -1.
    /// </summary>
    public int id = -1;
    /// <summary>
    /// Numeric entries of the JSON "spot" array land here and string entries in spotString, each in
    /// their original order; entries of any other JSON type are dropped.
    /// </summary>
    public List<int> spotInt = new List<int>();   // integer points to spot
    public List<string> spotString = new List<string>();  // string zone selects spot

    public Trigger prevTrigger = Trigger.spawn;

    /// <summary>
    /// Stays { -1 } when the JSON has no "prev" array; otherwise it is replaced by that array's
    /// numbers truncated to int.
    /// </summary>
    public int[]   prev    = { -1 };      // Spawn event that triggers this spawn to happen
    public List<int> parents  = new List<int>();      // Parent list in spawn tree
    public List<int> parentsToCheck  = new List<int>();      // Parent list in spawn tree
    public List<int> children = new List<int>();    // Child list in spawn tree

    public Type type;                   // Main spawn type
    public string   extraData;          // Particular spawn type
    /// <summary>
    /// Cache filled on the first GetMutatorsSolved call; while it is non-null the random choices
    /// are not made again.
    /// </summary>
    public Hashtable mutatorsSolved;        // Mutator list with randomness solved

    // Use dictionaries for mutators!
    public Dictionary<string, Mutator> mutators = new Dictionary<string, Mutator>();
    /// <summary>
    /// Unity's serializer skips Dictionary fields, so these parallel lists carry the mutators;
    /// index i of mutatorKeys pairs with index i of mutatorValues.
    /// </summary>
    public List<string> mutatorKeys = new List<string>();
    public List<Mutator> mutatorValues = new List<Mutator>();

    public DefaultData defaultData;       // Data value for this type of spawn
    /// <summary>
    /// Positive infinity marks a spawn with no time assigned yet.
    /// </summary>
    public float time = float.PositiveInfinity; // Real time this spawn should happen

    // Returns true if it's a standard enemy
    public bool isStandardEnemy()
    {
        // Any enemy whose extraData is not one of the three boss names counts as standard,
        // including SHIELD, SUPER_SHIELD, MEGA_SHIELD and a null extraData.
        return (type == Type.enemy) && 
                           (extraData != "BLUR") && 
                           (extraData != "DROPSHIP") && 
                           (extraData != "PHASE");
    }

    // Returns true if it's a boss
    public bool isBoss()
    {
        // Exact complement of isStandardEnemy within the enemy type; non-enemy types are neither.
        return (type == Type.enemy) && 
               ((extraData == "BLUR") || (extraData == "DROPSHIP") || (extraData == "PHASE"));
    }

    // Returns true if it's a scene item
    public bool isSceneItem()
    {
        return (type == Type.item);
    }

    // Returns true if it's a pickup
    public bool isPickup()
    {
        bool pickup = false;

        // Bonus and item types are not pickups here, even though bonus sits among the
        // collectible-looking types in the enum.
        if ((type == Type.health) || (type == Type.energy) || (type == Type.weapon))
        {
            pickup = true;
        }

        return pickup;
    }

    // Returns true if it's a weapon
    public bool isWeapon()
    {
        return (type == Type.weapon);
    }

    // Fills lists by using a dictionary
    public void FillMutatorLists()
    {
        // Entries are appended without clearing the lists first, so every call adds another copy
        // of each dictionary entry.
        foreach (string key in mutators.Keys)
        {
            Mutator mutatorValue = mutators[key];
            mutatorKeys.Add(key);
            mutatorValues.Add(mutatorValue);
        }
    }

    #region mutator_utils
    public void FillMutatorTable()
    {
        // The existing dictionary is discarded, so entries that are in the dictionary but not in
        // the lists are lost; the lists must be filled before this runs.
        mutators = new Dictionary<string, Mutator>();

        for (int i=0; i<mutatorKeys.Count; i++)
        {
            // Dictionary.Add throws if mutatorKeys holds the same key twice.
            mutators.Add(mutatorKeys[i], mutatorValues[i]);
        }
    }

    public Hashtable GetMutatorsSolved()
    {
        // Once solved, the same table is returned on every later call.
        if (mutatorsSolved != null) 
        {   
            return mutatorsSolved;
        }
        else 
        {
            Hashtable mSolved = new Hashtable();
            // The table is rebuilt from the serialized lists before solving, so the solved keys
            // are exactly the list keys.
            FillMutatorTable();
            foreach (string key in mutators.Keys)
            {
                Mutator mutator = mutators[key];
                string[] op = new string[2];

                // In random-sequence mode the operation and the value are drawn independently, so
                // any value can pair with any operation.
                if (mutator.bRand)
                {
                    int iOpRnd = rnd.Next(0, mutator.mOps.Length);
                    int iValRnd = rnd.Next(0, (mutator.mValues.Length));
                    op[0] = mutator.mOps[iOpRnd];
                    op[1] = mutator.mValues[iValRnd].ToString();
                }
                else
                {
                    // Otherwise one index is drawn and used for both arrays, falling back to the
                    // first value when there are fewer values than ops. Example: mOps {"a","b"}
                    // and mValues {5}: opIndex 0 gives {"a","5"}, and opIndex 1 gives {"b","5"}
                    // through the fallback.
                    int opIndex = rnd.Next(0, mutator.mOps.Length);

                    op[0] = mutator.mOps[opIndex];
                    if (opIndex < mutator.mValues.Length)
                    {
                        op[1] = mutator.mValues[opIndex].ToString();
                    }
                    else
                    {
                        op[1] = mutator.mValues[0].ToString();
                    }
                }

                // Each solved entry is a two-element string array: [0] is the operation and [1] is
                // the value converted to text.
                mSolved.Add(key, op);
            }

            mutatorsSolved = mSolved;

            return mutatorsSolved;
        }
    }
    #endregion

    /// <summary>
    /// Static, so every SpawnData instance draws from one sequence.
    /// </summary>
    public static System.Random rnd = new System.Random();

    #region private data_parsing

    private void setEventID(JSONObject data)
    {
        // Spawn event ID
        id = GetInt(data, "event_id", -1);
        // Throws before any other field is parsed, so a spawn without an event_id keeps all of its
        // other defaults.
        if (id == -1)
        {
            throw new System.Exception("Parser error: You must provide an event_id for the spawn");
        }
    }

    private void setSpot(JSONObject data)
    {
        // Spawn spot
        JSONArray spotArray = GetArray(data, "spot");
        if (spotArray != null)
        {
            for (int i=0; i<spotArray.Length; i++)
            {
                if (spotArray[i].Type == JSONValueType.Number)
                {
                    // The JSON number is truncated toward zero by the cast, so 2.9 becomes spot 2.
                    spotInt.Add((int)spotArray[i].Number);
                }                
                else if (spotArray[i].Type == JSONValueType.String)
                {
                    spotString.Add(spotArray[i].Str);
                }
            }
        }
        else
        {
            // A missing "spot" key is fatal, but an empty array is accepted and leaves both spot
            // lists empty.
            throw new System.Exception("Parser error: You must provide either spot id or a zone id for the spawn");
        }
    }

    private void setPrevSpawnTrigger(JSONObject data)
    {
        // Previous spawn events that triggers this and conditions
        JSONArray prevArray = GetArray (data, "prev");
        if (prevArray != null)
        {
            prev = new int[prevArray.Length];
            for (int i = 0; i < prevArray.Length; i++)
            {
                // Array entries are assumed to be numbers; their values are truncated to int.
                prev[i] = (int)prevArray[i].Number;
            }
            
        }
    }

    private void setType(JSONObject data)
    {
        // A missing "type" defaults to ENEMY, and the comparisons below are case-insensitive
        // because both strings are upper-cased.
        string spawnType = GetString(data, "type", "ENEMY");
        spawnType = spawnType.ToUpper();

        string extraType = GetString(data, "extra", null);
        if (extraType != null) 
        {
            extraType = extraType.ToUpper();
        }

        if (spawnType == "ENEMY")
        {
            type = Type.enemy;

            // An empty extra maps to STANDARD. A missing extra (null) falls through every branch
            // without throwing, so extraData keeps its previous value.
            if (extraType == "STANDARD" || extraType == string.Empty)
            {
                extraData = "STANDARD";
            }
            else if (extraType == "SHIELD" || extraType == "SUPER_SHIELD" || extraType == "MEGA_SHIELD")
            {
                extraData = extraType;
            }
            else if (extraType == "PHASE" || extraType == "DROPSHIP" || extraType == "BLUR")
            {
                extraData = extraType;
            }
            else if (extraType != null)
            {
                throw new System.Exception("Parser error: Unrecognized type for a ENEMY");
            }
        }
        else if (spawnType == "ENERGY")
        {
            type = Type.energy;

            // For ENERGY and HEALTH, an empty string or EXTEND is stored as given, a missing extra
            // leaves extraData untouched, and anything else throws.
            if (extraType == string.Empty)
            {
                extraData = extraType;
            }
            else if (extraType == "EXTEND")
            {
                extraData = extraType;
            }
            else if (extraType != null)
            {
                throw new System.Exception("Parser error: Unrecognized type for a ENERGY");
            }
        }
        else if (spawnType == "HEALTH")
        {
            type = Type.health;
            
            if (extraType == string.Empty)
            {
                extraData = extraType;
            }
            else if (extraType == "EXTEND")
            {
                extraData = extraType;
            }
            else if (extraType != null)
            {
                throw new System.Exception("Parser error: Unrecognized type for a HEALTH");
            }
        }
        else if (spawnType == "WEAPON")
        {
            type = Type.weapon;
            
            // WEAPON and ITEM require a listed extra; a missing extra (null) also reaches the
            // throwing branch.
            if (extraType == "BARRACUDA" || extraType == "REAPER" || 
                extraType == "MANTICORE" || extraType == "GUARDIAN")
            {
                extraData = extraType;
            }
            else 
            {
                throw new System.Exception("Parser error: Unrecognized type for a WEAPON");
            }
        }
        else if (spawnType == "BONUS")
        {
            // BONUS ignores "extra" entirely.
            type = Type.bonus;
        }
        else if (spawnType == "ITEM")
        {
            // An unrecognized top-level type matches no branch and throws nothing, leaving type at
            // its default, which is enemy because that is the enum's first member.
            type = Type.item;
            
            if (extraType == "BARREL")
            {
                extraData = extraType;
            }
            else 
            {
                throw new System.Exception("Parser error: Unrecognized type for a ITEM");
            }
        }
    }

    private void setPrevTypeTrigger(JSONObject data)
    {
        // A missing key yields Trigger.death through this default string. An unrecognized string
        // matches no branch, so prevTrigger keeps its field initializer, Trigger.spawn.
        string prevTriggerType = GetString(data, "prev_trigger", "DEATH_ONE");
        prevTriggerType = prevTriggerType.ToUpper();

        if (prevTriggerType == "DEATH_ONE")
        {
            prevTrigger = Trigger.death;
        }
        else if (prevTriggerType == "DEATH_ALL")
        {
            prevTrigger = Trigger.death_all;
        }
        else if (prevTriggerType == "DAMAGE_ONE")
        {
            prevTrigger = Trigger.damage;
        }
        else if (prevTriggerType == "DAMAGE_ALL")
        {
            prevTrigger = Trigger.damage_all;
        }
        else if (prevTriggerType == "SPAWN_ONE")
        {
            prevTrigger = Trigger.spawn;
        }
        else if (prevTriggerType == "SPAWN_ALL")
        {
            prevTrigger = Trigger.spawn_all;
        }
    }

    private void setMutators(JSONObject data)
    {
        JSONObject mutators = GetObject(data, "mutator");
        if (mutators != null)
        {
            // The JSON keys are probed in a fixed order; the switch below maps each index back to
            // the same key name, so both lists must change together.
            JSONValue[] mutatorsValue = new JSONValue[11];

            mutatorsValue[0] = mutators.GetValue("health");
            mutatorsValue[1] = mutators.GetValue("damage");
            mutatorsValue[2] = mutators.GetValue("initial_time");
            mutatorsValue[3] = mutators.GetValue("loader");
            mutatorsValue[4] = mutators.GetValue("ammo");
            mutatorsValue[5] = mutators.GetValue("energy");
            mutatorsValue[6] = mutators.GetValue("bonus");
            mutatorsValue[7] = mutators.GetValue("skill_res");
            mutatorsValue[8] = mutators.GetValue("projectile_res");
            mutatorsValue[9] = mutators.GetValue("explosion_res");
            mutatorsValue[10] = mutators.GetValue("shield_step_size");

            for (int i=0; i<mutatorsValue.Length; i++)
            {
               
                if (mutatorsValue[i] != null)
                {
                    Mutator mutator = new Mutator();

                    // Each present mutator entry is expected to be a JSON object. Its "op" array
                    // becomes mOps, its "value" array becomes mValues truncated to int, and
                    // "sequence" set to exactly "rand" switches on random pairing.
                    JSONValue mutatorOp = mutatorsValue[i].Obj.GetValue("op");
                    if (mutatorOp != null)
                    {
                        mutator.mOps = new string[mutatorOp.Array.Length];
                        for (int j = 0; j < mutatorOp.Array.Length; j++)
                        {
                            if (mutatorOp.Array[j] != null)
                            {
                                mutator.mOps[j] = mutatorOp.Array[j].Str;
                            }
                        }
                    }

                    JSONValue mutatorValue = mutatorsValue[i].Obj.GetValue("value");
                    if (mutatorValue != null)
                    {
                        mutator.mValues = new int[mutatorValue.Array.Length];
                        for (int j = 0; j < mutatorValue.Array.Length; j++)
                        {
                            if (mutatorValue.Array[j] != null)
                            {
                                mutator.mValues[j] = (int)mutatorValue.Array[j].Number;
                            }
                        }
                    }

                    JSONValue mutatorRand = mutatorsValue[i].Obj.GetValue("sequence");
                    if (mutatorRand != null && mutatorRand.Str == "rand")
                    {
                        mutator.bRand = true;
                    }

                    // Dictionary.Add throws on an existing key, so running LoadData twice on one
                    // instance fails at the first repeated mutator.
                    switch (i)
                    {
                        case 0:
                            this.mutators.Add("health", mutator);
                            break;
                        case 1:
                            this.mutators.Add("damage", mutator);
                            break;
                        case 2:
                            this.mutators.Add("initial_time", mutator);
                            break;
                        case 3:
                            this.mutators.Add("loader", mutator);
                            break;
                        case 4:
                            this.mutators.Add("ammo", mutator);
                            break;
                        case 5:
                            this.mutators.Add("energy", mutator);
                            break;
                        case 6:
                            this.mutators.Add("bonus", mutator);
                            break;
                        case 7:
                            this.mutators.Add("skill_res", mutator);
                            break;
                        case 8:
                            this.mutators.Add("projectile_res", mutator);
                            break;
                        case 9:
                            this.mutators.Add("explosion_res", mutator);
                            break;
                        case 10:
                            this.mutators.Add("shield_step_size", mutator);
                            break;
                        default:
                            break;
                    }
                    
                }   
                
            }
        }
    }
    #endregion

    public void LoadData(JSONObject data)
    {
        // Each setter may throw a parser exception. Fields set by earlier steps are kept when a
        // later step fails, so a half-filled instance should not be used after an exception.
        setEventID(data);
        setSpot(data);
        setPrevSpawnTrigger(data);
        setType(data);
        setPrevTypeTrigger(data);
        setMutators(data);
    }
}
