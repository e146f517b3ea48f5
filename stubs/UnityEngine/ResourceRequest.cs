// Stands in for UnityEngine.ResourceRequest: an asynchronous Resources load; the stand-in's loads are instant, so it is done at once and its asset is Resources.Load's.
using System;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		private readonly string m_Path;
		private readonly Type m_Type;
		private Object m_Asset;
		private bool m_Loaded;

		internal ResourceRequest(string path, Type type)
		{
			m_Path = path;
			m_Type = type;
			isDone = true;
		}

		public Object asset
		{
			get
			{
				if (!m_Loaded)
				{
					m_Asset = Resources.Load(m_Path, m_Type);
					m_Loaded = true;
				}
				return m_Asset;
			}
		}
	}
}
