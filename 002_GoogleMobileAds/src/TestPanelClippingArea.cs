/*
 * Copies width and height into the assigned panel's clipping size every frame, so the values can
 * be changed live.
 */
using UnityEngine;

public class TestPanelClippingArea : MonoBehaviour {

	public float width;
	public float height;
	
	public UIPanel panel;
	
	void Start()
	
	{
		if(panel == null)
    	{
    		Debug.LogError("No UIPanel has been attached!");
    	}
	}
	
	void Update()
	{
		Vector4 clipRange= panel.clipRange;
		clipRange.z = width;
		clipRange.w = height;
		panel.clipRange = clipRange;
		
	}
}
