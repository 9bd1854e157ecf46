/*
 * Logs the child CubePivot's world position while the object is selected in the editor.
 */
using UnityEngine;

public class GetPivotPosition : MonoBehaviour {

	void OnDrawGizmosSelected () {
		Transform pivot = transform.Find("CubePivot");
		Debug.Log ("Pivot position: "+pivot.transform.position);
	}
}
