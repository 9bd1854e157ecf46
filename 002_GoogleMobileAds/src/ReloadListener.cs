/*
 * Turns an upward drag followed by a release into one HUD reload, ignoring drags while time scale
 * is zero or a reload is running.
 */
using UnityEngine;


public class ReloadListener : MonoBehaviour
{
    protected HUDController _hudController;
    protected bool _dragCompleted;

    protected void Start()
    {
        _hudController = HUDController.Instance;
    }

    protected void OnDrag(Vector2 delta)
    {
        // Ignore input when game is paused
        if (Time.timeScale == 0)
            return;

        if (!_hudController.IsReloading() && delta.y > 0)
        {
            _dragCompleted = true;
        }
    }
    
    protected void OnPress(bool isPressed)
    {
        if (!isPressed && _dragCompleted)
        {
            _hudController.OnReload();
            // Cleared so that a later release without a new upward drag does not reload again.
            _dragCompleted = false;
        }
    }
    
}
