/*
 * Turns a horizontal drag into single-step paging: a drag of more than 10 units to the right calls
 * Previous, and more than 10 to the left calls Next.
 */
using UnityEngine;

public class DragPanelBehavior : MonoBehaviour {
    public UIPanel panel;

    private DraggablePanelSelection _panelSelection;

	// Use this for initialization
	void Start () {
        _panelSelection = panel.GetComponent<DraggablePanelSelection>();
	}

	private void OnDrag(Vector2 delta) {
        if(delta.x > 10) {
            _panelSelection.Previous();
        }
        else if(delta.x < -10) {
            _panelSelection.Next();
        }
    }
}
