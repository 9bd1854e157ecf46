/*
 * Stores a scene name, a label and a screen rectangle; its empty Update does nothing, even in edit
 * mode.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public partial class SwitchScene : MonoBehaviour {

	public string sceneToLoad;
	public string myString;
	public Rect myRect = new Rect(10, 50, 50, 50);

	public virtual void Update () {
	}
	
	public virtual void Main() {}
}
