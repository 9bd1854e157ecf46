using UnityEngine;

// The host's typed commands and what a tester reads off the screen.
public static class Commands {
	public static void Run(params string[] commands) {
		foreach (string c in commands)
			Host.Run(c);
	}

	// "click X Y" on the pixel where the camera (by default the one that draws its layer) sees the object.
	public static void Click(GameObject o, Camera cam = null) {
		Vector3 p = (cam ?? NGUITools.FindCameraForLayer(o.layer)).WorldToScreenPoint(o.transform.position);
		Run(System.FormattableString.Invariant($"click {p.x:0} {p.y:0}"));
	}

	public static bool Shown(string path) { GameObject o = Host.Find(path); return o != null && o.activeInHierarchy; }
	public static string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
}
