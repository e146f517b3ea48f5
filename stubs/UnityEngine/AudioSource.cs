// Stands in for UnityEngine.AudioSource: plays a clip silently; it keeps clip, volume and loop and is "playing" for the clip's length (or until stopped when looping).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private bool m_Loop;
		private float m_Volume = 1f;
		private float m_Pitch = 1f;
		private bool m_Playing;
		private float m_StartTime;
		private bool m_Paused;
		private float m_PausedElapsed;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		/// <summary>True from Play until Stop or Pause, and for a clip that does not loop, until its length has passed.</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused || m_Clip == null)
				{
					return false;
				}
				return m_Loop || Time.time - m_StartTime < m_Clip.length;
			}
		}

		public void Play()
		{
			m_Paused = false;
			m_Playing = true;
			m_StartTime = Time.time;
		}

		/// <summary>Holds the clip where it is: UnPause goes on from there, Play starts it again.</summary>
		public void Pause()
		{
			if (m_Playing && !m_Paused)
			{
				m_Paused = true;
				m_PausedElapsed = Time.time - m_StartTime;
			}
		}

		public void UnPause()
		{
			if (m_Paused)
			{
				m_Paused = false;
				m_StartTime = Time.time - m_PausedElapsed;
			}
		}

		/// <summary>Plays a clip once beside the source's own clip, at a volume scale; it is silent and leaves the source's state as it was.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}
	}
}
