using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Beside the AudioManager: the names of all the audio resources of the game (filled in the
/// Inspector), which the manager searches by keyword.
/// </summary>
public class AudioDataContainer : MonoBehaviour
{
	[SerializeField]
	private List<string> m_AllAudioResources = new List<string>();

	public List<string> AllAudioResources
	{
		get
		{
			if (m_AllAudioResources == null)
				m_AllAudioResources = new List<string>();
			return m_AllAudioResources;
		}
	}
}
