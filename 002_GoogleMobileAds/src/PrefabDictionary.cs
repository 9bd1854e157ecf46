/*
 * Asset that maps names to prefabs through two parallel lists, where entry i of prefabNames names
 * entry i of prefabs. controllerDictionary loads the shared asset from Resources on first use,
 * logs the load and caches the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabDictionary : ScriptableObject
{	
	private static string parentPath = "Assets/Resources";
	private static string folderName = "PrefabDictionaries";
	private static string path = parentPath + "/" + folderName;
	
	public List<string> prefabNames;
	public List<GameObject> prefabs;
	
	private static PrefabDictionary _controllerDictionary = null;
	public static PrefabDictionary controllerDictionary {
		get {
			if (_controllerDictionary == null) {
				string [] log_message = {Application.loadedLevelName, "dynamic load of /PrefabDictionary", "PrefabDictionary.cs"};
				CSVLogger.Log(log_message);
				
				Debug.Log (string.Format("LOG({0}): dynamic load of /PrefabDictionary", Application.loadedLevelName));
				
				Object prefabDictionary = Resources.Load (folderName+"/PrefabDictionary", typeof(PrefabDictionary));
				_controllerDictionary = (PrefabDictionary) prefabDictionary;
			}
			return _controllerDictionary;
		}
	}

	/// <summary>
	/// An out-of-range index is caught and logged as a warning, and null is returned.
	/// </summary>
	public GameObject GetPrefabByPosition(int i){
		GameObject desiredPrefab = null;
		try{							
			desiredPrefab = prefabs[i];
		}catch(System.Exception e){
			Debug.LogWarning("Exception caught: " + e.GetType().ToString() + ": " + e.Message);
		}

		return desiredPrefab;
	}

	public GameObject GetPrefabByName(string name){
		int position = prefabNames.IndexOf(name);
		// A missing name returns null; when a name appears twice, only its first entry counts.
		if(position >= 0) return prefabs[position];

		return null;
	}

}
