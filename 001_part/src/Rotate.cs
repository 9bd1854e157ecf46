/*
 * Spins its object about its local z axis at rotationSpeed degrees per second, scaled by frame
 * time so speed does not depend on frame rate.
 */
using UnityEngine;

[System.Serializable]
public partial class Rotate : MonoBehaviour {

	public float rotationSpeed = 5.0f;

	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
		transform.Rotate( new Vector3(0, 0, rotationSpeed * Time.deltaTime) );
	}
	
	public virtual void Main() {}
}
