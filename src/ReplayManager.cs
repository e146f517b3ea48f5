using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the attacks on other strongholds as replays and plays replays back. While the player
/// attacks, the battle's events (spawns, hits, moves, pickups) go into a ReplayRecord, which is
/// uploaded when the raid ends. A replay asked from the server is loaded into a record and, in the
/// replay level, its events run again at the times they happened.
/// </summary>
public class ReplayManager : MonoBehaviour
{
	private enum Mode
	{
		None,
		Record,
		Playback
	}

	public const string GET_REPLAY_REQUEST = "GetReplay";
	public const string SAVE_REPLAY_REQUEST = "SaveReplay";

	private static ReplayManager s_Instance;

	public static ReplayManager Instance
	{
		get { return s_Instance; }
	}

	private Mode m_Mode = Mode.None;
	private ReplayRecord m_Record;
	private ReplayRecord m_LoadedReplay;
	private bool m_ReplayOK;
	private bool m_Verbose;
	private bool m_HideResources;
	private string m_RequestedId = string.Empty;

	private int m_NextEvent;
	private float m_PlaybackStart;
	private bool m_PlaybackRunning;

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

	void Update()
	{
		if (m_Mode != Mode.Playback || !m_PlaybackRunning || m_Record == null)
			return;

		float elapsed = Time.time - m_PlaybackStart;
		while (m_NextEvent < m_Record.GetEventCount())
		{
			ReplayEvent e = m_Record.GetEvent(m_NextEvent);
			if (e != null && e.m_Time > elapsed)
				break;
			m_NextEvent++;
			if (e == null)
				continue;
			try
			{
				e.Execute();
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		if (m_NextEvent >= m_Record.GetEventCount() && elapsed >= m_Record.m_Duration)
			m_PlaybackRunning = false;
	}

	/// <summary>
	/// The record being made or played back; the events resolve their objects through it.
	/// </summary>
	public ReplayRecord CurrentRecord
	{
		get { return m_Record; }
	}

	#region recording

	/// <summary>
	/// An attack on another stronghold starts to show: a new record is made for it.
	/// </summary>
	public void SetLogShowStarted()
	{
		m_Record = new ReplayRecord();
		m_Record.Reset();
		m_Mode = Mode.Record;

		GameManager game = GameManager.Instance;
		if (game != null)
		{
			m_Record.m_AttackerId = game.GetPlayerId();
			m_Record.m_AttackerName = game.gPlayerName ?? string.Empty;
			LevelData level = game.CurrentLevel;
			if (level != null)
			{
				m_Record.m_VictimId = level.PlayerId ?? string.Empty;
				m_Record.m_VictimName = level.PlayerName ?? string.Empty;
				m_Record.m_LevelType = level.LevelType;
			}
		}
		m_Record.m_SceneName = Application.loadedLevelName ?? string.Empty;
	}

	/// <summary>
	/// Recorded events are also written to the log.
	/// </summary>
	public void EnablePurposeDebug()
	{
		m_Verbose = true;
	}

	/// <summary>
	/// The attack begins: the record's clock starts, and the defender's buildings are recorded (so
	/// that the hits on them find them again on playback, which rebuilds them).
	/// </summary>
	public void OnAttackStart()
	{
		if (m_Mode != Mode.Record || m_Record == null)
			return;
		m_Record.StartEventTimer();
		foreach (Building building in new List<Building>(Building.AllInstances))
		{
			if (building != null && !building.Destroyed)
				AddEvent(new SpawnBuildingEvent(building.gameObject, building.buildingType, building.Level, building.transform.position, building.transform.rotation));
		}
	}

	public bool IsRecording()
	{
		return m_Mode == Mode.Record && m_Record != null;
	}

	/// <summary>
	/// Action events (attacks, spawns of defenders) are recorded once the attack has begun.
	/// </summary>
	public bool IsRecordingActionEvents()
	{
		return IsRecording() && m_Record.IsEventTimerRunning();
	}

	/// <summary>
	/// Recording, or playing back a recorded attack (both report the battle's events).
	/// </summary>
	public bool IsRecordOrReport()
	{
		return IsRecording() || IsPlayingPlayback();
	}

	public void AddEvent(ReplayEvent e)
	{
		if (!IsRecording() || e == null)
			return;
		m_Record.RecordEvent(e, m_Verbose);
	}

	/// <summary>
	/// The attack ended: the record is uploaded (won: the attacker won) and recording stops.
	/// </summary>
	public void FinishRecord(bool attackerWon)
	{
		if (!IsRecording())
			return;

		m_Record.m_AttackerWon = attackerWon;
		ReplayRecord finished = m_Record;
		m_Mode = Mode.None;

		if (NetworkManager.Instance == null || finished.GetEventCount() == 0)
			return;

		Hashtable parameters = new Hashtable();
		parameters.Add("attackerID", finished.m_AttackerId);
		parameters.Add("victimID", finished.m_VictimId);
		parameters.Add("data", finished.Save().Print(false));
		NetworkManager.Instance.Send_Request2(new ServerRequest(SAVE_REPLAY_REQUEST, parameters, null, false));
	}

	#endregion

	#region playback

	/// <summary>
	/// A replay has been loaded and can be played.
	/// </summary>
	public bool ReplayOK
	{
		get { return m_ReplayOK; }
	}

	/// <summary>
	/// The level the loaded replay took place in.
	/// </summary>
	public string SceneName
	{
		get { return m_LoadedReplay != null ? m_LoadedReplay.m_SceneName : string.Empty; }
	}

	/// <summary>
	/// True when the replay with that id is the one loaded already.
	/// </summary>
	public bool UpdateIfNeeded(string replayId)
	{
		return m_ReplayOK && m_LoadedReplay != null && m_LoadedReplay.m_Id == replayId;
	}

	/// <summary>
	/// Asks the server for the replay; ReplayOK turns true once it has loaded.
	/// </summary>
	public void RequestReplay(string replayId)
	{
		m_ReplayOK = false;
		m_LoadedReplay = null;
		m_RequestedId = replayId ?? string.Empty;
		if (NetworkManager.Instance == null || string.IsNullOrEmpty(replayId))
			return;

		Hashtable parameters = new Hashtable();
		parameters.Add("replayID", replayId);
		string requested = m_RequestedId;
		NetworkManager.Instance.Send_Request2(new ServerRequest(GET_REPLAY_REQUEST, parameters, delegate(string result)
		{
			if (this != null && requested == m_RequestedId)
				OnReplayLoaded(result);
		}, false));
	}

	private void OnReplayLoaded(string result)
	{
		if (string.IsNullOrEmpty(result))
			return;

		ReplayRecord record = new ReplayRecord();
		if (!record.Load(new JSONObject(result)))
			return;
		if (string.IsNullOrEmpty(record.m_Id))
			record.m_Id = m_RequestedId;

		m_LoadedReplay = record;
		m_ReplayOK = true;
	}

	/// <summary>
	/// The replay level has loaded: the loaded replay starts to play.
	/// </summary>
	public void ApplyLogForReplay()
	{
		if (!m_ReplayOK || m_LoadedReplay == null)
		{
			Debug.LogError("[ReplayManager] no replay loaded to play");
			m_Mode = Mode.None;
			return;
		}
		m_Record = m_LoadedReplay;
		m_Mode = Mode.Playback;
		startReplay();
	}

	/// <summary>
	/// Plays the replay from its start.
	/// </summary>
	public void startReplay()
	{
		if (m_Record == null)
			return;
		m_Record.Reset();
		m_NextEvent = 0;
		m_PlaybackStart = Time.time;
		m_PlaybackRunning = true;
	}

	/// <summary>
	/// Seconds the replay has left to play.
	/// </summary>
	public int getDurationLeft()
	{
		if (m_Mode != Mode.Playback || m_Record == null)
			return 0;
		return Mathf.CeilToInt(Mathf.Max(0f, m_Record.m_Duration - (Time.time - m_PlaybackStart)));
	}

	/// <summary>
	/// Leaves playing or recording (back in the player's stronghold).
	/// </summary>
	public void SetIsReplay(bool replay)
	{
		if (!replay)
		{
			m_Mode = Mode.None;
			m_PlaybackRunning = false;
		}
		else if (m_LoadedReplay != null)
		{
			m_Record = m_LoadedReplay;
			m_Mode = Mode.Playback;
		}
	}

	public bool IsPlayingPlayback()
	{
		return m_Mode == Mode.Playback;
	}

	/// <summary>
	/// Whether the resource counters are hidden (during the tutorial's staged attack).
	/// </summary>
	public void SetHideResources(bool hide)
	{
		m_HideResources = hide;
	}

	public bool HideResources
	{
		get { return m_HideResources; }
	}

	#endregion
}
