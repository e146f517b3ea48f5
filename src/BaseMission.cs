/*
 * Abstract base for a multi-level mission: subclasses supply the current value and the data for
 * the current level, and this class compares them, marks completion and pays rewards. CheckMission
 * sets Completed once the value reaches the level's amount. ReapTheReward then pays that level's
 * XP, skulls and gold, advances CurrentLevel and clears Completed. When the new level has no data,
 * it marks the mission fully completed, and CheckMission returns false from then on.
 */
using System;
using UnityEngine;

public abstract class BaseMission
{
	public abstract int GetCurrentValue();

	public abstract JSONObject ToJson();	
	
	protected MissionManager.MissionTypes missionType;
	
	private string missionName;
	private string missionId;
	private bool missionCompleted;
	private bool fullyCompleted;
	private bool missionCollected;
	
	/// <summary>
	/// Starts at 1 and rises by one with each reaped reward.
	/// </summary>
	private int currentLevel = 1;
	private int numLevels;
	
	public bool FullyCompleted
	{
		get { return fullyCompleted; }
		set { fullyCompleted = value; }
	}

	public bool MissionCollected
	{
		get { return missionCollected; }
		set { missionCollected = value; }
	}

	public string Id
	{
		get { return missionId; }
		set { missionId = value; }
	}

	public string Name
	{
		get { return missionName; }
		set { missionName = value; }
	}
	
	public int CurrentLevel
	{
		get { return currentLevel; }
		set { currentLevel = value; }
	}

	public bool Completed
	{
		get { return missionCompleted; }
		set { missionCompleted = value; }
	}

	/// <summary>
	/// Returns true and notifies MissionManager on every call made while the value is at or above
	/// the target, until ReapTheReward advances the level.
	/// </summary>
	public bool CheckMission()
	{
		if (FullyCompleted)
		{
			return false;
		}
		// For example, a current value of 12 against an amount of 10 completes the level.
		if (GetCurrentValue() >= GetTargetValue())
		{
			Completed = true;		
			MissionManager.Instance.MissionCompleted(Name);
			return true;
		}
		return false;
	}

	protected abstract MissionManager.BaseMissionData GetCurrentMissionData();

	public virtual int GetTargetValue()
	{
		MissionManager.BaseMissionData currentLevelData = GetCurrentMissionData();
		return currentLevelData == null ? 0 : currentLevelData.amount;
	}

	/// <summary>
	/// Does nothing when the current level has no data.
	/// </summary>
	public void ReapTheReward()
	{
                MissionManager.BaseMissionData currentLevelData = GetCurrentMissionData();
		
		if (currentLevelData == null)
		{
			return;
		}
		
		int rewardSkulls = currentLevelData.rewardSkulls;
		
		if (missionType == MissionManager.MissionTypes.TUTORIAL)
		{
			int tutorialRewardSkulls = 0;
			
			// For tutorial missions, the configured value replaces the level's skull reward only
			// when it parses as a positive integer: 25 gives 25, while 0 or non-numeric text keeps
			// the level's value.
			if (Int32.TryParse(FuseSDK.GetGameConfigurationValue("tutorialRewardSkulls"), out tutorialRewardSkulls) && tutorialRewardSkulls > 0)
			{
				rewardSkulls = tutorialRewardSkulls;
			}
			Debug.Log("Setting Tutorial reward skulls to " + rewardSkulls + " based on game configuration");
		}
		
		// The level is advanced before the check below, so that check looks at the next level's
		// data.
		CurrentLevel += 1;
		Completed = false;
		GameManager.Instance.Experience = GameManager.Instance.Experience + currentLevelData.rewardXp;
		GameManager.Instance.Skulls = GameManager.Instance.Skulls + rewardSkulls;
		GameManager.Instance.AddRum(currentLevelData.rewardGold, false);
		// Shows a popup with the XP amount at the last touch position, in a green tint.
		GUIManager.Instance.ShowCollectMessage(currentLevelData.rewardXp, 
			"missionreward", 
			GUIManager.Instance.CalcLastTouchPosition(), 
			new Color(75.0f/255.0f, 219.0f/255.0f, 121.0f/255.0f), 
			string.Empty, 
			true);

		// No data for the new level means the last level has just been paid.
		if (GetCurrentMissionData() == null)
		{
			fullyCompleted = true;
		}
	}

	/// <summary>
	/// Like the getters below, returns 0 when no level data exists, for example once every level
	/// has been paid.
	/// </summary>
	public int GetSkullAmount()
	{
		MissionManager.BaseMissionData currentLevelData = GetCurrentMissionData();
		return currentLevelData == null ? 0 : currentLevelData.rewardSkulls;
	}

	public int GetPriority()
	{
		MissionManager.BaseMissionData currentLevelData = GetCurrentMissionData();
		return currentLevelData == null ? 0 : currentLevelData.priority;
	}

	public int GetXpAmount()
	{
		MissionManager.BaseMissionData currentLevelData = GetCurrentMissionData();
		return currentLevelData == null ? 0 : currentLevelData.rewardXp;
	}

	public int NumLevels
	{
		get { return numLevels; }
		set { numLevels = value; }
	}
}
