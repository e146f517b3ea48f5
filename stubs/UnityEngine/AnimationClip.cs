// Stands in for UnityEngine.AnimationClip: an animation asset's length (no curves; nothing moves).
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		private readonly float m_Length;

		/// <summary>Length in seconds; a blank clip (missing art) lasts 0 s.</summary>
		public float length
		{
			get { return m_Length; }
		}
	}
}
