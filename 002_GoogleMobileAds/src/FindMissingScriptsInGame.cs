/*
 * Logs how many GameObjects and components the loaded scene holds and which components have lost
 * their script. It scans once at start and again after every level load, and it survives loads so
 * that it keeps rescanning.
 */
using UnityEngine;

public class FindMissingScriptsInGame : MonoBehaviour
{	
	private int goCount = 0;	
	private int componentCount = 0;	
	private int missingCount = 0;	
	
	void Awake() 
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Start()
	{
		// Reuses the level-load handler so the first scene is scanned too.
		OnLevelWasLoaded(Application.loadedLevel);
	}

	void OnLevelWasLoaded(int level)
	{
		Debug.Log(string.Format("Level {0} loaded.", level));

		goCount = 0;
		componentCount = 0;
		missingCount = 0;
		
		// FindObjectsOfType returns only active objects, so inactive ones are not scanned.
		Object[] gameObjects = FindObjectsOfType(typeof(GameObject));
		
		foreach (GameObject g in gameObjects)
		{
			FindInGO(g);
		}
		
		Debug.Log(string.Format("Scanned {0} game objects and {1} components. Found {2} missing scripts.", goCount, componentCount, missingCount));
	}
	
	private void FindInGO(GameObject g)
	{
		goCount++;

		Component[] components = g.GetComponents<Component>();
		
		for (int i = 0; i < components.Length; i++)
		{
			componentCount++;
			// Missing components will be null, we can't find their type, etc.
			
			if (components[i] == null)
			{
				missingCount++;
				// Passing g as the log context lets a click on the entry select the object.
				Debug.Log(g.name + " has an empty script attached in position: " + i, g);
			}
		}
	}	
}
