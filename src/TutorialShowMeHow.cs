/*
 * Closing tutorial that points the player at the show-me-how button. It starts in the stronghold
 * once no main tutorial is left, shows the guide text until it is dismissed, highlights the
 * button, and finishes once the SHOW_ME_HOW panel is open.
 */
using UnityEngine;

/// <summary>
/// Once the main tutorials are done: the guide points at the show-me-how button. Done when the
/// show-me-how list has been opened.
/// </summary>
public class TutorialShowMeHow : TutorialBase
{
	public override int GetPriority()
	{
		return 1;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.ShowMeHow;
	}

	public override bool IsReadyToStart()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		return TutorialsManager.Instance.InPlayerStronghold() && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo();
	}

	public override bool IsComplete()
	{
		// No case of Run handles step 3, so reaching it after the panel opens in case 2 ends the
		// tutorial.
		return TutorialsManager.Instance != null && this.CurrentTutorialStep >= 3;
	}

	public override void PrepareFirstRun()
	{
		base.StartDelay = 1f;
		base.StartTime = Time.time;
		base.ShouldAbort = false;
		base.CurrentTutorialStep = 0;
	}

	/// <summary>
	/// This tutorial has priority 1, against the 10000 of the building tutorials, so one of those
	/// becoming ready aborts it.
	/// </summary>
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
		if (Time.time < base.AllowRunFromTime)
		{
			return;
		}
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Step 0 shows nothing and moves straight on, so the guide appears on a later Run.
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
					TutorialsManager.Instance.ShowTutorialGuide("TUT_SHOW_ME_HOW_01", false, string.Empty);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.SHOW_ME_HOW)
				{
					// Highlights are cleared before advancing so the show-me-how highlight does
					// not stay over the opened panel.
					TutorialsManager.Instance.ClearHighlights();
					this.AdvanceStep();
				}
				else if (base.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.SHOW_ME_HOW;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					base.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}
}
