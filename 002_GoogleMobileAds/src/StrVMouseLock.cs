/*
 * Turns the attached camera from pointer input read through the InputCheck component on the same
 * object. Each frame Update refreshes the screen center and the virtual eye distance after a
 * resize, applies scroll-wheel zoom, and routes a single touch to axis rotation or two touches to
 * pinch zoom and midpoint rotation. Screen pixels become view angles by treating the screen as a
 * plane at distance pixels in front of an eye at its center. The beta and center fields carry
 * gesture state between frames and are zeroed whenever the gesture ends, which makes the next
 * frame a fresh start.
 */
using UnityEngine;
using System;

public class StrVMouseLock : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY = 0,
		MouseX = 1,
		MouseY = 2
	}

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;

	public float minimumX = -360F;
	public float maximumX = 360F;

	public float minimumY = -60F;
	public float maximumY = 60F;

    public float maxFovChange = 1F;

	public float maximumFov = 45F;
    public float minimumFov = 10F;

    float rotationX = 0F;
    float rotationY = 0F;

    float angleX1 = 0f;
    float angleY1 = 0f;
    float angleX2 = 0f;
    float angleY2 = 0f;

    /// <summary>
    /// Angles in radians between the rays to the two touches, on the previous and current frames;
    /// both 0 means no pinch is in progress.
    /// </summary>
    float previousBeta = 0f;
    float currentBeta = 0f;

    Vector2 prevCenterPos = Vector2.zero;
    Vector2 curCenterPos = Vector2.zero;

    float vFOV;
    float hFOV;

    public bool showGUI;
    public GUISkin skin;

    private Vector3 center;
    /// <summary>
    /// Pixel distance from the virtual eye to the screen plane; it depends on both screen height
    /// and field of view.
    /// </summary>
    private float distance;

    private int screenWidth = 0;
    private int screenHeight = 0;
    private float aspectRatio = 0;

    private InputCheck inputCheck;

    void Update()
    {
        if (inputCheck == null) { return; }

        // Nothing happens until InputCheck exists and has a first input slot.
        if (inputCheck.input[0] == null) { return; }

        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            screenHeight = Screen.height;
            screenWidth = Screen.width;
            aspectRatio = (float)screenWidth / (float)screenHeight;

            center = new Vector3(screenWidth / 2, screenHeight / 2);
            // Half the screen height subtends half the vertical field of view. Example: height
            // 1000 and FOV 60 give 500 / tan 30° ≈ 866 px.
            distance = (float)(screenHeight / 2) / Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2);
        }

        float d = Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime;
        if (d != 0.0) {
            // Wheel movement is scaled by frame time and 512, then clamped to the FOV limits.
            camera.fieldOfView -= d * 512.0f;
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, minimumFov, maximumFov);
        }

        if (inputCheck.input[0].isPressed)
        {

            if (inputCheck.touchCount == 1)
            {
                // Reset
                previousBeta = 0;
                // Clearing the gesture state here means switching from two touches to one and back
                // does not produce a jump.
                currentBeta = 0;
                prevCenterPos = Vector2.zero;
                curCenterPos = Vector2.zero;

                // With both axes selected, a single touch does nothing in this branch.
                if (axes == RotationAxes.MouseXAndY)
                {
                }
                else if (axes == RotationAxes.MouseX)
                {
                    // Read the mouse input axis
                    transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
                }
                else
                {
                    // Read the mouse input axis
                    rotationY -= Input.GetAxis("Mouse Y") * sensitivityY;
                    rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

                    transform.localEulerAngles = new Vector3(rotationY, transform.localEulerAngles.y, 0);
                }
            }
            else if (inputCheck.touchCount == 2)
            {
                PinchZoom(inputCheck.input[0], inputCheck.input[1]);
                MidPointRotation(inputCheck.input[0], inputCheck.input[1]);
            }

        }
        else
        {
            // Reset
            previousBeta = 0;
            currentBeta = 0;
            prevCenterPos = Vector2.zero;
            // Same reset as for one touch, so the next press starts with zero pinch and pan
            // deltas.
            curCenterPos = Vector2.zero;
        }
    }

    void Awake()
    {
        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;

        // Only fills the size when it has not been read yet; the aspect ratio divides by
        // screenHeight.
        if (screenHeight == 0 || screenWidth == 0)
        {
            screenHeight = Screen.height;
            screenWidth = Screen.width;
        }

        aspectRatio = (float)screenWidth / (float)screenHeight;
        center = new Vector3(screenWidth / 2, screenHeight / 2);
        distance = (float)(screenHeight / 2) / Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2);

        inputCheck = (InputCheck)this.GetComponent("InputCheck");

        if (skin == null)
            Debug.Log("No GUIstyle assigned to style property!");

        // eulerAngles.x is converted to a range between -180 and 180
        rotationY = camera.transform.eulerAngles.x > 180f ? camera.transform.eulerAngles.x - 360 : camera.transform.eulerAngles.x;
        rotationX = camera.transform.eulerAngles.y;
    }

    Vector2 NormalizeScreenPosition(Vector2 position)
    {
        // Maps pixels to -1..1. Example: x 0 gives -1, x at Screen.width gives 1, and the center
        // gives 0.
        return new Vector2(){
            x = (position.x * 2) / Screen.width - 1,
            y = (position.y * 2) / Screen.height - 1
        };
    }

    /// <summary>
    /// Wraps a single time only. Example: range -360..360 and x 370 give -350; a value more than
    /// one range width outside is still out of range afterwards.
    /// </summary>
    float ModuloClamp(float x, float min, float max)
    {
        if (x < min)
        {
            return max - (min - x);
        }
        else if (x > max)
        {
            return min + (x - max);
        }
        else {
            return x;
        }
    }

    void RotateWithFixedPixel(InputCheck.InputData input)
    {
        GetCameraRotationAng(input.lastPos.x, input.lastPos.y, ref angleX1, ref angleY1);
        GetCameraRotationAng(input.pos.x, input.pos.y, ref angleX2, ref angleY2);

        // Rotation is re-read from the camera first, so turning applied elsewhere is kept before
        // the new drag delta is added.
        rotationY = camera.transform.eulerAngles.x > 180f ? camera.transform.eulerAngles.x - 360 : camera.transform.eulerAngles.x;
        rotationX = camera.transform.eulerAngles.y;

        rotationY += angleY2 - angleY1;
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
        // Yaw uses the old angle minus the new one, so the view turns opposite to the finger's
        // motion and the scene appears to follow it.
        rotationX += angleX1 - angleX2;
        rotationX = ModuloClamp(rotationX, minimumX, maximumX);

        transform.localEulerAngles = new Vector3(rotationY, rotationX, 0);
    }

    // When two touches are down, mindpoint rotation and pinch zoom are still enabled, but "one touch" rotation is disabled
    void PinchZoom(InputCheck.InputData input1, InputCheck.InputData input2)
    {
                Vector2 t1 = input1.pos;
                Vector2 t2 = input2.pos;
                float fv = camera.fieldOfView;

                // Pinch zoom

                Vector3 pos1 = new Vector3(t1.x, t1.y, 0);
                Vector3 pos2 = new Vector3(t2.x, t2.y, 0);

                // The virtual eye sits behind the screen center at -distance, so rays to the touch
                // points give real view angles.
                Vector3 campos = new Vector3(center.x, center.y, -distance);

                Vector3 v = pos2 - campos;
                Vector3 v1 = pos1 - campos;
                v.Normalize();
                v1.Normalize();

                float dt = Vector3.Dot(v, v1);
                float beta = Mathf.Acos(dt);

                // On the first pinch frame both betas equal the current angle, so the FOV ratio is
                // 1 and no zoom happens.
                if (previousBeta == 0 && currentBeta == 0)
                {
                    currentBeta = beta;
                    previousBeta = beta;
                }
                else
                {
                    previousBeta = currentBeta;
                    currentBeta = beta;
                }

                // Spreading the fingers raises beta and narrows the FOV. Example: FOV 40 and betas
                // 0.2 then 0.25 give 32.
                float tmpFov = fv * (previousBeta / currentBeta);
                tmpFov = Mathf.Clamp(tmpFov, minimumFov, maximumFov);

                camera.fieldOfView = tmpFov;

				// Distance and beta are recomputed for the new FOV, so the next frame's ratio is
				// measured against the projection that was just applied.
				distance = (float)(screenHeight / 2) / Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2);
                campos.z = -distance;

                v = pos2 - campos;
                v1 = pos1 - campos;
                v.Normalize();
                v1.Normalize();

                dt = Vector3.Dot(v, v1);
                currentBeta = Mathf.Acos(dt);
    }

    float GetHorizontalFOV(float fovy)
    {
        // Mathf.Tan and Atan work in radians, so both helpers take and return radians.
        return Mathf.Atan(camera.aspect * Mathf.Tan(fovy));
    }

    float GetVerticalFOV(float fovx)
    {
        return Mathf.Atan(1.0f / camera.aspect * Mathf.Tan(fovx));
    }

	float ConvertFOV(float FOV, ScreenOrientation iFOV, ScreenOrientation oFOV)
	{
		float oFOVd = 0.0f;

		float aspectRatiof = this.aspectRatio;

		// An unchanged orientation or a square screen leaves the FOV as it is.
		if (iFOV == oFOV || aspectRatiof == 1.0f)
		{
			oFOVd = FOV;
		}
		else
		{
			if (iFOV == ScreenOrientation.LandscapeLeft && oFOV == ScreenOrientation.Portrait)
			{
				aspectRatiof = 1.0f / aspectRatiof;
			}
			else if (!(iFOV == ScreenOrientation.Portrait && oFOV == ScreenOrientation.LandscapeLeft))
			{
				Debug.LogWarning("Unsupported conversion in ConvertFOV.");
				return FOV;
			}

			// Example: aspect 1.5 and FOV 60° give 2·atan(1.5·tan 30°) ≈ 81.8°.
			oFOVd = 2.0f * Mathf.Atan(aspectRatiof * Mathf.Tan(FOV * Mathf.Deg2Rad / 2)) * Mathf.Rad2Deg;
		}
		
		return oFOVd;
	}

	void OnGUI()
    {
        // The labels only draw when showGUI is set and a skin is assigned.
        if (showGUI && skin != null)
        {
            GUI.Label(new Rect(50, 0, 150, 20), "vFOV = " + vFOV, skin.label);
            GUI.Label(new Rect(50, 30, 150, 20), "hFOV = " + hFOV, skin.label);
            GUI.Label(new Rect(50, 60, 150, 20), "FOV = " + camera.fieldOfView, skin.label);
            GUI.Label(new Rect(50, 90, 150, 20), "Aspect ratio = " + aspectRatio, skin.label);
        }
    }

    void MidPointRotation(InputCheck.InputData input1, InputCheck.InputData input2)
    {
        // The first two-touch frame sets both centers to the same point, so rotation starts with a
        // zero delta.
        if (prevCenterPos == Vector2.zero && curCenterPos == Vector2.zero)
        {
            curCenterPos = (input1.pos + input2.pos) / 2.0f;
            prevCenterPos = curCenterPos;
        }
        else
        {
            prevCenterPos = curCenterPos;
            curCenterPos = (input1.pos + input2.pos) / 2.0f;
        }

        GetCameraRotationAng(prevCenterPos.x, prevCenterPos.y, ref angleX1, ref angleY1);
        GetCameraRotationAng(curCenterPos.x, curCenterPos.y, ref angleX2, ref angleY2);

        // Unlike RotateWithFixedPixel, this adds to the stored angles without re-reading them from
        // the camera.
        rotationY += angleY2 - angleY1;
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
        rotationX += angleX1 - angleX2;
        rotationX = ModuloClamp(rotationX, minimumX, maximumX);

        transform.localEulerAngles = new Vector3(rotationY, rotationX, 0);
    }

    void GetCameraRotationAng(float posX, float posY, ref float angX, ref float angY)
    {
        // Example: distance 866 and a point 500 px right of center give atan(0.577) ≈ 30°.
        angX = Mathf.Atan((posX - center.x) / distance) * Mathf.Rad2Deg;
        angY = Mathf.Atan((posY - center.y) / distance) * Mathf.Rad2Deg;
    }
}
