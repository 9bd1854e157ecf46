using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Wrapper for a Level data. Unity serialization purposes.
/// </summary>
public class LevelDataComponent : ScriptableObject
{
    public LevelData data;

    public void LoadData(JSONObject data)
    {
        this.data = new LevelData();
        this.data.LoadData(data);
    }
}
