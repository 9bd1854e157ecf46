using UnityEngine;

// Values of Blur's animator integer "die": Dead starts the stun, which counts down 2, 1, 0.
public enum DieLevel {
	Alive = 0,
	Level_1 = 1,
	Level_2 = 2
}

public enum LifepointsLevel {
	Dead = 3
}
