using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own analytics: the API events that EventManager queues are sent in batches to the
/// analytics server that the server's configuration names, every m_WaitTime seconds, at most
/// maxSendAmount a batch, once the player has loaded. Without a configured server they stay queued
/// (up to a limit).
/// </summary>
public class NGAnalyticsSender : MonoBehaviour
{
	public static string m_AnalyticsServer = string.Empty;
	public static float m_WaitTime = 30f;
	public static int maxSendAmount = 20;
	public static bool playerLoaded = false;

	private const int MAX_QUEUED = 500;

	private static readonly List<JSONObject> s_Queue = new List<JSONObject>();

	private bool m_Running;

	/// <summary>
	/// Queues the event for the next batch.
	/// </summary>
	public static void Enqueue(EMEvent emEvent, int sessionCount)
	{
		if (emEvent == null)
			return;

		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("name", emEvent.Name ?? string.Empty);
		if (!string.IsNullOrEmpty(emEvent.ParamName))
			json.AddField(emEvent.ParamName, emEvent.ParamValue ?? string.Empty);
		if (emEvent.Data != null)
		{
			foreach (DictionaryEntry entry in emEvent.Data)
			{
				if (entry.Key != null)
					json.AddField(entry.Key.ToString(), entry.Value != null ? entry.Value.ToString() : string.Empty);
			}
		}
		json.AddField("session", sessionCount);
		json.AddField("time", DateTime.UtcNow.ToString("u"));

		lock (s_Queue)
		{
			if (s_Queue.Count >= MAX_QUEUED)
				s_Queue.RemoveAt(0);
			s_Queue.Add(json);
		}
	}

	public static int QueuedCount
	{
		get { lock (s_Queue) { return s_Queue.Count; } }
	}

	/// <summary>
	/// Called before a level change: sends what is queued now.
	/// </summary>
	public void Init()
	{
		SendBatch();
	}

	public void Start()
	{
		if (m_Running)
			return;

		m_Running = true;
		StartCoroutine(SendLoop());
	}

	private IEnumerator SendLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(Mathf.Max(1f, m_WaitTime));
			SendBatch();
		}
	}

	private void SendBatch()
	{
		if (!playerLoaded || string.IsNullOrEmpty(m_AnalyticsServer))
			return;

		JSONObject batch = new JSONObject(JSONObject.Type.ARRAY);
		lock (s_Queue)
		{
			int count = Mathf.Min(Mathf.Max(1, maxSendAmount), s_Queue.Count);
			if (count == 0)
				return;
			for (int i = 0; i < count; i++)
				batch.Add(s_Queue[i]);
			s_Queue.RemoveRange(0, count);
		}

		string separator = m_AnalyticsServer.Contains("?") ? "&" : "?";
		string url = m_AnalyticsServer + separator + "events=" + Uri.EscapeDataString(batch.Print(false));
		StartCoroutine(Post(url));
	}

	private IEnumerator Post(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			Debug.LogWarning("[NGAnalyticsSender] " + www.error);
	}
}
