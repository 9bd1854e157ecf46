/*
 * Keeps this object's widgets centered on a target region every frame, in edit mode as well.
 * UpdateTarget picks the region and caches its world bounds: the panel's clip area first,
 * otherwise the container widget's bounds, otherwise the UI camera. UpdatePosition then moves this
 * transform so its widget bounds sit over that center, adjusted by any UITable padding and by
 * offset. Reposition runs only the positioning step, against the bounds cached by the last
 * UpdateTarget.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CenterTableOrGrid : MonoBehaviour {
    public UICamera uiCamera;
    public UIWidget containerWidget;
    public UIPanel panel;
    public OnRepositionHandler onReposition;

    public Style style;
    public bool runOnlyOnce;

    [HideInInspector()]
    [SerializeField() ]
    private Transform _target;

    public bool reposition;
    public Vector2 offset;
    private Transform _previousTarget;
    private Bounds _targetBounds;
    private Vector3 _previousTargetPosition;

    public delegate void OnRepositionHandler();

    public enum Style {
        both,
        horizontal,
        vertical
    }

    // Use this for initialization
    void Start() {
        // Finds the camera that renders the "2DUI" layer, which is the last fallback target in
        // UpdateTarget.
        uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
        _target = uiCamera.transform;
    }

    #region Execution Loop
    // Update is called once per frame
    void Update() {
        UpdateTarget();
        UpdatePosition();
    }

    #endregion

    #region API

    public void Reposition() {
        UpdatePosition();
    }

    #endregion

    private void UpdateTarget() {
        _previousTarget = _target;
        /* Order is completely intentional, first check panel, then check widget, then check ui camera
         * reference dependencies.*/
        if(panel != null) {
            _target = panel.transform;
            // A panel is measured by its clip range, not by its children, so the content is
            // centered in the visible window.
            _targetBounds = GetWorldPanelBounds(panel);
        }
        else if(containerWidget != null) {
            _target = containerWidget.transform;
            _targetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(containerWidget.transform);
        }
        else if(uiCamera != null) {
            _target = uiCamera.transform;
            _targetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(uiCamera.transform);
        }
    }

    
    private void UpdatePosition() {
        Vector3 oldPosition = transform.localPosition;
        Vector2 inputOffset = Vector2.zero;
        UITable table = gameObject.GetComponent<UITable>();
        if(table != null) {
            inputOffset = table.padding;
        }

        Bounds widgetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
        // Starts from the target center and backs off by half the widget size. For example, center
        // (0,0) with extents (100,50) gives (-100,50), the top-left corner of a 200 by 100 block
        // centered there.
        Vector3 position = _targetBounds.center;
        if(style == Style.both || style == Style.horizontal) {
            position.x -= widgetBounds.extents.x;
        }

        if(style == Style.both || style == Style.vertical) {
            position.y += widgetBounds.extents.y;
        }

        // Single-axis styles keep the current world coordinate on the other axis.
        if(style == Style.vertical) {
            position.x = transform.position.x;
        }

        if(style == Style.horizontal) {
            position.y = transform.position.y;
        }

        transform.position = position;

        Vector3 localPosition = transform.localPosition;
        if(style == Style.both || style == Style.horizontal) {
            // This subtracts padding and adds offset. For example, padding.x 4 and offset.x 10
            // shift x by +6.
            localPosition.x -= inputOffset.x - offset.x;
        }

        if(style == Style.both || style == Style.vertical) {
            localPosition.y += inputOffset.y + offset.y;
        }
        localPosition.z = 0;

        // The callback and runOnlyOnce fire only on a pass that moved nothing, so they signal that
        // the layout has settled rather than reacting to each move.
        bool changing = true;
        if(localPosition == oldPosition) {
            changing = false;
        }
        transform.localPosition = localPosition;

        if(!changing) {
            if(onReposition != null) {
                onReposition();
            }
            if(runOnlyOnce) {
                this.enabled = false;
            }
        }
    }

    private static Bounds GetWorldPanelBounds(UIPanel panel) {
        Vector3 worldPosition = panel.transform.position;
        Vector4 clipRange = panel.clipRange;
        Vector3 center = new Vector3(worldPosition.x + clipRange.x, worldPosition.y + clipRange.y, 0);
        Vector3 size = new Vector3(clipRange.z, clipRange.w, 0);
        Bounds bounds = new Bounds(center, size);

        return bounds;
    }
}
