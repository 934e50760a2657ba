// Stand-in for UnityEngine.ParticleSystem (not the real engine): no particles are simulated; the system keeps
// its play state and playback time (advanced each frame in scaled time), and the emission module is a
// view onto its settings, as the engine's module structs are.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_PS;
			internal EmissionModule(ParticleSystem ps) { m_PS = ps; }
			public bool enabled { get { return m_PS.m_EmissionEnabled; } set { m_PS.m_EmissionEnabled = value; } }
		}

		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_SimulationSpeed = 1f;
		[SerializeField] MinMaxCurve m_StartLifetime = 5f;
		[SerializeField] bool m_EmissionEnabled = true;
		bool m_Playing, m_Paused;
		float m_Time;

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public float time { get { return m_Time; } set { m_Time = Math.Max(0f, value); } }

		ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren))
			{
				if (!ps.m_Playing) ps.m_Time = 0f;
				ps.m_Playing = true;
				ps.m_Paused = false;
			}
		}
		public void Stop(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) { ps.m_Playing = ps.m_Paused = false; ps.m_Time = 0f; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) { ps.m_Playing = true; ps.m_Paused = true; } }

		// Play On Awake: plays when it comes to life or its object is activated again; deactivating stops it.
		protected internal override void EngineAwake() { if (m_PlayOnAwake && !m_Playing) Play(false); }
		protected internal override void EngineEnable(bool on) { if (on) EngineAwake(); else Stop(false); }
		protected internal override void EngineUpdate()
		{
			if (!m_Playing || m_Paused) return;
			m_Time += Time.deltaTime * m_SimulationSpeed;
			// A one-shot system ends when its last particle (emitted up to duration) has lived its lifetime.
			if (m_Loop) { if (m_Duration > 0f && m_Time >= m_Duration) m_Time %= m_Duration; }
			else if (m_Time >= m_Duration + m_StartLifetime.constant) { m_Playing = false; m_Time = 0f; }
		}
	}
}
