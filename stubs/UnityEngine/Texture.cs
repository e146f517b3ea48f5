// Stands in for UnityEngine.Texture: an image's size and sampling mode (no pixels).
namespace UnityEngine
{
	public class Texture : Object
	{
		private int m_Width;
		private int m_Height;
		private FilterMode m_FilterMode = FilterMode.Bilinear;

		protected Texture()
		{
		}

		internal Texture(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}

		public FilterMode filterMode
		{
			get { return m_FilterMode; }
			set { m_FilterMode = value; }
		}
	}
}
