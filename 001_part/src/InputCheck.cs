/*
 * Gathers fingers and mouse into one list each frame: one entry per finger, or else the mouse as
 * entry 0, pressed while its button is held; an empty slot is null. pos and lastPos are in screen pixels, this frame and the last.
 * Must sit before StrVMouseLock on the same object so it is filled before that reads it.
 */
using UnityEngine;

[System.Serializable]
public partial class InputCheck : MonoBehaviour {

	[System.Serializable]
	public class InputData {
		public bool isPressed;
		public Vector2 pos;
		public Vector2 lastPos;
		public int id;
	}

	public InputData[] input = new InputData[2];
	public int touchCount;

	public virtual void Update () {
		InputData[] last = input;
		input = new InputData[Mathf.Max(2, Input.touchCount)];
		touchCount = 0;
		if(Input.touchCount > 0){
			for(int i = 0; i < Input.touchCount; ++i){
				Touch t = Input.GetTouch(i);
				bool down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
				input[i] = Fill(last, t.fingerId, t.position, down);
				if(down) touchCount++;
			}
		}
		else{
			input[0] = Fill(last, -1, new Vector2(Input.mousePosition.x, Input.mousePosition.y), Input.GetMouseButton(0));
			if(input[0].isPressed) touchCount = 1;
		}
	}

	// Keeps lastPos from the entry that had the same finger last frame, else starts it at pos.
	public virtual InputData Fill (InputData[] last, int id, Vector2 pos, bool down) {
		InputData d = new InputData();
		d.id = id;
		d.pos = pos;
		d.lastPos = pos;
		d.isPressed = down;
		foreach(InputData l in last)
			if(l != null && l.id == id && l.isPressed) d.lastPos = l.pos;
		return d;
	}

	public virtual void Main() {}
}
