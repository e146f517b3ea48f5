/*
 * Walks the player through hiring the first scallywags. Run tops gold up to one scallywag's price,
 * shows the scallywag's text until it is dismissed, then highlights the barracks and its hire
 * button under a reminder. IsReadyToStart waits for a built barracks, and IsComplete ends the
 * tutorial from step 2 on, once at least one scallywag is ready or queued.
 */
using UnityEngine;

/// <summary>
/// After the gold storage: the scallywag shows the barracks and the first scallywags are hired.
/// Done once a scallywag is ready or in the barracks' queue.
/// </summary>
public class TutorialHiringFirstBatchOfScallywags : TutorialBase
{
	public override int GetPriority()
	{
		return 10000;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.HiringFirstBatchOfScallywags;
	}

	public override bool IsReadyToStart()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || UnitManager.Instance == null || GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		// The checks below run only in the player's own stronghold after the gold storage
		// tutorial, so the skip is recorded only there.
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.ConstructingGoldStorage))
		{
			return false;
		}
		// A player past the first camp raid gets this one recorded as done without running it.
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.FirstEvilPirateCampRaid))
		{
			TutorialsManager.Instance.InsertNewTutorialAsDone(TutorialsManager.Tutorial.HiringFirstBatchOfScallywags);
			return false;
		}
		return TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.BASIC_BARRACKS);
	}

	public override bool IsComplete()
	{
		// Steps 0 and 1 never count as done, so a scallywag hired before the highlights appear
		// still leaves the guide text to be shown and dismissed.
		if (TutorialsManager.Instance == null || UnitManager.Instance == null || this.CurrentTutorialStep < 2)
		{
			return false;
		}
		if (UnitManager.Instance.GetNumberOfUnitsReadyAndInQueue(UnitTypes.SCALLYWAG) <= 0)
		{
			return false;
		}
		// Clears the reminder that step 2 put up.
		GUIManager.Instance.HideReminderMessage();
		return true;
	}

	public override void PrepareFirstRun()
	{
		base.StartDelay = 1f;
		base.StartTime = Time.time;
		base.ShouldAbort = false;
		base.CurrentTutorialStep = 0;
		TutorialsManager.Instance.SetProgress(3, 0f);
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
				// Gold is topped up to a scallywag's price only when short.
				int price = UnitManager.Instance.GetUnitPrice(UnitTypes.SCALLYWAG);
				int currentcash = GameManager.Instance.GetTotalGold();
				// Example: with a price of 40 and 25 gold, ChangeGold(15) leaves exactly 40; with
				// 60 gold nothing changes.
				if (currentcash - price < 0)
				{
					GameManager.Instance.ChangeGold(price - currentcash, true);
				}
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				// The click is checked before the text is shown, and the CurrentDisplayedStep
				// guard shows the text only once per step rather than on every Run.
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
				{
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialScallywag("T_HIRE_SCALLYWAGS_1", false, string.Empty);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				// There is no AdvanceStep here: the tutorial ends through IsComplete once a
				// scallywag is hired.
				if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.BASIC_BARRACKS, 0);
					// toHighlight is cleared between uses so the building type set for the
					// barracks does not carry into the hire button's highlight.
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.BUILDING;
					this.toHighlight.buildingType = eBuildingType.BASIC_BARRACKS;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.HIRE_UNIT_BUTTON;
					this.toHighlight.unitType = UnitTypes.SCALLYWAG;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					string str = Language.Get("T_HIRE_SCALLYWAGS_1_REMINDER", "TUTORIAL");
					GUIManager.Instance.ShowReminderMessage(ref str);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		TutorialsManager.Instance.AddFTETrackingEvent(eBuildingType.BASIC_BARRACKS, 0);
	}
}
