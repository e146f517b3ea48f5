/*
 * Shows a one-off guide about gold storage. Step 0 advances; step 1 waits for the stronghold,
 * shows the guide, marks it displayed and advances again. Completion does not depend on the steps:
 * it holds once the number of gold storages built reaches the maximum allowed.
 */
using UnityEngine;

public class TutorialTipGoldStorage : TutorialBase
{
	public TutorialTipGoldStorage()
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
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		int amountOfBuilding = BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.GOLD_STORAGE);
		int maxAmountOfBuilding = BuildingManager.Instance.GetMaxAmountOfBuilding(eBuildingType.GOLD_STORAGE);
		// For example, 2 built with a maximum of 2, or any count above the maximum, is complete; 1
		// of 2 is not.
		return amountOfBuilding >= maxAmountOfBuilding;
	}

	public override void PrepareFirstRun()
	{
		this.StartDelay = 1f;
		this.StartTime = UnityEngine.Time.time;
		this.ShouldAbort = false;
		this.CurrentTutorialStep = 0;
	}

	public override void CheckForAbort()
	{
		if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(this.GetPriority()))
		{
			this.Abort();
		}
	}

	public override void Run()
	{
		this.CheckForAbort();
		if (UnityEngine.Time.time < this.AllowRunFromTime)
		{
			return;
		}
		int currentTutorialStep = this.CurrentTutorialStep;
		if (currentTutorialStep == 0)
		{
			this.AdvanceStep();
		}
		else if (currentTutorialStep == 1)
		{
			// Outside the stronghold, or once the guide is shown, the step returns without
			// advancing, so the guide appears at most once per run.
			if (!TutorialsManager.Instance.InPlayerStronghold() || this.CurrentDisplayedStep >= this.CurrentTutorialStep)
			{
				return;
			}
			TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342590), false, string.Empty);
			this.CurrentDisplayedStep = this.CurrentTutorialStep;
			this.AdvanceStep();
		}
	}
}
