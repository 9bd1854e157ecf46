using UnityEngine;

/// <summary>
/// A simple input controller that send press and drag events to any registered
/// InputListener. Also takes care of screen rotations with device orientation
/// changes.
/// </summary>
public class InputController : MonoBehaviour, ScreenListener
{
    #region Protected members
    /// <summary>
    /// Minimum FOV value.
    /// </summary>
    protected float _minimumCameraFOV = 10;

    /// <summary>
    /// Maximum FOV value.
    /// </summary>
    protected float _maximumCameraFOV = 80;

    protected PauseMenu _pauseMenu;
    protected GameOverScreen _gameOverScreen;


    /// <summary>
    /// Reference to this object's SceneController.
    /// </summary>
    protected SceneController _sceneController;

    /// <summary>
    /// Center of the current screen.
    /// </summary>
    protected Vector2 _screenCenter = Vector2.zero;

    /// <summary>
    /// Current screen size.
    /// </summary>
    protected Vector2 _currentScreenSize = Vector2.zero;

    /// <summary>
    /// Holds information whether the device has a gyroscope that is enabled or
    /// the user has the gyroscope disabled.
    /// </summary>
    protected bool _isGyroscopeEnabled = false;

    /// <summary>
    /// Time of the last press, used to measure the press duration.
    /// </summary>
    protected float _lastPressTime;

    /// <summary>
    /// These are used to calculate FOV.
    /// </summary>
    protected float _projectionDistance;

    /// <summary>
    /// Input sensitivity.
    /// </summary>
    protected float _sensitivity = 1.0f;

    /// <summary>
    /// If this is disabled, the input controller won't send input events to
    /// it's registered Input Listeners.
    /// </summary>
    protected bool _enabled = true;
    #endregion

    private Camera __mainCamera;
    protected Camera _mainCamera
    {
        get
        {
            if (__mainCamera == null)
            {
                __mainCamera = Camera.main;
            }
            return __mainCamera;
        }
    }


    #region Public members
    /// <summary>
    /// Singleton implementation.
    /// </summary>
    private static InputController _instance;
    public static InputController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (InputController)FindObjectOfType(
                    typeof(InputController));
                if (_instance == null)
                {
                    GameObject go = (GameObject)Instantiate(
                        PrefabDictionary.controllerDictionary.
                        GetPrefabByName("InputController"));
                    go.name = "InputController";
                    _instance = go.GetComponent<InputController>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Event handler.
    /// </summary>
    public delegate void InputEventHandler(InputEvent inputEvent);
    public event InputEventHandler OnEvent;
    #endregion

    #region Monobehaviour methods
    /// <summary>
    /// On awake, destroy all except for one singleton instance.
    /// </summary>
    protected void Awake()
    {
        if (this == Instance)
        {
            InitializeController();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Do necessary registrations.
    /// </summary>
    protected void Start()
    {
        _sceneController = SceneController.Instance;

        OnScreenSizeChange(_sceneController.GetScreenSize());
        _sceneController.RegisterScreenListener(this);

        if (PlayerPrefs.HasKey("sensitivity"))
        {
            _sensitivity = PlayerPrefs.GetFloat("sensitivity");
            _sensitivity = (_sensitivity > 0) ? _sensitivity : 1;
        }

        if (!SystemInfo.supportsGyroscope || !PlayerPrefs.HasKey("gyroscope"))
        {
            PlayerPrefs.SetInt("gyroscope", 0);
        }

        if (PlayerPrefs.GetInt("gyroscope") == 1)
        {
            _isGyroscopeEnabled = true;
        }
        else
        {
            _isGyroscopeEnabled = false;
        }
    }

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Application.loadedLevelName != "menu"
                && Application.loadedLevelName != "Loading_screen")
            {
                if (GameController.Instance.gameOver) return;
                if (!GameController.Instance.paused)
                {
                    PlayerController.Instance.Pause();
                    _pauseMenu = FindObjectOfType<PauseMenu>();
                }
                else
                {
                    if (!_pauseMenu) _pauseMenu = FindObjectOfType<PauseMenu>();
                    if (_pauseMenu)
                    {
                        if (_pauseMenu.enabled)
                        {
                            if (_pauseMenu.setupWindow.gameObject.activeInHierarchy)
                            {
                                _pauseMenu.setupWindow.SmoothDisable();
                                _pauseMenu.gameObject.SetActive(true);
                            }
                            else
                            {
                                PlayerController.Instance.Pause();
                            }
                        }
                        else
                        {
                            PlayerController.Instance.Pause();
                        }
                    }
                }
            }
        }

    }


    /// <summary>
    /// De-register this object.
    /// </summary>
    protected void OnDestroy()
    {
        if (Application.isPlaying && _sceneController != null)
        {
            _sceneController.DeRegisterScreenListener(this);
        }
        OnEvent = null;
    }
    #endregion

