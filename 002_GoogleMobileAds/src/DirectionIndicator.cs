/*
 * A HUD arrow that points toward target as seen by playerCamera. Its position comes from a
 * UIAnchor whose relativeOffset is rewritten every frame. Init registers the indicator in a shared
 * static list and anchors it to the center of the UI camera. Update chooses an area from whether
 * the target is inside the viewport, then projects the direction onto a rectangle at 0.4 from
 * center (ScreenBorder), onto a circle of compassRadius pixels (Circle), or off screen (None). It
 * turns the arrow toward that direction and, when lifeTime is positive, fades it linearly until it
 * is destroyed. OnDestroy removes the indicator from the list used by the static cancel methods.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIAnchor))]
public class DirectionIndicator : MonoBehaviour {
    public enum HUDArea {
        ScreenBorder,
        Circle,
        None
    }

    #region Indicator Properties
    public GameObject target;
    public Camera playerCamera;
    public HUDArea indicatorAreaIfSeen = HUDArea.ScreenBorder;
    public HUDArea indicatorAreaIfNotSeen;
    public float compassRadius; //in pixels.
    public float lifeTime; //the time that the indicator is allowed to be on screen.
    public UISprite sprite;

    protected UICamera _uiCamera;
    protected HUDArea _indicatorArea = HUDArea.ScreenBorder;
    protected float _startingTime;
    protected float _alpha = 1;
    protected float _slope;
    protected UIPanel _panel;
    protected bool _isInScreen;
    protected float _minScreenSize;
    protected float _maxScreenSize;
    protected UIAnchor _uiAnchor;

    protected static List<DirectionIndicator> _allIndicators = new List<DirectionIndicator>();
    #endregion

    #region Execution
    protected virtual void Start() {
        Init();
    }

    protected virtual void OnDestroy() {
        _allIndicators.Remove(this);
    }

    protected void Init() {
        _allIndicators.Add(this);
        _startingTime = Time.time;
        // For example, a lifeTime of 4 gives a slope of -0.25, so alpha reaches 0 after 4 seconds.
        // The slope is only used when lifeTime is positive.
        _slope = -1 / lifeTime;
        _uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2DUI")).GetComponent<UICamera>();
        _uiAnchor = gameObject.GetComponent<UIAnchor>();
        _uiAnchor.uiCamera = _uiCamera.camera;
        _uiAnchor.side = UIAnchor.Side.Center;
        // A relative offset of (2,2) places the arrow off screen until the first Update sets its
        // real offset.
        _uiAnchor.relativeOffset = new Vector2(2f, 2f);
    }

    protected virtual void Update() {
        //transform the enemy location into screen space and then into viewport point (using relative point for the viewport).
        Vector3 enemyDirectionWorld = playerCamera.WorldToViewportPoint(target.transform.position);
        // Recenters the viewport so the visible screen spans -0.5..0.5 on x and y, the range
        // IsInScreenViewport checks.
        enemyDirectionWorld = enemyDirectionWorld - (new Vector3(0.5f, 0.5f, 0));

        if(IsInScreenViewport(enemyDirectionWorld)) {
            _indicatorArea = indicatorAreaIfSeen;
        }
        else {
            _indicatorArea = indicatorAreaIfNotSeen;
        }

        Vector3 targetOnScreenPosition;
        if(_indicatorArea == HUDArea.ScreenBorder) {
            if(IsInScreenViewport(enemyDirectionWorld)) {
                // A visible target pins the arrow to the top edge. For example, x 0.25 becomes
                // (0.1, 0.4) after the projection below.
                enemyDirectionWorld.y = 1;
            }

            //In case z is < 0 the enemy is behind which seemed to happen from time to time.
            if(enemyDirectionWorld.z < 0) {
                enemyDirectionWorld.z = 0;
                // A length of 10 puts the point well outside the ±0.5 box, so it always lands on
                // the border.
                enemyDirectionWorld = -10 * Vector3.Normalize(enemyDirectionWorld);
            }

            float positionX = Mathf.Abs(enemyDirectionWorld.x);
            float positionY = Mathf.Abs(enemyDirectionWorld.y);
            int orientationX = (enemyDirectionWorld.x < 0) ? -1 : 1;
            int orientationY = (enemyDirectionWorld.y < 0) ? -1 : 1;

            targetOnScreenPosition = enemyDirectionWorld;
            // Clamps the larger component to ±0.4 and scales the other to keep the same slope. For
            // example, (0.8, 0.2) becomes (0.4, 0.1).
            if(positionX > positionY) {
                targetOnScreenPosition.x = 0.4f * orientationX;
                targetOnScreenPosition.y = targetOnScreenPosition.x * enemyDirectionWorld.y / enemyDirectionWorld.x;
            }
            else {
                targetOnScreenPosition.y = 0.4f * orientationY;
                targetOnScreenPosition.x = targetOnScreenPosition.y * enemyDirectionWorld.x / enemyDirectionWorld.y;
            }
        }
        else if(_indicatorArea == HUDArea.Circle) {
            Vector3 enemyDirectionScreen = playerCamera.WorldToScreenPoint(target.transform.position);
            enemyDirectionScreen = enemyDirectionScreen - (new Vector3(0.5f * Screen.width, 0.5f * Screen.height, 0));

            if(IsInScreenCoordinates(enemyDirectionScreen)) {
                enemyDirectionScreen.z = 0;
                // A visible target is turned into a mostly upward direction, so the arrow sits
                // near the top of the circle.
                enemyDirectionScreen.y = Screen.width;
            }

            //In case z is < 0 the enemy is behind which seemed to happen from time to time.
            if(enemyDirectionScreen.z < 0) {
                enemyDirectionScreen.z = 0;
                enemyDirectionScreen = -1 * Vector3.Normalize(enemyDirectionScreen);
            }

            enemyDirectionScreen = compassRadius * Vector3.Normalize(enemyDirectionScreen);
            // Converts the pixel radius into screen fractions for the anchor. For example, a
            // radius of 100 pointing right on a 1000 pixel wide screen gives x 0.1.
            targetOnScreenPosition = ScreenPointToViewportPoint(enemyDirectionScreen);
        }
        else {
            // Places the arrow one full screen size down and left of center, outside the view.
            targetOnScreenPosition = new Vector2(-1f, -1f);
        }

        _uiAnchor.relativeOffset = new Vector2(targetOnScreenPosition.x, targetOnScreenPosition.y);

        // The angle is measured from +x. For example, (0, 0.4) turns the arrow 90 degrees. The
        // rotation is reset first, so it never accumulates across frames.
        float rotation = Mathf.Atan2(targetOnScreenPosition.y, targetOnScreenPosition.x);
        transform.localRotation = Quaternion.identity;
        transform.Rotate(0, 0, rotation * Mathf.Rad2Deg);

        if(lifeTime > 0) {
            float elapsedTime = Time.time - _startingTime;
            _alpha = _slope * elapsedTime + 1;
            sprite.alpha = _alpha;
            if(_alpha <= 0) {
                Destroy(gameObject);
            }
        }
    }

    protected bool IsInScreenViewport(Vector3 viewportPoint) {
        // A negative z means the point is behind the camera, which counts as not on screen.
        if(viewportPoint.x < -0.5 || viewportPoint.x > 0.5 || viewportPoint.y < -0.5 || viewportPoint.y > 0.5 || viewportPoint.z < 0) {
            return false;
        }
        return true;
    }

    protected Vector3 ScreenPointToViewportPoint(Vector3 screenPoint) {
        return new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, screenPoint.z);
    }

    protected bool IsInScreenCoordinates(Vector3 screenPoint) {
        Vector3 viewportPoint = ScreenPointToViewportPoint(screenPoint);
        return IsInScreenViewport(viewportPoint);
    }

    protected bool IsInScreen() {
        return _isInScreen;
    }

    private float EllipseRadius(float hRadius, float vRadius, float angle) {
        float r = hRadius * vRadius / Mathf.Sqrt(Mathf.Pow(vRadius * Mathf.Cos(angle), 2) + Mathf.Pow(hRadius * Mathf.Sin(angle), 2));
        return r;
    }
    #endregion

    #region API
    public static void CancelAllIndicators() {
        // When time scale is zero, takes the immediate-destroy path instead of deferred Destroy.
        if(Time.timeScale == 0) {
            CancelAllIndicatorsImmediately();
            return;
        }

        // Destroy is deferred, so OnDestroy's removal from the list happens after this loop and
        // the foreach is not disturbed.
        foreach(DirectionIndicator indicator in _allIndicators) {
            Destroy(indicator.gameObject);
        }
    }

    public static void CancelIndicatorsWithTarget(GameObject target) {
        foreach(DirectionIndicator indicator in _allIndicators) {
            if(indicator.target == target) {
                Destroy(indicator.gameObject);
            }
        }
    }

    protected static void CancelAllIndicatorsImmediately() {
        int length = _allIndicators.Count;
        // Walks backward because DestroyImmediate runs OnDestroy at once and shrinks the list, and
        // removing from the end keeps the lower indices valid.
        for(int it = length - 1; it >= 0; it--) {
            DestroyImmediate(_allIndicators[it].gameObject);
        }
    }
    #endregion
}
