/*
 * Sends leaderboard requests to a JSON-RPC server and hands the results back through callbacks.
 * Each request method builds a positional parameter array and sends it with a fresh JSONRPC
 * helper. Its callback sorts the outcome into HTTP error, timeout, or a response whose empty
 * result means a server error code, and the helper is destroyed after every callback. The session
 * id from StartStatsSession is kept in _sessionId for SetStat and EndStatsSession. GetTopScores,
 * GetUserBestScore and SetBestUserStat wrap the raw calls, parsing results into LeaderboardElement
 * objects or chaining start, set and end.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;

/// <summary>
/// Class to send player stats to a RPC server.
/// </summary>
public class StatsSession : MonoBehaviour
{
	// Response handler delegate.
	public delegate void ResponseHandler(bool success, string result, int error);
	// Response handler delegate to receive the top scores.
	public delegate void TopScoresHandler(int count, List<LeaderboardElement> topScores, bool success, int error);
	// Response handler delegate to receive a user's best score.
	public delegate void BestUserScoreHandler(LeaderboardElement bestScore, bool success, int error);
	// Response handler delegate to set a user's best score.
	public delegate void SetBestUserScoreHandler(bool success, int error);

	// Error codes.
	private const int NO_ERROR = 0;
	/// <summary>
	/// HTTP_REQUEST_ERROR is produced here for both HTTP failures and timeouts. The other codes
	/// come from the server response through JSONRPC.ParseErrorCode.
	/// </summary>
	private const int HTTP_REQUEST_ERROR = 1;
	private const int LOGIN_ERROR = 301;
	private const int INVALID_SESSION = 500;
	private const int NO_USER = 501;
	private const int STATS_NOT_SET = 502;
	private const int NO_STATS = 503;
	private const int INVALID_SCORE = 504;
	private const int SESSION_EXPIRED = 505;

	// Application id at the stats service.
	private static string APPLICATION = "YOUR_APPLICATION_ID";

	// RPC URL.
	private string _url;
	// Session id.
	private string _sessionId;
	// Whether to send debugging output to the Unity console.
	private bool _debug;

	/* Create a new session instance. */
	public static StatsSession CreateInstance(string url, bool debug)
	{
		// Create attachment point.
		GameObject go = new GameObject();
		// The instance ID suffix keeps the names of several sessions apart. HideAndDontSave hides
		// the object from the hierarchy and keeps it out of saved scenes, and DestroyInstance
		// removes it.
		go.name = "StatsSession_"+go.GetInstanceID();
		go.hideFlags = HideFlags.HideAndDontSave;

		// Attach script.
		StatsSession o = go.AddComponent<StatsSession>();
		// AddComponent takes no constructor arguments, so the url and debug flag are assigned
		// after attaching.
		o._url = url;
		o._debug = debug;

		return o;
	}

	/* Destroy the session instance. */
	public void DestroyInstance()
	{
		Destroy(gameObject);
	}

	/* Start the stats session. */
	public void StartStatsSession(string user, string tag, string token, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);

		// Create HTTP post data.
		JSONArray requestParams = new JSONArray();
		requestParams.Add(user);
		requestParams.Add(APPLICATION);
		requestParams.Add(tag);
		requestParams.Add(token);

		json.SendRequest(_url, "leaderboard.startSession", requestParams, true, "communication",
		                 delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				// HTTP request error.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP error: "+response["error"].Str);
				}
				// Error only logs, and only in debug mode. The handler still receives the code.
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				// HTTP request timed out.
				if (_debug) {
					// A timeout is reported with the same code as an HTTP failure, so callers
					// cannot tell the two apart by code.
					Debug.LogError(Time.time+" HTTP request timed out.");
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else {
				// Response received.
				if (_debug) Debug.Log(Time.time+" response: "+response.ToString());
				// An empty or null result counts as failure, and the code is read from the
				// response instead.
				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					Error(errorCode);
					if (Delegate != null) {
						// Whatever code the response carries is passed on, even a code
						// GetErrorMessage does not list.
						Delegate(false,null,errorCode);
					}
				} else {
					if (_debug) Debug.Log("result: "+result);
					// Stored for SetStat and EndStatsSession. A later successful start replaces
					// it.
					_sessionId = result;
					if (Delegate != null) {
						Delegate(true,result,NO_ERROR);
					}
				}
			}
			
			// Runs after every branch, so each request's helper lives only as long as its one
			// call.
			json.DestroyInstance();
			}
		);
	}

	/* End the stats session. */
	public void EndStatsSession(ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		// Create HTTP post data.
		JSONArray requestParams = new JSONArray();
		// Sends the id from the last successful start, or null if none was stored or the last end
		// succeeded.
		requestParams.Add(_sessionId);
		
		json.SendRequest(_url, "leaderboard.endSession", requestParams, true, "communication",
		                 delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				// HTTP request error.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP error: "+response["error"].Str);
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				// HTTP request timed out.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP request timed out.");
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else {
				// Response received.
				if (_debug) Debug.Log(Time.time+" response: "+response.ToString());
				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					Error(errorCode);
					if (Delegate != null) {
						Delegate(false,null,errorCode);
					}
				} else {
					if (_debug) Debug.Log("result: "+result);
					// Cleared only on success, so a failed end leaves the old id in place for
					// later calls.
					_sessionId = null;
					if (Delegate != null) {
						Delegate(true,result,NO_ERROR);
					}
				}
			}
			
			json.DestroyInstance();
		}
		);
	}

	/* Set a player stat. */
	public void SetStat(string user, string token, int score, JSONObject extraData, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		// Create HTTP post data.
		JSONArray requestParams = new JSONArray();
		requestParams.Add(user);
		requestParams.Add(token);
		// SetStat sends whatever _sessionId holds, which is null before any start and after a
		// successful end.
		requestParams.Add(_sessionId);
		requestParams.Add(score);
		requestParams.Add(extraData);
		
		json.SendRequest(_url, "leaderboard.setStat", requestParams, true, "communication",
		                 delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				// HTTP request error.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP error: "+response["error"].Str);
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				// HTTP request timed out.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP request timed out.");
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else {
				// Response received.
				if (_debug) Debug.Log(Time.time+" response: "+response.ToString());
				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					Error(errorCode);
					if (Delegate != null) {
						Delegate(false,null,errorCode);
					}
				} else {
					if (_debug) Debug.Log("result: "+result);
					// On success the raw result string is passed through unparsed.
					if (Delegate != null) {
						Delegate(true,result,NO_ERROR);
					}
				}
			}
			
			json.DestroyInstance();
		}
		);
	}

	/* Get the scores. */
	public void GetStats(string tag, int start, int numstats, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		// Create HTTP post data.
		JSONArray requestParams = new JSONArray();
		// No session or user is sent. Start is the offset into the list and numstats is how many
		// entries to return.
		requestParams.Add(tag);
		requestParams.Add(start);
		requestParams.Add(numstats);
		
		json.SendRequest(_url, "leaderboard.getStats", requestParams, true, "communication",
		                 delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				// HTTP request error.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP error: "+response["error"].Str);
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				// HTTP request timed out.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP request timed out.");
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else {
				// Response received.
				if (_debug) Debug.Log(Time.time+" response: "+response.ToString());
				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					Error(errorCode);
					if (Delegate != null) {
						Delegate(false,null,errorCode);
					}
				} else {
					if (_debug) Debug.Log("result: "+result);
					if (Delegate != null) {
						Delegate(true,result,NO_ERROR);
					}
				}
			}
			
			json.DestroyInstance();
		}
		);
	}

	/* Get stats. */
	public void GetUserStats(string user, string tag, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		// Create HTTP post data.
		JSONArray requestParams = new JSONArray();
		requestParams.Add(user);
		requestParams.Add(APPLICATION);
		requestParams.Add(tag);
		
		// Uses the application id like startSession but sends no session or token.
		json.SendRequest(_url, "leaderboard.getProfileStats", requestParams, true, "communication",
		                 delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				// HTTP request error.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP error: "+response["error"].Str);
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				// HTTP request timed out.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP request timed out.");
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else {
				// Response received.
				if (_debug) Debug.Log(Time.time+" response: "+response.ToString());
				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					Error(errorCode);
					if (Delegate != null) {
						Delegate(false,null,errorCode);
					}
				} else {
					if (_debug) Debug.Log("result: "+result);
					if (Delegate != null) {
						Delegate(true,result,NO_ERROR);
					}
				}
			}
			
			json.DestroyInstance();
		}
		);
	}

	/* Get the number of scores. */
	public void GetNumStats(string tag, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		
		// Create HTTP post data.
		JSONArray requestParams = new JSONArray();
		requestParams.Add(tag);

		json.SendRequest(_url, "leaderboard.numStats", requestParams, true, "communication",
		                 delegate(JSONRPC.ERROR error, JSONObject response) {
			if (error == JSONRPC.ERROR.HTTP_ERROR) {
				// HTTP request error.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP error: "+response["error"].Str);
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else if (error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				// HTTP request timed out.
				if (_debug) {
					Debug.LogError(Time.time+" HTTP request timed out.");
				}
				Error(HTTP_REQUEST_ERROR);
				if (Delegate != null) {
					Delegate(false,null,HTTP_REQUEST_ERROR);
				}
			} else {
				// Response received.
				if (_debug) Debug.Log(Time.time+" response: "+response.ToString());
				string result = JSONRPC.ParseResult(response);
				if (string.IsNullOrEmpty(result)) {
					int errorCode = JSONRPC.ParseErrorCode(response);
					Error(errorCode);
					if (Delegate != null) {
						Delegate(false,null,errorCode);
					}
				} else {
					if (_debug) Debug.Log("result: "+result);
					// The count arrives as the raw result string, and nothing here converts it to
					// a number.
					if (Delegate != null) {
						Delegate(true,result,NO_ERROR);
					}
				}
			}
			
			json.DestroyInstance();
		}
		);
	}

	/* Gets the top scores for the application. */
	public void GetTopScores(int start, int numstats, string tag, TopScoresHandler Delegate)
	{
		// Wraps GetStats and turns its raw result into ranked LeaderboardElement objects. On
		// failure the handler gets count 0 and a null list.
		GetStats(tag,start,numstats,
		         delegate(bool success, string result, int error) {
			if (success) {
				// Success! parse the result.
				List<LeaderboardElement> topScores = new List<LeaderboardElement>();
				// The result must parse as an object with a numeric "count" and a "stats" array of
				// objects with "nick" and "score".
				JSONObject response = JSONObject.Parse(result);
				int count = (int)response["count"].Number;
				JSONArray scores = response["stats"].Array;
				// Ranks follow the offset. With start 10, the entries get ranks 11, 12 and so on
				// in array order.
				int rank = start+1;
				foreach (JSONValue jv in scores) {
					JSONObject score = jv.Obj;
					LeaderboardElement le = ScriptableObject.CreateInstance<LeaderboardElement>();
					le.rank = rank;
					le.user = score["nick"].Str;
					// Scores are read as JSON numbers and truncated to int by the cast.
					le.score = (int)score["score"].Number;
					rank++;
					topScores.Add(le);
				}
				if (Delegate != null) {
					// count is the response's own field, separate from topScores.Count.
					Delegate(count,topScores,true,NO_ERROR);
				}
			} else if (Delegate != null) {
				// Failure, report error.
				Delegate(0,null,false,error);
			}
		}
		);
	}

	/* Get a player's best score for the application. */
	public void GetUserBestScore(string user, string tag, BestUserScoreHandler Delegate)
	{
		// Wraps GetUserStats. The user name is copied into the element rather than read from the
		// response.
		GetUserStats(user,tag,
		             delegate(bool success, string result, int error) {
			// Each branch calls Delegate directly, so a handler is required here.
			if (success) {
				// Success! parse the result.
				JSONObject response = JSONObject.Parse(result);
				LeaderboardElement le = ScriptableObject.CreateInstance<LeaderboardElement>();
				le.user = user;
				// Score and rank come from the top level of the result, not from a nested stats
				// array as in GetTopScores.
				le.score = (int)response["score"].Number;
				le.rank = (int)response["rank"].Number;
				// A null "extra" entry leaves le.extra null.
				le.extra = response["extra"] == null ? null : response["extra"].Obj;
				Delegate(le,true,NO_ERROR);
			} else if (error == NO_STATS) {
				// No stats stored yet for this player.
				Delegate(null,true,NO_STATS);
			} else {
				Delegate(null,false,error);
			}
		}
		);
	}

	/* Set a player's best score for the application. */
	public void SetBestUserStat(string user, string tag, string token, int score, JSONObject extraData, SetBestUserScoreHandler Delegate)
	{
		// Chains three requests: start a session, write the stat, then end the session. Each step
		// runs only from the previous step's successful callback.
		StartStatsSession(user,tag,token,
		                  delegate(bool success, string result, int error) {
			if (success) {
				// Success! Set stat.
				SetStat(user,token,score,extraData,
				        delegate(bool success1, string result1, int error1) {
					if (success1) {
						// Success! End session.
						EndStatsSession(
						delegate(bool success2, string result2, int error2) {
							// The stat has already been written when this runs, yet a failed end
							// is still reported as failure with the end's code.
							if (success2) {
								// Success! Return response.
								Delegate(true,NO_ERROR);
							} else {
								// Fail! Return error.
								Delegate(false,error2);
							}
						}
						);
					} else {
						// Fail! End the opened session, then return error.
						EndStatsSession(null);
						// The end request above runs without a handler. The caller gets the
						// SetStat error, not any end error.
						Delegate(false,error1);
					}
				}
				);
			} else {
				// A failed start stops the chain before any stat is sent.
				Delegate(false,error);
			}
		}
		);
	}

	public static string GetErrorMessage(int error)
	{
		// Codes 1 and 100 and any unlisted code, including 0, share the same service-down message.
		// Code 301 is worded by LoginSession.
		switch (error) {
			case HTTP_REQUEST_ERROR:
				return "Service temporarily down, please try again later.";
			
			case 100:
			default:
				return "Service temporarily down, please try again later.";
			
			case INVALID_SESSION:
				return "Invalid session.";
				
			case LOGIN_ERROR:
				return LoginSession.GetErrorMessage(error);
				
			case NO_USER:
				return "Invalid user.";
				
			case STATS_NOT_SET:
				return "Failed to write stats.";
				
			case NO_STATS:
				return "Failed to find stats.";
				
			case INVALID_SCORE:
				return "Invalid score.";
				
			case SESSION_EXPIRED:
				return "Session expired.";
		}
	}

	/// <summary>
	/// Logs only in debug mode, stamped with real time since startup. It never calls a handler.
	/// </summary>
	private void Error(int error)
	{
		if (_debug) {
			string errorLog = Time.realtimeSinceStartup+" ["+error+"] ";
			errorLog += GetErrorMessage(error);
			Debug.LogError(errorLog);
		}
	}
}
