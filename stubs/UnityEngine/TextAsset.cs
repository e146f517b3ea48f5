// Stands in for UnityEngine.TextAsset: a text file asset; its text is what it was made with.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string m_Text;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? string.Empty;
		}

		public string text
		{
			get { return m_Text; }
		}
	}
}
