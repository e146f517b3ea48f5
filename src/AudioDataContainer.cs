using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Beside the AudioManager: the names of all the audio resources of the game (filled in the
/// Inspector), which the manager searches by keyword.
/// </summary>
public class AudioDataContainer : MonoBehaviour
{
	/// <summary>
	/// The names, as set in the Inspector.
	/// </summary>
	public List<string> audioResources = new List<string>();

	public List<string> AllAudioResources
	{
		get
		{
			if (audioResources == null)
				audioResources = new List<string>();
			return audioResources;
		}
	}
}
