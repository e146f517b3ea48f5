// Stands in for UnityEngine.AddComponentMenu: the editor menu path of a component (kept, shown nowhere).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		private readonly string m_AddComponentMenu;

		public AddComponentMenu(string menuName)
		{
			m_AddComponentMenu = menuName;
		}
	}
}
