/*
 * Suggests building the leaders lounge when the player, in the stronghold with no panel open, can
 * build it and has the gold for level 1. Run passes step 0, then shows one guide in the stronghold
 * and advances again. Completion is read from the world rather than the steps: the tip is complete
 * once a lounge is constructed.
 */
using UnityEngine;

public class TutorialTipLeadersLounge : TutorialBase
{
	public TutorialTipLeadersLounge()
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
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || BuildingManager.Instance == null)
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold())
		{
			return false;
		}
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		// The completed check is made against Tutorial.NONE, the same value GetTutorialType
		// returns.
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.NONE))
		{
			return false;
		}
		// Ready when level 1 of the lounge costs no more than GetTotalGold(); for example, a price of 500
		// with 500 available is ready.
		if (BuildingManager.Instance.CanBuild(eBuildingType.LEADERS_LOUNGE, 0) && BuildingManager.Instance.GetPriceForLevel(eBuildingType.LEADERS_LOUNGE, 1) <= GameManager.Instance.GetTotalGold())
		{
			return true;
		}
		return false;
	}

	public override bool IsComplete()
	{
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		// Any constructed lounge finishes the tip, including one built without following the
		// guide.
		if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.LEADERS_LOUNGE))
		{
			return true;
		}
		return false;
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
			// Returns early outside the stronghold or once the guide has been displayed, so it
			// appears once.
			if (!TutorialsManager.Instance.InPlayerStronghold() || this.CurrentDisplayedStep >= this.CurrentTutorialStep)
			{
				return;
			}
			TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342345), false, string.Empty);
			this.CurrentDisplayedStep = this.CurrentTutorialStep;
			this.AdvanceStep();
		}
	}
}
