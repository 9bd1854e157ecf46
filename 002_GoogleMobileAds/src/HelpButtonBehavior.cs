/*
 * On button release, spawns the help prefab under the UI camera found in this object's parents and
 * hides the menu bar by setting its panel alpha to 0.
 */
using UnityEngine;

public class HelpButtonBehavior : MonoBehaviour
{
    public GameObject helpPrefab;
    public GameObject menuBar;
    private UICamera _uiCamera;


    private void Start()
    {
        _uiCamera = NGUITools.FindInParents<UICamera>(gameObject);
    }


    private void OnPress(bool pressed)
    {
        if (pressed == false)
        {
            NGUITools.AddChild(_uiCamera.gameObject, helpPrefab);
            menuBar.GetComponent<UIPanel>().alpha = 0;
        }
    }
}