    #region NGUI handlers
    /// <summary>
    /// The 'triggered by the NGUI' equivalent of the function called below.
    /// </summary>
    /// <param name="isPressed"> Is pressed? </param>
    protected void OnPress(bool isPressed)
    {
        if (!_enabled) return;
        if (_isGyroscopeEnabled) return;
        // Don't let the camera rotate while the game is paused
        if (Time.timeScale == 0) return;

        if (isPressed)
        {
            _lastPressTime = Time.time;
            if (OnEvent != null)
            {
                OnEvent(new TouchEvent(UICamera.lastTouchPosition,
                                       TouchEvent.EventType.PRESS));
            }
        }
        else
        {
            if (OnEvent != null)
            {
                OnEvent(new TouchEvent(UICamera.lastTouchPosition,
                                       TouchEvent.EventType.RELEASE,
                                       Time.time - _lastPressTime));
            }
        }
    }

    /// <summary>
    /// The 'triggered by the NGUI' equivalent of the function called below.
    /// </summary>
    /// <param name="delta"> Delta vector</param>
    private void OnDrag(Vector2 delta)
    {
        if (!_enabled) return;
        if (_isGyroscopeEnabled) return;
        // Don't let the camera rotate while the game is paused
        if (Time.timeScale == 0) return;

        if (UICamera.touchCount == 1 || UICamera.touchCount == 2)
        {
            RotateWithSensitivity(delta, _sensitivity);
        }

        if (OnEvent != null)
        {
            OnEvent(new TouchEvent(UICamera.lastTouchPosition,
                                   TouchEvent.EventType.DRAG,
                                   Time.time - _lastPressTime,
                                   delta));
        }
    }
    #endregion

    #region InputController helper methods
    /// <summary>
    /// Keep this object indestroyable.
    /// </summary>
    protected void InitializeController()
    {
        DontDestroyOnLoad(gameObject);
        UICamera.fallThrough = gameObject;
    }

    /// <summary>
    /// Rotates the main camera around the spin point.
    /// </summary>
    /// <param name="delta"> The current drag delta in screen space  </param>
    protected void RotateWithFixedPixel(Vector2 delta)
    {
        Vector2 currentPosition = UICamera.currentTouch.pos;
        Vector2 previousPosition = currentPosition - delta;

        Vector2 currentPitchYaw = ScreenPositionToCameraAngle(currentPosition);
        Vector2 previousPitchYaw = ScreenPositionToCameraAngle(previousPosition);
        Vector2 deltaPitchYaw = previousPitchYaw - currentPitchYaw;

        float currentCameraPitch = _mainCamera.transform.eulerAngles.x;
        currentCameraPitch += -deltaPitchYaw.y;

        if (currentCameraPitch < 40.0f || currentCameraPitch > 300.0f)
        {
            _mainCamera.transform.eulerAngles = new Vector3(currentCameraPitch,
                                                        _mainCamera.transform.eulerAngles.y,
                                                        _mainCamera.transform.eulerAngles.z);
        }
        _mainCamera.transform.Rotate(0.0f, deltaPitchYaw.x, 0.0f, Space.World);
    }

    /// <summary>
    /// Converts a screen position to camera angle in degrees, shifting the
    /// origin to the center of the screen and the Z axis pointing towards the
    /// camera.
    /// </summary>
    /// <param name="screenPosition"> 
    /// Position in screen space.
    /// </param>
    protected Vector2 ScreenPositionToCameraAngle(Vector2 screenPosition)
    {
        float pitch = Mathf.Atan((screenPosition.x - _screenCenter.x) /
            _projectionDistance) * Mathf.Rad2Deg;
        float yaw = Mathf.Atan((screenPosition.y - _screenCenter.y) /
            _projectionDistance) * Mathf.Rad2Deg;
        return new Vector2(pitch, yaw);
    }

    protected void RotateWithSensitivity(Vector2 delta, float sensitivity)
    {
        delta *= sensitivity;
        RotateWithFixedPixel(delta);
    }

