using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// NetworkManager's request queue: the login and a request sent through it to a server the test
/// starts on 127.0.0.1, and the offline path where requests answer from the device's data.
/// </summary>
public class NetworkTests : IDisposable
{
	const string LoginReply = "{\"token\":\"tok\",\"refresh\":\"ref\",\"server_date\":\"2026-01-01T00:00:00.000Z\","
		+ "\"data_config_params\":[{\"name\":\"request_timeout\",\"value\":15}],\"valid_keys\":[]}";

	/// <summary>A free port of 127.0.0.1, which GAME_SERVER_PORT then points the game at; nothing listens on it yet.</summary>
	static int UseFreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port.ToString());
		return port;
	}

	/// <summary>The game's server for one test, on 127.0.0.1: answers each request with reply(last part of its path), a null reply as a 500,
	/// and a session token header; logs those parts and each request's session token.</summary>
	sealed class TestServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		internal readonly List<string> Paths = new List<string>();
		internal readonly List<string> Tokens = new List<string>();

		internal TestServer(Func<string, string> reply)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + UseFreePort() + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (Exception) { return; }
					ThreadPool.QueueUserWorkItem(_ =>
					{
						string path = context.Request.Url.AbsolutePath;
						path = path.Substring(path.LastIndexOf('/') + 1);
						lock (Paths) { Paths.Add(path); Tokens.Add(context.Request.Headers["X-TalsaviaToken"] + "|" + context.Request.Headers["X-TalsaviaDataToken"]); }
						string body = reply(path);
						try
						{
							context.Response.StatusCode = body == null ? 500 : 200;
							context.Response.AddHeader("X-PIUMTOKEN", "Basic s1");
							byte[] bytes = Encoding.UTF8.GetBytes(body ?? "failed");
							context.Response.OutputStream.Write(bytes, 0, bytes.Length);
							context.Response.Close();
						}
						catch (Exception) { } // the game aborted the request, or the test is over
					});
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	/// <summary>Steps frames, sleeping a little between them so that the server's answers come in, until the condition holds (at most 10 s).</summary>
	static bool StepUntil(Func<bool> condition)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(10);
		while (!condition() && DateTime.UtcNow < end)
		{
			EngineLoop.Step();
			Thread.Sleep(2);
		}
		return condition();
	}

	/// <summary>On a device that never logged in (no saved token or user id), the scene's managers that the login reaches:
	/// the leader manager (the login's answer sets its config values), then the network manager.</summary>
	static NetworkManager StartNetworkManager()
	{
		EngineLoop.Reset();
		LocalDB.DeleteAll();
		NetworkManager.m_OfflineMode = false;
		NetworkManager.networkErrorCount = 0;
		new GameObject("LeaderManager").AddComponent<LeaderManager>();
		return new GameObject("Network Manager").AddComponent<NetworkManager>();
	}

	/// <summary>No server answers: the login of a device that never logged in fails and the manager goes offline.</summary>
	static void StartOffline()
	{
		UseFreePort();
		StartNetworkManager();
		Assert.True(StepUntil(() => NetworkManager.m_OfflineMode));
	}

	/// <summary>Leaves no manager, offline mode or test port behind for the other tests.</summary>
	public void Dispose()
	{
		EngineLoop.Reset();
		NetworkManager.m_OfflineMode = false;
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", null);
	}

	[Fact]
	public void RequestThroughNetworkManagerGetsTheServersAnswerAfterTheLogin()
	{
		using var server = new TestServer(path => path == "login" ? LoginReply : "{\"profile\":\"p1\"}");
		NetworkManager manager = StartNetworkManager();
		string answer = null;
		Assert.True(StepUntil(() => manager.GetAccessToken() != string.Empty));

		NetworkManager.Instance.Send_Request(new LoadDataRequest("p1", r => answer = r));

		Assert.True(StepUntil(() => answer != null));
		Assert.Equal("{\"profile\":\"p1\"}", answer);
		Assert.Same(manager, NetworkManager.Instance);
		Assert.True(manager.IsOnline());
		lock (server.Paths)
		{
			Assert.Equal(new[] { "login", StringTable.LookupString(-1075495641) + "p1" }, server.Paths);
			// The login goes with the device's data token; the request after it with the session token of the login's answer.
			Assert.StartsWith("|Basic ", server.Tokens[0]);
			Assert.Equal("s1|", server.Tokens[1]);
		}
	}

	[Fact]
	public void OfflineSavedDataComesBackFromALoadOfTheSameId()
	{
		StartOffline();
		var form = new Hashtable { { StringTable.Get(-1075474902), "p6" }, { StringTable.Get(-1075474340), "{\"gold\":5}" } };
		string saved = null, loaded = null;

		NetworkManager.Instance.Send_Request2(new SaveDataRequest("p6", form, r => saved = r, false));
		NetworkManager.Instance.Send_Request(new LoadDataRequest("p6", r => loaded = r, false));

		Assert.Equal(StringTable.LookupString(-1075476299), saved);
		Assert.Equal("{\"gold\":5}", loaded);
	}

	[Fact]
	public void OfflineARequestWithoutLocalAnswerIsSentAndItsFailureAnswersError()
	{
		StartOffline();
		string answer = null;

		NetworkManager.Instance.Send_Request(new NGSimpleCommand("ping", null, r => answer = r));

		Assert.True(StepUntil(() => answer != null));
		Assert.Equal("error", answer);
	}

	[Fact]
	public void QueueFirstHoldsLaterTasksAndACancelledTaskGetsNoCallback()
	{
		using var server = new TestServer(path =>
		{
			if (path == "slow") Thread.Sleep(300);
			return path == "login" ? LoginReply : path;
		});
		NetworkManager manager = StartNetworkManager();
		Assert.True(StepUntil(() => manager.GetAccessToken() != string.Empty));
		var answers = new List<string>();

		manager.SendPriorityRequest(new NGSimpleCommand("slow", null, r => answers.Add(r)));
		int cancelled = manager.Send_Request(new NGSimpleCommand("cancelled", null, r => answers.Add(r)));
		manager.Send_Request(new NGSimpleCommand("fast", null, r => answers.Add(r)));
		manager.CancelOfflineRequest(cancelled);

		Assert.True(StepUntil(() => answers.Contains("fast")));
		EngineLoop.Run(5);
		Assert.Equal(new[] { "slow", "fast" }, answers);
	}

	[Fact]
	public void AFailedRequestOnlineStaysQueuedAndIsRetriedUntilAnswered()
	{
		int tries = 0;
		using var server = new TestServer(path => path == "login" ? LoginReply : Interlocked.Increment(ref tries) == 1 ? null : "ok");
		NetworkManager manager = StartNetworkManager();
		Assert.True(StepUntil(() => manager.GetAccessToken() != string.Empty));
		var answers = new List<string>();

		manager.Send_Request(new NGSimpleCommand("flaky", null, r => answers.Add(r)));

		Assert.True(StepUntil(() => answers.Count > 0));
		EngineLoop.Run(5);
		Assert.Equal(new[] { "ok" }, answers);
		Assert.Equal(2, tries);
		Assert.True(manager.IsOnline());
	}
}
