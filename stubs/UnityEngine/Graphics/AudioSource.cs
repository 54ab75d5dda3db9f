// Stand-in for the Unity engine's UnityEngine.AudioSource (the engine can't be had here): no sound
// is heard, but playback is kept: a clip plays for its length (or forever when looping) in
// unscaled time, and can be paused and stopped.
namespace UnityEngine
{
	/// <summary>
	/// Plays audio clips on its object.
	/// </summary>
	public class AudioSource : Behaviour
	{
		#region Fields

		private float m_Volume = 1f;
		private bool m_Playing;
		private bool m_Paused;
		private float m_StartTime;
		private float m_PausedAt;
		private float m_OneShotEnd = float.NegativeInfinity;

		#endregion

		#region Properties

		/// <summary>
		/// The clip Play plays.
		/// </summary>
		public AudioClip clip { get; set; }

		/// <summary>
		/// Volume in [0, 1]; 1 unless set.
		/// </summary>
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		public bool loop { get; set; }
		public bool mute { get; set; }

		/// <summary>
		/// 0 for a 2D sound, 1 for a fully 3D one.
		/// </summary>
		public float spatialBlend { get; set; }

		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		/// <summary>
		/// Whether the clip (or a one-shot sound) is still playing: started, not paused or stopped,
		/// not past its length unless looping, and the source is active and enabled.
		/// </summary>
		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled)
					return false;
				float now = Time.unscaledTime;
				if (now < m_OneShotEnd)
					return true;
				if (!m_Playing || m_Paused || clip == null)
					return false;
				return loop || now - m_StartTime < clip.length;
			}
		}

		/// <summary>
		/// Playback position in seconds within the clip.
		/// </summary>
		public float time
		{
			get
			{
				if (!m_Playing || clip == null)
					return 0f;
				float elapsed = (m_Paused ? m_PausedAt : Time.unscaledTime) - m_StartTime;
				float length = clip.length;
				if (length <= 0f)
					return 0f;
				return loop ? elapsed % length : Mathf.Min(elapsed, length);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Plays the clip from its start.
		/// </summary>
		public void Play()
		{
			m_Playing = clip != null;
			m_Paused = false;
			m_StartTime = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_OneShotEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (m_Playing && !m_Paused)
			{
				m_Paused = true;
				m_PausedAt = Time.unscaledTime;
			}
		}

		public void UnPause()
		{
			if (m_Playing && m_Paused)
			{
				m_Paused = false;
				m_StartTime += Time.unscaledTime - m_PausedAt;
			}
		}

		/// <summary>
		/// Plays a clip once over whatever plays, without changing clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				return;
			m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.unscaledTime + clip.length);
		}

		#endregion
	}
}
