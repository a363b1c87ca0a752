// Stand-in for Unity's particle components (Shuriken ParticleSystem, legacy emitter/animator): settings and
// play/emit flags only, no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float startDelay;
		public float startRotation;
		public Color startColor = Color.white;
		public float duration = 5f;
		public float playbackSpeed = 1f;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public bool loop = true;
		public bool playOnAwake = true;
		/// <summary>
		/// Starts true even when playOnAwake is false; Unity leaves such a system stopped until
		/// Play is called.
		/// </summary>
		bool m_Playing = true;   // playOnAwake: playing from the start
		bool m_Paused;

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing; } }
		/// <summary>
		/// No particles are simulated: the count is always 0 and Emit and Clear do nothing, unlike
		/// Unity, where they report and change live particles.
		/// </summary>
		public int particleCount { get { return 0; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { Each(withChildren, delegate(ParticleSystem p) { p.m_Playing = true; p.m_Paused = false; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Each(withChildren, delegate(ParticleSystem p) { p.m_Playing = false; p.m_Paused = false; }); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { Each(withChildren, delegate(ParticleSystem p) { if (p.m_Playing) p.m_Paused = true; }); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public bool IsAlive() { return isPlaying; }

		void Each(bool withChildren, System.Action<ParticleSystem> act)
		{
			if (!withChildren || gameObject == null) { act(this); return; }
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) act(p);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float emitterVelocityScale = 0.05f;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public bool useWorldSpace = true;

		public int particleCount { get { return 0; } }

		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}

	public class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true;
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
		public Vector3 worldRotationAxis;
		public Vector3 localRotationAxis;
		public float sizeGrow;
		public Vector3 rndForce;
		public Vector3 force;
		public float damping = 1f;
		public bool autodestruct;
	}
}
