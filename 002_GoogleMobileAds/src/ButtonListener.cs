using UnityEngine;

/// <summary>
/// Button listener for virtual buttons.
/// </summary>
public class ButtonListener : MonoBehaviour
{
	public HUDEvent.EventType buttonAction;
	public bool ignoreTimeScale = false;
	protected HUDController _hudController;

	protected void Start()
	{
		_hudController = HUDController.Instance;
	}

	/// <summary>
	/// Invoked on the press event of an inherited NGUI `UIButton`.
	/// </summary>
	/// <param name="pressed">If set to <c>true</c> pressed.</param>
	protected void OnPress(bool pressed)
	{
		if (Time.timeScale == 0.0f && !ignoreTimeScale)
		{
			return;
		}

		_hudController.OnButtonEvent(buttonAction, pressed);
	}
}
