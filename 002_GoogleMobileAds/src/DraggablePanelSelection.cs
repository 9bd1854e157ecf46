/*
 * Pages a panel one grid cell at a time. Init reads the child "Grid"'s cell width and the index of
 * its last child. Next, Previous and Select spring the panel's local x by whole cells, update
 * _selected and keep isMoving true until the spring finishes. When it finishes, only the selected
 * child's collider is enabled.
 */
using UnityEngine;

public class DraggablePanelSelection : MonoBehaviour {
    public UIGrid grid;
    [HideInInspector()]
    public bool isMoving;
    int _selected;
    float _cellWidth;
    int _lastElement;

    void Awake ()
    {
        Init ();
    }

    public void Init() {
        grid = transform.FindChild("Grid").GetComponent<UIGrid>();
        _cellWidth = grid.cellWidth;
        _lastElement = grid.transform.childCount - 1;
    }

    #region API

    public void Next() {
        // isMoving rejects new steps mid-animation, and the bounds keep _selected within
        // 0.._lastElement.
        if(!isMoving && _selected < _lastElement) {
            isMoving = true;
            Vector3 target = transform.localPosition;
            target.x -= _cellWidth;
			SpringPanel.Begin(gameObject, target, 8.0f).onFinished = PanelDragFinished;
            _selected++;
        }
    }

    public void Previous() {
        if(!isMoving && _selected > 0) {
            isMoving = true;
            Vector3 target = transform.localPosition;
            target.x += _cellWidth;
			SpringPanel.Begin(gameObject, target, 8.0f).onFinished = PanelDragFinished;
            _selected--;
        }
    }

    public int GetSelected() {
        return _selected;
    }

    #endregion

    public void Select(int selection) {
        if(selection == _selected) {
            return;
        }

        // Unlike Next and Previous, Select checks neither isMoving nor the range. Moving from 1 to
        // 3 shifts x by -2 cell widths.
        int offSet = selection - _selected;
        Vector3 target = transform.localPosition;
        target.x -= offSet * _cellWidth;
        isMoving = true;
		SpringPanel.Begin(gameObject, target, 8.0f).onFinished = PanelDragFinished;
        _selected = selection;
    }

    private void LimitSelection() {
	    BoxCollider[] children = grid.GetComponentsInChildren<BoxCollider>();
		for(int it = 0; it < children.Length; it++) {
		    // Matches colliders to _selected by their order in GetComponentsInChildren, and widens
		    // the selected collider to 1.2 on x.
		    if(it != _selected) {
				children[it].enabled = false;
		    	children[it].size = new Vector3(1.0f, 1.0f, 1.0f);
			}
			else {
				children[it].enabled = true;
				children[it].size = new Vector3(1.2f, 1.0f, 1.0f);
			}
		}
    }

    private void PanelDragFinished() {
		isMoving = false;
		LimitSelection();
	}
}
