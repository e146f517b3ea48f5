/*
 * Guides the player, once the leaders lounge exists and the leader is not ready, through the
 * lounge's radial menu, its info button and closing the info window. Run aborts on a
 * higher-priority tutorial or on leaving the stronghold, then walks steps 1 to 7. Each step
 * advances on its trigger or whenever IsLeaderReady() turns true, and most steps backtrack when
 * their context is lost. Three fields carry state between frames for steps 4 and 6. IsComplete
 * needs both counters at 7 with the player in the stronghold.
 */
using UnityEngine;

public class TutorialTipLeaderDied : TutorialBase
{
	/// <summary>
	/// RadialMenu found on the current in-game window during step 4; set to null when that window
	/// has no RadialMenu.
	/// </summary>
	private RadialMenu radialMenu;

	/// <summary>
	/// Whether the last radial menu seen in step 4 belonged to the lounge. It keeps its value on
	/// frames with no window, so a click on such a frame can still count.
	/// </summary>
	private bool isLeadersLoungeMenu;

	/// <summary>
	/// Time the close guide was shown in step 6; -1 means no close-button highlight is pending.
	/// </summary>
	private float closeHintStartTime = -1f;

	public TutorialTipLeaderDied()
	{
	}

	public override int GetPriority()
	{
		return 3;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipLeaderDied;
	}

	public override bool IsReadyToStart()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null)
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold() || !TutorialsManager.Instance.ReadyToStartBuildingBase())
		{
			return false;
		}
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipLeaderDied))
		{
			return false;
		}
		if (!TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.LEADERS_LOUNGE))
		{
			return false;
		}
		// When IsLeaderReady() is true, the tip does not start, and every later step advances at once.
		if (GameManager.Instance.IsLeaderReady())
		{
			return false;
		}
		return true;
	}

	public override bool IsComplete()
	{
		if (TutorialsManager.Instance == null)
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold() || this.CurrentTutorialStep < 7 || this.CurrentDisplayedStep < 7)
		{
			return false;
		}
		return true;
	}

	public override void PrepareFirstRun()
	{
		// Unlike the other tips shown here, the start delay is zero.
		this.StartDelay = 0f;
		this.StartTime = UnityEngine.Time.time;
		this.ShouldAbort = false;
		this.CurrentTutorialStep = 0;
	}

	public override void CheckForAbort()
	{
		// Both checks run, and either one can abort.
		if (TutorialsManager.Instance.IsHigherPriorityReadyToStart(this.GetPriority()))
		{
			this.Abort();
		}
		if (!TutorialsManager.Instance.InPlayerStronghold())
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
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				// A true IsLeaderReady() skips each step without waiting for a click.
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || GameManager.Instance.IsLeaderReady())
				{
					this.AdvanceStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342501), false, string.Empty);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 2:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || GameManager.Instance.IsLeaderReady())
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
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342430), false, string.Empty);
					}
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 3:
			{
				// Advances as soon as any radial menu is open, whichever building it belongs to;
				// step 4 is where the lounge is checked.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU || GameManager.Instance.IsLeaderReady())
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
					this.toHighlight.element = eHLElement.BUILDING;
					this.toHighlight.buildingType = eBuildingType.LEADERS_LOUNGE;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 4:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.RADIAL_INFO_BUTTON;
				UIPanel currentInGameWindow = GUIManager.Instance.GetCurrentInGameWindow();
				bool flag = false;
				// flag ends true only when the current window carries a RadialMenu for the leaders
				// lounge. With no window, flag stays false while isLeadersLoungeMenu keeps its
				// last value.
				if (currentInGameWindow != null)
				{
					if (currentInGameWindow.gameObject.GetComponent<RadialMenu>() != null)
					{
						this.radialMenu = currentInGameWindow.gameObject.GetComponent<RadialMenu>();
						if (this.radialMenu.Building.buildingType == eBuildingType.LEADERS_LOUNGE)
						{
							flag = true;
							this.isLeadersLoungeMenu = true;
						}
						else
						{
							flag = false;
							this.isLeadersLoungeMenu = false;
						}
					}
					else
					{
						this.radialMenu = null;
						flag = false;
					}
				}
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || GameManager.Instance.IsLeaderReady())
				{
					// A click advances only if the last radial menu seen was the lounge's, or the
					// leader is ready; otherwise the click is ignored and the step stays.
					if (this.isLeadersLoungeMenu || GameManager.Instance.IsLeaderReady())
					{
						this.AdvanceStep();
					}
				}
				else if (!TutorialsManager.Instance.InPlayerStronghold() || !flag || GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE)
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					if (flag)
					{
						this.toHighlight.Clear();
						this.toHighlight.element = eHLElement.RADIAL_INFO_BUTTON;
						TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
						this.CurrentDisplayedStep = this.CurrentTutorialStep;
					}
				}
				break;
			}
			case 5:
			{
				this.toCheckAdvancement.Clear();
				this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement) || GameManager.Instance.IsLeaderReady())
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
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342459), false, string.Empty);
					}
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 6:
			{
				// The test is inverted: step 6 advances once the building info window is no longer
				// the current panel, that is, when the player closes it.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BUILDING_INFO_WINDOW || GameManager.Instance.IsLeaderReady())
				{
					this.AdvanceStep();
				}
				else if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342356), false, string.Empty);
					this.closeHintStartTime = UnityEngine.Time.time;
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				else if (this.closeHintStartTime >= 0f && this.closeHintStartTime + 3f <= UnityEngine.Time.time)
				{
					this.closeHintStartTime = -1f;
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.CLOSE_WINDOW_BUTTON;
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
				}
				break;
			}
			case 7:
			{
				// Terminal step: it only levels CurrentDisplayedStep with the step so IsComplete
				// can succeed.
				if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
		}
	}
}
