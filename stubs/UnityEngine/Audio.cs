// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: playing state and clock, nothing heard.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		public float length;
		public int samples, channels = 1, frequency = 44100;
		public bool isReadyToPlay = true;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, panLevel = 1, pan, minDistance = 1, maxDistance = 500, dopplerLevel = 1, spread;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause, bypassEffects;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		bool playing, paused;
		float start, pausedAt, delay;

		static float Now { get { return Time.realtimeSinceStartup; } }
		// Seconds into the clip; a clip that is not looping ends after its length.
		public float time
		{
			get
			{
				if (!playing) return 0;
				float t = ((paused ? pausedAt : Now) - start - delay) * Math.Abs(pitch);
				if (t < 0) return 0;
				float len = clip != null ? clip.length : 0;
				return loop && len > 0 ? t % len : t;
			}
			set { start = (paused ? pausedAt : Now) - delay - value / Math.Max(Math.Abs(pitch), 1e-6f); }
		}
		public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } set { if (clip != null) time = (float)value / clip.frequency; } }
		public bool isPlaying
		{
			get
			{
				if (!playing || paused) return false;
				if (loop || clip == null || clip.length <= 0) return playing;
				return ((Now - start - delay) * Math.Abs(pitch)) < clip.length;
			}
		}
		public void Play() { PlayDelayed(0); }
		public void Play(ulong delaySamples) { PlayDelayed(delaySamples / 44100f); }
		public void PlayDelayed(float d)
		{
			if (paused && playing && d == 0) { start += Now - pausedAt; paused = false; return; }
			playing = true; paused = false; start = Now; delay = d;
		}
		/// <summary>
		/// PlayOneShot does nothing in this stub, unlike Unity, which plays the clip once on this
		/// source at the scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
		public void Stop() { playing = paused = false; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Now; } }
		/// <summary>
		/// PlayClipAtPoint does nothing here; Unity creates a temporary object with an AudioSource
		/// at the point, plays the clip and removes the object afterwards.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) { }
	}
}
