/*
 * Keeps a width and height and writes them into the z and w parts of the UIPanel's clip range,
 * which hold the clipping size. The x and y parts are kept as they are. The panel is fetched in
 * Awake, so the setters work only after Awake has run.
 */
using UnityEngine;

public class EffectiveArea : MonoBehaviour {

	private float m_width;
	
	private float m_height;
	
	private UIPanel panel;
	
	public float effectiveWidth
	{
		get
		{
			return m_width;
		}
		
		set
		{
			m_width = value;
			// Vector4 is a value type, so the copy is changed and then assigned back to the panel.
			Vector4 clipRange = panel.clipRange;
			clipRange.z = m_width;
			panel.clipRange = clipRange;
		}
	}
	
	public float effectiveHeight
	{
		get
		{
			return m_height;
		}
		
		set
		{
			m_height = value;
			Vector4 clipRange = panel.clipRange;
			clipRange.w = m_height;
			panel.clipRange = clipRange;
		}
	}

	// Use this for initialization
	
	void Awake () {
		panel = gameObject.GetComponent<UIPanel>();
		
	    if(panel == null)
	    {
	    	Debug.LogError("No UIPanel has been attached!");
	    }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
