/*
 * Exposes the level data held by the referenced LevelDataComponent to scene objects.
 */
using UnityEngine;

public class LevelDataContainer : MonoBehaviour
{
    public LevelDataComponent level;

    public LevelData data
    {
        get { return level.data; }
    }
}
