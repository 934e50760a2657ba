// Stand-in for UnityEngine.AudioClip and AudioSource (not the real engine): no sound is made; a source keeps
// its settings and a play position that advances each frame in real (unscaled) time at its pitch, so isPlaying
// and time behave as in the engine. AudioSource.Played reports every Play/PlayOneShot (clip, effective volume).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		int m_Samples, m_Channels = 1, m_Frequency = 44100;

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		// As the engine's: lengthSamples per channel, so length = lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples < 0 || channels < 1 || frequency < 1) throw new ArgumentException("Invalid AudioClip parameters");
			return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public static event Action<AudioSource, AudioClip, float> Played;

		[SerializeField] AudioClip m_Clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		bool m_Playing, m_Paused;
		float m_Time, m_OneShotLeft;

		public AudioClip clip { get { return m_Clip; } set { if (m_Clip != value) { m_Clip = value; m_Playing = m_Paused = false; m_Time = 0f; } } }
		public bool isPlaying { get { return (m_Playing && !m_Paused) || m_OneShotLeft > 0f; } }

		public void Play()
		{
			if (m_Clip == null) return;
			if (!(m_Playing && m_Paused)) m_Time = 0f;
			m_Playing = true;
			m_Paused = false;
			Played?.Invoke(this, m_Clip, mute ? 0f : volume);
		}
		public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; m_OneShotLeft = 0f; }
		public void Pause() { if (m_Playing) m_Paused = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			m_OneShotLeft = Math.Max(m_OneShotLeft, clip.length);
			Played?.Invoke(this, clip, mute ? 0f : volume * volumeScale);
		}

		// Play On Awake: starts when the source comes to life or is enabled again; disabling stops it.
		protected internal override void EngineAwake() { if (playOnAwake && enabled && m_Clip != null && !m_Playing) Play(); }
		protected internal override void EngineEnable(bool on) { if (!on) Stop(); else EngineAwake(); }
		protected internal override void EngineUpdate()
		{
			float dt = Time.unscaledDeltaTime * Math.Abs(pitch);
			if (m_OneShotLeft > 0f) m_OneShotLeft = Math.Max(0f, m_OneShotLeft - dt);
			if (!m_Playing || m_Paused || m_Clip == null) return;
			m_Time += dt;
			float len = m_Clip.length;
			if (m_Time < len) return;
			if (loop && len > 0f) m_Time %= len;
			else { m_Playing = false; m_Time = 0f; }
		}
	}
}
