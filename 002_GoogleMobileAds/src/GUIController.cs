/*
 * A scene-persistent singleton that holds UI prefabs and manages a loading overlay. Instance
 * returns the cached controller, or finds one in the scene, or instantiates the "GUIController"
 * prefab from the controller dictionary. Start keeps the singleton alive across scene loads and
 * destroys any duplicate. SetLoading adds at most one loading prefab under the main UI camera and
 * removes it when passed false. IsLoading reports whether the overlay exists.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {
    public GameObject messageBoxPrefab;
    public GameObject gameOverPrefab;
    public GameObject gameOverLeaderboardPrefab;
    public GameObject leaderboardRowPrefab;
    public GameObject waveCompletePrefab;
    public GameObject loadingPrefab;
    public GameObject helpMessagePrefab;
    private GameObject _loading;

    #region Singleton
    private static GUIController _instance;

    public static GUIController Instance {
        get {
            if(_instance == null) {
                _instance = (GUIController)FindObjectOfType(typeof(GUIController));
                if(_instance == null) {
                    GameObject container = (GameObject)Instantiate(PrefabDictionary.controllerDictionary.GetPrefabByName("GUIController"));
                    container.name = "GUIController";
                    _instance = container.GetComponent<GUIController>();
                }
            }
            return _instance;
        }
    }
    #endregion

    #region Public Interface
    public void SetLoading(bool loading) {
        if(loading) {
            if(_loading == null) {
                // The null check keeps repeated SetLoading(true) calls from stacking overlays.
                _loading = NGUITools.AddChild(UICamera.mainCamera.gameObject, loadingPrefab);
            }
        }
        else {
            Destroy(_loading);
            _loading = null;
        }
    }

    public bool IsLoading() {
        return _loading != null;
    }
    #endregion

    private void Start() {
        GUIController singleton = Instance;
        // A copy placed in a later scene finds the already cached instance, so it destroys itself.
        if(this == singleton) {
            DontDestroyOnLoad(gameObject);
        }
        else {
            Destroy(gameObject);
        }
    }
}
