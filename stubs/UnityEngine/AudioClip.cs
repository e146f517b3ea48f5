// Stands in for UnityEngine.AudioClip: a sound asset's length and channel count (no samples; nothing is heard).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private readonly float m_Length;
		private readonly int m_Channels = 1;

		/// <summary>Length in seconds; a blank clip (missing art) lasts 0 s.</summary>
		public float length
		{
			get { return m_Length; }
		}

		public int channels
		{
			get { return m_Channels; }
		}
	}
}
