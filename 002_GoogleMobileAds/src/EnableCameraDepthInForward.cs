/*
 * At start, turns on the camera's depth texture if no depth mode is set, and leaves any existing
 * mode untouched.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
	void Start()
	{
		Set();
	}

	private void Set()
	{
		// if depthTextureMode hasn't been set already
		if (camera.depthTextureMode == DepthTextureMode.None)
		{
			// enable depth
			camera.depthTextureMode = DepthTextureMode.None | DepthTextureMode.Depth;
		}
	}
}
