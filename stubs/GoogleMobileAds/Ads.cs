// Stand-in for the Google Mobile Ads plug-in: requests, an interstitial and a banner that load at once and show as log lines.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";
		public readonly List<string> TestDevices = new List<string>();
		public readonly List<string> Keywords = new List<string>();

		public class Builder
		{
			private readonly List<string> _testDevices = new List<string>();
			private readonly List<string> _keywords = new List<string>();
			public Builder AddTestDevice(string deviceId) { _testDevices.Add(deviceId); return this; }
			public Builder AddKeyword(string keyword) { _keywords.Add(keyword); return this; }
			public AdRequest Build()
			{
				AdRequest request = new AdRequest();
				request.TestDevices.AddRange(_testDevices);
				request.Keywords.AddRange(_keywords);
				return request;
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);
		public int Width { get; private set; }
		public int Height { get; private set; }
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }

	// No network: a load succeeds at once (events raised synchronously) unless the request is missing.
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosed;

		private readonly string _adUnitId;
		private bool _loaded, _destroyed;

		public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

		public bool IsLoaded() { return _loaded && !_destroyed; }

		public void LoadAd(AdRequest request)
		{
			if (_destroyed) return;
			if (request == null)
			{
				if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid request" });
				return;
			}
			_loaded = true;
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (!IsLoaded()) { Debug.Log("[Ad] interstitial not loaded: " + _adUnitId); return; }
			_loaded = false;
			Debug.Log("[Ad] interstitial shown");
			if (AdOpened != null) AdOpened(this, EventArgs.Empty);
			// The plug-in raises AdClosed only when the user dismisses the full-screen ad, but
			// this stub draws nothing and raises AdOpened and AdClosed back to back inside Show.
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}

		public void Destroy() { _destroyed = true; _loaded = false; }
	}

	/// <summary>
	/// The plug-in's BannerView reports loads through events, but this stub has none, so a load
	/// shows only as a log line.
	/// </summary>
	public class BannerView
	{
		private readonly string _adUnitId;
		private readonly AdSize _size;
		private readonly AdPosition _position;
		private bool _loaded, _destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { _adUnitId = adUnitId; _size = adSize; _position = position; }

		public void LoadAd(AdRequest request)
		{
			if (_destroyed || request == null) return;
			_loaded = true;
			Debug.Log(string.Format("[Ad] banner {0} ({1}x{2}) shown at {3}", _adUnitId, _size.Width, _size.Height, _position));
		}

		public void Show() { if (_loaded && !_destroyed) Debug.Log("[Ad] banner shown at " + _position); }
		public void Hide() { if (_loaded && !_destroyed) Debug.Log("[Ad] banner hidden"); }
		public void Destroy() { _destroyed = true; }
	}
}
