/*
 * Prompts the player to pick a leader once the leaders lounge is built. It is ready only in the
 * stronghold, with no panel open, the tip not yet completed, the lounge constructed and no leader
 * set. Run passes step 0, then shows one guide in the stronghold and advances again. Completion
 * comes from the leader manager, not the steps: any leader other than NONE finishes it.
 */
using UnityEngine;

public class TutorialTipLeader : TutorialBase
{
	public TutorialTipLeader()
	{
	}

	public override int GetPriority()
	{
		return 3;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipLeader;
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
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipLeader))
		{
			return false;
		}
		// Both conditions must hold; a built lounge with a leader already chosen leaves the tip
		// not ready.
		if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.LEADERS_LOUNGE) && LeaderManager.Instance.Leader == UnitTypes.NONE)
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
		return LeaderManager.Instance.Leader != UnitTypes.NONE;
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
			// Returns early outside the stronghold or once the guide has been displayed, so the
			// guide is shown once.
			if (!TutorialsManager.Instance.InPlayerStronghold() || this.CurrentDisplayedStep >= this.CurrentTutorialStep)
			{
				return;
			}
			TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342474), false, string.Empty);
			this.CurrentDisplayedStep = this.CurrentTutorialStep;
			this.AdvanceStep();
		}
	}
}
