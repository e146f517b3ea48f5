// Stands in for UnityEngine.WWWForm: the fields of a form to post with WWW, sent URL-encoded.
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>The headers the form needs: its content type.</summary>
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = "application/x-www-form-urlencoded";
				return result;
			}
		}

		/// <summary>The body: name=value pairs joined by '&amp;', each part URL-encoded.</summary>
		public byte[] data
		{
			get
			{
				StringBuilder body = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in m_Fields)
				{
					if (body.Length > 0)
					{
						body.Append('&');
					}
					body.Append(WebUtility.UrlEncode(pair.Key)).Append('=').Append(WebUtility.UrlEncode(pair.Value));
				}
				return Encoding.UTF8.GetBytes(body.ToString());
			}
		}
	}
}
