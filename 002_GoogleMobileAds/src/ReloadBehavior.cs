using UnityEngine;

public class ReloadBehavior : BlinkBehavior {
	
	public static ReloadBehavior activeInstance;

	// Use this for initialization
	protected override void Start () {
		base.Start();
		activeInstance = this;
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();
		if(_aliveTime > duration) {
			activeInstance = null;
		}
	}
}
