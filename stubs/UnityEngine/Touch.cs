// Stands in for UnityEngine.Touch: one finger on the screen (the stand-in has no touch screen, so Input reports none).
namespace UnityEngine
{
	public struct Touch
	{
		private Vector2 m_Position;
		private Vector2 m_PositionDelta;
		private float m_TimeDelta;
		private TouchPhase m_Phase;

		public Vector2 position
		{
			get { return m_Position; }
		}

		public Vector2 deltaPosition
		{
			get { return m_PositionDelta; }
		}

		public float deltaTime
		{
			get { return m_TimeDelta; }
		}

		public TouchPhase phase
		{
			get { return m_Phase; }
		}
	}
}
