/*
 * Quits the application on the frame Escape goes down; in the editor Quit has no effect.
 */
using UnityEngine;

[System.Serializable]
public partial class ExitToSO : MonoBehaviour {

	public virtual void Start () {
		
	}

	public virtual void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	public virtual void Main() {}
}
