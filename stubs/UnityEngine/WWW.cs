// Stands in for UnityEngine.WWW: a real HTTP request (HttpClient) run on a background task, in the order the requests are made, or a file read for file:// URLs; a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();
		private static readonly object s_Order = new object();
		private static System.Threading.Tasks.Task s_Last = System.Threading.Tasks.Task.CompletedTask;

		private readonly string m_Url;
		private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		private byte[] m_Bytes = new byte[0];
		private string m_Error;
		private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		private volatile bool m_IsDone;

		/// <summary>A GET request of the URL.</summary>
		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>A POST of the form's fields.</summary>
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		/// <summary>A POST of the bytes, sent as a URL-encoded form body.</summary>
		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		/// <summary>A POST of the bytes with the given headers (a GET when there are no bytes).</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			// Sent in the order made, one after another, as requests made a frame apart reach a server in order.
			lock (s_Order)
			{
				s_Last = s_Last.ContinueWith(previous => Run(postData, headers), TaskScheduler.Default).Unwrap();
			}
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public override bool keepWaiting
		{
			get { return !m_IsDone; }
		}

		/// <summary>The response body; empty until done.</summary>
		public byte[] bytes
		{
			get { return m_IsDone ? m_Bytes : new byte[0]; }
		}

		/// <summary>The response body as UTF-8 text (a byte order mark dropped); empty until done.</summary>
		public string text
		{
			get
			{
				if (!m_IsDone)
				{
					return string.Empty;
				}
				byte[] b = m_Bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		/// <summary>Null on success; else what failed, such as "404 Not Found" or the connection error.</summary>
		public string error
		{
			get { return m_IsDone ? m_Error : null; }
		}

		/// <summary>The response headers with upper-case names, plus "STATUS", the status line (as Unity gives them); empty until done.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return m_IsDone ? m_ResponseHeaders : new Dictionary<string, string>(); }
		}

		/// <summary>URL-encodes a string: spaces become '+', other reserved characters %XX.</summary>
		public static string EscapeURL(string s)
		{
			return s == null ? null : WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : WebUtility.UrlDecode(s);
		}

		/// <summary>Cancels the request if it still runs.</summary>
		public void Dispose()
		{
			if (!m_IsDone)
			{
				m_Cancel.Cancel();
			}
		}

		private async System.Threading.Tasks.Task Run(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(m_Url);
				if (uri.IsFile)
				{
					ReadFile(uri.LocalPath);
				}
				else
				{
					await Send(uri, postData, headers);
				}
			}
			catch (OperationCanceledException)
			{
				m_Error = m_Cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.Message + ": " + e.InnerException.Message : e.Message;
			}
			finally
			{
				m_IsDone = true;
			}
		}

		private void ReadFile(string path)
		{
			if (!File.Exists(path))
			{
				m_Error = "Couldn't open file " + path;
				return;
			}
			m_Bytes = File.ReadAllBytes(path);
		}

		private async System.Threading.Tasks.Task Send(Uri uri, byte[] postData, Dictionary<string, string> headers)
		{
			using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri))
			{
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers)
					{
						if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
						{
							contentType = header.Value;
						}
						else
						{
							request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
				}
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
					Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
					AddHeaders(responseHeaders, response.Headers);
					AddHeaders(responseHeaders, response.Content.Headers);
					string status = ((int)response.StatusCode) + " " + response.ReasonPhrase;
					responseHeaders["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + status;
					m_ResponseHeaders = responseHeaders;
					m_Bytes = body;
					if (!response.IsSuccessStatusCode)
					{
						m_Error = status;
					}
				}
			}
		}

		private static void AddHeaders(Dictionary<string, string> target, HttpHeaders source)
		{
			foreach (KeyValuePair<string, IEnumerable<string>> header in source)
			{
				target[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value.ToArray());
			}
		}
	}
}
