/*
 * Hand-driven test window for a JSON-RPC account server. Each opener method hides this window,
 * shows one dialog and subscribes a handler to that dialog's OnUserChoice event. The handler
 * detaches itself. On cancel it goes straight back to this window; otherwise it reads the dialog's
 * input labels by fixed child paths and sends one RPC call, and when the reply arrives it hides
 * the dialog, shows this window again and logs the response. Passwords are hashed and then
 * encrypted with an "account" Encrypt instance before they are sent. The Test methods make similar
 * calls without a dialog, and PerformTests mirrors every log message into the file writer that
 * Start opens.
 */
using UnityEngine;
using System.IO;

public class UITestJSONServerWindow : UIWindow {

	/// <summary>
	/// Each of these dialog objects must carry a UIDialogWindow component, because the matching
	/// opener looks it up with GetComponent and subscribes to its OnUserChoice event.
	/// </summary>
	public GameObject newUserWindow;
	public GameObject newApplicationWindow;
	public GameObject newProfileWindow;
	public GameObject newPurchaseWindow;
	
	public GameObject deleteUserWindow;
	public GameObject deleteApplicationWindow;
	public GameObject deletePurchaseWindow;

	public GameObject addInventoryItemWindow;
	public GameObject loginProfileWindow;

	/// <summary>
	/// Opened in Start, flushed after every Test reply and every mirrored log line, and closed in
	/// OnDestroy.
	/// </summary>
	private StreamWriter writer;
	/// <summary>
	/// The file that writer targets; GetLogWriter opens the same path on its own, in append mode.
	/// </summary>
	private string logPath = "d:/vali_test_log.txt";
	
