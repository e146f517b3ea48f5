/*
 * Drives a short step machine that unlocks and reveals the defensive points HUD element and
 * highlights it until the construction menu opens. It then shows a guide until that guide is
 * dismissed. CheckForAbort also aborts when the player leaves the stronghold, so, unlike the tower
 * tip, these steps have no backtrack branch. IsComplete needs both counters at 7 or more, and case
 * 7 of Run is what brings CurrentDisplayedStep level with the step.
 */
using UnityEngine;

public class TutorialTipDefencesUnlocked : TutorialBase
{
	public TutorialTipDefencesUnlocked()
	{
	}

	public override int GetPriority()
	{
		return 9000;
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
		if (!TutorialsManager.Instance.InPlayerStronghold() || this.CurrentTutorialStep < 7 || this.CurrentDisplayedStep < 7)
		{
			return false;
		}
		return true;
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
		// Both checks run in the same call, so Abort can be called twice in one frame.
		if (!TutorialsManager.Instance.InPlayerStronghold())
		{
			this.Abort();
		}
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
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Unlocking and showing the element first gives the highlight in step 1 a visible
				// target.
				HUDElement.Unlock(eHUDElement.DEFENSIVE_POINTS);
				HUDElement.ShowElement(eHUDElement.DEFENSIVE_POINTS);
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				// Opening the construction menu advances whether or not the highlight has been
				// shown yet.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.CONSTRUCTION_MENU)
				{
					this.AdvanceStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.DEFENSIVE_POINTS;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
				{
					// Passes 5 to AdvanceStep rather than using the plain form; the switch has no
					// case for steps 3 to 6.
					this.AdvanceStep(5);
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					if (!this.BacktrackedStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342691), false, string.Empty);
					}
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 7:
			{
				if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}

	public override void OnComplete()
	{
		base.OnComplete();
		// Completion unlocks defensive points again and also unlocks immunity, which the run steps
		// never touch.
		HUDElement.Unlock(eHUDElement.DEFENSIVE_POINTS);
		HUDElement.Unlock(eHUDElement.IMMUNITY);
	}
}
