/*
 * Wraps a set of account requests to a JSON-RPC server in a hidden Unity component. CreateInstance
 * builds the component and stores the server URL and debug flag, which every request method then
 * reads. Each request method packs its arguments into a JSONArray and sends it through a fresh
 * JSONRPC helper. In the reply callback it reports success or an error code to the caller's
 * ResponseHandler. HTTP and timeout failures are reported as code 1, and server failures as the
 * code JSONRPC.ParseErrorCode extracts; Error logs the matching GetErrorMessage text when debug is
 * on.
 */
using Boomlagoon.JSON;
using UnityEngine;
using System.Security.Cryptography;

public class LoginSession: MonoBehaviour {
	/// <summary>
	/// Endpoint every request is sent to; it is set only by CreateInstance.
	/// </summary>
	private string _url;
	/// <summary>
	/// When true, responses, results and error messages are logged; it does not change what the
	/// handler receives.
	/// </summary>
	private bool _debug;
	
	/// <summary>
	/// Sent as the second parameter of profile.login and of no other call.
	/// </summary>
	private static string APPLICATION = "scourge_ambush";
	
	/// <summary>
	/// Callback contract: on success, success is true, error is 0 and result holds a string; on
	/// failure, success is false, result is null and error holds 1 for a transport failure or else
	/// the server's parsed code.
	/// </summary>
	public delegate void ResponseHandler(bool success, string result, int error);
		
	public static LoginSession CreateInstance(string url, bool debug)
	{
		GameObject gameObject = new GameObject();
		// Appending the instance ID gives each session object its own name.
		gameObject.name = "LoginSession_" + gameObject.GetInstanceID();
		// HideAndDontSave keeps the object out of the hierarchy and out of saved scenes, and Unity
		// does not clean it up by itself, so DestroyInstance has to be called when the session is
		// done.
		gameObject.hideFlags = HideFlags.HideAndDontSave;
		LoginSession loginSession = gameObject.AddComponent<LoginSession>();
		loginSession._url = url;
		loginSession._debug = debug;
		return loginSession;
	}
		
	public void DestroyInstance()
	{
		// Destroys the hidden host object and with it this component, which is needed because of
		// the flags set in CreateInstance.
		Destroy(gameObject);
	}
	
