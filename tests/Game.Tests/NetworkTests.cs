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
public class NetworkTests
{
	const string LoginReply = "{\"token\":\"tok\",\"refresh\":\"ref\",\"server_date\":\"2026-01-01T00:00:00.000Z\","
		+ "\"data_config_params\":[{\"name\":\"request_timeout\",\"value\":15}],\"valid_keys\":[]}";

	/// <summary>A server on a free port of 127.0.0.1 that answers each request with reply(path); it logs the paths.</summary>
	sealed class TestServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		internal readonly List<string> Paths = new List<string>();
		internal readonly int Port;

		internal TestServer(Func<string, string> reply)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (Exception) { return; }
					string path = context.Request.Url.AbsolutePath;
					lock (Paths) Paths.Add(path);
					byte[] body = Encoding.UTF8.GetBytes(reply(path) ?? string.Empty);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Port.ToString());
		}

		public void Dispose()
		{
			listener.Stop();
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

	/// <summary>The scene's managers that the login reaches: the leader manager, then the network manager.</summary>
	static NetworkManager StartNetworkManager(bool offline)
	{
		EngineLoop.Reset();
		NetworkManager.m_OfflineMode = offline;
		NetworkManager.networkErrorCount = 0;
		new GameObject("LeaderManager").AddComponent<LeaderManager>();
		return new GameObject("Network Manager").AddComponent<NetworkManager>();
	}

	[Fact]
	public void RequestThroughNetworkManagerGetsTheServersAnswerAfterTheLogin()
	{
		using var server = new TestServer(path => path.EndsWith("/login") ? LoginReply : "{\"profile\":\"p1\"}");
		NetworkManager manager = StartNetworkManager(false);
		string answer = null;
		Assert.True(StepUntil(() => manager.GetAccessToken() != string.Empty));

		NetworkManager.Instance.Send_Request(new LoadDataRequest("p1", r => answer = r));

		Assert.True(StepUntil(() => answer != null));
		Assert.Equal("{\"profile\":\"p1\"}", answer);
		Assert.Same(manager, NetworkManager.Instance);
		Assert.True(manager.IsOnline());
		lock (server.Paths)
		{
			Assert.Equal(2, server.Paths.Count);
			Assert.EndsWith("/api/talsavia_gold_rush_test_v1/login", server.Paths[0]);
			Assert.EndsWith("/api/talsavia_gold_rush_test_v1/" + StringTable.LookupString(-1075495641) + "p1", server.Paths[1]);
		}
	}
}
