using UnityEngine;

// The host's typed commands and what a tester reads off the screen.
public static class Commands {
	public static void Run(params string[] commands) {
		foreach (string c in commands)
			Host.Run(c);
	}

	public static bool Shown(string path) { GameObject o = Host.Find(path); return o != null && o.activeInHierarchy; }
	public static string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
}
