/*
 * ScriptableObject asset holding a scene name and three integer arrays.
 */
using UnityEngine;

public class SceneInfo : ScriptableObject
{
	public string sceneName;
	public int[] sequenceZones;
	public int[] sequenceTypeOfEnemy;
	public int[] lives;
}
