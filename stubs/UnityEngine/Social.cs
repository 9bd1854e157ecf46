// Stand-in for UnityEngine's Social API (Social, UnityEngine.SocialPlatforms): a local platform whose user signs in at once.
using System;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Social.Active makes a Local platform whenever none is set. Its user is the OS account with
	/// id "0", and Authenticate marks it signed in and calls back true before returning.
	/// </summary>
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	// Used until a plug-in replaces Social.Active.
	public class Local : ISocialPlatform, ILocalUser
	{
		private bool _authenticated;
		public ILocalUser localUser { get { return this; } }
		public string userName { get { return Environment.UserName; } }
		public string id { get { return "0"; } }
		public bool authenticated { get { return _authenticated; } }
		public void Authenticate(Action<bool> callback)
		{
			_authenticated = true;
			Debug.Log("[Social] local user " + userName + " signed in");
			if (callback != null) callback(true);
		}
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		private static ISocialPlatform _active;
		public static ISocialPlatform Active
		{
			get { return _active ?? (_active = new Local()); }
			set { _active = value; }
		}
		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
