/*
 * Shows recent Unity log messages in a scrollable list on the left half of the screen, kept as a
 * window of maxLines entries. The first Instance access finds or creates the controller and calls
 * Init, which sizes the buffer and registers the log callback. Start keeps the first instance
 * across scenes and destroys other copies. Each log entry goes through LogMessage, and OnGUI draws
 * the stored lines.
 */
using UnityEngine;

public class DebugController : MonoBehaviour {

	public int maxLines;

	protected string[] lines;
	protected int showingLines;

	protected Vector2 scrollPosition = Vector2.zero;
	protected Vector2 mouseClickPosition = Vector2.zero;

	
	/*
	 * Singleton Pattern:
	 * 
	 * This class will be static and therefore:
	 * 
	 * 		DebugController.Instance.SomePublicMethod()
	 * 
	 * will be used to access its public methods and properties.
	 */
	
	private static DebugController _instance = null;
	
	public static DebugController Instance {
		get {
			if (_instance == null) {
				_instance = (DebugController)GameObject.FindObjectOfType (typeof(DebugController));
				
				if (_instance == null) {
					GameObject ob = (GameObject)Instantiate (PrefabDictionary.controllerDictionary.GetPrefabByName ("DebugController"));
					ob.name = "DebugController";
					_instance = ob.GetComponent<DebugController>();
				}
				
				// Init runs only on the access that fills the cache, so maxLines must be set
				// before that access.
				_instance.Init ();
			}
			return _instance;
		}
	}
	
	protected void Start () {
		DebugController instance = DebugController.Instance;

		if (instance == this) {
			DontDestroyOnLoad (this.gameObject);
		} else {
			Destroy (this.gameObject);
			return;
		}
	}

	protected void OnGUI () {

		GUILayout.BeginArea (new Rect (10f, 10f, Screen.width * 0.5f - 10f, Screen.height - 20f));
		GUILayout.BeginScrollView (this.scrollPosition);

		for (int i = 0; i < this.showingLines; i++) {
			GUILayout.Label (this.lines[i]);
		}

		GUILayout.EndScrollView ();
		GUILayout.EndArea ();

	}

	protected void Update () {
		if (Input.GetKey (KeyCode.DownArrow)) {
			// Held arrow keys scroll one unit per frame.
			this.scrollPosition.y++;
		} else if (Input.GetKey (KeyCode.UpArrow)) {
			this.scrollPosition.y--;
		}
	}

	public void LogMessage (string message) {
		if (this.showingLines < this.maxLines) {
			this.lines [this.showingLines] = message;
			this.showingLines++;
		} else {
			// When the buffer is full, every line shifts up one, the oldest is dropped and the new
			// line is stored last. Example with maxLines 3 and lines a, b, c: adding d gives b, c,
			// d.
			this.lines = DebugController.ArrayShift (this.lines, -1);
			this.lines [this.maxLines - 1] = message;
		}
	}
	                                                       
	public static bool IsThereActiveInstance () {
		return _instance != null;
	}

	protected void Init () {
		this.lines = new string[this.maxLines];
		this.showingLines = 0;

		Application.RegisterLogCallback(this.LoggingFunction);
	}

	protected void LoggingFunction (string condition, string stackTrace, LogType type) {
		this.LogMessage (type.ToString() + ": " + condition + "\n" + stackTrace + "\n" + "\n");
	}

	/// <summary>
	/// A negative offset moves entries toward index 0 and a positive one toward the end. Slots left
	/// behind stay null, and entries pushed past either end are lost.
	/// </summary>
	protected static string[] ArrayShift (string[] array, int offset) {

		if (offset == 0) {
			return array;
		}

		int arrayLength = array.Length;
		string[] shifted = new string[arrayLength];
		for (int i = 0; i < arrayLength; i++) {
			shifted [i] = null;
		}

		if (offset < 0) {
			for (int i = 0; i < arrayLength + offset; i++) {
				shifted [i] = array [i - offset];
			}
		} else {
			for (int i = arrayLength - 1; i >= offset; i--) {
				shifted [i] = array [i - offset];
			}
		}
		return shifted;

	}

}
