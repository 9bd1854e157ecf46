/*
 * Enables the device gyroscope and, each frame, points the object named "Arrow" along the reverse
 * of gravity, that is upward. It also shows the user acceleration in a 200 by 200 area at the
 * screen's top-left.
 */
using UnityEngine;

public class TestGyroscope : MonoBehaviour {
	private Gyroscope _gyroscope;
	private Transform _arrow;
	private string _message = string.Empty;

	void Start() {
		_gyroscope = Input.gyro;
		_gyroscope.enabled = true;
		_arrow = GameObject.Find("Arrow").transform;
	}

	void Update() {
		Vector3 upDir = _gyroscope.gravity * -1;
		_arrow.forward = upDir;
		_message = "User acceleration: " + _gyroscope.userAcceleration.ToString();
	}

	void OnGUI() {
		GUILayout.BeginArea(new Rect(0, 0, 200, 200));
		GUILayout.Label(_message);
		GUILayout.EndArea();
	}
}
