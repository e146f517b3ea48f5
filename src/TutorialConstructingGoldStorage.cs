using UnityEngine;

/// <summary>
/// Guides the player through building a gold storage. This is the only tutorial here that reports
/// its own type and a nonzero priority, and its IsReadyToStart can return true. It starts once the
/// distillery upgrade tutorial is complete, or it is recorded as done without running if scallywag
/// hiring is already complete. Step 0 tops up gold and rum. Steps 1 to 5 go from a guide and gold
/// highlight through the construction menu, build button and placement, sending
/// first-time-experience events along the way. Step 6 lets IsComplete succeed. PrepareFirstRun and
/// OnComplete set progress values 2 and 3.
/// </summary>
public class TutorialConstructingGoldStorage : TutorialBase
{
	public TutorialConstructingGoldStorage()
	{
	}

	public override int GetPriority()
	{
		// 0x2710 is 10000 in decimal.
		return 0x2710;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.ConstructingGoldStorage;
	}

	public override bool IsReadyToStart()
	{
		// Requires no open in-game panel, the stronghold view and ReadyToStartBuildingBase before
		// any tutorial ordering is checked.
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.ReadyToStartBuildingBase())
		{
			return false;
		}
		// Once scallywag hiring is complete, this tutorial is inserted as done and false is
		// returned, so it never starts for that player.
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.HiringFirstBatchOfScallywags))
		{
			TutorialsManager.Instance.InsertNewTutorialAsDone(TutorialsManager.Tutorial.ConstructingGoldStorage);
			return false;
		}
		// Otherwise it waits on UpgradingDistillery. m_goToStore is cleared only on the path that
		// returns true.
		if (!TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.UpgradingDistillery))
		{
			return false;
		}
		TutorialsManager.Instance.m_goToStore = false;
		return true;
	}

	public override bool IsComplete()
	{
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		// Both counters must reach 6, so a gold storage built early still needs Run to enter and
		// display step 6. The reminder is hidden only when every condition holds.
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.GOLD_STORAGE) || this.CurrentTutorialStep < 6 || base.CurrentDisplayedStep < 6)
		{
			return false;
		}
		GUIManager.Instance.HideReminderMessage();
		return true;
	}

	public override void PrepareFirstRun()
	{
		// A 2-second start delay, and progress is set to 2 at preparation; OnComplete later sets
		// it to 3.
		base.StartDelay = 2f;
		base.StartTime = Time.time;
		base.ShouldAbort = false;
		base.CurrentTutorialStep = 0;
		TutorialsManager.Instance.SetProgress(2, 0f);
	}

	public override void Run()
	{
		base.CheckForAbort();
		if (Time.time < base.AllowRunFromTime)
		{
			return;
		}
		bool flag = true;
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			Building component = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			if (component)
			{
				flag = (component.buildingType == eBuildingType.GOLD_STORAGE ? true : false);
			}
		}
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Gold is topped up by the shortfall against the level-1 price, for example 200
				// added when the price is 1000 and 800 is held.
				int goldcost = BuildingManager.Instance.GetPriceForLevel(eBuildingType.GOLD_STORAGE, 1);
				int currentcash = GameManager.Instance.GetTotalGold();
				if (currentcash - goldcost < 0)
				{
					GameManager.Instance.ChangeGold(goldcost - currentcash, true);
				}
				// Rum is topped up against a fixed 650 rather than a price lookup: with 400 rum,
				// 250 is added, and with 700 nothing is added.
				int rumCost = 650;
				int currentrum = GameManager.Instance.GetTotalRum();
				if (currentrum - rumCost < 0)
				{
					GameManager.Instance.ChangeRum(rumCost - currentrum, true);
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
					// The guide and the gold-currency highlight appear only on a first arrival.
					// After a backtrack, only the displayed-step marker is updated.
					if (!this.BacktrackedStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide("ST_03_GOLDSTORAGE_01", false, string.Empty);
						this.toHighlight.Clear();
						this.toHighlight.element = eHLElement.CURRENCY_GOLD;
						TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					}
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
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
				if ((GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU && GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE) || !flag)
				{
					GUIManager.Instance.HideReminderMessage();
					this.BacktrackStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.GOLD_STORAGE) || BuildingManager.Instance.GoldStorageSpace > 1000)
				{
					GUIManager.Instance.HideReminderMessage();
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.m_goToStore = true;
					TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.GOLD_STORAGE, 0);
					string str = Language.Get("ST_03_GOLDSTORAGE_01_REMINDER", "TUTORIAL");
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					GUIManager.Instance.ShowReminderMessage(ref str);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 4:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
				this.toCheckAdvancement.buildingType = eBuildingType.GOLD_STORAGE;
				// This step advances on a click or on a constructed gold storage. It rewinds only
				// when the menu is closed and no upgrade is in progress.
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.GOLD_STORAGE))
				{
					TutorialsManager.Instance.AddFTEBuildStartedEvent(eBuildingType.GOLD_STORAGE);
					this.AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU && !TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.GOLD_STORAGE))
				{
					this.BacktrackStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// Event 501 is queued once per entry to step 4, together with both highlights,
					// each made with DestroyOnDisable set to false.
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(501, "TAG_CONTEXTUAL_TUTORIAL", "TAG_BUILD_GOLD TUT"));
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
					this.toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.GOLD_STORAGE);
					this.toHighlight.DestroyOnDisable = false;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
					this.toHighlight.buildingType = eBuildingType.GOLD_STORAGE;
					this.toHighlight.DestroyOnDisable = false;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 5:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
				this.toCheckBackTrack.Clear();
				this.toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;
				// A place click counts only while no other building is being dragged. An already
				// constructed gold storage advances the flow regardless.
				if ((TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) && flag) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.GOLD_STORAGE))
				{
					this.AdvanceStep();
				}
				else if ((TutorialsManager.Instance.IsElementClicked(ref this.toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.GOLD_STORAGE) == null) || !flag)
				{
					this.BacktrackStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// Event 502 is queued once on entering step 5.
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(502, "TAG_CONTEXTUAL_TUTORIAL", "TAG_MOVE TUT"));
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 6:
			{
				// The final step queues event 503 once. Setting the displayed step here is what
				// lets IsComplete return true.
				if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(503, "TAG_CONTEXTUAL_TUTORIAL", "TAG_BUILT TUT"));
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		// Records a gold-storage tracking event and moves progress to 3, following the 2 set in
		// PrepareFirstRun.
		TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.GOLD_STORAGE, 0);
		TutorialsManager.Instance.SetProgress(3, 0f);
	}
}