	public void LoginUser(string user, string password, ResponseHandler Delegate)
	{
		// Names longer than 32 characters are cut to their first 32; a 40-character name sends
		// characters 0 to 31. CreateUser applies the same cut, so both calls send the same name.
		if(user.Length > 32){
			user = user.Substring(0, 32);
		}
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		// The password is passed through HashData and then EncryptString of an Encrypt helper
		// created with "account". The helper is released before the request goes out, so only the
		// resulting string travels with the request.
		Encrypt encrypt = Encrypt.CreateInstance("account");
		string hashedPassword = encrypt.HashData(password);
		string encryptedPassword = encrypt.EncryptString(hashedPassword);
		encrypt.DestroyInstance();
		// Parameters are positional: user, application name, then the processed password.
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		parameters.Add(APPLICATION);
		parameters.Add(encryptedPassword);
		// The reply is handled in this callback, so LoginUser returns before any result exists.
		// The JSONRPC helper is destroyed at the callback's end, after the caller's handler has
		// run.
		json.SendRequest(_url, "profile.login", parameters, true, "communication", delegate(JSONRPC.ERROR error, JSONObject response) {
			// Transport failures map to code 1, which GetErrorMessage sends to its default text.
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				// A missing result field means failure, and the error code is then read from the
				// response.
				JSONObject result = response["result"] == null ? null : response["result"].Obj;
				if(result == null) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} else {
					if(_debug) { Debug.Log("result: " + result.ToString()); }
					// The server's display name, not the name that was typed, is stored under
					// "user", together with the token; the token is also the result handed to the
					// caller.
					PlayerPrefs.SetString("user", result["displayname"].Str);
					PlayerPrefs.SetString("userToken", result["token"].Str);
					if(Delegate != null){ Delegate(true, result["token"].Str, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
	public void CreateUser(string user, string password, string email, ResponseHandler Delegate)
	{
		if(user.Length > 32){
			user = user.Substring(0, 32);
		}
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		Encrypt encrypt = Encrypt.CreateInstance("account");
		string hashedPassword = encrypt.HashData(password);
		string encryptedPassword = encrypt.EncryptString(hashedPassword);
		encrypt.DestroyInstance();
		// The order here is user, processed password, then email; no application name is sent.
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		parameters.Add(encryptedPassword);
		parameters.Add(email);
		json.SendRequest(_url, "user.addUser", parameters, true, "communication", delegate(JSONRPC.ERROR error, JSONObject response) {
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				// Here the result is read as a string through ParseResult, and a null or empty
				// string counts as failure.
				string result = JSONRPC.ParseResult(response);
				if(string.IsNullOrEmpty(result)) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} 
				else {
					if(_debug) { Debug.Log("result: " + result); }
					if(Delegate != null){ Delegate(true, result, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
 	/// <summary>
 	/// Unlike LoginUser and CreateUser, this sends the name without the 32-character cut.
 	/// </summary>
 	public void DeleteUser(string user, string password, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		Encrypt encrypt = Encrypt.CreateInstance("account");
		string hashedPassword = encrypt.HashData(password);
		string encryptedPassword = encrypt.EncryptString(hashedPassword);
		encrypt.DestroyInstance();
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		parameters.Add(encryptedPassword);
		json.SendRequest(_url, "user.deleteUser", parameters, true, "communication",  delegate(JSONRPC.ERROR error, JSONObject response) {
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				string result = JSONRPC.ParseResult(response);
				if(string.IsNullOrEmpty(result)) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} 
				else {
					if(_debug) { Debug.Log("result: " + result); }
					// On success the stored user and token keys are overwritten with null.
					PlayerPrefs.SetString("user", null);
					PlayerPrefs.SetString("userToken", null);
					if(Delegate != null){ Delegate(true, result, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
	/// <summary>
	/// Sends only the name; the method checks only that the result string is non-empty and leaves
	/// its meaning to the caller.
	/// </summary>
	public void CheckUserName(string user, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		json.SendRequest(_url, "user.checkUser", parameters, true, "communication",  delegate(JSONRPC.ERROR error, JSONObject response) {
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				string result = JSONRPC.ParseResult(response);
				if(string.IsNullOrEmpty(result)) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} 
				else {
					if(_debug) { Debug.Log("result: " + result); }
					if(Delegate != null){ Delegate(true, result, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
	/// <summary>
	/// Sends only the name to user.sendSecurityToken; NewPass and NewMail take a securityToken as
	/// their third argument.
	/// </summary>
	public void RecoverData(string user, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		json.SendRequest(_url, "user.sendSecurityToken", parameters, true, "communication",  delegate(JSONRPC.ERROR error, JSONObject response) {
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				string result = JSONRPC.ParseResult(response);
				if(string.IsNullOrEmpty(result)) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} 
				else {
					if(_debug) { Debug.Log("result: " + result); }
					if(Delegate != null){ Delegate(true, result, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
	public void NewPass(string user, string newPassword, string securityToken, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		Encrypt encrypt = Encrypt.CreateInstance("account");
		// The new password goes through the same HashData then EncryptString steps as at login, so
		// the server receives it in the same form.
		string hashedPassword = encrypt.HashData(newPassword);
		string encryptedPassword = encrypt.EncryptString(hashedPassword);
		encrypt.DestroyInstance();
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		parameters.Add(encryptedPassword);
		parameters.Add(securityToken);
		json.SendRequest(_url, "user.changePassword", parameters, true, "communication",  delegate(JSONRPC.ERROR error, JSONObject response) {
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				string result = JSONRPC.ParseResult(response);
				if(string.IsNullOrEmpty(result)) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} 
				else {
					if(_debug) { Debug.Log("result: " + result); }
					if(Delegate != null){ Delegate(true, result, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
	public void NewMail(string user, string newMail, string securityToken, ResponseHandler Delegate)
	{
		JSONRPC json = JSONRPC.CreateInstance(_debug);
		JSONArray parameters = new JSONArray();
		parameters.Add(user);
		// The new e-mail is sent as given, with no processing, and the token comes last.
		parameters.Add(newMail);
		parameters.Add(securityToken);
		json.SendRequest(_url, "user.changeMail", parameters, true, "communication",  delegate(JSONRPC.ERROR error, JSONObject response) {
			if(error== JSONRPC.ERROR.HTTP_ERROR || error == JSONRPC.ERROR.TIMEOUT_ERROR) {
				if(_debug) {
					Debug.LogError(Time.time + (error ==JSONRPC.ERROR.HTTP_ERROR ? " HTTP error: " + response["error"].Str : " HTTP request timed out.") );
				}
				Error(1);
				if(Delegate != null){ Delegate(false, null, 1); }
			}
			else {
				if(_debug) { Debug.Log(Time.time + " response: " + response.ToString()); }
				string result = JSONRPC.ParseResult(response);
				if(string.IsNullOrEmpty(result)) {
					int error2 = JSONRPC.ParseErrorCode(response);
					Error(error2);
					if(Delegate != null){ Delegate(false, null, error2); }
				} 
				else {
					if(_debug) { Debug.Log("result: " + result); }
					if(Delegate != null){ Delegate(true, result, 0); }
				}
			}
			json.DestroyInstance();
		});
	}
	
	public static string GetErrorMessage(int error) 
	{
		// Case 100 shares the default branch, so any unlisted code, such as 1 from a transport
		// failure or 302, returns the service-down text. Codes 300 and 301 both read as a failed
		// login.
		switch(error)
		{
			case 100: 
			default:
				return "Service temporarily down, please try again later.";
			case 300:
			case 301:
				return "Login failed.";
			case 303:
				return "User or e-mail already exist.";
			case 304:
				return "E-mail invalid.";
			case 305:
				return "Username invalid.";
			case 306:
				return "Password invalid.";
		}
	}
	
	private void Error(int error)
	{
		// Logs only in debug mode and never tells the caller, since that is done through the
		// handler. The stamp uses realtimeSinceStartup, not Time.time as the other logs do; a 303
		// yields something like "12.5 [303] User or e-mail already exist."
		if(_debug) {
			string message = Time.realtimeSinceStartup + " [" + error + "] ";
			message += GetErrorMessage(error);
			Debug.LogError(message);
		}
		
	
	}
}
