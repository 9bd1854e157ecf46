/*
 * Moves the camera rig between linked photo cubes. While stopped, Update reads W and S and calls
 * SetMoveTo, which fills the target fields, shows the target cube and turns blur on. While moving,
 * updateTransition eases position, yaw and fade each frame, then calls SetCurrentPoint, which
 * snaps to the target, hides the old cube, turns blur off and stops. Every cube needs a strNavInfo
 * and a child CamPosData.
 */
using UnityEngine;

public enum FollowState{
	Stoped,
	Moving
}

public enum Direction{
	posX,
	negX,
	posZ,
	negZ,
	none
}

[System.Serializable]
public partial class StrVFollowCam : MonoBehaviour {
	
	public GameObject StartPoint;//should match a photo with all black
	public GameObject World;//to hide
	public Vector3 myScale = new Vector3(3,3,3);
	
	public float velocity = 0.9f;
	public float blurAmount = 1f;
	
	//This script should be placed in the parent of the Main Camera Object - use this only to control the camera
	//Place the StrNav script on the Navigation Cubes, and assign them in the inspector
	private Transform thisTransform;
	
	private FollowState CurrentState = FollowState.Stoped;
	
	private float interpValue = 0;
	
	//control the current cube, and where it moves to
	private GameObject CurrentPoint;
	private strNavInfo CurrentNavInfo;
	private CamPosData CurrentCamPosData ;
	
	private GameObject DstPoint;
	private CamPosData DstCamPosData ;
	
	private MotionBlur motionBlur;
	
	private float lastClickTime;
	
	private InputCheck inputCheck;
	
	private bool drawBox;
	private Rect boxPos;
	private string boxText;
	
	
	private Transform mainCamera;
	//control rotating camera along with navigation points
	private float nextCamAngle;
	private float curCamAngle;
	
	
	public virtual void Start() {
		
		//IMPORTANT: Assumes there is only one camera
		mainCamera = transform.Find("Main Camera");
		inputCheck = (InputCheck) mainCamera.GetComponent("InputCheck");
				
		thisTransform = transform;
		
		motionBlur = (MotionBlur) GetComponentInChildren(typeof(MotionBlur));
		
		SetCurrentPoint(StartPoint);
		
		// Hides every renderer in World, then shows the start cube's; this order keeps the start
		// cube visible even when it sits inside World.
		Component[] renderees = World.GetComponentsInChildren(typeof(Renderer));
		foreach(Renderer ren in renderees)
					ren.enabled = false;
					
		renderees = StartPoint.GetComponentsInChildren(typeof(Renderer));
		foreach(Renderer ren in renderees)
					ren.enabled  = true;
	}
		
	/// <summary>
	/// Makes o the resting cube: hides the previous one unless it is o, puts the rig at o's
	/// position, wraps o's angle into 0..360, sets o's alpha to 1 and stops blur and movement.
	/// </summary>
	public virtual void SetCurrentPoint(GameObject o) {
		//First, if need be, hide the point we are leaving
		if(CurrentPoint && CurrentPoint != o){
			Component[] renderees = CurrentPoint.GetComponentsInChildren(typeof(Renderer));
		
			foreach(Renderer ren in renderees){
				ren.enabled = false;
			}
			
		}
		
		//now, set the new points			
		CurrentPoint = o;
		CurrentNavInfo = (strNavInfo) CurrentPoint.GetComponent(typeof(strNavInfo));
		curCamAngle = ModuloClamp(CurrentNavInfo.cameraAngle,0,360);
		
		
		thisTransform.position = CurrentPoint.transform.position;
		CurrentState = FollowState.Stoped;
			
		CurrentCamPosData = (CamPosData) CurrentPoint.GetComponentInChildren(typeof(CamPosData));
		CurrentCamPosData.SetAlpha(1f);
		
		CurrentPoint.transform.localScale = myScale;
		
		motionBlur.blurAmount = 0;
		motionBlur.enabled = false;
	}
	
