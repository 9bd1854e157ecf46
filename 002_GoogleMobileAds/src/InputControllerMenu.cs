/*
 * Sends the Escape (back) key to the scene's MenuController, but only in the menu scene and only
 * while the GUI controller is not loading. Start sets the stored gyroscope preference to off when
 * the device has no gyroscope or no preference has been saved yet.
 */
using UnityEngine;

public class InputControllerMenu : MonoBehaviour
{
    protected MenuController _menuController;

    private void Start()
    {
        // Check device gyroscope support

        if (!SystemInfo.supportsGyroscope || !PlayerPrefs.HasKey("gyroscope"))
        {
            PlayerPrefs.SetInt("gyroscope", 0);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !GUIController.Instance.IsLoading())
        {
            if (!_menuController)
                _menuController = FindObjectOfType<MenuController>();
            if (_menuController && Application.loadedLevelName == "menu")
            {
                _menuController.OnBack();
            }
        }
    }

    private void OnDrag(Vector2 delta)
    {
    }
}
