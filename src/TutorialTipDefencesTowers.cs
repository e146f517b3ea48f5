/*
 * Runs a per-frame step machine that walks the player through the defensive towers in their
 * stronghold. Run first checks for abort, then waits until AllowRunFromTime, then acts on
 * CurrentTutorialStep. Each step either advances on its trigger (a dismissed guide, or the
 * building info window opening), backtracks when the player leaves the stronghold, or shows its
 * guide or highlight once. Showing it is recorded in CurrentDisplayedStep so it does not repeat
 * every frame. IsComplete needs both counters at 5 or more with the player in the stronghold.
 */
using UnityEngine;

public class TutorialTipDefencesTowers : TutorialBase
{
	public TutorialTipDefencesTowers()
	{
	}

	public override int GetPriority()
	{
		return 8999;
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
		// Both counters must reach 5: CurrentTutorialStep at 5 is not enough until step 5 of Run
		// has copied it into CurrentDisplayedStep.
		if (!TutorialsManager.Instance.InPlayerStronghold() || this.CurrentTutorialStep < 5 || this.CurrentDisplayedStep < 5)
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
		// Gives way to any tutorial with a priority above 8999. Leaving the stronghold does not
		// abort here; the steps backtrack instead.
		if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(this.GetPriority()))
		{
			this.Abort();
		}
	}

	public override void Run()
	{
		// Abort is checked before the time gate, so a higher-priority tutorial can interrupt even
		// while the run is still delayed.
		this.CheckForAbort();
		if (UnityEngine.Time.time < this.AllowRunFromTime)
		{
			return;
		}
		switch (this.CurrentTutorialStep)
		{
			case 0:
			{
				// Step 0 does nothing but call AdvanceStep, so the first visible step comes after
				// it.
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				// The shared query struct is cleared before its element is set, so no field left
				// by another step or frame affects the click check.
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				// Advances only when the guide is dismissed while the radial menu is the open
				// panel; a dismissal with another panel open falls through to the other branches.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU && TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
				{
					this.AdvanceStep();
				}
				else if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// After a backtrack the guide text is not shown again, but the tower highlight
					// below still is.
					if (!this.BacktrackedStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342732), false, string.Empty);
					}
					// Only the first built type in the order archer, cannon, voodoo, anti-air is
					// highlighted. For example, with cannon and voodoo towers built, the cannon
					// tower is chosen. With none built, nothing is highlighted, but the step is
					// still marked displayed.
					if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.ARCHER_TOWER))
					{
						this.toHighlight.Clear();
						this.toHighlight.element = eHLElement.BUILDING;
						this.toHighlight.buildingType = eBuildingType.ARCHER_TOWER;
						TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					}
					else if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.CANNON_TOWER))
					{
						this.toHighlight.Clear();
						this.toHighlight.element = eHLElement.BUILDING;
						this.toHighlight.buildingType = eBuildingType.CANNON_TOWER;
						TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					}
					else if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.VOODOO_TOWER))
					{
						this.toHighlight.Clear();
						this.toHighlight.element = eHLElement.BUILDING;
						this.toHighlight.buildingType = eBuildingType.VOODOO_TOWER;
						TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					}
					else if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.ANTI_AIR_TOWER))
					{
						this.toHighlight.Clear();
						this.toHighlight.element = eHLElement.BUILDING;
						this.toHighlight.buildingType = eBuildingType.ANTI_AIR_TOWER;
						TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					}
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
					this.AdvanceStep();
				}
				else if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					if (!this.BacktrackedStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342757), false, string.Empty);
					}
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 3:
			{
				// Step 3 advances once the building info window is open; until then the radial
				// info button is highlighted, once.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BUILDING_INFO_WINDOW)
				{
					this.AdvanceStep();
				}
				else if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 4:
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
					if (!this.BacktrackedStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342658), false, string.Empty);
					}
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 5:
			{
				// Step 5 only brings CurrentDisplayedStep level with the step, which is what lets
				// IsComplete return true.
				if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}
}
