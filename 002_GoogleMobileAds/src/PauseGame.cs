/*
 * Toggles the pause state each time the attached button is released. Pausing freezes time, swaps
 * the button sprite, adds an options window, an exit button and an overlay under optionsRoot, and
 * switches from the ambient and level music to the menu track. Unpausing undoes each of these
 * steps and destroys the objects that were added.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{

    private bool _paused = false;
    public GameObject optionsRoot;
    public GameObject optionWindowPrefab;
    public GameObject exitButtonPrefab;
    public GameObject overlayPrefab;
    private GameObject _windowObject;
    private GameObject _buttonObject;
    private GameObject _overlayObject;
    private UISprite _sprite;
    private AudioController _audio;

    // Use this for initialization
    private void Start()
    {
        _sprite = gameObject.GetComponent<UISprite>();
        _audio = AudioController.Instance;
    }

    private void Pause()
    {
        _paused = !_paused;

        if (_paused)
        {
            // A timeScale of 0 also stops the InputController's press and drag handling, which
            // returns early while time is frozen.
            Time.timeScale = 0.0f;
            _sprite.spriteName = "Back_icon02";
            _windowObject = NGUITools.AddChild(optionsRoot,
                                               optionWindowPrefab);
            _buttonObject = NGUITools.AddChild(optionsRoot,
                                               exitButtonPrefab);

            Vector3 tempWindow = _windowObject.transform.localPosition;
            // The window and button are set to z -2 and the overlay to z -1, which keeps the
            // controls at a different depth from the overlay.
            tempWindow.z = -2.0f;
            _windowObject.transform.localPosition = tempWindow;

            Vector3 tempButton = _buttonObject.transform.localPosition;
            tempButton.z = -2.0f;
            _buttonObject.transform.localPosition = tempButton;

            _overlayObject = NGUITools.AddChild(optionsRoot,
                                                overlayPrefab);
            Vector3 tempOverlay = _overlayObject.transform.localPosition;
            tempOverlay.z = -1.0f;
            _overlayObject.transform.localPosition = tempOverlay;
            _audio.Stop("ambient");
            _audio.Stop(Application.loadedLevelName);
            _audio.Play("ingameMenu", true, 0.0f, -1.0f);
        }

        else
        {
            Time.timeScale = 1.0f;
            _sprite.spriteName = "Pause_icon";
            // Destroying these objects works only because the references kept from the last pause
            // still point at them.
            Destroy(_windowObject);
            Destroy(_buttonObject);
            Destroy(_overlayObject);
            _audio.Stop("ingameMenu");
            _audio.Play("ambient", true, 0.0f, .5f);
            _audio.Play(Application.loadedLevelName, true, 0.0f, .5f);
        }
    }

    private void OnPress(bool pressed)
    {
        // Only the release triggers a toggle, so one press and release counts once.
        if (!pressed)
        {
            _audio.Play("buttonClick", false, 0.0f, -1.0f);
            Pause();
        }
    }
}
