/*
 * Links a photo cube to its neighbours and sets its camera yaw; StrVFollowCam reads only the Z
 * links and cameraAngle.
 */
using UnityEngine;

[System.Serializable]
public partial class strNavInfo : MonoBehaviour {

	public GameObject goToPosX;
	public GameObject goToNegX;
	public GameObject goToPosZ;
	public GameObject goToNegZ;
	public float cameraAngle;
	
	[System.NonSerialized]
	private static float defaultAngle;
	
	public virtual void Start () {
	}

	public virtual void Update () {
	}
	
	public virtual void Main() {}
}
