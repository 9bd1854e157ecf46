/*
 * Holds one selectable scene's display name, atlas and the scene reference or name used to load
 * it.
 */
using UnityEngine;

public class SceneDefinition : MonoBehaviour {

	public string sceneName;
	public UIAtlas atlas;

	[HideInInspector]
	public Object sceneToLoad;
	[HideInInspector]
	public string textureName;
	[HideInInspector]
	public string sceneToLoadByName;
}
