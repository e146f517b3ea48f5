using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the game's analytics events (made by PirateEventCreator) to the event senders that are
/// subscribed (Flurry, Fuse, ...): AddEvent to the senders, AddAPIEvent also to the game's own
/// analytics sender. It also raises the level and currency notices that senders listen to.
/// </summary>
public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Kinds of event, for the scripts that name them.
	/// </summary>
	public class EventType
	{
		public const string GAME = "Game";
		public const string API = "API";
	}

	public const string FIRST_TIME_EXPERIENCE_TUTORIAL = "FIRST_TIME_EXPERIENCE_TUTORIAL";
	public const string FTE_TAVER_MENU = "FTE_TAVERN_MENU";
	public const string FTE_TAVER_STARTED = "FTE_TAVERN_STARTED";
	public const string FTE_TAVER_COMPLETE = "FTE_TAVERN_COMPLETE";

	public static Action<int> onReachedLevel;
	public static Action<int, int, int, int> onRegisterCurrencies;

	private static EventManager s_Instance;

	/// <summary>
	/// The one manager; made on first use when the scene holds none, so that events sent during
	/// start-up are kept.
	/// </summary>
	public static EventManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<EventManager>();
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(EventManager).Name);
					s_Instance = go.AddComponent<EventManager>();
				}
			}
			return s_Instance;
		}
	}

	private readonly List<IEventSender> m_Senders = new List<IEventSender>();

	// Events sent while no sender was subscribed yet; handed on when the first one subscribes.
	private readonly List<EMEvent> m_Pending = new List<EMEvent>();
	private const int MAX_PENDING = 256;

	private int m_SessionCount;

	/// <summary>
	/// The number of the player's sessions (from the player's data), sent with the events. It is
	/// set when the player has loaded, so the player's currencies and level are told then.
	/// </summary>
	public int SessionCount
	{
		get { return m_SessionCount; }
		set
		{
			m_SessionCount = value;
			GameManager game = GameManager.Instance;
			if (game != null)
				RegisterCurrencies(game.GetSkulls(), game.GetTotalRum(), game.GetTotalGold(), game.GetLevel());
		}
	}

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	public void Subscribe(IEventSender sender)
	{
		if (sender == null || m_Senders.Contains(sender))
			return;

		m_Senders.Add(sender);
		if (m_Pending.Count > 0)
		{
			List<EMEvent> pending = new List<EMEvent>(m_Pending);
			m_Pending.Clear();
			for (int i = 0; i < pending.Count; i++)
				sender.Send(pending[i]);
		}
	}

	public void Unsubscribe(IEventSender sender)
	{
		m_Senders.Remove(sender);
	}

	/// <summary>
	/// Sends the event to the subscribed senders.
	/// </summary>
	public void AddEvent(EMEvent emEvent)
	{
		if (emEvent == null)
			return;

		m_Senders.RemoveAll(s => s == null || (s is UnityEngine.Object && (UnityEngine.Object)s == null));
		if (m_Senders.Count == 0)
		{
			if (m_Pending.Count >= MAX_PENDING)
				m_Pending.RemoveAt(0);
			m_Pending.Add(emEvent);
			return;
		}

		for (int i = 0; i < m_Senders.Count; i++)
		{
			try
			{
				m_Senders[i].Send(emEvent);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	/// <summary>
	/// Sends the event to the subscribed senders and queues it for the game's analytics server.
	/// </summary>
	public void AddAPIEvent(EMEvent emEvent)
	{
		if (emEvent == null)
			return;

		NGAnalyticsSender.Enqueue(emEvent, m_SessionCount);
		AddEvent(emEvent);
	}

	public void ReachedLevel(int level)
	{
		if (onReachedLevel != null)
			onReachedLevel(level);
	}

	public void RegisterCurrencies(int skulls, int rum, int gold, int kingdomLevel)
	{
		if (onRegisterCurrencies != null)
			onRegisterCurrencies(skulls, rum, gold, kingdomLevel);
	}
}
