using System.Collections.Generic;

/// <summary>
/// Values the tutorials share.
/// </summary>
public static class TutorialConstants
{
	/// <summary>
	/// Id of the tutorial mission: the mission of type TUTORIAL among those the server sent. Empty
	/// while the missions are not loaded or none is a tutorial mission.
	/// </summary>
	public static string TUTORIAL_MISSION_ID
	{
		get
		{
			if (MissionManager.Instance == null)
			{
				return string.Empty;
			}
			List<BaseMission> missions = MissionManager.Instance.Missions;
			if (missions == null)
			{
				return string.Empty;
			}
			for (int i = 0; i < missions.Count; i++)
			{
				if (missions[i] is TutorialMission)
				{
					return missions[i].Id;
				}
			}
			return string.Empty;
		}
	}
}
