/*
 * Loops a clipped credits panel upward. Start lowers the panel and raises its clip range by the
 * same amount, so the content moves while the visible window stays put. Update springs the panel
 * up by scrollSpeed per second. Past the limit, it hides the panel, springs it back and shows it
 * when the spring finishes.
 */
using UnityEngine;

public class CreditsPanelBehavior : MonoBehaviour {
    public float scrollSpeed;
    public float offset;
    private UIPanel _panel;
    private bool _isResetting;
    private float _backgroundHeight;
    private float _panelPosition;

    // Use this for initialization
    void Start() {
        _panel = gameObject.GetComponent<UIPanel>();
        _isResetting = false;

        _backgroundHeight = _panel.transform.FindChild("Background").localScale.y;
        // The limit is half the background plus half the clip height. For example, a background of
        // 800 and a clip height of 400 give 600.
        _panelPosition = _backgroundHeight / 2 + _panel.clipRange.w / 2;
        _panel.transform.localPosition = new Vector3(0, -_panelPosition + offset, 0);
        Vector4 newRange = _panel.clipRange;
        newRange.y = _panelPosition - offset;
        _panel.clipRange = newRange;
    }

    // Update is called once per frame
    void Update() {
        if(!_isResetting) {
            Vector3 target = _panel.transform.localPosition;
            target.y += scrollSpeed * Time.deltaTime;
            SpringPanel.Begin(gameObject, target, 8.0f);
        }

        // While resetting, no upward spring is started, and this check stops firing once the panel
        // drops back below the limit.
        if(_panel.transform.localPosition.y > _panelPosition) {
            _isResetting = true;
            _panel.alpha = 0;
            SpringPanel spring = SpringPanel.Begin(gameObject, new Vector3(0, -_panelPosition + offset, 0), 15.0f);
            spring.onFinished = OnSpringFinished;
        }
    }

    private void OnSpringFinished() {
        _isResetting = false;
        _panel.alpha = 1;
    }
}
