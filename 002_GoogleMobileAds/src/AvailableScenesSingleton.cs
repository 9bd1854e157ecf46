using UnityEngine;

// The scenes the level carousel offers, in the carousel's order.
public class AvailableScenesSingleton : MonoBehaviour {

	public SceneDefinition[] sceneDefinitions;

	private static AvailableScenesSingleton _instance;

	public static AvailableScenesSingleton Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(AvailableScenesSingleton)) as AvailableScenesSingleton;
			}
			return _instance;
		}
	}

	public SceneDefinition GetSceneDefinitionAt(int index) {
		return sceneDefinitions[index];
	}
}
