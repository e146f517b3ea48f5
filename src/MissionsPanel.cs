/*
 * Drives a tabbed panel that shows daily mission cards, achievements or a battle log inside one
 * shared scrolling grid. ShowTab destroys the previous tab's cells, which gridChildren tracks. It
 * then resets the scroll view, builds the chosen tab's cells and refreshes the completion badges.
 * The battle log arrives through an asynchronous request whose queue ID is held in
 * battleLogQueueID. Each log row with a replay ID starts its own request, kept in replaysAwaiting
 * until the response reveals that row's replay button. While the achievements tab is built,
 * reward-collection events update or remove achievement cells; Start hides HUD elements and
 * OnDestroy cancels pending requests and re-shows unlocked ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionsPanel : MonoBehaviour
{
	/// <summary>
	/// The three views that ShowTab and Refresh switch on and that ActivateCorrectTab highlights.
	/// </summary>
	public enum TabOptions
	{
		DAILY_MISSION,
		ACHIEVEMENT,
		BATTLE_LOG
	}
	
	/// <summary>
	/// Highlight objects for the tab buttons; ActivateCorrectTab turns all three off and then turns
	/// on only the selected one.
	/// </summary>
	public GameObject				_battleLogTabSelected;
	public GameObject				_achievementsTabSelected;
	public GameObject				_dailyMissionsTabSelected;
	
	public GameObject				_grid;						/// grid that will contain the achievement items or battle log rows
	public GameObject				_achievementItemObj;		/// achievement cell prefab
	public GameObject				_BattleLogItemObj;			/// battle log item prefab
	public GameObject				_dailyMissionItemObj;		/// daily missions cell prefab

	/// <summary>
	/// Instantiated by CreateTroopIcon once per troop type that has a count above zero, under the
	/// log row's survivors container.
	/// </summary>
	public GameObject				_survivorResource;
	
	/// <summary>
	/// SetNotificationLabels shows these badges only when the matching DailyMissionManager count is
	/// above zero, and hides them otherwise.
	/// </summary>
	public GameObject				_completedAchievementsIndicator;
	public GameObject			  	_completedDailyMissionsIndicator;
	public UILabel				  	_completedAchievementsIndicatorLabel;
	public UILabel				  	_completedDailyMissionsIndicatorLabel;
	
	/// <summary>
	/// Shown when there is no lighthouse or when the log has zero entries; ActivateCorrectTab hides
	/// it on every tab change.
	/// </summary>
	public UILabel				  	_noAttacksOccurredLabel;

	public UILabel					_title;

	/// <summary>
	/// Shown while the battle log request is pending; showingRudder records that, so
	/// HandleBattleLogList hides it only when ShowBattleLog actually showed it.
	/// </summary>
	public DisplayRudder			rudderScript;
	public GameObject				rudderPosition;
	bool							showingRudder = false;
	/// <summary>
	/// Every cell instantiated into the grid for the current tab. ShowTab destroys them all, and
	/// RefreshCards and HideSwapButtons index it by position, so on the daily mission tab entry i
	/// is card i. Troop icons are not listed here because they live under their log rows.
	/// </summary>
	private List<GameObject>		gridChildren = new List<GameObject>();
	/// <summary>
	/// Minus one means no battle log request is outstanding. ShowBattleLog sends only in that
	/// state, so revisiting the tab while a reply is pending sends no duplicate.
	/// HandleBattleLogList sets it back to minus one.
	/// </summary>
	private int 					battleLogQueueID = -1;
	/// <summary>
	/// Maps each replay request's queue ID to the replay button that its response should reveal. It
	/// is cleared whenever log rows are built, entries are removed when answered, and OnDestroy
	/// cancels any keys still left.
	/// </summary>
	private Dictionary<int, GameObject> replaysAwaiting = new Dictionary<int, GameObject>();
	private Vector3 restorePosition = Vector3.zero;
	
	/// <summary>
	/// Destroys the old cells before building, so cells from two tabs never share the grid.
	/// ResetPosition runs again after the new cells exist, so the scroll view starts at the new
	/// content.
	/// </summary>
	public void ShowTab(TabOptions tabSelected)
	{
		foreach(GameObject gridChild in gridChildren)
			Destroy(gridChild);
		gridChildren.Clear();
		
		_grid.GetComponent<UIScrollView>().ResetPosition();
		
		switch(tabSelected)
		{
			case TabOptions.DAILY_MISSION:
				ShowDailyMissions();
				break;
			case TabOptions.ACHIEVEMENT:
				ShowAchievements();
				break;
			case TabOptions.BATTLE_LOG:
				ShowBattleLog();
				break;
		}
		_grid.GetComponent<UIScrollView>().ResetPosition();

		SetNotificationLabels();
	}

	/// <summary>
	/// Only the daily mission tab does work here, re-filling the existing cards in place; the other
	/// two tabs only get their badges updated.
	/// </summary>
	public void Refresh(TabOptions refreshTab)
	{
		switch(refreshTab)
		{
		case TabOptions.ACHIEVEMENT:
			break;
		case TabOptions.BATTLE_LOG:
			break;
		case TabOptions.DAILY_MISSION:
			// Check for card expiry time
			RefreshCards();
			break;
		}
		
		SetNotificationLabels();
	}

	/// <summary>
	/// Re-fills the existing cards instead of recreating them. Slots below the mission count get
	/// their mission, the slot equal to the count gets the hidden card with its countdown, and
	/// later slots are empty. Example: with 2 missions and 4 cards, cards 0 and 1 show missions,
	/// card 2 is hidden and card 3 is empty.
	/// </summary>
	void RefreshCards()
	{
		DailyMissionManager manager = DailyMissionManager.Instance;
		if(manager == null) return;

		int missionCount = manager.CurrentDailyMissions.Count;
		
		for(int i = 0; i < gridChildren.Count; ++i)
		{
			GameObject go = gridChildren[i];
			// Unity's overloaded boolean check skips cards that have already been destroyed.
			if(!go) continue;

			if(i < missionCount)
			{
				FillCardAndPlayAnimation(ref go, manager.CurrentDailyMissions[i], DailyMissionItem.Animations.Daily_Missions_Reward_Card_Idle, false);
			}
			else if(i == missionCount)
			{
				FillCardAndPlayAnimation(ref go, null, DailyMissionItem.Animations.Daily_Missions_Hidden_Card_Idle, true);
			}
			else
			{
				FillCardAndPlayAnimation(ref go, null, DailyMissionItem.Animations.Daily_Missions_Empty_Card_Idle, false);
			}
		}

		manager.CheckDailyMissions();
	}
	
	/// <summary>
	/// Cancels any pending battle log request so its reply cannot build log rows over the cards. It
	/// also unsubscribes the reward handler that ShowAchievements adds, since no achievement cells
	/// remain.
	/// </summary>
	void ShowDailyMissions()
	{		
		ActivateCorrectTab(TabOptions.DAILY_MISSION);

		NetworkManager.Instance.CancelOfflineRequest(battleLogQueueID);
		_title.text = Language.Get( "DAILY_MISSIONS_TITLE" );
		
		CreateDailyMissionItems();
		DailyMissionManager.Instance.CheckDailyMissions();
		MissionManager.onMissionRewardsCollected -= OnDailyMissionCompleted;
	}
	
	void ShowAchievements()
	{
		ActivateCorrectTab(TabOptions.ACHIEVEMENT);
		
		NetworkManager.Instance.CancelOfflineRequest(battleLogQueueID);
		_title.text = Language.Get( "ACHIEVEMENTS_TITLE" );		
		
		// The subscription lasts until ShowDailyMissions or ShowBattleLog removes it.
		CreateAchievementItems();
		
		// Register for reward collection callback
		MissionManager.onMissionRewardsCollected += OnDailyMissionCompleted;
	}
	
	/// <summary>
	/// Without a lighthouse this shows the error label and returns before any request is sent or
	/// the rudder is shown. Otherwise rows appear only when HandleBattleLogList receives the reply.
	/// </summary>
	void ShowBattleLog()
	{
		ActivateCorrectTab(TabOptions.BATTLE_LOG);
		_title.text = Language.Get( "BATTLE_LOG_TITLE" );

		if (!BuildingManager.Instance.HasLighthouse())
		{
			_noAttacksOccurredLabel.text = Language.Get("ERROR_NO_BATTLE_LOG");
			NGUITools.SetActive(_noAttacksOccurredLabel.gameObject, true);
			return;
		}
		
		// The request path is the base path, then the player ID, then a trailing slash.
		if(battleLogQueueID == -1)
			battleLogQueueID = NetworkManager.Instance.Send_Request( new Callbacks( GameConfig.P31_GET_BATTLE_LOG + GameManager.Instance.GetPlayerId() + "/", null, HandleBattleLogList, true ) );			
		
		MissionManager.onMissionRewardsCollected -= OnDailyMissionCompleted;
		
		// Show our rudder.
		if(rudderScript)
		{
			rudderScript.SetActive(true, -5);
			showingRudder = true;
		}
	}
	
	/// <summary>
	/// Cells are 525 apart, matching the grid's cell width. Missions whose rarity requirement is
	/// zero are removed from the manager's own list. Below the maximum, one hidden card follows the
	/// missions and empty cards fill the rest. Example: with a maximum of 3 and one mission, there
	/// is a mission card at 0, a hidden card at 525 and an empty card at 1050.
	/// </summary>
	void CreateDailyMissionItems()
	{
		_grid.GetComponent<UIGrid>().cellWidth = 525;

		List<BaseDailyMission> currentDailyMissions = DailyMissionManager.Instance.CurrentDailyMissions;

		if(DailyMissionManager.Instance.CurrentDailyMissions != null)
		{
			for(int i = 0; i < DailyMissionManager.Instance.CurrentDailyMissions.Count; ++i)
			{
				if(DailyMissionManager.Instance.CurrentDailyMissions[i].Rarity._requirement == 0)
				{
					// Removing shifts the next mission into index i, so i steps back to visit it.
					DailyMissionManager.Instance.CurrentDailyMissions.Remove(DailyMissionManager.Instance.CurrentDailyMissions[i]);
					--i;
				}
				else
				{
					GameObject achievementItemObject = Instantiate(_dailyMissionItemObj) as GameObject;
					if(achievementItemObject != null)
					{
						gridChildren.Add(achievementItemObject);
						achievementItemObject.transform.parent = _grid.transform;
						achievementItemObject.transform.localPosition = new Vector3(525 * i, 0 , 0);
						achievementItemObject.transform.localScale = Vector3.one;	
						FillCardAndPlayAnimation(ref achievementItemObject, DailyMissionManager.Instance.CurrentDailyMissions[i], DailyMissionItem.Animations.Daily_Missions_Reward_Card_Idle, false);
					}
				}
			}

			// Runs after the removals above, so the hidden card sits directly after the last
			// remaining mission card.
			if(currentDailyMissions.Count < DailyMissionManager.Instance.MAX_AMOUNT_OF_DAILY_MISSIONS)
			{
				GameObject achievementItemObject = Instantiate(_dailyMissionItemObj) as GameObject;
				if(achievementItemObject != null)
				{
					gridChildren.Add(achievementItemObject);
					achievementItemObject.transform.parent = _grid.transform;
					achievementItemObject.transform.localPosition = new Vector3(525 * currentDailyMissions.Count, 0 , 0);
					achievementItemObject.transform.localScale = Vector3.one;
					FillCardAndPlayAnimation(ref achievementItemObject, null, DailyMissionItem.Animations.Daily_Missions_Hidden_Card_Idle, true);
				}
			}

			// Starts one past the hidden card's slot; when the mission count already equals the
			// maximum, this loop creates nothing.
			for(int i = currentDailyMissions.Count + 1; i < DailyMissionManager.Instance.MAX_AMOUNT_OF_DAILY_MISSIONS; ++i)
			{
				GameObject achievementItemObject = Instantiate(_dailyMissionItemObj) as GameObject;
				if(achievementItemObject != null)
				{
					gridChildren.Add(achievementItemObject);
					achievementItemObject.transform.parent = _grid.transform;
					achievementItemObject.transform.localPosition = new Vector3(525 * i, 0 , 0);
					achievementItemObject.transform.localScale = Vector3.one;
					FillCardAndPlayAnimation(ref achievementItemObject, null, DailyMissionItem.Animations.Daily_Missions_Empty_Card_Idle, false);
				}
			}
			
		}

	}
	
	/// <summary>
	/// Resets the swap controls, then chooses the card face. With no mission, it shows a hidden
	/// face with a countdown or a blank face. With a mission, it first updates progress and fills
	/// the details. A completed visible mission switches to the collect animation. A mission that
	/// is not visible shows the hidden face with the evil-hands text and the tap-me animation.
	/// </summary>
	void FillCardAndPlayAnimation(ref GameObject card, BaseDailyMission mission, DailyMissionItem.Animations animation, bool showHiddenTime)
	{
		DailyMissionItem missionItem = card.GetComponent<DailyMissionItem>();
		TimeSpan remainingCardWait = DailyMissionManager.Instance.NextTimeCardExpected - NetworkManager.GetServerTime();
		if( missionItem != null )
		{
			missionItem._swapButton.SetActive(true);
			missionItem._parent = this;
			missionItem._swap.SetActive(false);
			if(mission == null)
			{
				if (showHiddenTime)
				{
					// Clamps an expected time that has already passed so the label shows 0 hours,
					// never a negative value.
					if (remainingCardWait <= TimeSpan.Zero) { remainingCardWait = TimeSpan.Zero; }
					// Hours come from the remaining wait; minutes are 60 minus the server clock's
					// minute. Example: at server minute 40 with 5h20m left, the label gets 5 and
					// 20.
					missionItem._hiddenLabel.text = Language.Get("STR_CARD_PILE_EXPIRES").Replace("<<1>>", remainingCardWait.Hours.ToString()).Replace("<<2>>", (60-NetworkManager.GetServerTime().Minute).ToString());
					missionItem._hidden.SetActive(true);
				}
				else
				{
					missionItem._hiddenLabel.text = string.Empty;
					missionItem._hidden.SetActive(false);
				}
				missionItem._visible.SetActive(false);
				missionItem._animator.Play(animation.ToString());
			}
			else
			{
				// Runs before the details are filled, so the progress label and the completion
				// check both use the current progress.
				mission.CheckProgress();

				missionItem._mission = mission;	
				FillInMissionDetails(ref missionItem, ref mission);
				if(mission.DailyMissionCompleted && mission.DailyMissionVisible == true)
				{
					animation = DailyMissionItem.Animations.Daily_Missions_Swap_Card_Collect_Idle;
				}
				else if(!mission.DailyMissionVisible)
				{
					missionItem._hidden.SetActive(true);
					missionItem._visible.SetActive(false);
					missionItem._hiddenLabel.text = Language.Get("STR_IN_EVIL_HANDS");
					animation = DailyMissionItem.Animations.Daily_Missions_Tap_Me_Card_Idle;
				}
				missionItem._animator.Play(animation.ToString());
			}
		}
	}
	
	/// <summary>
	/// Title and description come from language keys built from the mission type. A leader mission
	/// with no unit uses the _title and _target keys; with a unit, the unit's upper-case key fills
	/// &lt;&lt;1&gt;&gt; of the title and &lt;&lt;2&gt;&gt; of the description. Consumable missions
	/// use the _plural key for LAST_ITEM; otherwise the consumable fills &lt;&lt;2&gt;&gt;, and six
	/// powerups get their own title.
	/// </summary>
	public void FillInMissionDetails(ref DailyMissionItem item, ref BaseDailyMission mission)
	{
		item._title.text = Language.Get(mission.MissionType.ToString());

		item._swapCost.text = DailyMissionManager.Instance.SWAP_SKULL_COST.ToString();

		string description = Language.Get(mission.MissionType.ToString() + "_description");
		if(mission.MissionType == DailyMissionManager.DailyMissionTypes.DESTROY_BUILDINGS_WITH_LEADER)
		{
			if(mission.Unit == UnitTypes.NONE)
			{
				item._title.text = Language.Get(mission.MissionType.ToString() + "_title");
				description = Language.Get(mission.MissionType.ToString() + "_target");
			}
			else
			{
				item._title.text = Language.Get(mission.MissionType.ToString()).Replace("<<1>>", Language.Get(mission.Unit.ToString().ToUpper()));
				description = description.Replace("<<2>>", Language.Get(mission.Unit.ToString().ToUpper()));
			}
		}

		if(mission.MissionType == DailyMissionManager.DailyMissionTypes.USE_CONSUMABLES)
		{
			if(mission.Consumable == PowerupType.LAST_ITEM)
			{
				description = Language.Get(mission.MissionType.ToString() + "_plural");
			}
			else
			{
				description = Language.Get(mission.MissionType.ToString() + "_description");
				description = description.Replace("<<2>>", Language.Get(mission.Consumable.ToString().ToUpper()));
				switch(mission.Consumable)
				{
					case PowerupType.GrenadeBomb:	item._title.text = Language.Get("GM_ADVANCED_BOMB");	break;
					case PowerupType.ShipSupport:	item._title.text = Language.Get("SHIP_SUPPORT");	break;
					case PowerupType.ControlBomb:	item._title.text = Language.Get("POWER_CONTROL_CONSOLE");	break;
					case PowerupType.BottleOfGrog:	item._title.text = Language.Get("POWER_REPAIR_KIT");	break;
					case PowerupType.FoofPowder:	item._title.text = Language.Get("POWER_INFLATE");	break;
					case PowerupType.EnragePotion:	item._title.text = Language.Get("POWER_SUPER_RAGE");	break;
				}
			}
		}

		// Any <<1>> still left in the description becomes the requirement. Example: a requirement
		// of 5 turns "Win <<1>> battles" into "Win 5 battles".
		if(description.Contains("<<1>>"))
		{
			description = description.Replace("<<1>>", mission.Rarity._requirement.ToString());
		}
		
		item._description.text = description;

		// Shows a count such as 3/5 until progress reaches the requirement, then the completed
		// text.
		if(mission.Progress < mission.Rarity._requirement)
		{
			item._progress.text = mission.Progress + "/" + mission.Rarity._requirement;
		}
		else
		{
			item._progress.text = Language.Get("WINDOW_USER_IS_MISSION_COMPLETED");
		}

		item._slider.value = mission.Progress / mission.Rarity._requirement;

		item._rarity.text = Language.Get(mission.Rarity._rarity.ToString());

		// All four badges are hidden first because RefreshCards reuses cards, so an earlier
		// rarity's badge would otherwise stay visible. A rarity outside the four cases leaves
		// every badge hidden and the colour unchanged.
		item._rewardCommon.SetActive(false);
		item._rewardUncommon.SetActive(false);
		item._rewardRare.SetActive(false);
		item._rewardEpic.SetActive(false);
		switch(mission.Rarity._rarity)
		{
			case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.COMMON:
				item._rewardCommonLabel.text = "+" + mission.Rarity._reward.ToString();
				item._rewardCommon.SetActive(true);
				item._rarity.color = Color.white;
				break;
			case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.UNCOMMON:
				item._rewardUncommonLabel.text = "+" + mission.Rarity._reward.ToString();
				item._rewardUncommon.SetActive(true);
				item._rarity.color = Color.green;
				break;
			case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.RARE:
				item._rewardRareLabel.text = "+" + mission.Rarity._reward.ToString();
				item._rewardRare.SetActive(true);
				item._rarity.color = Color.blue;
				break;
			case BaseDailyMission.DailyMissionRarityData.DailyMissionRarity.EPIC:
				item._rewardEpicLabel.text = "+" + mission.Rarity._reward.ToString();
				item._rewardEpic.SetActive(true);
				item._rarity.color = Color.magenta;
				break;
		}



	}

	/// <summary>
	/// Sorts the manager's Missions list in place, then skips fully completed missions. The x
	/// position subtracts the number skipped so far, which leaves no gaps. Example: with A done and
	/// B and C open, B goes at 0 and C at 525.
	/// </summary>
	void CreateAchievementItems()
	{
		_grid.GetComponent<UIGrid>().cellWidth = 525;
		
		List<BaseMission> orderedList = MissionManager.Instance.Missions;
		
		orderedList.Sort(SortByCompletetion);

		if(orderedList != null)
		{
			int completedAchievementCount = 0;
			for(int achievementsIndex = 0; achievementsIndex < orderedList.Count; achievementsIndex++)
			{
				BaseMission mission = orderedList[achievementsIndex];
				if(mission.FullyCompleted)
				{
					++completedAchievementCount;
					continue;
				}

				GameObject achievementItemObject = Instantiate(_achievementItemObj) as GameObject;
				if(achievementItemObject != null)
				{
					gridChildren.Add(achievementItemObject);
					achievementItemObject.transform.parent = _grid.transform;
					achievementItemObject.transform.localPosition = new Vector3(525 * (achievementsIndex - completedAchievementCount), 0 , 0);
					achievementItemObject.transform.localScale = Vector3.one;
					
					AchievementItem achievementItem = achievementItemObject.GetComponent<AchievementItem>();
					if(achievementItem != null)
					{
						achievementItem._missionID = mission.Id;

						//Fill in data on Achievement
						UpdateAchievement(mission, achievementItem);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the queue ID first, so a later visit to the tab can request again even when this
	/// reply is unusable. If BattleLog is missing, is not a container or has no list, the method
	/// returns with the rudder still showing.
	/// </summary>
	void HandleBattleLogList(string data)
	{
		battleLogQueueID = -1;
		JSONObject json = new JSONObject(data);
		JSONObject battleLogJson = json.GetField("BattleLog");
		
		if( battleLogJson == null )
			return;
		if( !battleLogJson.isContainer )
			return;
		if( battleLogJson.list == null )
			return;
		
		if(showingRudder)
		{
			rudderScript.SetActive(false);
			showingRudder = false;
		}
		
		CreateBattleLogItems(ref battleLogJson.list);
	}

	/// <summary>
	/// Rows are placed 725 apart and a zero-entry log shows the error label instead. A row with a
	/// ReplayId sends its own replay request and keeps its replay button hidden until
	/// HandleReplayList answers. The attack-back button is destroyed when the attacker ID is not a
	/// valid GUID.
	/// </summary>
	internal void CreateBattleLogItems(ref List<JSONObject> BattleLogEntries)
	{
		_grid.GetComponent<UIGrid>().cellWidth = 700;

		int count = BattleLogEntries.Count;
		// Clearing here drops the button mappings of any earlier build, so late replies for old
		// rows find no button.
		replaysAwaiting.Clear();
		
		if(count == 0) 
		{
			_noAttacksOccurredLabel.text = Language.Get("ERROR_NO_BATTLE_LOG");
			NGUITools.SetActive(_noAttacksOccurredLabel.gameObject, true);
			return;
		}
		NGUITools.SetActive(_noAttacksOccurredLabel.gameObject, false);

		for(int i = 0; i < count; i++)
		{
			JSONObject content = BattleLogEntries[i];

			GameObject logItemObject = Instantiate(_BattleLogItemObj) as GameObject;
			BattleLogItem battleLogItem = logItemObject.GetComponent<BattleLogItem>();
			if(logItemObject != null)
			{
				if(battleLogItem._replayButton != null)
				{
					if( content.HasField("ReplayId") )
					{
						int qID = NetworkManager.Instance.Send_Request( new Callbacks( GameConfig.P31_GET_BATTLE_REPLAY + content["ReplayId"].str, null, HandleReplayList, false ) );
						replaysAwaiting.Add(qID, battleLogItem._replayButton);
					}
					NGUITools.SetActive(battleLogItem._replayButton, false);
				}
				gridChildren.Add(logItemObject);
				logItemObject.transform.parent = _grid.transform;
				logItemObject.transform.localPosition = new Vector3(725 * i, 0 , 0);
				logItemObject.transform.localScale = Vector3.one;
				
				if(content.HasField("Date"))
				{
					// Example: an attack 26 hours and 5 minutes ago gives 26 from TotalHours and 5
					// from the Minutes component.
					TimeSpan difference = NetworkManager.GetServerTime() - System.Convert.ToDateTime(content.GetField("Date").str);
					int hours = (int)difference.TotalHours;
					int minutes = difference.Minutes;
					battleLogItem._attackTime.text = Language.Get("STR_X_HOURS_Y_MINUTES_AGO").Replace("<<1>>", hours.ToString()).Replace("<<2>>", minutes.ToString());
				}
				else
					battleLogItem._attackTime.text = string.Empty;

				//Display List of Troops used by Player
				if(content.HasField("UnitsGained"))
				{
					PopulateBattleLogTroopIcons(battleLogItem, ref content["UnitsGained"].list);
				}

				//Button to Attack back
				if(battleLogItem._attackButton)
				{
					LoadFriendStronghold button = battleLogItem._attackButton.GetComponent<LoadFriendStronghold>();
					if(button != null)
					{
						string userID = Data(content, "AttackerID");
						button.SetData(userID, Data(content, "Name"), false, "Battle_Log_Attack_Back_Button");
						button.SetSource(PirateEventCreator.VisitSource.BattleLog);
						if(!NetworkManager.IsValidGUID(userID))
						{
							Debug.LogError(name + " : Malformed attacker id, couldn't be used as a user ID : " + userID + " not creating attack back button.");
							Destroy(button.gameObject);
						}
					}
				}
				
				// calculate notoriety
				int notorietyChange   = (-1) * GetInt(content, "ExperienceLoss");
				int shipDamagePercent =   GetInt(content, "ShipDamagePercent");
				// A ShipDamagePercent of 1 or more counts as taken and drives the DEFEAT text and
				// red colours below; 0 gives VICTORY in green.
				bool strongholdTaken  = shipDamagePercent >= 1;

				if( battleLogItem._notoriety )
				{
					battleLogItem._notoriety.text = notorietyChange.ToString();
					battleLogItem._notoriety.color = notorietyChange < 0 ? Color.red : Color.green;
				}
				
				// A positive loss is shown with a leading minus in red; zero or a missing field
				// shows 0 in white.
				int goldAmount = GetInt(content, "GoldLoss");
				int rumLost = GetInt(content, "RumLoss");
				if(goldAmount > 0)
				{
					battleLogItem._goldAmount.text = "-" + goldAmount;
					battleLogItem._goldAmount.color = Color.red;
				}
				else
				{	
					battleLogItem._goldAmount.text = goldAmount.ToString();
					battleLogItem._goldAmount.color = Color.white;
				}
				if(rumLost > 0)
				{
					battleLogItem._rumAmount.text = "-" + rumLost;
					battleLogItem._rumAmount.color = Color.red;
				}
				else
				{	
					battleLogItem._rumAmount.text = rumLost.ToString();
					battleLogItem._rumAmount.color = Color.white;
				}
				
				
				battleLogItem._level.text = Language.Get("STR_LVL_DASH_X").Replace("<<1>>", GetInt(content, "AttackerLevel").ToString());
				
				battleLogItem._name.text = Data(content, "Name");
				battleLogItem._percentage.text = Language.Get("STR_OF_SHIP_DESTROYED").Replace("<<1>>", GetInt(content, "ShipDamagePercent") + "%");
				battleLogItem._result.text = !strongholdTaken ? Language.Get("VICTORY") : Language.Get("DEFEAT");
				battleLogItem._result.color = !strongholdTaken ? Color.green : Color.red;
				battleLogItem._percentage.color = !strongholdTaken ? Color.green : Color.red;
			
			}	
			
			
		}
		_grid.GetComponent<UIScrollView>().ResetPosition();
	}
	/// <summary>
	/// Entries missing a field, or whose type does not parse, are skipped, and a later entry of the
	/// same type overwrites the count. The last leader type seen becomes the leader icon; with
	/// none, the icon is greyed and the leader text shown. Icons follow a fixed type order in rows
	/// of three.
	/// </summary>
	private void PopulateBattleLogTroopIcons(BattleLogItem logItem, ref List<JSONObject> unitList)
	{
		int numberToPlace = 0;

		UnitTypes levelLeader = UnitTypes.NONE;

		int scallywagCount = 0;
		int clubberCount = 0;
		int zeppelinCount = 0;
		int scoundrelCount = 0;
		int crazyCannoneerCount = 0;
		int cannonUnitCount = 0;
		int sapperCount = 0;
		int firstMaidCount = 0;
		int calicoKongCount = 0;
		
		for(int i = 0; i < unitList.Count; ++i)
		{
			JSONObject element = unitList[i];
			if(!element.HasField("type") || !element.HasField("numberReturn"))
			{
				continue;
			}

			UnitTypes type = UnitTypes.NONE;
			if(!ToolKit.TryParseEnum<UnitTypes>(ref type, element["type"].str))
			{
				continue;
			}

			switch(type)
			{
				case UnitTypes.SCALLYWAG:			scallywagCount = (int)element["numberReturn"].n;		break;
				case UnitTypes.CLUBBER:				clubberCount = (int)element["numberReturn"].n;		break;
				case UnitTypes.ZEPPELIN:			zeppelinCount = (int)element["numberReturn"].n;		break;
				case UnitTypes.SCOUNDRELL:			scoundrelCount = (int)element["numberReturn"].n;		break;
				case UnitTypes.CRAZY_CANNONEER:		crazyCannoneerCount = (int)element["numberReturn"].n;	break;
				case UnitTypes.CANNON_UNIT:			cannonUnitCount = (int)element["numberReturn"].n;		break;
				case UnitTypes.SAPPER:				sapperCount = (int)element["numberReturn"].n;			break;
				case UnitTypes.FIRST_MAID:			firstMaidCount = (int)element["numberReturn"].n;		break;
				case UnitTypes.CALICO_KONG:			calicoKongCount = (int)element["numberReturn"].n;		break;
			}
			if (LeaderManager.Instance.UnitIsLeader(type)) { levelLeader = type; }
		}

		//Add leader 
		CombatTroopDisplay leaderDisplay = logItem._leader.GetComponent<CombatTroopDisplay>();
		if(levelLeader == UnitTypes.NONE)
		{
			if(leaderDisplay) { leaderDisplay._icon.color = Color.grey; }
			logItem._leaderText.SetActive(true);
		}
		else
		{
			if(leaderDisplay) { leaderDisplay._icon.spriteName = UnitManager.Instance.GetUnitSpriteName(levelLeader); }
			logItem._leaderText.SetActive(false);
		}

		// Positions use index % 3 for the column and index / 3 for the row. Example: the fourth
		// icon, index 3, lands at x 0, y -50, and the fifth at x 150, y -50.
		float logXOff = 150f;
		float logYOff = -150f;
		if(scallywagCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), scallywagCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.SCALLYWAG));
			numberToPlace++;
		}
		if(scoundrelCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), scoundrelCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.SCOUNDRELL));
			numberToPlace++;
		}
		if(clubberCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), clubberCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.CLUBBER));
			numberToPlace++;
		}
		if(crazyCannoneerCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), crazyCannoneerCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.CRAZY_CANNONEER));
			numberToPlace++;
		}
		if(cannonUnitCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), cannonUnitCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.CANNON_UNIT));
			numberToPlace++;
		}
		if(zeppelinCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), zeppelinCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.ZEPPELIN));
			numberToPlace++;
		}
		if(sapperCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), sapperCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.SAPPER));
			numberToPlace++;
		}
		if(firstMaidCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), firstMaidCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.FIRST_MAID));
			numberToPlace++;
		}
		if(calicoKongCount > 0)
		{
			CreateTroopIcon(logItem, 0 + logXOff * (numberToPlace%3), 100 + logYOff * (numberToPlace/3), calicoKongCount, UnitManager.Instance.GetUnitSpriteName(UnitTypes.CALICO_KONG));
			numberToPlace++;
		}
	}
	
	/// <summary>
	/// The label shows the count prefixed with x, so 7 survivors read x7.
	/// </summary>
	private void CreateTroopIcon(BattleLogItem logItem, float x, float y, int number, string spriteName)
	{
		GameObject troopResource = (GameObject)(Instantiate(_survivorResource, Vector3.zero, Quaternion.identity));
		troopResource.transform.parent = logItem._survivors.transform;
		troopResource.transform.localScale = Vector3.one;
		troopResource.transform.localPosition = new Vector3(x, y, 0);
		troopResource.GetComponent<CombatTroopDisplay>()._label.text = "x" + number.ToString();
		troopResource.GetComponent<CombatTroopDisplay>()._icon.spriteName = spriteName;
	}

	/// <summary>
	/// Replies with a missing or empty Data field are ignored. The reply is matched to its button
	/// through m_LastRequestID, which must hold the queue ID of the request being answered; IDs not
	/// in replaysAwaiting are ignored. Only a button carrying LoadReplay is revealed and given the
	/// replay ID.
	/// </summary>
	void HandleReplayList(string data)
	{
		JSONObject json = new JSONObject(data);
		if(!json.HasField("Data"))
			return;
		if(String.IsNullOrEmpty(json["Data"].str))
			return;

		int qID = NetworkManager.Instance.m_LastRequestID;
		Debug.Log(name + " response received for queue ID " + qID + " with data " + json["Data"].str);

		var replayObj = replaysAwaiting.ContainsKey(qID) ? replaysAwaiting[qID] : null;
		if(replayObj != null)
		{
			replaysAwaiting.Remove(qID);
			LoadReplay loadReplay = replayObj.GetComponent<LoadReplay>();
			if(loadReplay != null)
			{
				NGUITools.SetActive(replayObj, true);
				// Reset all colliders
				replayObj.transform.parent.GetComponent<Collider>().enabled = false;
				replayObj.transform.parent.GetComponent<Collider>().enabled = true;
				loadReplay.ReplayId = json["Data"].str;
			}
		}
	}	
	
	/// <summary>
	/// Completed missions sort ahead of incomplete ones. Within the same completion state, lower
	/// priority comes first and then names in string order. Example: priorities 2 and 5 give -3, so
	/// the priority 2 mission comes first.
	/// </summary>
	public int SortByCompletetion(BaseMission mission1, BaseMission mission2)
	{
		//If both missions are completed or both incomplete
		if(mission1.Completed == mission2.Completed)
		{
			//If they are both same type of missions
			if( mission1.GetPriority() == mission2.GetPriority())
			{
				return mission1.Name.CompareTo(mission2.Name);
			}
			else
			{
				return mission1.GetPriority() - mission2.GetPriority();
			}
		}
		//If the first mission is completed its greater than the second one
		//if the first mission isnt complete then its less than the second one
		return mission1.Completed == false ? 1 : -1;
	}

	/// <summary>
	/// Finds the achievement cell whose mission ID matches. A fully completed mission not yet
	/// collected is marked collected and its cell destroyed; otherwise an uncollected mission is
	/// marked collected and redrawn. A mission already marked collected is left as it is.
	/// </summary>
	void OnDailyMissionCompleted(BaseMission completedMission)
	{
		if(_grid == null) 
			return;
		
		//Find the daily mission that just got completed, remove it from waiting mission list
		foreach(Transform child in _grid.transform)
		{
			if(child == null)
				continue;
			AchievementItem achievementItem = child.GetComponent<AchievementItem>();
			if(achievementItem != null && achievementItem.gameObject != null)
				if( achievementItem._missionID == completedMission.Id )
				{
					if(completedMission.FullyCompleted && !completedMission.MissionCollected)
					{
						completedMission.MissionCollected = true;
						//Since it has been collected, you can remove it from the display list now
						Destroy(child.gameObject);
					}
					else if(!completedMission.MissionCollected)
					{
						completedMission.MissionCollected = true;
						
						//Update achievement to display changes that have happened
						UpdateAchievement(completedMission, achievementItem);
					}
					
				}
		}
	}	

	/// <summary>
	/// Fills an achievement cell from its mission. The collect button is shown only when the
	/// mission is Completed, and showing it resets MissionCollected to false. The trophy sprite
	/// name is trophy followed by the current level, and the trophy is greyed until the mission is
	/// completed.
	/// </summary>
	static void UpdateAchievement(BaseMission completedMission, AchievementItem achievementItem)
	{
		GameObject achievementItemObject = achievementItem.gameObject;
		Color fadedColor		= new Color(.5f, .5f, .5f, 1f);
		
		achievementItem._collectButton.GetComponent<TutorialElement>().descriptor.missionID = completedMission.Id;
		
		//For collection button
		if(achievementItem._collectButton != null)
		{
			CollectMissionRewards collect = achievementItem._collectButton.gameObject.GetComponent<CollectMissionRewards>();
			if(collect != null)
			{
				if(collect.expAmount != null)
				{
					collect.expAmount.text = completedMission.GetXpAmount().ToString();
				}
				
				if(collect.skullsAmount != null)
				{
					collect.skullsAmount.text = completedMission.GetSkullAmount ().ToString();
				}
			}
			
			if(completedMission.Completed)
			{
				NGUITools.SetActive( achievementItem._collectButton.gameObject, true );
				completedMission.MissionCollected = false;
			}
			else
			{
				NGUITools.SetActive( achievementItem._collectButton.gameObject, false );
			}
			
		}
		
		//Fill in acheivement name
		if(achievementItem._name != null)
		{
			achievementItem._name.text = Language.Get(completedMission.Name.ToString());
		}
		
		//Fill in Achievement details
		if(achievementItem._description != null)
		{
			if(completedMission.Name == "Stronghold_Grade")
			{
				// Only this mission name uses a description key with the level appended, for
				// example Stronghold_Grade_description3 at level 3.
				achievementItem._description.text = Language.Get(string.Concat(completedMission.Name.ToString(), "_description", completedMission.CurrentLevel));
			}
			else
			{
				achievementItem._description.text = Language.Get(completedMission.Name.ToString() + "_description").Replace("<<1>>", completedMission.GetTargetValue().ToString());
			}
		}
		
		//Fill in Achievement Reward
		if(achievementItem._award != null)
		{
			achievementItem._award.spriteName = string.Concat("trophy", completedMission.CurrentLevel.ToString());
			
			if(!completedMission.Completed)
				achievementItem._award.color = fadedColor;
			else
				achievementItem._award.color = new Color( 1f, 1f, 1f, 1f );
		}			
		
		//Fill in Achievement progression if we have it
		if(achievementItem._progress != null)
		{
			if(achievementItem._progress)
			{
				// A target of zero leaves progress at 0, which avoids dividing by zero; otherwise
				// the value is clamped to 0..1, so 30 of 40 gives 0.75.
				float progress = 0;
				if(completedMission.GetTargetValue() > 0)
					progress = Mathf.Clamp01((float)completedMission.GetCurrentValue() / completedMission.GetTargetValue());
				achievementItem._progress.value = progress;
			}
			
			if(achievementItem._progressLabel != null)
			{
				achievementItem._progressLabel.text = Language.Get("STR_MISSION_PROGRESS").Replace("<<1>>", completedMission.GetCurrentValue().ToString()).Replace("<<2>>", completedMission.GetTargetValue().ToString());
			}
		}
		
	}
	
	/// <summary>
	/// Hides ten HUD elements while the panel is open; OnDestroy shows again the ones that are
	/// unlocked. The rudder anchors to rudderPosition when set, otherwise to this panel.
	/// </summary>
	void Start ()
	{
		HUDElement.HideElement(eHUDElement.BLACK_MARKET);
		HUDElement.HideElement(eHUDElement.CONSTRUCTION);
		HUDElement.HideElement(eHUDElement.TOPLIST);
		HUDElement.HideElement(eHUDElement.SOCIAL_HUB);	
		HUDElement.HideElement(eHUDElement.BATTLE_MENU);
		HUDElement.HideElement(eHUDElement.MAP);
		HUDElement.HideElement(eHUDElement.BATTLE_LOG);
		HUDElement.HideElement(eHUDElement.SETTINGS);
		HUDElement.HideElement(eHUDElement.CHAT);
		HUDElement.HideElement(eHUDElement.PEARL_SHOP);


		if(rudderScript)
		{
			if(rudderPosition)
				rudderScript.Init(rudderPosition);
			else
				rudderScript.Init(gameObject);
		}
	}

	/// <summary>
	/// Cancels the battle log request and every replay request still waiting, so no reply handler
	/// runs for this destroyed panel.
	/// </summary>
	private void OnDestroy()
	{
		NetworkManager.Instance.CancelOfflineRequest(battleLogQueueID);
		foreach(var request in replaysAwaiting)
		{
			NetworkManager.Instance.CancelOfflineRequest(request.Key);
		}

		if(HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
			HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
		if(HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
		if(HUDElement.IsUnlocked(eHUDElement.TOPLIST))
			HUDElement.ShowElement(eHUDElement.TOPLIST);
		if(HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
			HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
			HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
		if(HUDElement.IsUnlocked(eHUDElement.MAP))
			HUDElement.ShowElement(eHUDElement.MAP);
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
			HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
		if(HUDElement.IsUnlocked(eHUDElement.SETTINGS))
			HUDElement.ShowElement(eHUDElement.SETTINGS);
		if(HUDElement.IsUnlocked(eHUDElement.CHAT))
			HUDElement.ShowElement(eHUDElement.CHAT);
		if(HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
			HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
	}
	
	private void ActivateCorrectTab(TabOptions activatedTab)
	{
		_achievementsTabSelected.SetActive(false);
		_battleLogTabSelected.SetActive(false);
		_dailyMissionsTabSelected.SetActive(false);
		NGUITools.SetActive(_noAttacksOccurredLabel.gameObject, false);
		
		//turn on the correct tab
		switch(activatedTab)
		{
			case TabOptions.ACHIEVEMENT:
				_achievementsTabSelected.SetActive(true);
				break;
			case TabOptions.BATTLE_LOG:
				_battleLogTabSelected.SetActive(true);
				break;
			case TabOptions.DAILY_MISSION:
				_dailyMissionsTabSelected.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Returns an empty string when the key is missing.
	/// </summary>
	private string Data(JSONObject json, string key)
	{
		return (json[key] == null ? string.Empty : json[key].str);
	}

	/// <summary>
	/// Returns 0 for a missing member; the cast truncates, so 3.9 becomes 3.
	/// </summary>
	private int GetInt(JSONObject json, string member)
	{
		if( json[member] == null )
			return 0;
		return (int)json[member].n;
	}

	/// <summary>
	/// Expects every cell to carry a DailyMissionItem, as daily mission cards do. Only cards with a
	/// visible mission switch to the no-swap idle animation, and hidden or empty cards are left
	/// alone.
	/// </summary>
	public void HideSwapButtons()
	{
		for(int i = 0; i < gridChildren.Count; ++i)
		{
			if(gridChildren[i].GetComponent<DailyMissionItem>()._mission != null && gridChildren[i].GetComponent<DailyMissionItem>()._mission.DailyMissionVisible)
			{
				gridChildren[i].GetComponent<DailyMissionItem>()._animator.Play(DailyMissionItem.Animations.Daily_Missions_Reward_Card_Idle_No_Swap.ToString());
			}
		}
	}
	
	/// <summary>
	/// The achievement and daily mission badge counts both come from DailyMissionManager.
	/// </summary>
	void SetNotificationLabels()
	{
		if(DailyMissionManager.Instance.CompletedAchievements > 0)
		{
			_completedAchievementsIndicator.SetActive(true);
			_completedAchievementsIndicatorLabel.text = DailyMissionManager.Instance.CompletedAchievements.ToString();
        }
		else _completedAchievementsIndicator.SetActive(false);

		if(DailyMissionManager.Instance.CompletedDailyMissions > 0)
		{
			_completedDailyMissionsIndicator.SetActive(true);
			_completedDailyMissionsIndicatorLabel.text = DailyMissionManager.Instance.CompletedDailyMissions.ToString();
		}
		else _completedDailyMissionsIndicator.SetActive(false);
	}

	void RestoreClipRegion()
	{
		Vector4 region = _grid.GetComponent<UIPanel>().baseClipRegion;
		
		region.x = _grid.GetComponent<UIGrid>().cellWidth; // cell width
		region.y = 0;
		_grid.GetComponent<UIPanel>().baseClipRegion = region;
	}
}
