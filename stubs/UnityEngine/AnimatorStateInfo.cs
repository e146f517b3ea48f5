// Stands in for UnityEngine.AnimatorStateInfo: which state an Animator layer is in.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly int m_Name;

		internal AnimatorStateInfo(int nameHash)
		{
			m_Name = nameHash;
		}

		/// <summary>True when the state is the one of that name; an Animator in no state matches nothing.</summary>
		public bool IsName(string name)
		{
			return m_Name != 0 && Animator.StringToHash(name) == m_Name;
		}
	}
}
