using UnityEngine;

/// <summary>
/// A mission row; the reward button inside it collects the mission named by missionId.
/// </summary>
public class MissionItem : MonoBehaviour
{
	public string missionId = string.Empty;
}
