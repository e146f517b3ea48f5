/*
 * Guides the first distillery upgrade once the great defense is done and a distillery stands. Run
 * tops gold up to the level-2 price and shows the guide text until it is dismissed. It then
 * highlights the distillery and its upgrade button under a reminder until the upgrade starts, and
 * finally highlights the instant finish. IsReadyToStart may record the tutorial as done instead of
 * starting it, and IsComplete ends it whenever the distillery reaches level 2.
 */
using UnityEngine;

/// <summary>
/// After the great defense: the distillery is upgraded to its second level (and may be finished at
/// once with skulls). Done when the distillery stands at level 2.
/// </summary>
public class TutorialUpgradingDistillery : TutorialBase
{
	public override int GetPriority()
	{
		return 10000;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.UpgradingDistillery;
	}

	public override bool IsReadyToStart()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TheGreatDefense))
		{
			return false;
		}
		// A player past the gold storage tutorial gets this one recorded as done without running it.
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.ConstructingGoldStorage))
		{
			TutorialsManager.Instance.InsertNewTutorialAsDone(TutorialsManager.Tutorial.UpgradingDistillery);
			return false;
		}
		return TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.DISTILLERY);
	}

	public override bool IsComplete()
	{
		// Completion is not gated on CurrentTutorialStep, so a distillery already at level 2 ends
		// the tutorial at whatever step it is on, unlike the hiring tutorial's step check.
		if (TutorialsManager.Instance == null || !TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.IsBuildingUpgraded(eBuildingType.DISTILLERY, 2))
		{
			return false;
		}
		// Covers a completion that happens while step 2's reminder is still up.
		GUIManager.Instance.HideReminderMessage();
		return true;
	}

	public override void PrepareFirstRun()
	{
		base.StartDelay = 1f;
		base.StartTime = Time.time;
		base.ShouldAbort = false;
		base.CurrentTutorialStep = 0;
		// This puts the progress bar at stage 2, fraction 0; the hiring tutorial uses stage 3.
		TutorialsManager.Instance.SetProgress(2, 0f);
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
				// Gold is topped up to the second level's price only when short.
				int gold = BuildingManager.Instance.GetPriceForLevel(eBuildingType.DISTILLERY, 2);
				int currentcash = GameManager.Instance.GetTotalGold();
				// Example: a level-2 price of 300 with 120 gold adds 180; with 500 gold nothing is
				// added.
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
					// A text key is passed as the third argument here, where the other tutorials
					// pass an empty string.
					TutorialsManager.Instance.ShowTutorialGuide("TUT_DISTILLERY_UPGRADE_01", false, "TUT_DISTILLERY_UPGRADE_01_DISMISS");
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.UPGRADE_BUILDING_BUTTON;
				// An upgrade already under way also counts, so starting it some other way than
				// through the highlighted button does not leave the tutorial stuck on this step.
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || TutorialsManager.Instance.IsBuildingBeingUpgraded(eBuildingType.DISTILLERY))
				{
					// The build-started event is reported at the current step, 2, before
					// advancing.
					TutorialsManager.Instance.AddFTEBuildStartedEvent(eBuildingType.DISTILLERY);
					GUIManager.Instance.HideReminderMessage();
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.DISTILLERY, 0);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILDING;
					this.toHighlight.buildingType = eBuildingType.DISTILLERY;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.UPGRADE_BUILDING_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					string str = Language.Get("TUT_DISTILLERY_UPGRADE_01_REMINDER", "TUTORIAL");
					GUIManager.Instance.ShowReminderMessage(ref str);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 3:
			{
				// The upgrade runs its time, or is finished at once with skulls.
				if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.INSTANT_FINISH;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		// Reports a final tracking event at step 0 for the distillery, the same one that is sent
		// when step 2's highlights appear.
		TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.DISTILLERY, 0);
	}
}
