using UnityEngine;

/// <summary>
/// Class to hold login data.
/// </summary>
public class LoginData
{
	// Login username.
	private string _username;
	// Login password.
	private string _password;
	
	public LoginData(string username, string password)
	{
		_username = username;
		_password = password;
	}
	
	public string GetUsername()
	{
		return _username;
	}
	
	public string GetPassword()
	{
		return _password;
	}
}
