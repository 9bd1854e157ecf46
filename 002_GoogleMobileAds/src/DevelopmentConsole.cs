/*
 * An in-game log console. On enable it persists across scene loads, registers a Unity log callback
 * and wires the scrollbar drag. Each log entry becomes a colored UILabel child of messageTable,
 * which is then re-laid out. Dragging the handle moves scrollValue within 0..1, which positions
 * the handle and springs the contents panel up by that fraction of its content height.
 */
using UnityEngine;

public class DevelopmentConsole : MonoBehaviour {
    public UISprite windowBackground;
    public UITable messageTable;
    public GameObject scrollBar;
    public UIFont font;
    public UIPanel contentsPanel;

    public UIEventListener scrollBarHandle;
    protected float scrollValue;
    protected float scrollBarSize;

    protected Vector3 initialContentsPanelPosition;

	// Use this for initialization
	protected void OnEnable () {
        Init();
	}

	/// <summary>
	/// Runs on every enable, capturing the panel's current local position as the scroll origin.
	/// </summary>
	protected void Init() {
        DontDestroyOnLoad(gameObject);
        initialContentsPanelPosition = contentsPanel.transform.localPosition;
        scrollBarSize = scrollBar.transform.FindChild("Background").localScale.y;
        UpdateHandlePosition();
        SetupHandleListener();
        SetupLogCallback();
	}

    protected void UpdateHandlePosition() {
        Transform handle = scrollBar.transform.FindChild("Foreground");
        // Maps scrollValue 0..1 onto the bar from -size/2 to +size/2. For example, a size of 200
        // and a value of 0.25 give -50.
        float position = scrollValue * scrollBarSize - 0.5f * scrollBarSize;
        handle.localPosition = new Vector3(0, position, 0);
    }

    #region Setup
    protected void SetupLogCallback() {
        Application.RegisterLogCallback(LoggingFunction);
    }

    protected void LoggingFunction(string condition, string stackTrace, LogType type) {
        string message = string.Format("{0}\n{1}\n\n", condition, stackTrace);
        // Red marks errors and exceptions, yellow marks warnings, and everything else is white.
        if(type == LogType.Exception || type == LogType.Error) {
            LogMessage(message, Color.red);
        }
        else if(type == LogType.Warning) {
            LogMessage(message, Color.yellow);
        }
        else {
            LogMessage(message, Color.white);
        }
    }

    protected void LogMessage(string message, Color color) {
        GameObject newMessage = NGUITools.AddChild(messageTable.gameObject);
        newMessage.name = "LogMessage";

        UILabel label = newMessage.AddComponent<UILabel>();
        label.font = font;
        label.text = message;
        label.color = color;
        label.pivot = UIWidget.Pivot.TopLeft;
        // Wraps text at the contents panel's clip width.
        label.lineWidth = Mathf.FloorToInt(contentsPanel.clipRange.z);
        newMessage.transform.localScale = new Vector3(font.size, font.size, 1.0f);
        // Makes the table re-lay its children, so the new label is stacked below the previous
        // ones.
        messageTable.repositionNow = true;

    }

    protected void SetupHandleListener() {
        scrollBarHandle.onDrag = delegate(GameObject go, Vector2 delta) {
            // Converts the drag into a fraction of the bar. A 20 unit drag on a 200 unit bar adds
            // 0.1, and the result is clamped to 0..1.
            scrollValue += delta.y / scrollBarSize;
            scrollValue = Mathf.Clamp01(scrollValue);
            UpdateHandlePosition();
            UpdateContentPanelPosition();
        };
    }

    protected void UpdateContentPanelPosition() {
        Bounds contentBounds = NGUIMath.CalculateRelativeWidgetBounds(contentsPanel.transform);
        // Scrolls from the initial position by content height times scrollValue, so a value of 1
        // moves the panel up by the full content height.
        Vector3 newPosition = initialContentsPanelPosition + new Vector3(0, contentBounds.size.y * scrollValue, 0);
        SpringPanel spring = SpringPanel.Begin(contentsPanel.gameObject, newPosition, 8.0f);
    }
    #endregion
}
