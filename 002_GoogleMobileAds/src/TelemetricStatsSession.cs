/*
 * Reports telemetry to a JSON-RPC endpoint. CreateInstance builds the component, and StartSession
 * asks the server for a session id, which is stored and sent as the first parameter of the
 * end-session, gameplay and batched requests. Each request creates its own JSONRPC helper and
 * destroys it inside the response callback. The outcome goes to the caller's delegate as a success
 * flag, a result and an error code. Events can also be queued with AddBatchedEvent and sent
 * together as one batch by CommitBatchedEvents. Error messages are logged only when debug is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class TelemetricStatsSession : MonoBehaviour {
	/// <summary>
	/// Static, so it is shared by every session; StartSession sets it from Application.platform
	/// before sending the value as a number.
	/// </summary>
	private static int PLATFORM;

	public enum StatsPlatform {
		PT_ANDROID,
		PT_IOS,
		PT_WINDOWS_PHONE,
		PT_WINDOWS,
		PT_DARWIN,
		PT_LINUX
	}

	private string _url;
	private string _sessionId;
	private bool _debug;
	/// <summary>
	/// Created lazily by AddBatchedEvent and drained by the commit coroutine.
	/// </summary>
	private List<TelemetricEvent> _batchedEvents;

	public delegate void ResponseHandler(bool success, string result, int error);
	public delegate void BatchedResponseHandler(bool success, string[] results, int[] errors);

	private static string APPLICATION = "scourge_ambush";
	private static string BUILD = "1.0";

	/// <summary>
	/// The GameObject name carries its instance id so several sessions can exist side by side.
	/// HideAndDontSave keeps the object out of the hierarchy and out of saved scenes, and
	/// DestroyInstance removes it.
	/// </summary>
	public static TelemetricStatsSession CreateInstance(string url, bool debug) {
		GameObject go = new GameObject();
		go.name = "StatsSession_" + go.GetInstanceID();
		go.hideFlags = HideFlags.HideAndDontSave;

		TelemetricStatsSession session = go.AddComponent<TelemetricStatsSession>();
		session._url = url;
		session._debug = debug;

		return session;
	}
	
	public void DestroyInstance() {
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Parameters go in the order user, application, platform number, build. On success the
	/// returned string becomes _sessionId, which later requests depend on.
	/// </summary>
	public void StartSession(string user, ResponseHandler Delegate) {
		if (string.IsNullOrEmpty(user)) {
			user = "anonymous";
		}

		// Every platform not listed, including Android and the Linux editor, is reported as
		// PT_ANDROID; PT_WINDOWS_PHONE is never picked here.
		switch (Application.platform) {
			case RuntimePlatform.IPhonePlayer: PLATFORM = (int)StatsPlatform.PT_IOS; break;
			case RuntimePlatform.WindowsPlayer: case RuntimePlatform.WindowsEditor: PLATFORM = (int)StatsPlatform.PT_WINDOWS; break;
			case RuntimePlatform.OSXPlayer: case RuntimePlatform.OSXEditor: PLATFORM = (int)StatsPlatform.PT_DARWIN; break;
			case RuntimePlatform.LinuxPlayer: PLATFORM = (int)StatsPlatform.PT_LINUX; break;
			default: PLATFORM = (int)StatsPlatform.PT_ANDROID; break;
		}

		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		JSONArray array = new JSONArray();
		array.Add(user);
		array.Add(APPLICATION);
		array.Add(PLATFORM);
		array.Add(BUILD);
		// HTTP and timeout failures are both reported as code 1. Otherwise an empty parsed result
		// means the server answered with an error, and its code is read from the response.
		json.SendRequest(_url, "telemetry.startSession", array, true, "communication", delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				if (_debug) Debug.LogError(Time.time.ToString() + " HTTP error: " + response["error"].Str);
				this.Error(1);
				if (Delegate != null) Delegate(false, null, 1);
			}
			else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if (_debug) Debug.LogError(Time.time.ToString() + " HTTP request timed out.");
				this.Error(1);
				if (Delegate != null) Delegate(false, null, 1);
			}
			else {
				if (_debug) Debug.Log(Time.time.ToString() + " response: " + response.ToString());

				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					this.Error(errorCode);
					if (Delegate != null) Delegate(false, null, errorCode);
				}
				else {
					if (_debug) Debug.Log("result: " + result);
					_sessionId = result;
					if (Delegate != null) Delegate(true, result, 0);
				}
			}
			// Runs after every branch, so the helper object is released whether or not the call
			// succeeded.
			json.DestroyInstance();
		});
	}

	/// <summary>
	/// Sends the current _sessionId and clears it only when the server returns a non-empty result.
	/// On failure the id is kept, so the end request can be retried.
	/// </summary>
	public void EndSession(ResponseHandler Delegate) {
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		JSONArray array = new JSONArray();
		array.Add(_sessionId);
		json.SendRequest(_url, "telemetry.endSession", array, true, "communication", delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				if (_debug) Debug.LogError(Time.time.ToString() + " HTTP error: " + response["error"].Str);
				this.Error(1);
				if (Delegate != null) Delegate(false, null, 1);
			}
			else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if (_debug) Debug.LogError(Time.time.ToString() + " HTTP request timed out.");
				this.Error(1);
				if (Delegate != null) Delegate(false, null, 1);
			}
			else {
				if (_debug) Debug.Log(Time.time.ToString() + " response: " + response.ToString());

				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					this.Error(errorCode);
					if (Delegate != null) Delegate(false, null, errorCode);
				}
				else {
					if (_debug) Debug.Log("result: " + result);
					_sessionId = null;
					if (Delegate != null) Delegate(true, result, 0);
				}
			}
			json.DestroyInstance();
		});
	}

	/// <summary>
	/// Unlike the start and end calls, this leaves the session state untouched and only forwards
	/// the result.
	/// </summary>
	public void AddGamePlayEvent(JSONObject baseData, JSONObject eventData, ResponseHandler Delegate) {
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		JSONArray array = new JSONArray();
		array.Add(_sessionId);
		array.Add(baseData);
		array.Add(eventData);
		json.SendRequest(_url, "telemetry.addGamePlayEvent", array, true, "communication", delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				if (_debug) Debug.LogError(Time.time.ToString() + " HTTP error: " + response["error"].Str);
				this.Error(1);
				if (Delegate != null) Delegate(false, null, 1);
			}
			else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if (_debug) Debug.LogError(Time.time.ToString() + " HTTP request timed out.");
				this.Error(1);
				if (Delegate != null) Delegate(false, null, 1);
			}
			else {
				if (_debug) Debug.Log(Time.time.ToString() + " response: " + response.ToString());

				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					this.Error(errorCode);
					if (Delegate != null) Delegate(false, null, errorCode);
				}
				else {
					if (_debug) Debug.Log("result: " + result);
					if (Delegate != null) Delegate(true, result, 0);
				}
			}
			json.DestroyInstance();
		});
	}
	
	/// <summary>
	/// Throws for debug or monetary events, which have no single-event method here; they can only
	/// be sent through the batch.
	/// </summary>
	public void AddGamePlayEvent(TelemetricEvent ev, ResponseHandler Delegate) {
		if (ev.GetEventType() != TelemetricEvent.TelemetricEventType.EV_GAMEPLAY) {
			throw new System.Exception("Wrong event type");
		}

		AddGamePlayEvent(ev.GetBaseData(), ev.GetEventData(), Delegate);
	}

	public void AddBatchedEvent(TelemetricEvent ev) {
		if (_batchedEvents == null) {
			_batchedEvents = new List<TelemetricEvent>();
		}

		_batchedEvents.Add(ev);
	}

	/// <summary>
	/// The coroutine runs on this component, so the session's GameObject must be active, and
	/// destroying it stops a commit in progress.
	/// </summary>
	public void CommitBatchedEvents(BatchedResponseHandler Delegate) {
		StartCoroutine(CommitBatchedEventsCoroutine(Delegate));
	}

	/// <summary>
	/// With nothing queued it ends at once, and the delegate is never called.
	/// </summary>
	public IEnumerator CommitBatchedEventsCoroutine(BatchedResponseHandler Delegate) {
		if (_batchedEvents == null) yield break;
		if (_batchedEvents.Count == 0) yield break;

		// The copy is taken before the first yield. RemoveRange therefore drops exactly the copied
		// events, and events added while the batch is being built stay queued for the next commit.
		List<TelemetricEvent> batchedEventsCopy = new List<TelemetricEvent>(_batchedEvents);
		_batchedEvents.RemoveRange(0, batchedEventsCopy.Count);
		
		JSONRPC json = JSONRPC.CreateInstance(_debug);

		JSONArray requests = new JSONArray();
		// Request ids follow queue order: for three events they are 0, 1 and 2.
		int _id = 0;
		foreach (TelemetricEvent ev in batchedEventsCopy) {
			JSONObject request = new JSONObject();

			// Add query information
			request.Add("jsonrpc", "2.0");
			// Any event type other than these three leaves the method null.
			string method = null;
			switch (ev.GetEventType()) {
				case TelemetricEvent.TelemetricEventType.EV_GAMEPLAY:
					method = "telemetry.addGamePlayEvent";
				break;
				case TelemetricEvent.TelemetricEventType.EV_DEBUG:
					method = "telemetry.addDebugEvent";
				break;
				case TelemetricEvent.TelemetricEventType.EV_MONETARY:
					method = "telemetry.addMonetaryEvent";
				break;
			}
			request.Add("method", method);

			// Add query parameters
			JSONArray parameters = new JSONArray();
			parameters.Add(new JSONValue(_sessionId));
			parameters.Add(ev.GetBaseData());
			parameters.Add(ev.GetEventData());
			request.Add("params", parameters);
			request.Add("id", _id++);
			requests.Add(request);

			// Yields one frame per event, so a batch of n events takes n frames to build before it
			// is sent.
			yield return null;
		}

		// Send request
		json.SendBatchedRequests(_url, requests, true, "communication", delegate(JSONRPC.ERROR error, JSONArray responses) {
			// Any transport-level failure is reported as a one-element error array holding 1.
			if (error == JSONRPC.ERROR.SUCCESS) {
				// Parse responses
				string[] results = JSONRPC.ParseBatchedResult(responses);
				
				bool success = true;
				// The batch counts as a success only if every response has a non-empty result. One
				// failed entry discards all results, and the error codes for the whole batch are
				// passed instead.
				foreach (string result in results) {
					if (string.IsNullOrEmpty(result)) {
						success = false;
						break;
					}
				}
				
				if (success) {
					if (Delegate != null) Delegate(true, results, null);
				}
				else {
					int[] errors = JSONRPC.ParseBatchedErrorCode(responses);
					this.Error(errors);
					if (Delegate != null) Delegate(false, null, errors);
				}
			}
			else {
				this.Error(1);
				if (_debug) Debug.LogError("HTTP error or request timed out");
				if (Delegate != null) Delegate(false, null, new int[] { 1 });
			}

			json.DestroyInstance();
		});
	}

	/// <summary>
	/// Codes 1, 100 and any unknown code give the same generic message. 301 is passed to
	/// LoginSession, and 500, 501 and 505 to StatsSession.
	/// </summary>
	public static string GetErrorMessage(int error) {
		switch (error) {
		case 1:
		case 100:
			return "Service temporarily down, please try again later.";
		case 301:
			return LoginSession.GetErrorMessage(error);
		case 500:
		case 501:
		case 505:
			return StatsSession.GetErrorMessage(error);
		default:
			return "Service temporarily down, please try again later.";
		}
	}

	/// <summary>
	/// Has no effect outside debug mode; the error code is reported to callers through the
	/// delegates, not here.
	/// </summary>
	private void Error(int error) {
		if (_debug) {
			string message = Time.realtimeSinceStartup.ToString() + " [" + error + "] ";
			message += GetErrorMessage(error);
			Debug.LogError(message);
		}
	}

	private void Error(int[] errors) {
		if (_debug) {
			string message = Time.realtimeSinceStartup.ToString() + " ";
			int index = 0;
			foreach (int error in errors) {
				if (index > 0) {
					message += ", ";
				}
				// Builds entries such as "{i: 0 [500] message}, {i: 1 [1] message}", where the
				// index is the position in the error array.
				message += "{i: " + index.ToString() + " [" + error + "] ";
				message += GetErrorMessage(error);
				message += "}";
				index++;
			}

			Debug.LogError(message);
		}
	}
}
