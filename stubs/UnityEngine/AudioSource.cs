// Stand-in for UnityEngine.AudioSource: playback state only (no sound). Playing lasts until Stop.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public int priority = 128;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public bool ignoreListenerVolume;

		bool m_Playing;
		bool m_Paused;
		float m_Time;
		float m_Stamp;

		public bool isPlaying { get { return m_Playing && !m_Paused; } }

		// Seconds played (pitch-scaled), as far as the clip goes unless looping.
		public float time
		{
			get
			{
				float t = m_Time + (isPlaying ? (Time.time - m_Stamp) * pitch : 0f);
				if (clip != null && clip.length > 0f) t = loop ? t % clip.length : Mathf.Min(t, clip.length);
				return t;
			}
			set { m_Time = value; m_Stamp = Time.time; }
		}

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_Paused = false;
			m_Time = 0f;
			m_Stamp = Time.time;
		}

		public void Play(ulong delay) { Play(); }

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
		}

		public void Pause()
		{
			if (!isPlaying) return;
			m_Time = time;
			m_Paused = true;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		// A one-shot does not change clip or isPlaying, as in Unity.
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}
}