    protected void PinchZoom()
    {

        UICamera.MouseOrTouch pinch0 = UICamera.GetTouch(0);
        UICamera.MouseOrTouch pinch1 = UICamera.GetTouch(1);

        Vector2 currentPosition0 = pinch0.pos;
        Vector2 previousPosition0 = pinch0.pos - pinch0.delta;
        Vector2 currentPosition1 = pinch1.pos;
        Vector2 previousPosition1 = pinch1.pos - pinch1.delta;

        float previousPinchAngle = ScreenPositionsToCameraAngle(previousPosition0,
                                                          previousPosition1);
        float currentPinchAngle = ScreenPositionsToCameraAngle(currentPosition0,
                                                          currentPosition1);

        float dampenedFOV = _mainCamera.fieldOfView * previousPinchAngle /
            currentPinchAngle;
        dampenedFOV = Mathf.Clamp(dampenedFOV, _minimumCameraFOV,
                                  _maximumCameraFOV);
        _mainCamera.fieldOfView = dampenedFOV;

        _projectionDistance = _currentScreenSize.y / 2.0f / Mathf.Tan(
            dampenedFOV * Mathf.Deg2Rad / 2.0f);

        MidPointRotation(previousPosition0,
                         currentPosition0,
                         previousPosition1,
                         currentPosition1);
    }

    /// <summary>
    /// Calculate the distance from input position to the camera plane
    /// represented in a virtual screen space. 
    /// </summary>
    /// <param name="screenPosition"> Point of origin on screen. </param>
    protected float CameraToScreenPositionDistance(Vector2 screenPosition)
    {
        float distanceFromCenter =
            (screenPosition - _screenCenter).magnitude;
        float distanceToCameraPlane = Mathf.Sqrt(
            distanceFromCenter * distanceFromCenter +
            _projectionDistance * _projectionDistance);
        return distanceToCameraPlane;
    }

    /// <summary>
    /// Calculate the angle between two screen positions and the camera 
    /// projection point.
    /// </summary>
    /// <param name="screenPosition1"></param>
    /// <param name="screenPosition2"></param>
    protected float ScreenPositionsToCameraAngle(
        Vector2 screenPosition1,
        Vector2 screenPosition2)
    {
        float a = (screenPosition2 - screenPosition1).magnitude;
        float b = CameraToScreenPositionDistance(screenPosition1);
        float c = CameraToScreenPositionDistance(screenPosition2);

        float cosAlpha = (b * b + c * c - a * a) / (2.0f * b * c);
        float alpha = Mathf.Acos(cosAlpha);
        return alpha;
    }

    protected void MidPointRotation(Vector2 previousPosition1,
                                    Vector2 currentPosition1,
                                    Vector2 previousPosition2,
                                    Vector2 currentPosition2)
    {
        Vector2 previousMidPosition = (previousPosition1 + previousPosition2) /
            2.0f;
        Vector2 currentMidPosition = (currentPosition1 + currentPosition2) /
            2.0f;

        Vector2 previousPitchYaw = ScreenPositionToCameraAngle(
            previousMidPosition);
        Vector2 currentPitchYaw = ScreenPositionToCameraAngle(
            currentMidPosition);
        Vector2 deltaPitchYaw = previousPitchYaw - currentPitchYaw;

        _mainCamera.transform.Rotate(-deltaPitchYaw.y, 0.0f, 0.0f, Space.Self);
        _mainCamera.transform.Rotate(0.0f, deltaPitchYaw.x, 0.0f, Space.World);
    }

    public void SetSensitivity(float sensitivity)
    {
        _sensitivity = sensitivity;
    }

    public bool GetGyroscope()
    {
        return _isGyroscopeEnabled;
    }

    public void SetGyroscope(bool enabled)
    {
        _isGyroscopeEnabled = enabled;
        if (Application.loadedLevelName != "menu")
        {
            HUDController.Instance.ToggleCrosshair(_isGyroscopeEnabled);
            HUDController.Instance.ToggleShotButton(_isGyroscopeEnabled);
        }
    }

    public void Activate(bool active)
    {
        _enabled = active;
    }

    public bool isActive()
    {
        return _enabled;
    }

    /// <summary>
    /// Register an input listener to be notified of input events.
    /// </summary>
    /// <param name="inputListener"> Listener </param>
    public void RegisterInputListener(InputListener inputListener)
    {
        OnEvent += inputListener.OnInput;
    }

    /// <summary>
    /// Unregister an input listener to stop receiving input events from this
    /// controller.
    /// </summary>
    /// <param name="inputListener"> Listener </param>
    public void DeRegisterInputListener(InputListener inputListener)
    {
        OnEvent -= inputListener.OnInput;
    }

    /// <summary>
    ///  Current screen size has changed.
    /// </summary>
    /// <param name="newScreenSize"> New screen size </param>
    public void OnScreenSizeChange(Vector2 newScreenSize)
    {
        if (_mainCamera != null)
        {
            _currentScreenSize = newScreenSize;

            float currentFOV = _mainCamera.fieldOfView;
            _projectionDistance = _currentScreenSize.y / 2.0f /
                Mathf.Tan(currentFOV * Mathf.Deg2Rad / 2.0f);
            _screenCenter = new Vector2(_currentScreenSize.x / 2.0f,
                                        _currentScreenSize.y / 2.0f);
        }
    }
    #endregion
}
