// Stand-in for the UniShare sharing plug-in: Facebook, Twitter and Google+ singletons that bind and "post" by logging.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace UniShare
{
	/// <summary>
	/// Each network is a lazily created singleton on its own GameObject that is kept across scenes.
	/// Authorize marks the network bound and Post only logs, and both queue a success reply for
	/// Update to deliver. Update runs only the replies already queued when it starts, so a reply
	/// queued during delivery waits another frame. GooglePlus numbers its posts from 1 and sends
	/// that number as the id in the reply's JSON.
	/// </summary>
	public enum PlatformType { FACEBOOK, TWITTER, GOOGLEPLUS }
	public enum ReturnType { REQUEST_SUCCEED, REQUEST_FAILED }

	public class ResponseResult
	{
		public PlatformType platformType;
		public ReturnType returnType;
		public string commandType;
		public string description;
	}

	public delegate void CallBack(ResponseResult result);
	public delegate void OauthCallBack(PlatformType platform, bool success);

	// Shared part of the three networks: binding state and callbacks delivered on the next frame.
	public abstract class SocialNetwork : MonoBehaviour
	{
		public event CallBack OnCallBack;
		public event OauthCallBack OnOauthCallBack;

		private readonly Queue<Action> _pending = new Queue<Action>();
		private bool _binded;

		public bool IsBinded { get { return _binded; } }
		protected abstract PlatformType Platform { get; }

		protected static T Create<T>(string name) where T : SocialNetwork
		{
			GameObject go = new GameObject(name);
			DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}

		public void Authorize()
		{
			_binded = true;
			Debug.Log("[Share] " + Platform + ": account bound");
			_pending.Enqueue(delegate { if (OnOauthCallBack != null) OnOauthCallBack(Platform, true); });
		}

		public void Logout()
		{
			if (_binded) Debug.Log("[Share] " + Platform + ": logged out");
			_binded = false;
		}

		protected void Post(string what, string command, string description)
		{
			Debug.Log("[Share] " + Platform + " post: " + what);
			ResponseResult res = new ResponseResult { platformType = Platform, returnType = ReturnType.REQUEST_SUCCEED, commandType = command, description = description };
			_pending.Enqueue(delegate { if (OnCallBack != null) OnCallBack(res); });
		}

		public void Update()
		{
			int n = _pending.Count;
			while (n-- > 0) _pending.Dequeue()();
		}
	}

	namespace Json
	{
		public static class JsonReader
		{
			public static T Deserialize<T>(string text)
			{
				if (string.IsNullOrEmpty(text)) return default(T);
				try { return JsonSerializer.Deserialize<T>(text); }
				catch (JsonException) { return default(T); }
			}
		}
	}
}

public class Facebook : UniShare.SocialNetwork
{
	private static Facebook _instance;
	public static Facebook instance { get { if (_instance == null) _instance = Create<Facebook>("Facebook"); return _instance; } }
	protected override UniShare.PlatformType Platform { get { return UniShare.PlatformType.FACEBOOK; } }

	public void ShareWithImage(string text, string name, string link, string caption, string description, string pictureURL)
	{
		Post(string.Format("\"{0}\" [{1} | {2} | {3} | {4}] picture {5}", text, name, link, caption, description, pictureURL), "feed", text);
	}
}

public class Twitter : UniShare.SocialNetwork
{
	private static Twitter _instance;
	public static Twitter instance { get { if (_instance == null) _instance = Create<Twitter>("Twitter"); return _instance; } }
	protected override UniShare.PlatformType Platform { get { return UniShare.PlatformType.TWITTER; } }

	public void Share(string text) { Post("\"" + text + "\"", "statuses/update", text); }
}

public class GooglePlus : UniShare.SocialNetwork
{
	private static GooglePlus _instance;
	private int _lastActivity;
	public static GooglePlus instance { get { if (_instance == null) _instance = Create<GooglePlus>("GooglePlus"); return _instance; } }
	protected override UniShare.PlatformType Platform { get { return UniShare.PlatformType.GOOGLEPLUS; } }

	public readonly string PEOPLE_ME = "people/me";
	public readonly string MOMENTS_INSERT = "moments/insert";

	// The reply carries the new activity's id, as the caller reads it.
	public void ShareWithUrl(string url)
	{
		Post("link " + url, MOMENTS_INSERT, "{\"id\":\"" + (++_lastActivity) + "\"}");
	}
}
