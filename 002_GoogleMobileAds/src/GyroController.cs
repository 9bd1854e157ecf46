/*
 * Turns this object to follow the device gyroscope when the saved preference is 1 and the hardware
 * supports it, easing toward the target each frame. Attaching records a calibration from the
 * current attitude and a camera base from the current horizontal heading. It then builds a
 * reference rotation that cancels both, so the pose at attach time maps to the current view.
 * Detaching turns the gyro off and levels the main camera's pitch.
 */
using UnityEngine;

public class GyroController : MonoBehaviour
{	
	private const float lowPassFilterFactor = 0.2f;
	private bool gyroEnabled = true;
	
	private readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
	private Quaternion cameraBase = Quaternion.identity;

    private Quaternion calibration = Quaternion.identity;
    private Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
    private Quaternion baseOrientationRotationFix = Quaternion.identity;
	
	private Quaternion referenceRotation = Quaternion.identity;

	protected void Start()
	{
		if (PlayerPrefs.HasKey("gyroscope") && PlayerPrefs.GetInt("gyroscope") == 1)
		{
			AttachGyro();	
		} else {
			DetachGyro();	
		}
	}
	
	protected void Update()
	{
		if (!gyroEnabled) return;
		
		// Updates stop while the game is frozen by a zero time scale.
		if (Time.timeScale == 0.0f) return;
		
		// A factor of 0.2 moves a fifth of the remaining angle each frame, which smooths sensor
		// jitter.
		transform.rotation = Quaternion.Slerp(
				transform.rotation, 
				cameraBase * (ConvertRotation(referenceRotation * Input.gyro.attitude) * GetRotFix()),
				lowPassFilterFactor);
	}

	public void AttachGyro()
	{
		if (SystemInfo.supportsGyroscope)
		{
			gyroEnabled = true;
			Input.gyro.enabled = true;
	
			ResetBaseOrientation();
			// Calibration and base orientation must be set before RecalculateReferenceRotation
			// combines their inverses.
			UpdateCalibration(true);
			UpdateCameraBaseRotation(true);
			RecalculateReferenceRotation();
						
		} else {
			gyroEnabled = false;
		}	
	}
	
	public void DetachGyro()
	{
		gyroEnabled = false;
		Input.gyro.enabled = false;
		
		Camera cam = Camera.main;
		
		var currentRotation = cam.transform.eulerAngles.x;
		
		// Example: pitch 45 becomes 360, which is level; pitches of 40 or less, or 300 and above,
		// are kept.
		if (currentRotation > 40.0f && currentRotation < 300.0f)
		{
			currentRotation = 360.0f;
		}
		
		Camera.main.transform.eulerAngles = new Vector3(currentRotation, Camera.main.transform.eulerAngles.y, 0.0f);
	}
	
	private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal) {
			
            var fw = (Input.gyro.attitude) * (-Vector3.forward);
            fw.z = 0;
            // A zero projection has no direction to rotate toward, so identity is used instead.
            if (fw == Vector3.zero) {
                calibration = Quaternion.identity;
            } else {
                calibration = (Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fw));
            }
        } else {
            calibration = Input.gyro.attitude;
        }
    }

    private void UpdateCameraBaseRotation(bool onlyHorizontal)
    {
        if (onlyHorizontal) {
			
            var fw = transform.forward;
            fw.y = 0;
            if (fw == Vector3.zero) {
                cameraBase = Quaternion.identity;
            } else {
                cameraBase = Quaternion.FromToRotation(Vector3.forward, fw);
            }
        } else {
            cameraBase = transform.rotation;
        }
    }

    private static Quaternion ConvertRotation(Quaternion q)
    {	
		// Negating z and w converts the gyroscope's right-handed attitude into Unity's left-handed
		// frame.
		return new Quaternion(q.x, q.y, - q.z, - q.w);
    }

    private Quaternion GetRotFix()
    {
        return Quaternion.identity;
    }

    private void ResetBaseOrientation()
    {
        baseOrientationRotationFix = GetRotFix();
        baseOrientation = baseOrientationRotationFix * baseIdentity;
    }

    private void RecalculateReferenceRotation()
    {
        // Multiplying incoming attitude by this cancels the base orientation and the attach-time
        // calibration.
        referenceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }
}
