// Stands in for UnityEngine.ParticleSystem: an effect emitter that keeps its settings and play state; its particles are drawn never, so none are kept.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_IsPlaying;
		private float m_Duration = 5f;
		private Color m_StartColor = Color.white;

		/// <summary>Length of one cycle of the system in seconds (Unity's default, 5).</summary>
		public float duration
		{
			get { return m_Duration; }
		}

		public Color startColor
		{
			get { return m_StartColor; }
			set { m_StartColor = value; }
		}

		public bool isPlaying
		{
			get { return m_IsPlaying; }
		}

		public void Play()
		{
			m_IsPlaying = true;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}

		/// <summary>Emits particles at once, whether or not the system plays; they would only be drawn.</summary>
		public void Emit(int count)
		{
		}

		/// <summary>Emits one particle of the given place, speed, size, life and colour; it would only be drawn.</summary>
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
		}
	}
}
