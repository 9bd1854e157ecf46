/*
 * Builds JSON-RPC 2.0 requests, single or batched, optionally encrypts them, POSTs them with
 * Unity's WWW and hands the parsed reply to a callback. A caller gets a hidden host object from
 * CreateInstance, then calls SendRequest or SendBatchedRequests, which start coroutines on that
 * host. Each coroutine calls MakeRequest for the body, polls the download each frame, and calls
 * the handler once with SUCCESS, HTTP_ERROR or TIMEOUT_ERROR. The static helpers then read results
 * and error codes out of the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Boomlagoon.JSON;

public class JSONRPC : MonoBehaviour 
{
	/// <summary>
	/// Static, so all instances share one sequence: each single request takes the current value and
	/// then increments it, giving 0, 1, 2 in turn. The batched MakeRequest never reads or advances
	/// it.
	/// </summary>
	private static int _lastRequestId = 0;

	/// <summary>
	/// Turns on Debug.Log of request and reply text and the Debug.LogError calls in Error(). Only
	/// CreateInstance sets it.
	/// </summary>
	private bool _debug = false;

	public enum ERROR : int
	{
		SUCCESS = 0,
		HTTP_ERROR = 1,
		TIMEOUT_ERROR = 2
	}

	/// <summary>
	/// Seconds of real time, read with Time.realtimeSinceStartup, so Time.timeScale does not affect
	/// it.
	/// </summary>
	private static float _timeout = 30.0f;

	public delegate void ResponseHandler(ERROR error, JSONObject response);
	public delegate void BatchResponseHandler(ERROR error, JSONArray responses);

	//new JSONRPC instance
	public static JSONRPC CreateInstance(bool debug)
	{
		// Coroutines need a live MonoBehaviour, so each client gets its own GameObject to run them
		// on.
		GameObject gameObject = new GameObject();
		gameObject.name = "JSONRPC_" + gameObject.GetInstanceID();
		// DontSave keeps the object out of saved scenes and stops a scene load from destroying it,
		// so it lives until DestroyInstance is called.
		gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
		JSONRPC jsonRPC = gameObject.AddComponent<JSONRPC>();
		jsonRPC._debug = debug;
		return jsonRPC;
	}

	//destroy JSONRPC instance
	public void DestroyInstance()
	{
		// Destroying the host also stops its running coroutines, so handlers for requests still in
		// flight are never called.
		Destroy(gameObject);
	}
	
	//make an encrypted or unencrypted JSON-RPC request using a JSONObject to hold the parameters
	public byte[] MakeRequest(string method, object parameters, bool encrypted, string context)
	{
		// Built by string concatenation: method "add", params [1,2] and id 7 give
		// {"jsonrpc":"2.0","method":"add","params":[1,2],"id": 7}.
		string jsonString = "{\"jsonrpc\":\"2.0\",\"method\":\"" + method + "\"";
		// Null parameters leave out the params member entirely rather than sending null.
		if (parameters != null)
		{
			// Only the exact JSONObject or JSONArray types pass. Anything else throws before the
			// id counter is advanced, so it uses up no id.
			if (parameters.GetType() != typeof(JSONObject) && parameters.GetType() != typeof(JSONArray))
			{
				throw new Exception("Invalid parameters.");
			}

			jsonString += ",\"params\":" + parameters;
		}

		jsonString += ",\"id\": " + _lastRequestId++ + "}";

		if (_debug)
		{
			Debug.Log(Time.realtimeSinceStartup + " jsonString: " + jsonString);
		}

		// Encryption covers the whole finished text. A fresh Encrypt is created for the context
		// and destroyed right after use.
		if (encrypted)
		{
			Encrypt encrypt = Encrypt.CreateInstance(context);
			jsonString = encrypt.EncryptString(jsonString);
			encrypt.DestroyInstance();

			if (_debug)
			{
				Debug.Log(Time.realtimeSinceStartup + " jsonString: " + jsonString);
			}
		}

		return Encoding.UTF8.GetBytes(jsonString);
	}

	//make an encrypted or unencrypted batched JSON-RPC request using a JSONArray to hold all of the requests
	public byte[] MakeRequest(JSONArray requests, bool encrypted, string context)
	{
		string batchString = "[";

		int i = 0;

		// Puts a comma before every element except the first: an empty array yields "[]", and two
		// requests r1 and r2 yield [r1,r2].
		foreach (JSONValue request in requests)
		{
			if (i++ > 0)
			{
				batchString += ",";
			}

			// Each element is written as is through its ToString. No id, jsonrpc member or check
			// is added here.
			batchString += request;
		}

		batchString += "]";

		if (_debug)
		{
			Debug.Log(Time.realtimeSinceStartup + " batchString: " + batchString);
		}

		if (encrypted)
		{
			Encrypt encrypt = Encrypt.CreateInstance(context);
			batchString = encrypt.EncryptString(batchString);
			encrypt.DestroyInstance();

			if (_debug)
			{
				Debug.Log(Time.realtimeSinceStartup + " batchString: " + batchString);
			}
		}

		return Encoding.UTF8.GetBytes(batchString);
	}

	//send a JSON-RPC request
	public void SendRequest(string url, string method, JSONObject parameters, bool encrypted, string context, ResponseHandler Delegate)
	{
		// Returns at once. The outcome arrives later through Delegate, called from the coroutine
		// on the main thread.
		StartCoroutine(SendRequestCoroutine(url, method, parameters, encrypted, context, Delegate));
	}

	public void SendRequest(string url, string method, JSONArray parameters, bool encrypted, string context, ResponseHandler Delegate)
	{
		StartCoroutine(SendRequestCoroutine(url, method, parameters, encrypted, context, Delegate));
	}

	//send a batch request
	public void SendBatchedRequests(string url, JSONArray requests, bool encrypted, string context, BatchResponseHandler Delegate)
	{
		StartCoroutine(SendBatchedRequestCoroutine(url, requests, encrypted, context, Delegate));
	}

	//coroutine that gets called by SendRequest()
	public IEnumerator SendRequestCoroutine(string url, string method, object parameters, bool encrypted, string context, ResponseHandler Delegate)
	{
		Hashtable headers = new Hashtable();
		// Sends the JSON content type for every request except encrypted ones whose context equals
		// the one compared string. Those go out with no Content-Type header.
		if (!encrypted || context != "Cloudstore") 
		{
			headers.Add ("Content-Type", "application/json; charset=utf-8");
		}
	
		//make the byte array for the request
		byte[] request;
		try
		{
			request = MakeRequest(method, parameters, encrypted, context);
		}
		catch (Exception e)
		{
			throw e;
		}

		//make the request
		WWW httpRequest = new WWW(url, request, headers);

		//record the current time
		float sendTime = Time.realtimeSinceStartup;

		//wait for the request to either complete or time out
		while (!httpRequest.isDone)
		{
			//if the request has taken the maximum amount of time allowed
			if (Time.realtimeSinceStartup - sendTime > _timeout)
			{
				// Checked once per frame while the request is pending. A request sent at 10.0 s
				// and still pending at 40.1 s has waited 30.1 s, which is more than 30, so the
				// handler gets TIMEOUT_ERROR with an empty object.
				if (Delegate != null)
				{
					Delegate(ERROR.TIMEOUT_ERROR, new JSONObject());
				}
				httpRequest.Dispose();
				yield break;
			}

			yield return null;
		}

		// A null or empty error string counts as success, whatever the body holds.
		if (string.IsNullOrEmpty(httpRequest.error))
		{
			//get the array of returned bytes
			byte[] responseBytes = httpRequest.bytes;

			//convert the JSON to a string
			string responseString = Encoding.UTF8.GetString(responseBytes);

			if (_debug)
			{
				Debug.Log(Time.realtimeSinceStartup + " responseString: " + responseString);
			}

			//if encrypted is set to true
			if (encrypted)
			{
				//decrypt the response
				Encrypt encrypt = Encrypt.CreateInstance(context);
				string decryptedString = encrypt.DecryptString(responseString);
				encrypt.DestroyInstance();

				if (_debug)
				{
					Debug.Log(Time.realtimeSinceStartup + " decryptedString: " + decryptedString);
				}

				// In both branches the reply is parsed only when a handler exists. With no handler
				// it is read, logged and dropped.
				if (Delegate != null)
				{
					//parse the string to a JSON object
					JSONObject response = JSONObject.Parse(decryptedString);
					Delegate(ERROR.SUCCESS, response);
				}
			}
			//if encrypted is set to false
			else
			{
				if (Delegate != null)
				{
					//parse the string to a JSON object
					JSONObject response = JSONObject.Parse(responseString);
					Delegate(ERROR.SUCCESS, response);
				}
			}
		}
		else
		{
			if (Delegate != null)
			{
				// The WWW error text goes under key "error" as a plain string, not as a JSON-RPC
				// error object with a code.
				JSONObject error = new JSONObject();
				error.Add("error", new JSONValue(httpRequest.error));
				Delegate(ERROR.HTTP_ERROR, error);
			}
		}

		httpRequest.Dispose();
	}

	//coroutine that gets called by SendBatchedRequests()
	public IEnumerator SendBatchedRequestCoroutine(string url, JSONArray requests, bool encrypted, string context, BatchResponseHandler Delegate)
	{
		Hashtable headers = new Hashtable();
		// Same header rule as the single request, but this content type carries no charset.
		if (!encrypted || context != "Cloudstore") 
		{
			headers.Add ("Content-Type", "application/json");
		}
		
		//make the byte array for the request
		byte[] request = MakeRequest(requests, encrypted, context);

		//make the request
		WWW httpRequest = new WWW(url, request, headers);

		//record the current time
		float sendTime = Time.realtimeSinceStartup;

		//wait for the request to either complete or time out
		while (!httpRequest.isDone)
		{
			//if the request has taken the maximum amount of time allowed
			if (Time.realtimeSinceStartup - sendTime > _timeout)
			{
				if (Delegate != null)
				{
					// A timeout gives an empty array, while an HTTP failure gives a one-element
					// array holding only the error text.
					Delegate(ERROR.TIMEOUT_ERROR, new JSONArray());
				}
				httpRequest.Dispose();
				yield break;
			}

			yield return null;
		}

		if (string.IsNullOrEmpty(httpRequest.error))
		{
			//get the array of returned bytes
			byte[] responseBytes = httpRequest.bytes;
			
			//convert the JSON to a string
			string responseString = Encoding.UTF8.GetString(responseBytes);
			
			if (_debug)
			{
				Debug.Log(Time.realtimeSinceStartup + " responseString: " + responseString);
			}
			
			//if encrypted is set to true
			if (encrypted)
			{
				//decrypt the response
				Encrypt encrypt = Encrypt.CreateInstance(context);
				string decryptedString = encrypt.DecryptString(responseString);
				encrypt.DestroyInstance();
				
				if (_debug)
				{
					Debug.Log(Time.realtimeSinceStartup + " decryptedString: " + decryptedString);
				}
				
				if (Delegate != null)
				{
					//parse the response to a JSON array
					JSONArray response = JSONArray.Parse(decryptedString);
					Delegate(ERROR.SUCCESS, response);
				}
			}
			//if encrypted is set to false
			else
			{
				if (Delegate != null)
				{
					//parse the string to a JSON array
					JSONArray response = JSONArray.Parse(responseString);
					Delegate(ERROR.SUCCESS, response);
				}
			}
		}
		else
		{
			if (Delegate != null)
			{
				JSONArray error = new JSONArray();
				error.Add(new JSONValue(httpRequest.error));
				Delegate(ERROR.HTTP_ERROR, error);
			}
		}

		httpRequest.Dispose();
	}

	//utilitity function to convert a JSON array to a string array
	public static string[] JSONArrayToStringArray(JSONArray array)
	{
		// The output has exactly one slot per element, filled in order. Strings use their raw Str
		// text, and every other type uses ToString.
		int size = array.Length;
		
		string[] stringArray = new string[size];
		
		int i = 0;
		
		foreach (JSONValue value in array)
		{
			if (value.Type == JSONValueType.String)
			{
				stringArray[i++] = value.Str;
			}
			else
			{
				stringArray[i++] = value.ToString();
			}
		}

		return stringArray;
	}

	//utility function to convert a JSON object to a Hashtable
	public static Hashtable JSONObjectToHashtable(JSONObject obj)
	{
		// Values are stored as JSONValue, not turned into plain types.
		Hashtable hash = new Hashtable();

		foreach (KeyValuePair<String, JSONValue> kvp in obj)
		{
			hash.Add(kvp.Key, kvp.Value);
		}

		return hash;
	}

	//utility function for parsing the result property
	public static string ParseResult(JSONObject response)
	{
		// A string result gives its raw value and any other type gives its ToString form. A null
		// lookup, as in a reply that carries only an error, gives null.
		JSONValue result = response["result"];
		if (result != null)
		{
			if (result.Type == JSONValueType.String)
			{
				return result.Str;
			}
			else
			{
				return result.ToString();
			}
		}
		else
		{
			return null;
		}
	}

	//utility function for parsing the result property for a batch response
	public static string[] ParseBatchedResult(JSONArray responses)
	{
		int size = responses.Length;
		
		string[] results = new string[size];
		
		int i = 0;
		
		// Results follow the order of the response array, which JSON-RPC does not require to match
		// the order of the requests.
		foreach (JSONValue value in responses)
		{
			JSONObject obj = value.Obj;
			
			results[i++] = ParseResult(obj);
		}

		return results;
	}

	//utility function for parsing the error code
	public static int ParseErrorCode(JSONObject response)
	{
		// Returns 0 when the lookup yields null, and HTTP_ERROR for the plain-string error of the
		// HTTP_ERROR reply built above. Otherwise it reads error.code and truncates it to int.
		JSONValue error = response["error"];
		if (error != null)
		{
			if (error.Type != JSONValueType.Object)
			{
				return (int)ERROR.HTTP_ERROR;
			}
			JSONObject obj = error.Obj;
			JSONValue code = obj["code"];
			return (int)code.Number;
		}
		else
		{
			return 0;
		}
	}

	//utility function for parsing the error code for a batch response
	public static int[] ParseBatchedErrorCode(JSONArray responses)
	{
		int size = responses.Length;
		
		int[] results = new int[size];

		int i = 0;

		foreach (JSONValue value in responses)
		{
			JSONObject obj = value.Obj;
			
			// The HTTP_ERROR batch reply holds only the error text, a plain string.
			results[i++] = obj == null ? (int)ERROR.HTTP_ERROR : ParseErrorCode(obj);
		}
		
		return results;
	}
	
	//utility function for checking JSON-RPC error codes
	public bool Error(int errorCode)
	{
		// Returns true only for the five reserved JSON-RPC codes listed. Any other code returns
		// false, including the 0 that ParseErrorCode gives when there is no error, and in debug
		// mode that still logs an error.
		switch (errorCode)
		{
			//if Parse error
			case -32700:
				if (_debug) 
				{
					Debug.LogError("Parse error.");
				}
				return true;
			//if Invalid Request 
			case -32600:
				if (_debug) 
				{
					Debug.LogError("Invalid request.");
				}
				return true;
			//if Method not found
			case -32601:
				if (_debug) 
				{
					Debug.LogError("Method not found.");
				}
				return true;
			//if Invalid params
			case -32602:
				if (_debug) 
				{
					Debug.LogError("Invalid params.");
				}
				return true;
			//if Internal error
			case -32603:
				if (_debug) 
				{
					Debug.LogError("Internal error.");
				}
				return true;
			default:
				if (_debug) 
				{
					Debug.LogError("Not a pre-defined JSON error.");
				}
				return false;
		}
	}
}
