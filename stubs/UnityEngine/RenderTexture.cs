// Stands in for UnityEngine.RenderTexture: an image that cameras and image effects would draw into; size and format only, with the pool of temporary ones.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class RenderTexture : Texture
	{
		private static readonly List<RenderTexture> s_Free = new List<RenderTexture>();
		private static RenderTexture s_Active;

		private readonly int m_Depth;
		private readonly RenderTextureFormat m_Format;

		private RenderTexture(int width, int height, int depth, RenderTextureFormat format) : base(width, height)
		{
			m_Depth = depth;
			m_Format = format;
		}

		public RenderTextureFormat format
		{
			get { return m_Format; }
		}

		public static RenderTexture active
		{
			get { return s_Active; }
			set { s_Active = value; }
		}

		/// <summary>A texture of that size, depth and format from the pool of released ones, or a new one.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			lock (s_Free)
			{
				for (int i = 0; i < s_Free.Count; i++)
				{
					RenderTexture t = s_Free[i];
					if (t.width == width && t.height == height && t.m_Depth == depthBuffer && t.m_Format == format)
					{
						s_Free.RemoveAt(i);
						return t;
					}
				}
			}
			return new RenderTexture(width, height, depthBuffer, format);
		}

		/// <summary>Gives a texture from GetTemporary back to the pool.</summary>
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp == null)
			{
				return;
			}
			lock (s_Free)
			{
				if (!s_Free.Contains(temp))
				{
					s_Free.Add(temp);
				}
			}
		}
	}
}
