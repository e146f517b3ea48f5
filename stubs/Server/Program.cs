// Stand-in for the game server: the program's start. It reads the settings, listens on 127.0.0.1 at the
// port of NetworkManager's "Local" connection and hands each request to the routes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace GameServer
{
	internal static class Program
	{
		/// <summary>The path every address of the "Local" connection starts with (NetworkManager.Awake).</summary>
		internal const string BasePath = "/api/talsavia_gold_rush_test_v1/";

		/// <summary>Set once the listener has started (an in-process host waits for it rather than connecting early).</summary>
		internal static volatile bool Started;

		static int Main(string[] args)
		{
			int port = Settings.Port;
			GameState state = GameState.Open(Settings.DataPath);
			Routes routes = new Routes(state);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Started = true;
			Log("listening on http://127.0.0.1:" + port + BasePath + " data " + state.FilePath
				+ " documents " + (Settings.DocumentsPath ?? "(none)"));

			int stopAfter = Settings.StopAfterSeconds;
			if (stopAfter > 0)
			{
				System.Threading.Timer stop = new System.Threading.Timer(delegate { Log("stopping after " + stopAfter + " s"); listener.Stop(); }, null, stopAfter * 1000, System.Threading.Timeout.Infinite);
				GC.KeepAlive(stop);
			}

			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					break;
				}
				catch (ObjectDisposedException)
				{
					break;
				}
				Serve(context, routes);
			}
			listener.Close();
			return 0;
		}

		static void Serve(HttpListenerContext context, Routes routes)
		{
			Reply reply;
			Call call = null;
			try
			{
				call = ReadCall(context.Request);
				if (call == null)
				{
					reply = Reply.Error(404, "not_found", "address outside " + BasePath + ": " + context.Request.RawUrl);
				}
				else
				{
					reply = routes.Answer(call);
				}
			}
			catch (Exception e)
			{
				Log(e.ToString());
				reply = Reply.Error(500, "server_error", e.GetType().Name + ": " + e.Message);
			}

			Log((call != null ? call.Method + " " + call.Path : context.Request.RawUrl)
				+ (call != null && call.Form.Count > 0 ? " form[" + string.Join(",", call.Form.Keys) + "]" : string.Empty)
				+ " -> " + reply.Status + " " + Shorten(reply.Body));

			HttpListenerResponse response = context.Response;
			response.StatusCode = reply.Status;
			if (!string.IsNullOrEmpty(reply.Reason))
			{
				response.StatusDescription = reply.Reason;
			}
			foreach (KeyValuePair<string, string> header in reply.Headers)
			{
				response.AddHeader(header.Key, header.Value);
			}
			byte[] body = Encoding.UTF8.GetBytes(reply.Body ?? string.Empty);
			response.ContentType = "text/plain; charset=utf-8";
			response.ContentLength64 = body.Length;
			try
			{
				response.OutputStream.Write(body, 0, body.Length);
				response.Close();
			}
			catch (Exception e)
			{
				Log("reply not delivered: " + e.Message);
			}
		}

		/// <summary>
		/// The address after the connection's base path, and the form: the query string, then the
		/// body (url-encoded as the engine's form sends it, or a JSON object of fields).
		/// </summary>
		static Call ReadCall(HttpListenerRequest request)
		{
			string rawPath = request.Url.AbsolutePath;
			if (!rawPath.StartsWith(BasePath, StringComparison.Ordinal))
			{
				return null;
			}
			Call call = new Call();
			call.Method = request.HttpMethod;
			call.Path = Uri.UnescapeDataString(rawPath.Substring(BasePath.Length));
			call.Host = request.Url.Authority;
			foreach (string name in request.Headers.AllKeys)
			{
				call.Headers[name] = request.Headers[name];
			}
			AddFields(call.Form, request.Url.Query.TrimStart('?'));
			if (request.HasEntityBody)
			{
				string body;
				using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				string type = request.ContentType ?? string.Empty;
				if (type.StartsWith("application/json", StringComparison.OrdinalIgnoreCase) || body.TrimStart().StartsWith("{", StringComparison.Ordinal))
				{
					JsonObject json = JsonNode.Parse(body) as JsonObject;
					if (json != null)
					{
						foreach (KeyValuePair<string, JsonNode> field in json)
						{
							call.Form[field.Key] = field.Value == null ? string.Empty
								: field.Value is JsonValue && field.Value.GetValueKind() == System.Text.Json.JsonValueKind.String ? field.Value.GetValue<string>()
								: field.Value.ToJsonString(Reply.Plain);
						}
					}
				}
				else
				{
					AddFields(call.Form, body);
				}
			}
			return call;
		}

		static void AddFields(Dictionary<string, string> form, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			System.Collections.Specialized.NameValueCollection fields = HttpUtility.ParseQueryString(text);
			foreach (string name in fields.AllKeys)
			{
				if (name != null)
				{
					form[name] = fields[name];
				}
			}
		}

		static string Shorten(string text)
		{
			if (text == null)
			{
				return string.Empty;
			}
			return text.Length <= 160 ? text : text.Substring(0, 160) + "...";
		}

		internal static void Log(string message)
		{
			Console.WriteLine(DateTime.UtcNow.ToString("HH:mm:ss.fff") + " " + message);
		}
	}

	/// <summary>The program's settings, each read from the environment with its default.</summary>
	internal static class Settings
	{
		/// <summary>GAME_SERVER_PORT; the default is the port of NetworkManager's "Local" connection.</summary>
		internal static int Port
		{
			get
			{
				int port;
				return int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port) && port > 0 ? port : 32300;
			}
		}

		/// <summary>SERVER_DATA_PATH: the folder of the state file; the default is a folder under the temp folder.</summary>
		internal static string DataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("SERVER_DATA_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "game-server-data") : path;
			}
		}

		/// <summary>
		/// SERVER_DOCUMENTS_PATH, else STREAMING_ASSETS_PATH (the engine stand-in's setting): the folder
		/// of the game's data documents, the same files the game's offline path reads; null when neither
		/// is set.
		/// </summary>
		internal static string DocumentsPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("SERVER_DOCUMENTS_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Environment.GetEnvironmentVariable("STREAMING_ASSETS_PATH");
				}
				return string.IsNullOrEmpty(path) ? null : path;
			}
		}

		/// <summary>GAME_SERVER_STOP_AFTER: seconds after which the program stops by itself; 0 runs until killed.</summary>
		internal static int StopAfterSeconds
		{
			get
			{
				int seconds;
				return int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_STOP_AFTER"), out seconds) && seconds > 0 ? seconds : 0;
			}
		}
	}

	/// <summary>One request as the routes see it.</summary>
	internal sealed class Call
	{
		internal string Method;
		internal string Path;
		internal string Host;
		internal Dictionary<string, string> Form = new Dictionary<string, string>();
		internal Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The form field under the game's key for this id, or null.</summary>
		internal string Field(int id)
		{
			return Field(Keys.K(id));
		}

		internal string Field(string name)
		{
			string value;
			return Form.TryGetValue(name, out value) ? value : null;
		}

		internal string Header(string name)
		{
			string value;
			return Headers.TryGetValue(name, out value) ? value : null;
		}
	}

	/// <summary>What the server sends back.</summary>
	internal sealed class Reply
	{
		internal int Status = 200;
		internal string Reason;
		internal string Body = string.Empty;
		internal Dictionary<string, string> Headers = new Dictionary<string, string>();

		/// <summary>
		/// Escapes only what JSON requires (quotes, backslashes, control characters), so that text comes
		/// back to the game as it was sent.
		/// </summary>
		internal static readonly System.Text.Json.JsonSerializerOptions Plain = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		internal static Reply Text(string body)
		{
			Reply reply = new Reply();
			reply.Body = body ?? string.Empty;
			return reply;
		}

		internal static Reply Json(JsonNode node)
		{
			return Text(node == null ? "null" : node.ToJsonString(Plain));
		}

		/// <summary>An error status; the reason (the status line's text) is what the game's queue classifies.</summary>
		internal static Reply Error(int status, string reason, string message)
		{
			Reply reply = new Reply();
			reply.Status = status;
			reply.Reason = reason;
			JsonObject body = new JsonObject();
			body["error"] = message;
			reply.Body = body.ToJsonString(Plain);
			return reply;
		}
	}

	/// <summary>The game's own keys: every key shared with the game comes from its StringTable.</summary>
	internal static class Keys
	{
		internal static string K(int id)
		{
			return StringTable.Get(id);
		}
	}
}
