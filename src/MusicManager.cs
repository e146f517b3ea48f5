using System;
using UnityEngine;

/// <summary>
/// Plays the background music on its own AudioSource: the menu music on the menu level, stopped on
/// the intro screen; paused while a phone call mutes the game (OnPhoneStateChanged).
/// </summary>
public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// Raised with true when a phone call starts and false when it ends.
	/// </summary>
	public static Action<bool> OnPhoneStateChanged;

	private static MusicManager s_Instance;

	/// <summary>
	/// The one manager; made on first use when the scene holds none.
	/// </summary>
	public static MusicManager sharedInstance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<MusicManager>();
				if (s_Instance == null)
				{
					GameObject go = new GameObject(typeof(MusicManager).Name);
					s_Instance = go.AddComponent<MusicManager>();
				}
			}
			return s_Instance;
		}
	}

	public string menuMusic = "Music/menu_music";
	public float volume = 0.6f;

	private AudioSource m_Source;
	private bool m_InCall;
	private bool m_PausedByCall;

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);

		m_Source = GetComponent<AudioSource>();
		if (m_Source == null)
			m_Source = gameObject.AddComponent<AudioSource>();
		m_Source.loop = true;

		OnPhoneStateChanged += PhoneStateChanged;
	}

	void OnDestroy()
	{
		OnPhoneStateChanged -= PhoneStateChanged;
		if (s_Instance == this)
			s_Instance = null;
	}

	public bool IsPlaying
	{
		get { return m_Source != null && m_Source.isPlaying; }
	}

	public void PlayMenuMusic()
	{
		Play(menuMusic);
	}

	public void Play(string clipName)
	{
		if (m_Source == null || string.IsNullOrEmpty(clipName))
			return;

		AudioClip clip = Resources.Load(clipName, typeof(AudioClip)) as AudioClip;
		if (clip == null)
			return;

		// The music already playing goes on.
		if (m_Source.clip == clip && m_Source.isPlaying)
			return;

		m_Source.clip = clip;
		m_Source.volume = volume;
		m_Source.loop = true;
		if (!m_InCall)
			m_Source.Play();
	}

	public void StopMusic()
	{
		if (m_Source != null)
			m_Source.Stop();
	}

	private void PhoneStateChanged(bool inCall)
	{
		m_InCall = inCall;
		if (m_Source == null || m_Source.clip == null)
			return;

		if (inCall)
		{
			if (m_Source.isPlaying)
			{
				m_PausedByCall = true;
				m_Source.Pause();
			}
		}
		else if (m_PausedByCall)
		{
			m_PausedByCall = false;
			m_Source.Play();
		}
	}
}
