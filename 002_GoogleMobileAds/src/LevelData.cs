/*
 * Parses one level definition from JSON. It needs a header with the id, names, unlock rule and
 * moving-average setting, then a defaults object, then a list of sequences that each receive those
 * defaults. At the end it copies the unlock type and amount onto the LevelAssetDescription of the
 * prefab under Resources/Levels that has the parsed name.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

[System.Serializable]
public class LevelData : ImportData
{
    /// <summary>
    /// The values follow on from Enemies = 1, so Waves is 2, Points is 3 and Boss is 4.
    /// </summary>
    public enum UnlockType : int { Enemies = 1, Waves, Points, Boss };

    public int uniqueId = -1;
    public string name;
    public string description;
    public string author;
    public int unlockAmount = 0;
    public int movAvg = -1;
    public UnlockType unlockType = UnlockType.Enemies;
    public DefaultData defaultData;
    public List<SequenceData> sequences = new List<SequenceData>();

    public void LoadData(JSONObject data)
    {
        JSONObject header = GetObject(data, "header");

        if (header == null)
        {
            throw new System.Exception("Parser error: No header object in level file!");
        }

        uniqueId = GetInt(header, "uniqueid", -1);

        // -1 is both the initial value and the GetInt fallback, so a missing id, a non-numeric id
        // and a literal -1 all stop parsing here.
        if (uniqueId == -1)
        {
            throw new System.Exception("Parser error: You must provide a valid uniqueid in the file header!");
        }

        name = GetString(header, "name", "hord");
        description = GetString(header, "description", "Horde Level");
        author = GetString(header, "author", "evvador");
        movAvg = GetInt(header, "mov_avg", 5);

        string unlType = GetString(header, "unlock_type", null);
        if (unlType != null)
        {
            // Matching is case-sensitive, and an unrecognised string leaves unlockType unchanged,
            // which is Enemies on a fresh instance.
            switch (unlType)
            {
                case "enemies":
                    unlockType = UnlockType.Enemies;
                    break;
                case "waves":
                    unlockType = UnlockType.Waves;
                    break;
                case "points":
                    unlockType = UnlockType.Points;
                    break;
                case "boss":
                    unlockType = UnlockType.Boss;
                    break;
            }
        }

        unlockAmount = GetInt(header, "unlock_amount", 0);

        JSONObject jsonDefaultData = GetObject(data, "defaults");

        if (jsonDefaultData == null)
        {
            throw new System.Exception("Parser error: No defaults object in level file!");
        }

        defaultData = new DefaultData();
        defaultData.LoadData(jsonDefaultData);

        JSONArray seqArray = GetArray(data, "sequences");

        foreach (JSONValue seqData in seqArray)
        {
            SequenceData newSequence = new SequenceData();
            // Each sequence takes the parsed defaults, so defaults must be loaded before this loop
            // runs.
            newSequence.LoadData(seqData.Obj, defaultData);
            sequences.Add(newSequence);
        }

        CSVLogger.Log(Application.loadedLevelName, "dynamic load of all levels asset descriptors", GetType().Name + ".cs");
        Object obj = Resources.Load(string.Format("Levels/{0}", name));
        // When no prefab matches the name, the unlock settings are simply not copied.
        if (obj != null)
        {
            GameObject go = obj as GameObject;
            LevelAssetDescription assetDescription = go.GetComponent<LevelAssetDescription>();
            assetDescription.unlockType = unlockType;
            assetDescription.unlockAmount = unlockAmount;
        }
    }
}