	void Awake()
	{
		// Logs the machine's current offset from UTC once, when the object wakes.
		Debug.Log(System.TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).ToString());
	}

	void Start () 
	{
		// The false argument truncates any existing file, so each run starts a new log.
		writer = new StreamWriter(logPath, false);
	}

	void OnDestroy ()
	{
		// Removes the callback installed by PerformTests before the writer is closed, so later log
		// messages are not sent to a closed stream.
		Application.RegisterLogCallback(null);
		if(writer != null)
			writer.Close();
	}

	// STATIC OPERATIONS

	void NewUser()
	{	
		// Swaps this window for the new-user dialog. HandleNewUserChoice is attached on each
		// opening and detaches itself when the dialog answers, so one opening followed by one
		// answer leaves no subscription behind.
		this.gameObject.SetActive(false);
		this.newUserWindow.SetActive(true);

		UIDialogWindow dw = this.newUserWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleNewUserChoice; 
	}

	void NewApplication()
	{
		// Same swap-and-subscribe pattern as NewUser, here for the new-application dialog.
		this.gameObject.SetActive(false);
		this.newApplicationWindow.SetActive(true);

		UIDialogWindow dw = this.newApplicationWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleNewApplicationChoice; 
	}

	void NewProfile()
	{
		// Same pattern, for the new-profile dialog.
		this.gameObject.SetActive(false);
		this.newProfileWindow.SetActive(true);

		UIDialogWindow dw = this.newProfileWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleNewProfileChoice; 
	}

	void NewPurchase()
	{
		// Same pattern, for the new-purchase dialog.
		this.gameObject.SetActive(false);
		this.newPurchaseWindow.SetActive(true);
		
		UIDialogWindow dw = this.newPurchaseWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleNewPurchaseChoice; 
	}

	void DeleteUser()
	{
		// The delete dialogs reuse the pattern; each has its own handler, which reads a different
		// set of fields.
		this.gameObject.SetActive(false);
		this.deleteUserWindow.SetActive(true);
		
		UIDialogWindow dw = this.deleteUserWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleDeleteUserChoice;
	}

	void DeleteApplication()
	{
		this.gameObject.SetActive(false);
		this.deleteApplicationWindow.SetActive(true);
		
		UIDialogWindow dw = this.deleteApplicationWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleDeleteApplicationChoice;
	}

	void DeletePurchase()
	{
		this.gameObject.SetActive(false);
		this.deletePurchaseWindow.SetActive(true);
		
		UIDialogWindow dw = this.deletePurchaseWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleDeletePurchaseChoice;
	}

	void AddInventoryItem()
	{
		// Same pattern, for the add-inventory dialog.
		this.gameObject.SetActive(false);
		this.addInventoryItemWindow.SetActive(true);

		UIDialogWindow dw = this.addInventoryItemWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleAddInventoryItemChoice;
	}

	void LoginProfile()
	{
		// Same pattern, for the profile login dialog.
		this.gameObject.SetActive(false);
		this.loginProfileWindow.SetActive(true);
		
		UIDialogWindow dw = this.loginProfileWindow.GetComponent<UIDialogWindow>();
		dw.OnUserChoice += HandleLoginProfileChoice;
	}


	void TestCheckUser(string mark, string user, string mail)
	{
		JSONRPC rpc = JSONRPC.CreateInstance(false); // Forced to not use a mutex.

		// Parameters are positional: the user name first, then the mail.
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(user);
		parameters.Add(mail);

		// The callback runs once, either with a parsed reply or with a non-success error value
		// when the HTTP request fails.
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.checkUser", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {

			Debug.Log(mark);

			if(error == JSONRPC.ERROR.SUCCESS)
			{
				// The reply counts as a failure when error.code can be read. If that lookup throws
				// because there is no error object, the catch treats the reply as a success and
				// reads result instead.
				try
				{
					int errorCode = (int)response["error"].Obj["code"].Number;
					Debug.Log("Error code: " + errorCode);
				}
				catch 
				{
					// A true result means the name is already registered.
					bool exists = response["result"].Boolean;

					if(exists)
						Debug.Log("User \"" + user + "\" exists.");
					else
						Debug.Log("User \"" + user + "\" does not exist.");
				}
			}
			else
				Debug.Log("HTTP Error!");

			// Flushes the log file so that this reply's lines reach the disk, then releases the
			// RPC instance, which serves this single request.
			this.writer.Flush();
			rpc.DestroyInstance();

		});
	}

	void TestCreateUser(string mark, string user, string password, string mail)
	{
		JSONRPC rpc = JSONRPC.CreateInstance(false); // Forced to not use a mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// The parameters are the user name, then the encrypted password hash, then the mail; the
		// plain password is never added.
		parameters.Add(user);

		Encrypt encryptor = Encrypt.CreateInstance("account");
		// The password is hashed first and the hash is then encrypted.
		parameters.Add(encryptor.EncryptString(encryptor.HashData(password)));
		encryptor.DestroyInstance();

		parameters.Add(mail);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.addUser", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {

			Debug.Log(mark);
			
			if(error == JSONRPC.ERROR.SUCCESS)
			{
				// Same convention as TestCheckUser: a readable error code is logged as a failure,
				// and a throw on that path means success.
				try
				{
					int errorCode = (int)response["error"].Obj["code"].Number;
					Debug.Log("Error code: " + errorCode);
				}
				catch
				{
					Debug.Log("response: " + response.ToString());
					Debug.Log("User correctly created!");
				}
			}
			else
				Debug.Log("HTTP Error!");
			
			this.writer.Flush();
			rpc.DestroyInstance();

		});
	}

	void TestDeleteUser(string mark, string user, string password)
	{
		JSONRPC rpc = JSONRPC.CreateInstance(false); // Forced to not use a mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// Same as creation but without the mail: the user name, then the encrypted password hash.
		parameters.Add(user);

		Encrypt encryptor = Encrypt.CreateInstance("account");
		parameters.Add(encryptor.EncryptString(encryptor.HashData(password)));
		encryptor.DestroyInstance();

		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.deleteUser", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {

			Debug.Log(mark);
			
			if(error == JSONRPC.ERROR.SUCCESS)
			{
				try
				{
					int errorCode = (int)response["error"].Obj["code"].Number;
					Debug.Log("Error code: " + errorCode);
				}
				catch
				{
					Debug.Log("response: " + response.ToString());
					Debug.Log("User correctly deleted!");
				}
			}
			else
				Debug.Log("HTTP Error!");
			
			this.writer.Flush();
			rpc.DestroyInstance();
			
		});
	}

	void TestSecurityToken(string mark, string user)
	{
		JSONRPC rpc = JSONRPC.CreateInstance(false);
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// Only the user name is sent.
		parameters.Add(user);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.sendSecurityToken", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {

			Debug.Log(mark);
			
			if(error == JSONRPC.ERROR.SUCCESS)
			{
				try
				{
					int errorCode = (int)response["error"].Obj["code"].Number;
					Debug.Log("Error code: " + errorCode);
				}
				catch
				{
					Debug.Log("response: " + response.ToString());
					Debug.Log("Token sent correctly!");
				}
			}
			else
				Debug.Log("HTTP Error!");
			
			this.writer.Flush();
			rpc.DestroyInstance();
			
		});
	}

	void TestChangePassword(string mark, string user, string newPassword, string securityToken)
	{
		JSONRPC rpc = JSONRPC.CreateInstance(false);

		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// The parameters are the user name, the encrypted hash of the new password, then the
		// security token.
		parameters.Add(user);
		Encrypt encryptor = Encrypt.CreateInstance("account");
		parameters.Add(encryptor.EncryptString(encryptor.HashData(newPassword)));
		encryptor.DestroyInstance();
		parameters.Add(securityToken);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.changePassword", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			Debug.Log(mark);
			
			if(error == JSONRPC.ERROR.SUCCESS)
			{
				try
				{
					int errorCode = (int)response["error"].Obj["code"].Number;
					Debug.Log("Error code: " + errorCode);
				}
				catch
				{
					Debug.Log("response: " + response.ToString());
					Debug.Log("Password changed correctly!");
				}
			}
			else
				Debug.Log("HTTP Error!");
			
			this.writer.Flush();
			rpc.DestroyInstance();
			
		});
	}

	void TestChangeMail(string mark, string user, string newMail, string securityToken)
	{
		JSONRPC rpc = JSONRPC.CreateInstance(false);
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// The new mail is sent as plain text with the user name and token, unlike passwords, which
		// always go through the encryptor.
		parameters.Add(user);
		parameters.Add(newMail);
		parameters.Add(securityToken);

		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.changeMail", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			Debug.Log(mark);
			
			if(error == JSONRPC.ERROR.SUCCESS)
			{
				try
				{
					int errorCode = (int)response["error"].Obj["code"].Number;
					Debug.Log("Error code: " + errorCode);
				}
				catch
				{
					Debug.Log("response: " + response.ToString());
					Debug.Log("E-mail changed correctly!");
				}
			}
			else
				Debug.Log("HTTP Error!");

			this.writer.Flush();
			rpc.DestroyInstance();
		
		});
	}

	System.Collections.IEnumerator PerformTests()
	{
		// From here on, every Unity log message is written to writer with the seconds since
		// startup and its log type, and flushed at once; OnDestroy removes this callback.
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) {
			// For example, a plain Debug.Log at 12.5 seconds produces "[@12.5] (Log) * Start of
			// Vali tests."
			this.writer.WriteLine("[@" + Time.realtimeSinceStartup + "] (" + type.ToString() + ") " + condition);
			this.writer.Flush();
		});

		Debug.Log("* Start of Vali tests.");

		Debug.Log("** User testing.");

		// The coroutine ends here, after the two header lines.
		yield break;

	}
	
	// DYNAMIC OPERATIONS
	
	void HandleNewUserChoice(bool choice, GameObject dialog)
	{
		// Detaching first keeps a later opening of the same dialog, which attaches again, from
		// running this handler twice for one answer.
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleNewUserChoice; 
		
		// A false choice is a cancel: the dialog closes and this window returns without any
		// request.
		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		// Inputs are read from the dialog's label children by fixed paths. If a child is renamed
		// or moved, Find returns null and the GetComponent call throws.
		string id =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		string password =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;
		string mail = dialog.transform.Find("Body/Anchor/3Table/2Input/Label").GetComponent<UILabel>().text;

		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.

		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(id);

		Encrypt encryptor = Encrypt.CreateInstance("account");
		parameters.Add(encryptor.EncryptString(encryptor.HashData(password)));
		encryptor.DestroyInstance();

		parameters.Add(mail);

		// The dialog stays open until the reply arrives. The callback then restores this window
		// without checking the error value, and logs the response object.
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.addUser", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});



	}

	void HandleNewApplicationChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleNewApplicationChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		// Four text fields, sent in the same order as they appear in the dialog.
		string name =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		string url =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;
		string securityURL = dialog.transform.Find("Body/Anchor/3Table/2Input/Label").GetComponent<UILabel>().text;
		string securityAttribute = dialog.transform.Find("Body/Anchor/4Table/2Input/Label").GetComponent<UILabel>().text;
		
		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(name);
		parameters.Add(url);
		parameters.Add(securityURL);
		parameters.Add(securityAttribute);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "application.addApplication", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});
		
	}

	void HandleNewProfileChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleNewProfileChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		string user =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		string account =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;

		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// The account is sent before the user, the reverse of the dialog's field order.
		parameters.Add(account);
		parameters.Add(user);

		rpc.SendRequest("http://192.168.69.45:8080/rpc", "profile.addProfile", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});

	}

	void HandleNewPurchaseChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleNewPurchaseChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		// Six text fields, all sent as plain strings in dialog order, including the three key
		// tokens.
		string user =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		string application =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;
		string item = dialog.transform.Find("Body/Anchor/3Table/2Input/Label").GetComponent<UILabel>().text;
		string keyToken1 = dialog.transform.Find("Body/Anchor/4Table/2Input/Label").GetComponent<UILabel>().text;
		string keyToken2 = dialog.transform.Find("Body/Anchor/5Table/2Input/Label").GetComponent<UILabel>().text;
		string keyToken3 = dialog.transform.Find("Body/Anchor/6Table/2Input/Label").GetComponent<UILabel>().text;

		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(user);
		parameters.Add(application);
		parameters.Add(item);
		parameters.Add(keyToken1);
		parameters.Add(keyToken2);
		parameters.Add(keyToken3);

		rpc.SendRequest("http://192.168.69.45:8080/rpc", "purchase.addPurchase", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});

	}

	void HandleDeleteUserChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleDeleteUserChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		string id =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		// The password is hashed and encrypted the same way as in HandleNewUserChoice before it is
		// sent.
		string password =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;

		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(id);

		Encrypt encryptor = Encrypt.CreateInstance("account");
		parameters.Add(encryptor.EncryptString(encryptor.HashData(password)));
		encryptor.DestroyInstance();
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "user.deleteUser", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});
	}

	void HandleDeleteApplicationChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleDeleteApplicationChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		// The application is identified only by its name.
		string name =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		
		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(name);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "application.deleteApplication", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});
	}

	void HandleDeletePurchaseChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleDeletePurchaseChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		// Only the user field is read and sent.
		string user =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;

		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		parameters.Add(user);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "purchase.deletePurchase", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			rpc.DestroyInstance();
			
		});
	}

	void HandleAddInventoryItemChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleAddInventoryItemChoice;
		
		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		string user =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		string name =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;
		string quantity = dialog.transform.Find("Body/Anchor/3Table/2Input/Label").GetComponent<UILabel>().text;
		
		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.

		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// Sent as name, user, quantity; quantity stays the label's text and is not converted to a
		// number.
		parameters.Add(name);
		parameters.Add(user);
		parameters.Add(quantity);
		
		rpc.SendRequest("http://192.168.69.45:8080/rpc", "profile.addInventoryItem", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());

			rpc.DestroyInstance();
			
		});
		
	}

	void HandleLoginProfileChoice(bool choice, GameObject dialog)
	{
		dialog.GetComponent<UIDialogWindow>().OnUserChoice -= HandleLoginProfileChoice; 

		if(choice == false)
		{
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			return;
		}

		string user =  dialog.transform.Find("Body/Anchor/1Table/2Input/Label").GetComponent<UILabel>().text;
		string password =  dialog.transform.Find("Body/Anchor/2Table/2Input/Label").GetComponent<UILabel>().text;
		string account = dialog.transform.Find("Body/Anchor/3Table/2Input/Label").GetComponent<UILabel>().text;

		JSONRPC rpc = JSONRPC.CreateInstance(true); // Forced to use the mutex.
		
		Boomlagoon.JSON.JSONArray parameters = new Boomlagoon.JSON.JSONArray();
		// The order is user, account, then the encrypted password hash, which differs from the
		// field order in the dialog.
		parameters.Add(user);
		parameters.Add(account);

		Encrypt encryptor = Encrypt.CreateInstance("account");
		parameters.Add(encryptor.EncryptString(encryptor.HashData(password)));
		encryptor.DestroyInstance();

		rpc.SendRequest("http://192.168.69.45:8080/rpc", "profile.login", parameters, false, null, delegate(JSONRPC.ERROR error, Boomlagoon.JSON.JSONObject response) {
			
			dialog.SetActive(false);
			this.gameObject.SetActive(true);
			
			Debug.Log(response.ToString());
			
			rpc.DestroyInstance();
			
		});
	}

	/// <summary>
	/// Builds a log callback that writes to the log file through its own StreamWriter. The line
	/// format matches the PerformTests callback, except that the log type is not in parentheses.
	/// </summary>
	static Application.LogCallback GetLogWriter()
	{
		// The true argument appends, so new lines follow whatever the file already holds.
		StreamWriter writer = new StreamWriter("d:/vali_test_log.txt", true);

		Application.LogCallback callback = delegate(string condition, string stackTrace, LogType type) {
			writer.WriteLine("[@" + Time.realtimeSinceStartup + "] " + type.ToString() + " " + condition);
		};

		return callback;
	}
}
