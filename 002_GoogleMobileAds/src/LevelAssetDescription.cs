/*
 * Holds the editor-set data for one level and turns its unlock type and amount into an objective
 * line for display. Both GetMissionMessage overloads, one taking this component and one taking
 * LevelData, pass those two fields to GetMessage, which looks up a template in the shared
 * _messages table.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelAssetDescription : MonoBehaviour
{
    public string levelName;
    public int difficulty;
    public Texture2D thumbnail;
    public LevelStatus levelStatus;
    public string sceneToLoad;
	
	public Material statusMat;

    public int unlockAmount;
    public LevelData.UnlockType unlockType;

    /// <summary>
    /// Boss has no {0} slot, so its text is returned as is. An unlock type missing from this table
    /// makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    protected static Dictionary<LevelData.UnlockType, string> _messages = new Dictionary<LevelData.UnlockType, string>
    {
        {LevelData.UnlockType.Boss, "Objective: Kill the boss!"},
        {LevelData.UnlockType.Enemies, "Objective: Kill {0} enemies!"}, 
        {LevelData.UnlockType.Points, "Objective: Score {0} points!"},
        {LevelData.UnlockType.Waves, "Objective: Survive {0} waves!"},
    };

    public enum LevelStatus
    {
        PLAYED,
        NOT_PLAYED,
        LOCKED
    }

    public static string GetMissionMessage(LevelAssetDescription description)
    {
        return GetMessage(description.unlockType, description.unlockAmount);
    }

    public static string GetMissionMessage(LevelData data)
    {
        return GetMessage(data.unlockType, data.unlockAmount);
    }

    protected static string GetMessage(LevelData.UnlockType unlockType, int amount)
    {
        if (unlockType == LevelData.UnlockType.Boss)
            return _messages[unlockType];

        return string.Format(_messages[unlockType], amount.ToString());
    }
}
