/*
 * While the device has no gyroscope or the gyroscope setting is off, spins the menu camera about
 * the world Y axis and rocks it about its own X axis. Start finds the camera by its scene path and
 * starts the looping frontend music.
 */
using UnityEngine;

public class MainMenuRotation : MonoBehaviour
{
    public float rotationVelocity = 0.0f;
    public float omega = 0.0f;
    public float amplitude = 0.0f;

    private Camera _camera;
    private AudioController _audio;

    // Use this for initialization
    private void Start()
    {
        _camera = GameObject.Find("CameraPrefab/Main Camera").GetComponent<Camera>();

        _audio = AudioController.Instance;
        _audio.Play("frontend", true, 0.0f, -1.0f);
    }

    // Update is called once per frame
    private void Update()
    {
        if (!SystemInfo.supportsGyroscope ||
            PlayerPrefs.GetInt("gyroscope") == 0)
        {
            // rotationVelocity is in degrees per second; for example, 10 at 0.02 s per frame turns
            // the camera 0.2 degrees.
            _camera.transform.Rotate(0.0f, rotationVelocity * Time.deltaTime,
                                     0.0f, Space.World);
            _camera.transform.Rotate(amplitude * Mathf.Sin(Time.time * omega),
                                     0.0f, 0.0f, Space.Self);
        }
    }
}
