/*
 * Drives the menu's account windows through scripted taps and typing, then checks the outcome in
 * PlayerPrefs, in which windows are shown and in label texts, against the in-memory server. Setup
 * accounts go straight through LoginSession. Security tokens are read back from the server's log
 * output, because user.sendSecurityToken only logs them. The last two tests call JSONRPC directly
 * against the same server, single and batched, encrypted and plain, and then once more against a
 * port where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;
using static Commands;

// G6 accounts from the menu with the server stand-in running, and the JSON-RPC transport under them.
public class AccountTests {
	const string Url = "http://accounts.example/rpc"; // WWW sends it to SERVER_URL, keeping the path

	/// <summary>
	/// xUnit builds a new instance of the class for each Fact, so the server start and the engine
	/// reset run before every test.
	/// </summary>
	public AccountTests() {
		TestServer.Start();
		Engine.Reset();
	}

	// Splash, menu, the first-login advice: no, then the user button opens the login window.
	static void Menu() {
		Host.Start(null);
		Run("frames 230", "tap \"First login advice/No\"", "frames 20", "tap UI Root/User", "frames 20");
		Assert.True(Shown("Login"));
	}

	// An account made straight through LoginSession (setup, not the job under test).
	static void Account(string user, string pass) {
		bool made = false;
		// The server refuses the user, with an error code instead of true, unless the name is at
		// most 32 characters and not taken and the derived mail matches its address rule and is
		// unused; made then stays false and the assert below fails.
		LoginSession.CreateInstance(Url, false).CreateUser(user, pass, user + "@example.com", (ok, r, e) => made = ok);
		// The callback sets made only if it has run within these three steps, so an unanswered
		// call also leaves made false.
		Engine.Steps(3);
		Assert.True(made);
	}

	static void LogIn(string user, string pass) {
		Run("type Login/User " + user, "type Login/Password " + pass, "tap \"Login/Side buttons/Login\"", "frames 20");
	}

	/// <summary>
	/// The pattern matches the line the server logs for user.sendSecurityToken, e.g. "security
	/// token for acc_eve: 042917", and group 1 is the six-digit code; more is appended as pattern
	/// text, which is why the parentheses in the mail suffix are escaped.
	/// </summary>
	static string Token(string user, string more = "") { return TestServer.Output("security token for " + user + ": (\\d+)" + more).Groups[1].Value; }

	[Fact]
	public void G6_LogInSavesUserAndTokenAndShowsTheName() {
		Menu();
		Account("acc_ann", "ann-pass");
		LogIn("acc_ann", "ann-pass");
		Assert.Equal("acc_ann", PlayerPrefs.GetString("user"));
		Assert.NotEmpty(PlayerPrefs.GetString("userToken"));
		Assert.True(Shown("User info") && !Shown("Login"));
		Assert.Equal("acc_ann", Text("User info/User"));
	}

	[Fact]
	public void G6_WrongPasswordShowsLoginFailed() {
		Menu();
		Account("acc_ben", "ben-pass");
		LogIn("acc_ben", "not-it");
		// Authenticate throws 301 for a wrong password, and the menu is expected to show it as
		// "Login failed." with no user saved.
		Assert.Equal("Login failed.", Text("Login/Error"));
		Assert.True(Shown("Login") && !Shown("User info"));
		Assert.Equal("", PlayerPrefs.GetString("user"));
	}

	[Fact]
	public void G6_CreateAccountThenLoggedIn() {
		Menu();
		string pass = "a-password-of-forty-characters-1234567890"; // longer than 32: must still log in
		// The server caps only the user name at 32 characters; the password reaches it wrapped in
		// the account encryption, with no length rule there.
		Run("tap \"Login/Side buttons/CreateAccount\"", "frames 20", "type \"Create account/Mail\" cid@example.com", "type \"Create account/User\" acc_cid",
			"type \"Create account/Password\" " + pass, "type \"Create account/Repeat password\" " + pass, "tap \"Create account/Side buttons/Submit\"", "frames 20");
		Assert.Equal("acc_cid", PlayerPrefs.GetString("user"));
		Assert.True(Shown("User info"));
		Assert.Equal("acc_cid", Text("User info/User"));
	}

	[Fact]
	public void G6_PasswordsThatDoNotMatchSendNothing() {
		Menu();
		Run("tap \"Login/Side buttons/CreateAccount\"", "frames 20", "type \"Create account/Mail\" dot@example.com", "type \"Create account/User\" acc_dot",
			"type \"Create account/Password\" one-pass", "type \"Create account/Repeat password\" other-pass", "tap \"Create account/Side buttons/Submit\"");
		// The mismatch is caught in the window itself, checked before any frame passes: the error
		// shows and no loading icon appears.
		Assert.Equal("Passwords do not match!", Text("Create account/Error"));
		Assert.False(Shown("Loading icon"));
		Run("frames 20");
		string taken = null;
		// user.checkUser gives false while the name is free and no mail is passed, so "false"
		// proves no user.addUser for acc_dot reached the server.
		LoginSession.CreateInstance(Url, false).CheckUserName("acc_dot", (ok, r, e) => taken = r);
		Engine.Steps(3);
		Assert.Equal("false", taken);
	}

	[Fact]
	public void G6_ForgotPasswordTokenNewPasswordThenLoggedIn() {
		Menu();
		Account("acc_eve", "forgotten");
		// Next is expected to call user.sendSecurityToken, whose logged code Token then reads
		// back.
		Run("tap \"Login/Side buttons/ForgotPassword\"", "frames 20", "type \"Forgot password/User\" acc_eve", "tap \"Forgot password/Side buttons/Next\"", "frames 20");
		Assert.True(Shown("Change password"));
		Run("type \"Change password/Password\" new-pass", "type \"Change password/Repeat password\" new-pass",
			"type \"Change password/Token\" " + Token("acc_eve"), "tap \"Change password/Side buttons/Submit\"", "frames 20");
		Assert.Equal("acc_eve", Text("User info/User"));
		Run("tap \"User info/Side buttons/Logout\"", "frames 20");
		// user.changePassword replaced the stored hash, so the old password now fails in
		// Authenticate with 301.
		LogIn("acc_eve", "forgotten");
		Assert.Equal("Login failed.", Text("Login/Error"));
	}

	[Fact]
	public void G6_ModifyAccountTokenThenNewMail() {
		Menu();
		Account("acc_fay", "fay-pass");
		LogIn("acc_fay", "fay-pass");
		Run("tap \"User info/Side buttons/Modify\"", "frames 20", "tap \"Modify account/Side buttons/Next\"", "frames 20");
		Assert.True(Shown("Modify mail"));
		// user.changeMail checks the token, the address rule and that no other user holds the
		// mail, then clears the security token so it cannot be used a second time.
		Run("type \"Modify mail/Mail\" fay2@example.com", "type \"Modify mail/Repeat mail\" fay2@example.com",
			"type \"Modify mail/Token\" " + Token("acc_fay"), "tap \"Modify mail/Side buttons/Submit\"", "frames 20");
		Assert.True(Shown("User info"));
		// The next token goes to the new address.
		Run("tap \"User info/Side buttons/Modify\"", "frames 20", "tap \"Modify account/Side buttons/Next\"", "frames 20");
		// The suffix ties the match to a log line naming the new address, which can only appear
		// once ChangeMail has stored it.
		Assert.NotEmpty(Token("acc_fay", " \\(would be mailed to fay2@example.com\\)"));
	}

	[Fact]
	public void G6_LogOutClearsTheUser() {
		Menu();
		Account("acc_gus", "gus-pass");
		LogIn("acc_gus", "gus-pass");
		Run("tap \"User info/Side buttons/Logout\"", "frames 20");
		// Concatenating both keys checks in one assert that user and userToken are both empty.
		Assert.Equal("", PlayerPrefs.GetString("user") + PlayerPrefs.GetString("userToken"));
		Assert.True(Shown("Login") && !Shown("User info"));
	}

	// SERVER_URL at a loopback port nobody listens on, for the length of the call.
	static void Unreachable(Action send) {
		string was = Environment.GetEnvironmentVariable("SERVER_URL");
		// Port 0 lets the OS pick a free loopback port; stopping the listener at once leaves that
		// port with nobody listening, so the request fails to connect.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("SERVER_URL", "http://127.0.0.1:" + port);
		try {
			send();
			Engine.Steps(3);
		} finally {
			// Restored in finally, so a send that throws does not leave later tests pointed at the
			// dead port.
			Environment.SetEnvironmentVariable("SERVER_URL", was);
		}
	}

	[Fact]
	public void JsonRpc_SingleResultErrorCodeAndHttpError() {
		JSONRPC rpc = JSONRPC.CreateInstance(false);
		var got = new List<(JSONRPC.ERROR, JSONObject)>();
		JSONRPC.ResponseHandler h = (e, r) => got.Add((e, r));
		// Traced on the server: checkUser with only a name gives false, noSuchMethod falls to the
		// default case with -32601, and profile.login for an unknown user throws 300 in
		// Authenticate; all four still arrive as SUCCESS because the server answers RPC errors
		// with HTTP 200.
		rpc.SendRequest(Url, "user.checkUser", new JSONArray { "acc_nobody" }, true, "communication", h);
		// The same call unencrypted: the body starts with '{', so the server treats it as plain
		// JSON and answers in plain JSON.
		rpc.SendRequest(Url, "user.checkUser", new JSONArray { "acc_nobody" }, false, null, h);
		rpc.SendRequest(Url, "user.noSuchMethod", new JSONArray(), true, "communication", h);
		rpc.SendRequest(Url, "profile.login", new JSONArray { "acc_nobody", "app", "x" }, true, "communication", h);
		Engine.Steps(3);
		Assert.Equal(4, got.Count);
		Assert.All(got, g => Assert.Equal(JSONRPC.ERROR.SUCCESS, g.Item1));
		Assert.Equal("false", JSONRPC.ParseResult(got[0].Item2));
		Assert.Equal("false", JSONRPC.ParseResult(got[1].Item2));
		// A reply with a result and no error is expected to give 0 as its error code.
		Assert.Equal(0, JSONRPC.ParseErrorCode(got[0].Item2));
		Assert.Null(JSONRPC.ParseResult(got[2].Item2));
		Assert.Equal(-32601, JSONRPC.ParseErrorCode(got[2].Item2));
		Assert.True(rpc.Error(-32601));
		Assert.Equal(300, JSONRPC.ParseErrorCode(got[3].Item2));
		Assert.False(rpc.Error(300));

		got.Clear();
		Unreachable(() => rpc.SendRequest(Url, "user.checkUser", new JSONArray { "acc_nobody" }, true, "communication", h));
		// With no server to answer, the handler still runs once, with HTTP_ERROR and a non-empty
		// message under "error".
		Assert.Equal(JSONRPC.ERROR.HTTP_ERROR, Assert.Single(got).Item1);
		Assert.False(string.IsNullOrEmpty(got[0].Item2["error"].Str));
	}

	[Fact]
	public void JsonRpc_BatchedResultsErrorCodesAndHttpError() {
		JSONRPC rpc = JSONRPC.CreateInstance(false);
		// Each request carries its own id, so the server's batch reply holds one object per
		// request, in request order.
		Func<string, int, JSONObject> req = (m, id) => new JSONObject { { "jsonrpc", "2.0" }, { "method", m }, { "params", new JSONArray { "acc_nobody" } }, { "id", id } };
		var got = new List<(JSONRPC.ERROR, JSONArray)>();
		JSONRPC.BatchResponseHandler h = (e, r) => got.Add((e, r));
		// The same batch goes once encrypted and once as plain JSON, and both replies must parse
		// alike.
		foreach (bool encrypted in new[] { true, false })
			rpc.SendBatchedRequests(Url, new JSONArray { req("user.checkUser", 1), req("user.noSuchMethod", 2), req("user.sendSecurityToken", 3) }, encrypted, "communication", h);
		Engine.Steps(3);
		Assert.Equal(2, got.Count);
		foreach (var g in got) {
			Assert.Equal(JSONRPC.ERROR.SUCCESS, g.Item1);
			// Traced on the server: checkUser 1 gives false, noSuchMethod 2 gives -32601, and
			// sendSecurityToken 3 for the unknown acc_nobody throws 301, so only the first has a
			// result and 0 as its code.
			Assert.Equal(new[] { "false", null, null }, JSONRPC.ParseBatchedResult(g.Item2));
			Assert.Equal(new[] { 0, -32601, 301 }, JSONRPC.ParseBatchedErrorCode(g.Item2));
		}

		got.Clear();
		Unreachable(() => rpc.SendBatchedRequests(Url, new JSONArray { req("user.checkUser", 4) }, true, "communication", h));
		Assert.Equal(JSONRPC.ERROR.HTTP_ERROR, Assert.Single(got).Item1);
		// The transport failure comes back as a one-element array holding a string rather than as
		// reply objects.
		Assert.Equal(1, got[0].Item2.Length);
		Assert.Equal(JSONValueType.String, got[0].Item2[0].Type);
	}
}
