// Stand-in for UnityEngine.Animation / AnimationState: which clips play and their time (from Time.time); nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode = WrapMode.Default;
		internal bool playing;
		float m_Time;
		float m_Stamp;

		Animation owner;

		internal AnimationState(Animation owner, string name, AnimationClip clip) { this.owner = owner; this.name = name; this.clip = clip; }

		public float length { get { return clip != null ? clip.length : 0f; } }

		public float time
		{
			get { return m_Time + (playing ? (Time.time - m_Stamp) * speed : 0f); }
			set { m_Time = value; m_Stamp = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public bool enabled { get { return isPlaying; } set { if (value) Start(); else playing = false; } }

		bool Loops
		{
			get
			{
				WrapMode m = wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
				return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever;
			}
		}

		// Playing until the clip's end unless it loops.
		internal bool isPlaying { get { return playing && (Loops || time < length); } }

		internal void Start()
		{
			playing = true;
			weight = 1f;
			m_Time = 0f;
			m_Stamp = Time.time;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;
		List<AnimationState> states = new List<AnimationState>();
		bool autoStarted;

		// Unity plays the default clip on Awake when playAutomatically; here on the first look.
		void AutoPlay()
		{
			if (autoStarted) return;
			autoStarted = true;
			if (clip != null && GetState(clip.name) == null) AddClip(clip, clip.name);
			if (playAutomatically && clip != null && enabled) Play(clip.name);
		}

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in states) if (s.name == name) return s;
			return null;
		}

		public AnimationState this[string name]
		{
			get { AutoPlay(); return GetState(name); }
		}

		public int GetClipCount() { AutoPlay(); return states.Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = GetState(newName);
			if (s == null) { s = new AnimationState(this, newName, clip); states.Add(s); }
			else s.clip = clip;
		}

		public void RemoveClip(string clipName)
		{
			AnimationState s = GetState(clipName);
			if (s != null) states.Remove(s);
		}

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool isPlaying
		{
			get
			{
				AutoPlay();
				foreach (AnimationState s in states) if (s.isPlaying) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.isPlaying;
		}

		public bool Play() { AutoPlay(); return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			autoStarted = true;
			if (clip != null && GetState(clip.name) == null) AddClip(clip, clip.name);
			AnimationState s = GetState(animation);
			if (s == null)
			{
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			// Every other state stops whatever its layer, while Unity's default (StopSameLayer)
			// stops only states on the same layer.
			foreach (AnimationState o in states) if (o != s) o.playing = false;
			s.Start();
			return true;
		}

		/// <summary>
		/// The PlayMode and fade length are ignored, so a cross-fade switches clips at once, unlike
		/// Unity, which blends the weights over fadeLength.
		/// </summary>
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

		public void Stop()
		{
			autoStarted = true;
			foreach (AnimationState s in states) { s.playing = false; s.time = 0f; }
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) { s.playing = false; s.time = 0f; }
		}

		/// <summary>
		/// Does nothing here, while Unity applies the current animation state to the object.
		/// </summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { AutoPlay(); return states.ToArray().GetEnumerator(); }
	}
}
