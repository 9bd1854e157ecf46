/*
 * Tracks progress through a fixed, ordered list of fifteen levels. Each level's status and
 * completed flag live in two dictionaries keyed by level name, and they are saved as an encrypted
 * JSON string in PlayerPrefs under "leveljson". The constructor loads that string or, when none
 * exists, writes a fresh save in which only the first level is playable. Unlocking a level marks
 * it completed, opens the next level if that one is still locked, and saves. Level prefabs under
 * Resources/Levels are loaded into a static name-to-description cache on the first request.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager
{
    /// <summary>
    /// The order here is the order of progress: GetNextLevel and GetPreviousLevel walk this array,
    /// and bossLevels and bossNames are matched to it by index.
    /// </summary>
    protected readonly string[] levelNames = new string[] { "REBOOT", "NEXUS",
        "GARDEN", "ENTRANCE", "CRASH", "OUTPOST", "VENDETTA", "BACKBONE", "PODS",
        "EPSILON", "BASTION", "SHOWDOWN", "DISTRIBUTION", "CRANE", "BELTS"};

    /// <summary>
    /// This array matches levelNames by index, so an edit must touch the same index in all three
    /// arrays; for example, index 1 is NEXUS, a boss level whose boss is Wasp.
    /// </summary>
    protected readonly bool[] bossLevels = new bool[] { false, true, false,
        true, false, false, true, false, true, false, false, true, false, true,
        false};

    protected readonly string[] bossNames = new string[] { null, "Wasp", null,
        "Wasp", null, null, "Blur", null, "Blur", null, null, "Phase",
        null, "Phase", null};
    protected Encrypt _encrypt;

    protected Dictionary<string, LevelAssetDescription.LevelStatus>
        levelStatusDic;
    protected Dictionary<string, bool> levelCompletedDic;

    public LevelManager()
    {

        // The encryptor and both dictionaries must exist before LoadJSON runs, because it decrypts
        // the save and fills the dictionaries, directly or through CreateNewJSON.
        if (_encrypt == null)
        {
            _encrypt = Encrypt.CreateInstance("communication");
        }
        if (levelStatusDic == null)
        {
            levelStatusDic = new Dictionary<string,
                LevelAssetDescription.LevelStatus>();
        }
        if (levelCompletedDic == null)
        {
            levelCompletedDic = new Dictionary<string, bool>();
        }

        LoadJSON();
    }


    /// <summary>
    /// This cache is static, so every LevelManager shares it, and it is filled from Resources only
    /// while it is still null.
    /// </summary>
    protected static Dictionary<string, LevelAssetDescription> _allLevels = null;

    /// <summary>
    /// LevelManager singleton definition
    /// </summary>
    private static LevelManager _instance;
    /// <summary>
    /// The first access runs the constructor, so the save is read from PlayerPrefs at that moment.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LevelManager();
            }
            return _instance;
        }
    }


    public string[] GetLevelsInOrder()
    {
        return levelNames;
    }

    public bool IsBossLevel(string levelName)
    {
        // The name is upper-cased to match levelNames, so "nexus" finds NEXUS and returns true; an
        // unknown name returns false.
        levelName = levelName.ToUpper();
        for (int i = 0; i < levelNames.Length; i++)
        {
            if (levelNames[i] == levelName)
            {
                return bossLevels[i];
            }
        }

        return false;
    }

    /// <summary>
    /// This lookup uses exact case, and it returns null both for a non-boss level and for an
    /// unknown name.
    /// </summary>
    public string GetBossName(string levelName)
    {
        for (int i = 0; i < levelNames.Length; i++)
        {
            if (levelNames[i] == levelName)
            {
                return bossNames[i];
            }
        }

        return null;
    }

    /// <summary>
    /// This set is written out here, apart from the arrays, and compared with exact case.
    /// </summary>
    public bool IsSurvivorLevel(string levelName)
    {
        return levelName == "CRASH" || levelName == "EPSILON" ||
            levelName == "BELTS";
    }


    /// <summary>
    /// Only a level already in the dictionary is updated; an unknown name is ignored, not added,
    /// and nothing is saved until Save or UnlockNextLevel runs.
    /// </summary>
    public void SetLevelStatus(string levelName, LevelAssetDescription.LevelStatus newStatus)
    {
        if (levelStatusDic != null &&
            levelStatusDic.ContainsKey(levelName))
        {
            levelStatusDic[levelName] = newStatus;
        }
    }

    public LevelAssetDescription.LevelStatus GetLevelStatus(string levelName)
    {
        if (levelStatusDic != null && levelStatusDic.ContainsKey(levelName))
        {
            return levelStatusDic[levelName];
        }

        // Any name without an entry reads as LOCKED.
        return LevelAssetDescription.LevelStatus.LOCKED;
    }

    public LevelAssetDescription GetLevelAssetDescription(string levelName)
    {
        if (_allLevels == null)
        {
            _allLevels = LoadAllLevels();
        }
        // The dictionary indexer throws KeyNotFoundException when no loaded prefab has this
        // levelName.
        return _allLevels[levelName];
    }

    public bool IsLevelCompleted(string levelName)
    {
        if (levelCompletedDic != null && levelCompletedDic.ContainsKey(levelName))
        {
            return levelCompletedDic[levelName];
        }

        return false;
    }

    public void SetLevelCompleted(string levelName, bool completed)
    {
        if (levelCompletedDic != null && levelCompletedDic.ContainsKey(levelName))
        {
            levelCompletedDic[levelName] = completed;
        }
    }

    public string GetNextLevel(string levelName)
    {
        for (int i = 0; i < levelNames.Length; i++)
        {
            if (levelNames[i] == levelName)
            {
                // The last level, BELTS, has no successor and yields null, as does any name not in
                // the list.
                return i + 1 < levelNames.Length ? levelNames[i + 1] : null;
            }
        }

        return null;
    }

    public string GetPreviousLevel(string levelName)
    {
        for (int i = 0; i < levelNames.Length; i++)
        {
            if (levelNames[i] == levelName)
            {
                // The first level, REBOOT, has no predecessor and yields null.
                return i - 1 >= 0 ? levelNames[i - 1] : null;
            }
        }

        return null;
    }

    /// <summary>
    /// Marks the level completed only if it is already known, then moves the next level from LOCKED
    /// to NOT_PLAYED; a next level in any other status keeps it, so replaying does not reset
    /// progress. The save is written in every case.
    /// </summary>
    public void UnlockNextLevel(string levelName)
    {
        if (levelCompletedDic.ContainsKey(levelName))
        {
            levelCompletedDic[levelName] = true;
        }
        string nextLevel = GetNextLevel(levelName);
        if (nextLevel != null && levelStatusDic.ContainsKey(nextLevel) &&
            levelStatusDic[nextLevel] == LevelAssetDescription.LevelStatus.LOCKED)
        {
            levelStatusDic[nextLevel] = LevelAssetDescription.LevelStatus.NOT_PLAYED;
        }
        SaveJSON();
    }

    /// <summary>
    /// Builds the first save: REBOOT starts as NOT_PLAYED, every other level starts LOCKED, and
    /// none is completed. The dictionaries are filled in the same pass, so memory matches what is
    /// written.
    /// </summary>
    protected void CreateNewJSON()
    {
        Boomlagoon.JSON.JSONObject rootObject = new Boomlagoon.JSON.JSONObject();
        Boomlagoon.JSON.JSONArray jsonArray = new Boomlagoon.JSON.JSONArray();

        foreach (string levelName in levelNames)
        {
            Boomlagoon.JSON.JSONObject element = new Boomlagoon.JSON.JSONObject();
            element.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                "name", new Boomlagoon.JSON.JSONValue(levelName)));
            if (levelName == "REBOOT")
            {
                // The enum status is stored as a JSON number, a double, and LoadJSON turns it back
                // into an int with Convert.ToInt32.
                element.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                    "status", new Boomlagoon.JSON.JSONValue((double)
                        LevelAssetDescription.LevelStatus.NOT_PLAYED)));
                levelStatusDic[levelName] =
                    LevelAssetDescription.LevelStatus.NOT_PLAYED;
            }
            else
            {
                element.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                    "status", new Boomlagoon.JSON.JSONValue((double)
                        LevelAssetDescription.LevelStatus.LOCKED)));
                levelStatusDic[levelName] =
                    LevelAssetDescription.LevelStatus.LOCKED;
            }
            levelCompletedDic[levelName] = false;
            element.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                "completed", new Boomlagoon.JSON.JSONValue(false)));
            jsonArray.Add(element);
        }

        rootObject.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>
            ("levels", jsonArray));
        string encryptedString = rootObject.ToString();
        encryptedString = _encrypt.EncryptString(encryptedString);
        PlayerPrefs.SetString("leveljson", encryptedString);
    }

    public void Save()
    {
        SaveJSON();
    }

    public void Load()
    {
        LoadJSON();
    }

    protected void LoadJSON()
    {
        // A missing key returns the null default, and both null and empty lead to a fresh save.
        string fileContent = PlayerPrefs.GetString("leveljson", null);

        if (fileContent != null && fileContent != string.Empty)
        {
            fileContent = _encrypt.DecryptString(fileContent);
            Boomlagoon.JSON.JSONObject jsonObject = Boomlagoon.JSON.JSONObject.Parse(fileContent);
            Boomlagoon.JSON.JSONArray jsonArray = jsonObject.GetArray("levels");

            if (jsonArray != null)
            {
                foreach (Boomlagoon.JSON.JSONValue jsonVal in jsonArray)
                {
                    Boomlagoon.JSON.JSONObject jsonLevel = jsonVal.Obj;
                    string levelName = jsonLevel.GetString("name");
                    // Convert.ToInt32 rounds the stored double to the nearest integer before the
                    // result is cast to the status enum.
                    int status = System.Convert.ToInt32(jsonLevel.GetNumber("status"));
                    // Entries are merged into the dictionaries, so a level absent from the save
                    // keeps whatever entry it already had.
                    levelStatusDic[levelName] =
                        (LevelAssetDescription.LevelStatus)status;
                    bool completed = jsonLevel.GetBoolean("completed");
                    levelCompletedDic[levelName] = completed;
                }
            }
        }
        else
        {
            CreateNewJSON();
        }
    }
    /// <summary>
    /// Writes every name in levelNames in order, with LOCKED and not completed for any level
    /// missing from the dictionaries; dictionary entries for names outside the list are not
    /// written.
    /// </summary>
    protected void SaveJSON()
    {
        Boomlagoon.JSON.JSONObject rootObject = new Boomlagoon.JSON.JSONObject();
        Boomlagoon.JSON.JSONArray jsonArray = new Boomlagoon.JSON.JSONArray();

        foreach (string levelName in levelNames)
        {
            Boomlagoon.JSON.JSONObject levelElement = new Boomlagoon.JSON.JSONObject();
            levelElement.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                "name", new Boomlagoon.JSON.JSONValue(levelName)));

            LevelAssetDescription.LevelStatus state =
                levelStatusDic.ContainsKey(levelName) ?
                levelStatusDic[levelName] :
                LevelAssetDescription.LevelStatus.LOCKED;
            levelElement.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                "status", new Boomlagoon.JSON.JSONValue((double)state)));

            bool completed =
                levelCompletedDic.ContainsKey(levelName) ?
                levelCompletedDic[levelName] :
                false;

            levelElement.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>(
                "completed", new Boomlagoon.JSON.JSONValue(completed)));

            jsonArray.Add(levelElement);
        }

        rootObject.Add(new KeyValuePair<string, Boomlagoon.JSON.JSONValue>
            ("levels", jsonArray));
        string encryptedString = rootObject.ToString();
        encryptedString = _encrypt.EncryptString(encryptedString);
        PlayerPrefs.SetString("leveljson", encryptedString);
    }

    protected Dictionary<string, LevelAssetDescription> LoadAllLevels()
    {
        Dictionary<string, LevelAssetDescription> loadedLevels = new Dictionary
            <string, LevelAssetDescription>();

        CSVLogger.Log(Application.loadedLevelName, "dynamic load of all " +
                "levels", GetType().Name + ".cs");
        // Each loaded asset is treated as a GameObject with a LevelAssetDescription, and two
        // prefabs with the same levelName make Dictionary.Add throw.
        Object[] objects = Resources.LoadAll("Levels");

        foreach (Object obj in objects)
        {
            GameObject levelPrefab = obj as GameObject;
            LevelAssetDescription assetDescription =
                levelPrefab.GetComponent<LevelAssetDescription>();
            loadedLevels.Add(assetDescription.levelName, assetDescription);
        }

        return loadedLevels;
    }

    /// <summary>
    /// Copies the saved statuses onto the given descriptions in place; a description whose name has
    /// no entry keeps its current status.
    /// </summary>
    public void CheckLevels(List<LevelAssetDescription> levels)
    {

        foreach (LevelAssetDescription level in levels)
        {
            if (levelStatusDic.ContainsKey(level.levelName))
            {
                level.levelStatus = levelStatusDic[level.levelName];
            }
        }
    }
}
