// Stand-in for UnityEngine's Animator, Animation (legacy) and ParticleSystem: plain state; no animation events are raised.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Host hooks: length and tag of each state by name (the controller's data, which is not modelled otherwise).
	public class RuntimeAnimatorController : Object
	{
		public readonly Dictionary<string, float> stateLengths = new Dictionary<string, float>();
		public readonly Dictionary<string, string> stateTags = new Dictionary<string, string>();
	}
	public class Avatar : Object { }

	public struct AnimatorStateInfo
	{
		internal string name, tag;
		public float normalizedTime, length;
		public bool loop;
		public int nameHash { get { return Animator.StringToHash(name == null ? "" : "Base Layer." + name); } }
		public int tagHash { get { return Animator.StringToHash(tag ?? ""); } }
		public bool IsName(string n) { return name != null && (n == name || n == "Base Layer." + name); }
		public bool IsTag(string t) { return tag != null && t == tag; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public float speed = 1, playbackTime;
		public bool applyRootMotion, stabilizeFeet;
		readonly Dictionary<int, object> pars = new Dictionary<int, object>();
		string state; float stateStart;
		bool playback;

		public static int StringToHash(string s) { uint h = 2166136261; foreach (char c in s) h = (h ^ c) * 16777619; return (int)h; }
		/// <summary>
		/// Any parameter id is accepted, and an unknown one reads as the type's default, where
		/// Unity warns that the parameter does not exist.
		/// </summary>
		T Get<T>(int id) { object o; return pars.TryGetValue(id, out o) && o is T ? (T)o : default(T); }
		public void SetBool(string n, bool v) { pars[StringToHash(n)] = v; }
		public void SetBool(int id, bool v) { pars[id] = v; }
		public bool GetBool(string n) { return Get<bool>(StringToHash(n)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string n, int v) { pars[StringToHash(n)] = v; }
		public void SetInteger(int id, int v) { pars[id] = v; }
		public int GetInteger(string n) { return Get<int>(StringToHash(n)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetFloat(string n, float v) { pars[StringToHash(n)] = v; }
		public void SetFloat(int id, float v) { pars[id] = v; }
		/// <summary>
		/// The damping time and delta are ignored and the value is set at once, where Unity moves
		/// the parameter toward it over time.
		/// </summary>
		public void SetFloat(string n, float v, float damp, float dt) { SetFloat(n, v); }
		public float GetFloat(string n) { return Get<float>(StringToHash(n)); }
		public float GetFloat(int id) { return Get<float>(id); }
		/// <summary>
		/// A trigger stays true until ResetTrigger, since no transitions exist to consume it as
		/// Unity's do.
		/// </summary>
		public void SetTrigger(string n) { pars[StringToHash(n)] = true; }
		public void SetTrigger(int id) { pars[id] = true; }
		public void ResetTrigger(string n) { pars[StringToHash(n)] = false; }
		public void ResetTrigger(int id) { pars[id] = false; }
		public bool IsParameterControlledByCurve(string n) { return false; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName;
			stateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0 : normalizedTime * Length(stateName) / Math.Max(speed, 1e-6f));
		}
		/// <summary>
		/// This switches at once, where Unity blends over the duration; IsInTransition here stays
		/// false.
		/// </summary>
		public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateName, layer, normalizedTime); }
		float Length(string s) { float l; return s != null && runtimeAnimatorController && runtimeAnimatorController.stateLengths.TryGetValue(s, out l) ? l : 1; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			string t; float len = Length(state);
			return new AnimatorStateInfo { name = state, tag = state != null && runtimeAnimatorController && runtimeAnimatorController.stateTags.TryGetValue(state, out t) ? t : null, length = len, normalizedTime = state == null ? 0 : (Time.time - stateStart) * speed / len };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layer) { return false; }
		public int layerCount { get { return 1; } }
		public float GetLayerWeight(int layer) { return layer == 0 ? 1 : 0; }
		public void SetLayerWeight(int layer, float w) { }
		public void StartPlayback() { playback = true; }
		public void StopPlayback() { playback = false; }
		public bool isPlayingBack { get { return playback; } }
		public void Rebind() { pars.Clear(); state = null; }
	}

	public class AnimationClip : Object
	{
		public float length = 1, frameRate = 30;
		public WrapMode wrapMode;
		public bool legacy = true;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float weight, speed = 1, start;
		public WrapMode wrapMode;
		public int layer;
		public float length { get { return clip != null ? clip.length : 0; } }
		public float time { get { return enabled ? (Time.time - start) * speed : 0; } set { start = Time.time - value / (speed != 0 ? speed : 1); } }
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
		internal bool Running { get { return enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length); } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true, animatePhysics;
		public WrapMode wrapMode;
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public int GetClipCount() { return states.Count; }
		public void AddClip(AnimationClip c, string name)
		{
			RemoveClip(name);
			states.Add(new AnimationState { name = name, clip = c, wrapMode = c != null && c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode });
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public bool isPlaying { get { return states.Exists(s => s.Running); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Running; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			if (this[name] == null && clip != null && clip.name == name) AddClip(clip, name);
			AnimationState st = this[name]; if (st == null) return false;
			// Every state stops regardless of layer, where Unity's default StopSameLayer leaves
			// other layers playing.
			foreach (AnimationState s in states) s.enabled = false;
			st.enabled = true; st.weight = 1; st.time = 0; return true;
		}
		public bool Play(string name, PlayMode mode) { return Play(name); }
		/// <summary>
		/// The fade and mode are ignored, so the clip plays at full weight at once.
		/// </summary>
		public void CrossFade(string name, float fade = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name); }
		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
	}
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, loop = true, playOnAwake = true;
		public float emissionRate = 10, startSize = 1, startSpeed = 5, startLifetime = 5, startDelay, startRotation, gravityModifier, duration = 5, playbackSpeed = 1;
		public Color startColor = Color.white;
		public int maxParticles = 1000, randomSeed;
		public ParticleSystemSimulationSpace simulationSpace;
		int count; bool playing, paused; float start, pausedAt;

		/// <summary>
		/// No particles are simulated or expire, so the count changes only through Emit and Clear.
		/// </summary>
		public int particleCount { get { return isPlaying || paused ? count : 0; } }
		public float time { get { return !playing ? 0 : ((paused ? pausedAt : Time.time) - start) * playbackSpeed; } }
		public bool isPlaying { get { return playing && !paused && (loop || time < duration + startLifetime); } }
		public bool isStopped { get { return !isPlaying && !paused; } }
		public bool isPaused { get { return paused; } }
		IEnumerable<ParticleSystem> All(bool withChildren)
		{
			if (!withChildren) return new[] { this };
			return GetComponentsInChildren<ParticleSystem>(true);
		}
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in All(withChildren))
			{
				if (p.paused) { p.start += Time.time - p.pausedAt; p.paused = false; }
				else if (!p.isPlaying) { p.playing = true; p.start = Time.time; p.count = 0; }
			}
		}
		/// <summary>
		/// This stops at once, where Unity by default only stops emitting and stays alive until the
		/// existing particles die.
		/// </summary>
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) { p.playing = p.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) if (p.playing && !p.paused) { p.paused = true; p.pausedAt = Time.time; } }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) p.count = 0; }
		public void Emit(int n) { count = Math.Min(maxParticles, count + n); if (!playing) { playing = true; start = Time.time; } }
		public bool IsAlive(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) if (p.isPlaying || p.paused) return true; return false; }
	}
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
}
