// Stands in for UnityEngine.AnimationState: one clip's playback in a legacy Animation (time, speed, layer, wrap mode).
namespace UnityEngine
{
	public sealed class AnimationState
	{
		private readonly string m_Name;
		private readonly AnimationClip m_Clip;
		private float m_Time;
		private float m_Speed = 1f;
		private int m_Layer;
		private WrapMode m_WrapMode = WrapMode.Default;
		private bool m_Enabled;

		internal AnimationState(string name, AnimationClip clip)
		{
			m_Name = name;
			m_Clip = clip;
		}

		/// <summary>A copy with the same clip and playback, for an Animation copied by Instantiate.</summary>
		internal AnimationState Copy()
		{
			AnimationState copy = new AnimationState(m_Name, m_Clip);
			copy.m_Time = m_Time;
			copy.m_Speed = m_Speed;
			copy.m_Layer = m_Layer;
			copy.m_WrapMode = m_WrapMode;
			copy.m_Enabled = m_Enabled;
			return copy;
		}

		public string name
		{
			get { return m_Name; }
		}

		internal AnimationClip clip
		{
			get { return m_Clip; }
		}

		public float length
		{
			get { return m_Clip != null ? m_Clip.length : 0f; }
		}

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}

		/// <summary>Whether the state is playing.</summary>
		internal bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>A state is true while it exists, as Unity's tracked references are.</summary>
		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}
	}
}
