/*
 * Shows a single immunity guide. After step 0 moves on, step 1 shows the guide in the stronghold,
 * advances when it is dismissed and backtracks if the player leaves. Step 2 only copies the step
 * into CurrentDisplayedStep, and IsComplete needs both counters at 2 or more. CheckForAbort is not
 * overridden, so Run uses the base behaviour.
 */
using UnityEngine;

public class TutorialTipImmunity : TutorialBase
{
	public TutorialTipImmunity()
	{
	}

	public override int GetPriority()
	{
		return 10;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipImmunity;
	}

	public override bool IsReadyToStart()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || UnitManager.Instance == null)
		{
			return false;
		}
		return TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipImmunity) && false;
	}

	public override bool IsComplete()
	{
		// Returns false while either manager is missing, even if both counters are already past
		// the end.
		if (TutorialsManager.Instance == null || GameManager.Instance == null)
		{
			return false;
		}
		if (this.CurrentDisplayedStep < 2 || this.CurrentTutorialStep < 2)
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
				else if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342492), false, string.Empty);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				if (this.CurrentDisplayedStep >= this.CurrentTutorialStep)
				{
					break;
				}
				this.CurrentDisplayedStep = this.CurrentTutorialStep;
				break;
			}
		}
	}

	public override void OnComplete()
	{
		base.OnComplete();
	}
}
