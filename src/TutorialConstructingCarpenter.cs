using UnityEngine;

/// <summary>
/// Walks the player through building a carpenter. Run moves CurrentTutorialStep from 0 to 7: a
/// guide and the construction menu, the carpenter build button, the place button, waiting for
/// construction, then two half-second pauses. During those pauses the XP, player name, leader XP
/// and building-move HUD elements are revealed. IsComplete needs the carpenter built and both step
/// counters at 7, so Run must reach and display the last step first. IsReadyToStart returns false
/// on every path, and GetTutorialType returns NONE.
/// </summary>
public class TutorialConstructingCarpenter : TutorialBase
{
	public TutorialConstructingCarpenter()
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
		// Every branch returns false, including the final one reached after all the checks pass.
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.ReadyToStartBuildingBase())
		{
			return false;
		}
		return false;
	}

	public override bool IsComplete()
	{
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		// Both counters must be at least 7. CurrentTutorialStep gets there through step 6, and
		// CurrentDisplayedStep only after step 7 has run once, so a carpenter built early still
		// has to pass through the remaining steps.
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CARPENTER) || base.CurrentDisplayedStep < 7 || this.CurrentTutorialStep < 7)
		{
			return false;
		}
		return true;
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
		base.CheckForAbort();
		if (Time.time < base.AllowRunFromTime)
		{
			return;
		}
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Step 0 only records a tracking event and advances on the same poll.
				TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.CARPENTER, 0);
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				// An open construction menu advances the flow, and so does a carpenter already
				// being upgraded or already constructed, which lets the flow move past this step
				// without further input.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.CARPENTER) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CARPENTER))
				{
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// After a backtrack the guide dialog is not shown again; only the HUD unlock
					// and the menu highlight are repeated.
					if (!this.BacktrackedStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide("ST_02_04", false, "ST_02_04_DISMISS");
					}
					HUDElement.Unlock(eHUDElement.CONSTRUCTION);
					HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_MENU_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.BUILD_BUILDING_BUTTON;
				this.toCheckAdvancement.buildingType = eBuildingType.CARPENTER;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.CARPENTER) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CARPENTER))
				{
					this.AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
				{
					// Leaving the construction menu without clicking sends the flow back to step
					// 1, which highlights the menu button again.
					this.BacktrackStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILDING_CATEGORY_BUTTON;
					this.toHighlight.buildingCategory = BuildingManager.Instance.GetBuildingCategoryFor(eBuildingType.CARPENTER);
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILD_BUILDING_BUTTON;
					this.toHighlight.buildingType = eBuildingType.CARPENTER;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 3:
			{
				// The construction button is locked and hidden during placement. Step 1 unlocks it
				// again if the flow backtracks there.
				HUDElement.Lock(eHUDElement.CONSTRUCTION);
				HUDElement.HideElement(eHUDElement.CONSTRUCTION);
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.PLACE_BUILDING_BUTTON;
				this.toCheckBackTrack.Clear();
				this.toCheckBackTrack.element = eHLElement.CANCEL_PLACING_BUTTON;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.CARPENTER) || TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CARPENTER))
				{
					this.AdvanceStep();
				}
				else if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckBackTrack) && BuildingManager.Instance.GetPlayerBuildingOfType(eBuildingType.CARPENTER) == null)
				{
					this.BacktrackStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.PLACE_BUILDING_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 4:
			{
				if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CARPENTER))
				{
					// StartDelay is set to 0.5 and StartTime to now before advancing. Steps 5 and
					// 6 act only once Time.time reaches AllowRunFromTime.
					base.StartDelay = 0.5f;
					base.StartTime = Time.time;
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 5:
			{
				if (Time.time >= base.AllowRunFromTime)
				{
					base.StartDelay = 0.5f;
					base.StartTime = Time.time;
					// These unlocks happen once, on the poll that advances to step 6. A new
					// half-second delay is set just before that.
					HUDElement.Unlock(eHUDElement.XP);
					HUDElement.ShowElement(eHUDElement.XP);
					HUDElement.Unlock(eHUDElement.PLAYER_NAME);
					HUDElement.ShowElement(eHUDElement.PLAYER_NAME);
					HUDElement.Unlock(eHUDElement.LEADER_XP);
					HUDElement.ShowElement(eHUDElement.LEADER_XP);
					HUDElement.Unlock(eHUDElement.BUILDING_MOVE);
					HUDElement.ShowElement(eHUDElement.BUILDING_MOVE);
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 6:
			{
				if (Time.time >= base.AllowRunFromTime)
				{
					base.StartDelay = 0.5f;
					base.StartTime = Time.time;
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 7:
			{
				// Step 7 never advances. Marking it displayed is what lets IsComplete's
				// CurrentDisplayedStep test pass.
				if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		// Calls the base completion first, then repeats step 5's HUD unlocks and records a
		// carpenter tracking event.
		base.OnComplete();
		HUDElement.Unlock(eHUDElement.XP);
		HUDElement.ShowElement(eHUDElement.XP);
		HUDElement.Unlock(eHUDElement.PLAYER_NAME);
		HUDElement.ShowElement(eHUDElement.PLAYER_NAME);
		HUDElement.Unlock(eHUDElement.LEADER_XP);
		HUDElement.ShowElement(eHUDElement.LEADER_XP);
		HUDElement.Unlock(eHUDElement.BUILDING_MOVE);
		TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.CARPENTER, 0);
	}
}
