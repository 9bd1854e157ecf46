/*
 * On release, asks the NavigationController to load the dossier level. Releases that arrive while
 * the panel's selection spring is still moving are ignored.
 */
using UnityEngine;

public class DragPanelClickBehavior : MonoBehaviour {
    public UIPanel panel;
    private DraggablePanelSelection _panelSelection;
    private GameObject _navigation;

	// Use this for initialization
	void Start () {
        _panelSelection = panel.GetComponent<DraggablePanelSelection>();
        _navigation = NavigationController.Instance.gameObject;
	}

    private void OnPress(bool pressed) {
        if(!pressed && !_panelSelection.isMoving) {
            _navigation.SendMessage("LoadDossierLevel");
        }
    }
}
