/*
 * Guides the player through placing a basic barracks in their stronghold, with Run polled step by
 * step until IsComplete sees a constructed barracks. Step 0 tops up gold to the level-1 price.
 * Steps 1 to 5 lead from a guide dialog through the construction menu, the barracks build button
 * and placement, and step 6 waits for construction. Each step first tests for progress or
 * backtracking and otherwise runs a display block once, guarded by CurrentDisplayedStep trailing
 * CurrentTutorialStep. GetTutorialType returns NONE and IsReadyToStart returns false in every
 * case.
 */
using UnityEngine;

public class TutorialConstructingBarracks : TutorialBase
{
	public TutorialConstructingBarracks()
	{
	}

	public override int GetPriority()
	{
		return 0;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.NONE;
	}

	public override bool IsReadyToStart()
	{
		return false;
	}

	public override bool IsComplete()
	{
		bool flag;
		// Completion needs both the stronghold view and a constructed barracks. A true result also
		// hides the reminder that step 3 may have left on screen, so this check has a side effect
		// whenever it succeeds.
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		if (TutorialsManager.Instance.InPlayerStronghold() && TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.BASIC_BARRACKS))
		{
			GUIManager.Instance.HideReminderMessage();
			flag = true;
		}
		else
		{
			flag = false;
		}
		return flag;
	}

	public override void PrepareFirstRun()
	{
		// Zero delay and step 0, so the first Run poll can act at once.
		base.StartDelay = 0f;
		base.StartTime = Time.time;
		base.ShouldAbort = false;
		base.CurrentTutorialStep = 0;
	}

	public override void Run()
	{
		// The abort check comes before the time gate, so it runs on every poll, even while Run is
		// still waiting for AllowRunFromTime.
		base.CheckForAbort();
		if (Time.time < base.AllowRunFromTime)
		{
			return;
		}
		// flag stays true unless a building is being moved and it is a Building of another type. A
		// moved object with no Building component leaves it true. Steps 2, 3 and 5 use it to hold
		// or rewind the flow while a different building is being dragged.
		bool flag = true;
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			Building component = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			if (component)
			{
				flag = (component.buildingType == eBuildingType.BASIC_BARRACKS ? true : false);
			}
		}
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Only the shortfall is granted. With a price of 500 and 300 gold, 200 is added so
				// gold equals the price; with 600 gold nothing changes. The step then advances on
				// the same poll.
				int gold = BuildingManager.Instance.GetPriceForLevel(eBuildingType.BASIC_BARRACKS, 1);
				int currentcash = GameManager.Instance.GetTotalGold();
				if (currentcash - gold < 0)
				{
					GameManager.Instance.ChangeGold(gold - currentcash, true);
				}
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				// toCheckAdvancement is a shared field, so it is cleared first to drop any
				// building type or category set by an earlier step.
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
				{
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialGuide("TUT_BARRACKS_01", false, "GUIDE_HIDE_SCALLYWAG UI");
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				// Waits until every in-game panel is closed and no other building is being moved
				// before step 3 unlocks the construction button.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE && flag)
				{
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 3:
			{
				HUDElement.Unlock(eHUDElement.CONSTRUCTION);
				HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
				// Any panel other than the construction menu, or moving a different building,
				// sends the flow back a step. The reminder is hidden first because step 3 is what
				// shows it.
				if ((GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE) || !flag)
				{
					GUIManager.Instance.HideReminderMessage();
					this.BacktrackStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.BASIC_BARRACKS))
				{
					GUIManager.Instance.HideReminderMessage();
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// Shown once per entry to step 3: the build-menu highlight, the reminder text,
					// a tracking event and the m_goToStore flag.
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					string str = Language.Get("TUT_BARRACKS_01_REMINDER", "TUTORIAL");
					GUIManager.Instance.ShowReminderMessage(ref str);
					TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.BASIC_BARRACKS, 0);
					TutorialsManager.Instance.m_goToStore = true;
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 4:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
				this.toCheckAdvancement.buildingType = eBuildingType.BASIC_BARRACKS;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.BASIC_BARRACKS))
				{
					this.AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
				{
					this.BacktrackStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
					this.toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.BASIC_BARRACKS);
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
					this.toHighlight.buildingType = eBuildingType.BASIC_BARRACKS;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 5:
			{
				// While placing, the construction button is locked and hidden so the menu cannot
				// be reopened. OnComplete unlocks and shows it again.
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.HideElement(eHUDElement.CONSTRUCTION);
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
				this.toCheckBackTrack.Clear();
				this.toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;
				if ((TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) && flag) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.BASIC_BARRACKS))
				{
					TutorialsManager.Instance.AddFTEBuildStartedEvent(eBuildingType.BASIC_BARRACKS);
					this.AdvanceStep();
				}
				else if ((TutorialsManager.Instance.IsElementClicked(ref this.toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.BASIC_BARRACKS) == null) || !flag)
				{
					this.BacktrackStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 6:
			{
				// Step 6 never advances. It only marks itself displayed once the barracks is
				// built, and IsComplete ends the tutorial.
				if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.BASIC_BARRACKS))
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.BASIC_BARRACKS, 0);
		HUDElement.Unlock(eHUDElement.CONSTRUCTION);
		HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
	}
}
