// Stand-in for the Google Play Games plug-in: the platform and its clients; sign-in succeeds at once and is logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public interface IPlayGamesClient
	{
		void Authenticate(Action<bool> callback, bool silent);
		bool IsAuthenticated();
		void SignOut();
		string GetUserId();
		string GetUserDisplayName();
	}

	// No service behind it: signing in only changes state and logs.
	public class DummyClient : IPlayGamesClient
	{
		private bool _signedIn;
		protected virtual string Name { get { return "DummyClient"; } }
		/// <summary>
		/// The plug-in's DummyClient never signs in and reports failure to the callback, but this
		/// one always succeeds at once and ignores silent.
		/// </summary>
		public void Authenticate(Action<bool> callback, bool silent)
		{
			_signedIn = true;
			Debug.Log("[PlayGames] " + Name + ": signed in as " + GetUserDisplayName());
			if (callback != null) callback(true);
		}
		public bool IsAuthenticated() { return _signedIn; }
		public void SignOut() { _signedIn = false; Debug.Log("[PlayGames] " + Name + ": signed out"); }
		public string GetUserId() { return _signedIn ? "0" : null; }
		public string GetUserDisplayName() { return _signedIn ? Environment.UserName : null; }
	}
}

namespace GooglePlayGames.Android
{
	/// <summary>
	/// The plug-in's AndroidClient signs in through Play Games services and can fail, but this one
	/// only renames the stub client above.
	/// </summary>
	public class AndroidClient : DummyClient
	{
		protected override string Name { get { return "AndroidClient"; } }
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		private readonly PlayGamesPlatform _platform;
		internal PlayGamesLocalUser(PlayGamesPlatform platform) { _platform = platform; }
		public void Authenticate(Action<bool> callback) { _platform.Authenticate(callback); }
		public bool authenticated { get { return _platform.IsAuthenticated(); } }
		public string userName { get { return _platform.Client.GetUserDisplayName() ?? ""; } }
		public string id { get { return _platform.Client.GetUserId() ?? ""; } }
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform _instance;
		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

		internal readonly IPlayGamesClient Client;
		private readonly PlayGamesLocalUser _localUser;

		private PlayGamesPlatform()
		{
			Client = PlayGamesClientFactory.GetPlatformPlayGamesClient();
			_localUser = new PlayGamesLocalUser(this);
		}

		public static PlayGamesPlatform Activate()
		{
			if (DebugLogEnabled) Debug.Log("[PlayGames] activated as Social.Active");
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return _localUser; } }
		public void Authenticate(Action<bool> callback) { Client.Authenticate(callback, false); }
		public bool IsAuthenticated() { return Client.IsAuthenticated(); }
		public void SignOut() { Client.SignOut(); }
	}
}
