/*
 * Builds the raid camp's mission list under a grid and keeps each row in step with the building's
 * raid state. Start takes the building from the open BuildingPanel and calls createMissionList,
 * which creates one row per mission and fills it through setMissionData. Starting a raid,
 * cancelling one, or a running raid's timer ending all call updateList, which runs setMissionData
 * again on the rows already built. It finds each row by its missionId. _building is shared state:
 * with no building, rows assume level 1 and skip the raid-state branches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaidCamp : MonoBehaviour
{
	public GameObject RaidMissionItemObj;

	private Building _building;

	public GameObject grid;

	public UIGrid uiGrid;
		
	public Building ParentBuilding
	{
		get
		{
			return this._building;
		}
		set
		{
			if (this._building != value)
			{
				this._building = value;
			}
		}
	}

	private void Start()
	{
		if (!GUIManager.Instance)
		{
			return;
		}
		// With no GUIManager or no open window there is no building to read, and the list is never
		// built.
		UIPanel currentInGameWindow = GUIManager.Instance.GetCurrentInGameWindow();
		if (currentInGameWindow == null)
		{
			return;
		}
		BuildingPanel component = currentInGameWindow.GetComponent<BuildingPanel>();
		if (component)
		{
			this.ParentBuilding = component.ParentBuilding;
		}
		this.createMissionList();
	}

	private void createMissionList()
	{
		List<MissionManager.RaidCampMission> raidCampMissions = MissionManager.Instance.RaidCampMissions;
		if (raidCampMissions != null)
		{
			// List.Sort works in place, so MissionManager's own list is left in ascending
			// LevelRequirement order.
			raidCampMissions.Sort(delegate(MissionManager.RaidCampMission a, MissionManager.RaidCampMission b)
			{
				return a.LevelRequirement.CompareTo(b.LevelRequirement);
			});
			int num = 0;
			foreach (MissionManager.RaidCampMission current in raidCampMissions)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.RaidMissionItemObj);
				if (gameObject != null)
				{
					RaidCampMissionItem component = gameObject.GetComponent<RaidCampMissionItem>();
					if (component != null)
					{
						component.missionId = current.Id;
						component.parentPanel = this;
						component.buttonScript = gameObject.GetComponentInChildren<StartRaidCampMission>();
						this.setMissionData(current, component);
						// Sets the local position and scale to zero and one after reparenting, so
						// the grid alone decides where the row sits.
						component.gameObject.transform.parent = this.grid.transform;
						component.gameObject.transform.localPosition = Vector3.zero;
						component.gameObject.transform.localScale = Vector3.one;
						num++;
					}
				}
				this.uiGrid.Reposition();
			}
		}
	}

	private void setMissionData(MissionManager.RaidCampMission mission, RaidCampMissionItem item)
	{
		// Falls back to level 1 when no building is known. That level is used below to gate each
		// mission by its LevelRequirement.
		int num = ((!(this._building != null)) ? 1 : this._building.Level);
		if (item.nameLabel != null)
		{
			item.nameLabel.text = Language.Get(mission.Name.ToString(), "UI").ToUpper();
		}
		if (this._building != null && this._building.Data != null)
		{
			// There are three row states. If this mission is the running raid, it shows the
			// progress bar. If another raid is running, this row is disabled with a red notice. If
			// no raid is running, the row is enabled or disabled by level.
			if (this._building.Data.ActiveRaidMission != null)
			{
				if (this._building.Data.ActiveRaidMission.id == mission.Id)
				{
					if (item.durationLabel)
					{
						NGUITools.SetActive(item.durationLabel.gameObject, false);
					}
					if (item.queueBar)
					{
						NGUITools.SetActive(item.queueBar, true);
						ConstructionBarFinish componentInChildren = item.queueBar.GetComponentInChildren<ConstructionBarFinish>();
						if (componentInChildren)
						{
							componentInChildren.Building = this._building;
						}
						// Starts a coroutine that updates the bar every second. This runs only
						// here, where _building and its Data are known to be set.
						base.StartCoroutine(this.UpdateTimer(item.queueBar, mission));
					}
					if (item.buttonScript)
					{
						item.buttonScript.InProgress = true;
					}
				}
				else
				{
					item.SetEnabled(false);
					if (item.durationLabel)
					{
						NGUITools.SetActive(item.durationLabel.gameObject, true);
					}
					if (item.durationLabel)
					{
						item.durationLabel.text = Language.Get("RAID_MISSION_DISABLE", "UI");
						item.durationLabel.color = Color.red;
					}
					if (item.queueBar)
					{
						NGUITools.SetActive(item.queueBar, false);
					}
					if (item.buttonScript)
					{
						item.buttonScript.InProgress = false;
					}
				}
			}
			else
			{
				if (item.durationLabel)
				{
					NGUITools.SetActive(item.durationLabel.gameObject, true);
				}
				if (item.queueBar)
				{
					NGUITools.SetActive(item.queueBar, false);
				}
				if (item.buttonScript)
				{
					item.buttonScript.InProgress = false;
				}
				// Example: LevelRequirement 3 with building level 2 gives a disabled row whose red
				// text names level 3.
				if (mission.LevelRequirement > num)
				{
					item.SetEnabled(false);
					if (item.durationLabel)
					{
						item.durationLabel.text = Language.Get("RAID_MISSION_REQUIREMENT", "UI").Replace("<<<1>>>", mission.LevelRequirement.ToString());
						item.durationLabel.color = Color.red;
					}
				}
				else
				{
					item.SetEnabled(true);
					if (item.durationLabel)
					{
						item.durationLabel.text = Language.Get("RAID_MISSION_DURATION", "UI").Replace("<<<1>>>", mission.Duration + Language.Get("MINUTE_TEXT"));
						item.durationLabel.color = Color.white;
					}
				}
			}
		}
		if (item.awardSprite != null)
		{
			item.awardSprite.spriteName = "resource_icon_rum";
		}
		if (item.rumLabel != null)
		{
			item.rumLabel.text = mission.Price.ToString();
		}
		if (item.goldLabel != null)
		{
			item.goldLabel.text = mission.Gold.ToString();
		}
		// The skull widgets show only when Skullmax is positive. A Skullchance of 1 or more shows
		// the range "min - max"; a lower chance shows "> max".
		bool flag2 = mission.Skullmax > 0;
		if (item.skullLabel)
		{
			NGUITools.SetActive(item.skullLabel.gameObject, flag2);
			if (mission.Skullchance >= 1f)
			{
				item.skullLabel.text = mission.Skullmin + " - " + mission.Skullmax;
			}
			else
			{
				item.skullLabel.text = "> " + mission.Skullmax;
			}
		}
		if (item.skullIcon)
		{
			NGUITools.SetActive(item.skullIcon.gameObject, flag2);
		}
	}

	/// <summary>
	/// Loops once a second while the building's active raid is still this mission. When the raid
	/// ends or changes, it refreshes every row.
	/// </summary>
	private IEnumerator UpdateTimer(GameObject missionItem, MissionManager.RaidCampMission mission)
	{
		while (this._building.Data.ActiveRaidMission != null && this._building.Data.ActiveRaidMission.id == mission.Id)
		{
			TimeSpan timeLeft = this._building.Data.GetRaidTimeLeft();
			TimeSpan total = this._building.Data.GetRaidTimeTotal(mission.Duration);
			UISlider slider = missionItem.GetComponent<UISlider>();
			if (slider)
			{
				float time = (float)timeLeft.TotalSeconds;
				float totalTime = (float)total.TotalSeconds;
				// The slider shows elapsed time as a fraction: with 600 s total and 150 s left it
				// reads 1 - 150/600 = 0.75. Negative time left counts as zero, and Clamp01 keeps
				// the value between 0 and 1.
				slider.value = Mathf.Clamp01(1f - Mathf.Max(time, 0f) / totalTime);
			}
			UILabel label = missionItem.GetComponentInChildren<UILabel>();
			if (label)
			{
				label.text = Language.Get("RAID_MISSION_EXPED_COMPLETE", "UI").Replace("<<<1>>>", ToolKit.GetTimeAsString(timeLeft));
			}
			yield return new WaitForSeconds(1f);
		}
		this.updateList();
	}

	internal void StartRaidMissionYesButtonHit(string missionID, RaidCampMissionItem item)
	{
		base.StartCoroutine(this.OnStartRaidMissionYesButtonHit(missionID, item));
	}

	/// <summary>
	/// Runs as a coroutine so it can wait frame by frame while the not-enough-rum dialog is open.
	/// </summary>
	private IEnumerator OnStartRaidMissionYesButtonHit(string missionID, RaidCampMissionItem item)
	{
		if (this._building != null && this._building.Data != null)
		{
			MissionManager.RaidCampMission mission = null;
			MissionManager missionManager = MissionManager.Instance;
			// Looks the mission up by id, skipping null entries. If no id matches, the method ends
			// without doing anything.
			for (int i = 0; i < missionManager.RaidCampMissions.Count; i++)
			{
				MissionManager.RaidCampMission active = missionManager.RaidCampMissions[i];
				if (active == null)
				{
					continue;
				}
				if (active.Id == missionID)
				{
					mission = active;
					break;
				}
			}
			if (mission == null)
			{
				yield break;
			}
			int cost = mission.Price;
			int rum = GameManager.Instance.GetTotalRum();
			if (rum < cost)
			{
				// Example: cost 50 with 30 rum opens the dialog with a shortfall of 20.
				UIPanel notRumDialog = GUIManager.Instance.ShowNotEnoughRumDialog(cost - rum);
				while (GUIManager.Instance.NotEnoughDialogOpen)
				{
					yield return null;
				}
				if (notRumDialog)
				{
					UnityEngine.Object.Destroy(notRumDialog.gameObject);
				}
			}
			// Rum is read again after the dialog closes, because the total may have changed while
			// it was open. The raid starts only if the cost is now covered.
			rum = GameManager.Instance.GetTotalRum();
			if (rum < cost)
			{
				string importantMessage = Language.Get("NOT_ENOUGH_RUM");
				GUIManager.Instance.ShowImportantMessage(ref importantMessage);
			}
			else
			{
				this._building.Data.StartRaidMission(mission);
				this.updateList();
			}
		}
	}

	/// <summary>
	/// missionID and item are not used here: the building cancels whichever raid it has active,
	/// then every row is refreshed.
	/// </summary>
	internal void CancelRaidMissionYesButtonHit(string missionID, RaidCampMissionItem item)
	{
		if (this._building != null && this._building.Data != null)
		{
			this._building.Data.CancelRaidMission();
			this.updateList();
		}
	}

	private void updateList()
	{
		List<MissionManager.RaidCampMission> raidCampMissions = MissionManager.Instance.RaidCampMissions;
		if (raidCampMissions != null)
		{
			foreach (MissionManager.RaidCampMission current in raidCampMissions)
			{
				this.setMissionData(current, this.getMissionItemByMissionId(current.Id));
			}
		}
	}

	/// <summary>
	/// Walks only the grid's direct children, returning the first row whose missionId matches, or
	/// null when none does. The finally block disposes the enumerator, as a foreach loop would.
	/// </summary>
	private RaidCampMissionItem getMissionItemByMissionId(string missionId)
	{
		IEnumerator enumerator = this.grid.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)enumerator.Current;
				RaidCampMissionItem component = transform.GetComponent<RaidCampMissionItem>();
				if (component == null)
				{
					continue;
				}
				if (component.missionId == missionId)
				{
					return component;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return null;
	}
}