	public virtual void SetMoveTo(GameObject dst){
		interpValue = 0;
		
		DstPoint = dst;
		nextCamAngle = ModuloClamp(((strNavInfo) DstPoint.GetComponent(typeof(strNavInfo))).cameraAngle,0,360);
		
		DstCamPosData = (CamPosData) DstPoint.GetComponentInChildren(typeof(CamPosData));
		// The target starts fully transparent before its renderers under CamPosData are enabled
		// below, so it does not pop in ahead of the first transition frame.
		DstCamPosData.SetAlpha(0f);
		
		
		DstPoint.transform.localScale = myScale;

		//local function to show stuff properly
		if(DstCamPosData){
			Component[] renderees = DstCamPosData.GetComponentsInChildren(typeof(Renderer));
		
			foreach(Renderer ren in renderees){
				ren.enabled = true;
			}		
		}
		
		//turn on blur effect
		motionBlur.blurAmount = blurAmount;
		motionBlur.enabled = true;
		
		CurrentState = FollowState.Moving;
	}
	
	public virtual void Update() {
		switch(CurrentState){
			case FollowState.Stoped:
				UpdateInput();
				break;
			case FollowState.Moving:
				updateTransition();
				break;
		}
	}
	
	public virtual void UpdateInput() {
		
		// Both keys are checked in the same frame; if both are pressed, the S target wins because
		// the second SetMoveTo overwrites the first.
		if(Input.GetKeyDown(KeyCode.W) && CurrentNavInfo.goToPosZ ){
			SetMoveTo( CurrentNavInfo.goToPosZ );
		}
		if(Input.GetKeyDown(KeyCode.S) && CurrentNavInfo.goToNegZ)
			SetMoveTo( CurrentNavInfo.goToNegZ );
	}
	
	public virtual void updateTransition() {
		
		// interpValS is interpValue to the fourth power, so the glide starts slow and speeds up:
		// at interpValue 0.5 the rig has covered 0.0625 of the way. With velocity 0.9 a move takes
		// about 1.1 s.
		interpValue += Time.deltaTime * velocity;
		
		float interpValS = interpValue * interpValue;
		
		interpValS = interpValS * interpValS;
		
		if(interpValue < 1){
			//fade into dest
			
			float myAmount;
			
			// Yaw runs from the current angle up to the target angle when that is larger, else down
			// to it: from 30 to 120 at halfway gives 75, and from 120 to 30 also gives 75, ending at 30.
			if(nextCamAngle > curCamAngle){
				myAmount = curCamAngle + Mathf.Abs(nextCamAngle - curCamAngle) * interpValue;
			}
			else{
				myAmount = curCamAngle - Mathf.Abs(nextCamAngle - curCamAngle) * interpValue;
			}
			
			
			mainCamera.localEulerAngles = new Vector3 (mainCamera.localEulerAngles.x, myAmount, mainCamera.localEulerAngles.z);
			
			thisTransform.position = Vector3.Lerp(CurrentPoint.transform.position,DstPoint.transform.position, interpValS);
			DstCamPosData.SetAlpha(1f);
			CurrentCamPosData.SetAlpha(1f - (interpValS * .5f));
			
				CurrentPoint.transform.localScale = myScale;
			
			DstPoint.transform.localScale = myScale;
			
		}
		else SetCurrentPoint(DstPoint);
	}
		
	public virtual Direction GetDesiredDirection(){
		Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector3 direction = mouseRay.direction;
		
		float[] angles = new float[4];
		//the four directions
		angles[0] = Vector3.Angle(direction, Vector3.forward);
		angles[1] = Vector3.Angle(direction, Vector3.right);
		angles[2] = 180 - angles[0];
		angles[3] = 180 - angles[1];
		
		//we need the smallest angle
		float bestVal = Mathf.Infinity;
		int bestIndex = -1;
		
		
		for (int i=0; i<4; ++i){
			if(angles[i] < bestVal){
				bestVal = angles[i];
				bestIndex = i;
			}
		}
		
		// The smallest angle picks the result: forward maps to posX, right to posZ, back to negX,
		// left to negZ.
		switch(bestIndex){
			case -1:
				return Direction.posX;
			case 0:
				return Direction.posX;
			case 1:
				return Direction.posZ;
			case 2:
				return Direction.negX;
			case 3:
				return Direction.negZ;
		}
		
		return Direction.posX;
	}
	
	public virtual void OnGUI() {
		if(drawBox){
			GUI.Box(boxPos, boxText);		
		}
	}
	
	public virtual float ModuloClamp(float x, float min, float max) {
	    // Wraps x back into min..max by one range width: with 0..360, 370 gives 10 and -30 gives
	    // 330, but 800 gives 440.
	    return x >= min ? x <= max ? x : min + (x - max) : max - (min - x);
	}
	
	public virtual void Main() {}
}
