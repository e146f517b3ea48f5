/*
 * Guides the player step by step to switch their leader to the one a DESTROY_BUILDINGS_WITH_LEADER
 * mission needs. The steps are: highlight the Leaders Lounge, wait for its radial menu, then its
 * info window, then tab index 1, and select the mission's leader. If that leader is not owned, the
 * unlock button is highlighted, and finally the switch button. Each Run clears the cached window
 * references and re-fetches them, so checks always use the window that is open now. _unitToBuy and
 * _leaderTabUI stay set between calls.
 */
using UnityEngine;

public class ShowMeHowChangeLeader : ShowMeHowBase
{
	private UnitTypes _unitToBuy;

	private LeaderShopLeaderTab _leaderTabUI;
	private UIPanel _currentInGameWindowUIPanel;
	private RadialMenu _radialMenu;
	private Building _building;
	private BuildingPanel _sanctuaryUI;
	
	private int _leaderTabIndex;

	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.ChangeLeader;
	}

	public override bool ShouldAbort()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null)
		{
			return true;
		}
		return false;
	}

	public override void Run()
	{
		if (Time.time < _allowRunFromTime)
			return;
		
		if (ShouldAbort())
		{
			Abort();
			return;
		}

		// These references are rebuilt on every call. _leaderTabUI and _unitToBuy are deliberately
		// not reset here.
		_currentInGameWindowUIPanel = null;
		_radialMenu = null;
		_building = null;
		_sanctuaryUI = null;
		
		_leaderTabIndex = 0;
		
		switch (_step)
		{
			case 0:
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.BUILDING;
				_toHighlight.buildingType = eBuildingType.LEADERS_LOUNGE;
				// The lounge is highlighted by building type only, with no objectRef.
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				
				// Jump to building
				Building leaderLounge = Building.GetBuilding(eBuildingType.LEADERS_LOUNGE);
				if (leaderLounge)
				{
					RtsCamera cam = Camera.main.GetComponent<RtsCamera>();
					if (cam)
					{
						cam.JumpTo(leaderLounge.gameObject);
						cam.ForcedUpdate();
					}
				}
				
				AdvanceStep();
				break;
				
			case 1:
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
				{
					_currentInGameWindowUIPanel = AbortIfNull(GUIManager.Instance.GetCurrentInGameWindow());
					_radialMenu = AbortIfNull(_currentInGameWindowUIPanel.GetComponent<RadialMenu>());
					_building = AbortIfNull(_radialMenu.Building);
					
					// A radial menu for a different building keeps this step waiting instead of
					// aborting.
					if (_building.buildingType == eBuildingType.LEADERS_LOUNGE)
					{
						ClearHighlights();
						AdvanceStep();
					}
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
				{
					Abort();
				}
				break;
			
			case 2:
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			
			case 3:
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
				{
					if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
					{
						ClearHighlights();
						AdvanceStep();
					}
					else
					{
						Abort();
					}
				}
				break;
			
			case 4:
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.TAB_INFO_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			
			case 5:
				CheckIfSanctuaryOpen();
				
				// With no BuildingPanel in the current window, the step waits. It advances once
				// tab index 1 is selected, the same index UpdateUI later requires.
				if (_sanctuaryUI == null)
					break;
				_leaderTabIndex = _sanctuaryUI.GetSelectedTabIndex();
				if (_leaderTabIndex == 1)
				{
					ClearHighlights();
					AdvanceStep();
				}
				break;
			
			case 6:
				// The leader is looked up only once. The loop has no break, so the last matching
				// mission that names a unit sets _unitToBuy. A matching mission without a unit
				// calls Abort.
				if (_unitToBuy == UnitTypes.NONE)
				{
					foreach (BaseDailyMission mission in DailyMissionManager.Instance.CurrentDailyMissions)
					{
						if (mission.MissionType == DailyMissionManager.DailyMissionTypes.DESTROY_BUILDINGS_WITH_LEADER)
						{
							if (mission.Unit != UnitTypes.NONE)
							{
								_unitToBuy = mission.Unit;
							}
							else
							{
								Abort();
							}
						}
					}
				}
				
				_leaderTabUI = AbortIfNull(GUIManager.Instance.GetCurrentInGameWindow().GetComponentInChildren<LeaderShopLeaderTab>());
				
				_toHighlight.Clear();
				// Only unitType is set after Clear, so the highlight targets the leader's entry.
				_toHighlight.unitType = _unitToBuy;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
				
			case 7:
				if (_leaderTabUI.selectedLeader == _unitToBuy)
				{
					ClearHighlights();
					// An owned leader needs no unlock, so its AdvanceStep call differs from the
					// one used for a leader still to buy.
					if (LeaderManager.Instance.GetLeaderBuyState(_unitToBuy) == LeaderManager.BuyState.OWNED)
					{
						AdvanceStep(3);
					}
					else
					{
						AdvanceStep();
					}
				}
				// The window and tab are rechecked on every waiting step, and leaving tab index 1
				// aborts through UpdateUI.
				CheckIfSanctuaryOpen();
				UpdateUI();
				break;
			
			case 8:
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.UNLOCK_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			
			case 9:
				if (_leaderTabUI.selectedLeader != _unitToBuy)
				{
					Abort();
				}
				
				CheckIfSanctuaryOpen();
				UpdateUI();
				
				if (LeaderManager.Instance.GetLeaderBuyState(_unitToBuy) == LeaderManager.BuyState.OWNED)
				{
					ClearHighlights();
					AdvanceStep();
				}
				break;
			
			case 10:
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.SWITCH_BUTTON;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			
			case 11:
				if (_leaderTabUI.selectedLeader != _unitToBuy)
				{
					Abort();
				}
				
				CheckIfSanctuaryOpen();
				UpdateUI();
				
				// The guide finishes once the active leader is the mission's leader.
				if (LeaderManager.Instance.Leader == _unitToBuy)
				{
					ClearHighlights();
					AdvanceStep();
				}
				break;
			
			default:
				Abort();
				break;
		}
	}
	
	private void CheckIfSanctuaryOpen()
	{
		// Fills _currentInGameWindowUIPanel and _sanctuaryUI from the window that is open right
		// now. Later steps read both.
		_currentInGameWindowUIPanel = AbortIfNull(GUIManager.Instance.GetCurrentInGameWindow());
		if (_currentInGameWindowUIPanel == null)
			return;
		_sanctuaryUI = AbortIfNull(_currentInGameWindowUIPanel.GetComponent<BuildingPanel>());
	}
	
	/// <summary>
	/// Does nothing without a BuildingPanel. Otherwise it aborts when any tab other than index 1 is
	/// selected.
	/// </summary>
	private void UpdateUI()
	{
		if (_sanctuaryUI == null)
			return;
		_leaderTabIndex = _sanctuaryUI.GetSelectedTabIndex();
		if (_leaderTabIndex != 1)
		{
			Abort();
		}
	}
}
