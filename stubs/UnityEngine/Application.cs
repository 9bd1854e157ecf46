// Stand-in for UnityEngine's Application and AsyncOperation: level loading over the host's registered scenes, quit, log callbacks.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static List<LogCallback> _logCallbacks = new List<LogCallback>();
		internal static int _level;
		internal static string _levelName = "";
		internal static bool _isLoading;
		internal static void ResetState()
		{
			_logCallbacks.Clear(); _level = 0; _levelName = ""; _isLoading = false;
			runInBackground = false; targetFrameRate = -1;
		}

		public static int loadedLevel { get { return _level; } }
		public static string loadedLevelName { get { return _levelName; } }
		public static int levelCount { get { return Engine._scenes.Count; } }
		public static bool isLoadingLevel { get { return _isLoading; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		/// <summary>
		/// platform is fixed at Android in this stub, whatever the host runs on, unlike Unity,
		/// which reports the platform the player is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion { get { return "4.6.0"; } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }
		/// <summary>
		/// Every data path in this stub is a subfolder of the system temp folder, created on first
		/// read; Unity returns a platform-specific location it manages itself.
		/// </summary>
		static string Folder(string sub)
		{
			string p = Path.Combine(Path.GetTempPath(), "game-standin", sub);
			Directory.CreateDirectory(p);
			return p;
		}

		/// <summary>
		/// Handlers accumulate here and a null handler is ignored, unlike Unity, where each call
		/// replaces the single registered handler and null removes it.
		/// </summary>
		public static void RegisterLogCallback(LogCallback handler) { if (handler != null && !_logCallbacks.Contains(handler)) _logCallbacks.Add(handler); }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { RegisterLogCallback(handler); }
		/// <summary>
		/// OpenURL only logs the address in this stub; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Engine.Quit(); }

		static int Index(string name)
		{
			for (int i = 0; i < Engine._scenes.Count; i++) if (string.Equals(Engine._scenes[i].Key, name, StringComparison.OrdinalIgnoreCase)) return i; // as Unity, whatever the case
			return -1;
		}
		static bool Check(int index, string name)
		{
			if (index >= 0 && index < Engine._scenes.Count) return true;
			Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			return false;
		}
		public static void LoadLevel(int index) { Queue(index, index.ToString(), false); }
		public static void LoadLevel(string name) { Queue(Index(name), name, false); }
		public static void LoadLevelAdditive(int index) { Queue(index, index.ToString(), true); }
		public static void LoadLevelAdditive(string name) { Queue(Index(name), name, true); }
		static void Queue(int index, string name, bool additive)
		{
			if (!Check(index, name)) return;
			Engine._pendingLoad = index; Engine._pendingAdditive = additive;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return QueueAsync(index, index.ToString(), false); }
		public static AsyncOperation LoadLevelAsync(string name) { return QueueAsync(Index(name), name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return QueueAsync(index, index.ToString(), true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return QueueAsync(Index(name), name, true); }
		static AsyncOperation QueueAsync(int index, string name, bool additive)
		{
			var op = new AsyncOperation { _level = index, _additive = additive };
			if (!Check(index, name)) { op._done = true; op._progress = 1f; return op; }
			Engine._asyncLoads.Add(op);
			return op;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int _level;
		internal bool _additive, _done;
		internal float _progress;
		public bool isDone { get { return _done; } }
		public float progress { get { return _progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
