using UnityEngine;

/// <summary>
/// Guides the player through building a distillery, polled through Run, with IsComplete ending it
/// once a distillery is constructed in the stronghold. Step 0 tops up gold to the level-1 price.
/// Step 1 shows a guide and reveals the carpenters HUD element. Steps 2 to 5 route through the
/// construction menu, the distillery build button and placement, and step 6 waits for construction.
/// First-time-experience events go to EventManager when the menu opens and on reaching step 6.
/// OnComplete unlocks a wider HUD set. GetTutorialType returns NONE and IsReadyToStart returns
/// false.
/// </summary>
public class TutorialConstructingDistillery : TutorialBase
{
	public TutorialConstructingDistillery()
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
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		// True only in the stronghold with a constructed distillery, and then the step-3 reminder
		// is hidden as a side effect of the check.
		if (TutorialsManager.Instance.InPlayerStronghold() && TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.DISTILLERY))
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
		base.StartDelay = 0f;
		base.StartTime = Time.time;
		base.ShouldAbort = false;
		base.CurrentTutorialStep = 0;
	}

	public override void Run()
	{
		// The abort check runs before the time gate, so it happens on every poll.
		base.CheckForAbort();
		if (Time.time < base.AllowRunFromTime)
		{
			return;
		}
		// flag is false only while a Building of another type is being moved. Any other case,
		// including a moved object without a Building component, leaves it true.
		bool flag = true;
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			Building component = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			if (component)
			{
				flag = (component.buildingType == eBuildingType.DISTILLERY ? true : false);
			}
		}
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Tops gold up by the shortfall: with a price of 800 and 500 gold, 300 is added;
				// with enough gold nothing changes. The step then advances on the same poll.
				int gold = BuildingManager.Instance.GetPriceForLevel(eBuildingType.DISTILLERY, 1);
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
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
				{
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialGuide("TUT_DISTILLERY_01", false, "TUT_DISTILLERY_01_DISMISS");
					// The carpenters HUD element is revealed together with the guide, and
					// OnComplete unlocks it again.
					HUDElement.Unlock(eHUDElement.CARPENTERS);
					HUDElement.ShowElement(eHUDElement.CARPENTERS);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				// Requires no open panel and no other building being dragged before moving on to
				// the construction prompt.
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
				// Another panel open, or a different building being moved, rewinds the flow and
				// clears the reminder that this step shows.
				if ((GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE) || !flag)
				{
					GUIManager.Instance.HideReminderMessage();
					this.BacktrackStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.DISTILLERY))
				{
					// The event is queued on the poll that opens the menu or finds an upgrade in
					// progress, before advancing. Returning to step 3 through a backtrack can
					// queue it again.
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(501, "TAG_TRAINING", "TAG_BUILDRUM TUT"));
					GUIManager.Instance.HideReminderMessage();
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// Runs once per entry to step 3: sets m_goToStore, records tracking,
					// highlights the build-menu button and shows the reminder.
					TutorialsManager.Instance.m_goToStore = true;
					TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.DISTILLERY, 0);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					string str = Language.Get("TUT_DISTILLERY_01_REMINDER", "TUTORIAL");
					GUIManager.Instance.ShowReminderMessage(ref str);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 4:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
				this.toCheckAdvancement.buildingType = eBuildingType.DISTILLERY;
				// A build-button click or an upgrade already in progress records the build-started
				// event before advancing. Closing the menu instead rewinds to step 3.
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.DISTILLERY))
				{
					TutorialsManager.Instance.AddFTEBuildStartedEvent(eBuildingType.DISTILLERY);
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
					this.toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.DISTILLERY);
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
					this.toHighlight.buildingType = eBuildingType.DISTILLERY;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 5:
			{
				// The construction button is locked and hidden while placing; OnComplete unlocks
				// and shows it again.
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.HideElement(eHUDElement.CONSTRUCTION);
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
				this.toCheckBackTrack.Clear();
				this.toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;
				if ((TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) && flag) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.DISTILLERY))
				{
					this.AdvanceStep();
				}
				else if ((TutorialsManager.Instance.IsElementClicked(ref this.toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.DISTILLERY) == null) || !flag)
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
				// This event is queued once on entering step 6, inside the CurrentDisplayedStep guard.
				if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(502, "TAG_TRAINING", "TAG_BUILT TUT"));
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				// Step 6 never advances, so the flow stays here until IsComplete sees the built
				// distillery.
				if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.DISTILLERY))
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		// Records a tracking event and unlocks and shows the carpenters, gold, rum, skulls,
		// defensive points, XP, player name and building-move HUD elements.
		TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.DISTILLERY, 0);
		HUDElement.Unlock(eHUDElement.CARPENTERS);
		HUDElement.ShowElement(eHUDElement.CARPENTERS);
		HUDElement.Unlock(eHUDElement.GOLD);
		HUDElement.Unlock(eHUDElement.RUM);
		HUDElement.Unlock(eHUDElement.SKULLS);
		HUDElement.ShowElement(eHUDElement.GOLD);
		HUDElement.ShowElement(eHUDElement.RUM);
		HUDElement.ShowElement(eHUDElement.SKULLS);
		HUDElement.Unlock(eHUDElement.DEFENSIVE_POINTS);
		HUDElement.ShowElement(eHUDElement.DEFENSIVE_POINTS);
		HUDElement.Unlock(eHUDElement.XP);
		HUDElement.ShowElement(eHUDElement.XP);
		HUDElement.Unlock(eHUDElement.PLAYER_NAME);
		HUDElement.ShowElement(eHUDElement.PLAYER_NAME);
		HUDElement.Unlock(eHUDElement.BUILDING_MOVE);
		HUDElement.ShowElement(eHUDElement.BUILDING_MOVE);
	}
}
