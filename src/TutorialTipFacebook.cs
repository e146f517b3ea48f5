/*
 * Offers the player a social login in the stronghold once a lighthouse exists and no session is
 * open. The steps wait for a visit to the map view, then show a guide back in the stronghold. They
 * then open the login panel and attach OnLoginChoice to its yes/no event. A successful login sets
 * step 7 in OnSessionOpened, grants the reward and logs an event. Declining or a failed login only
 * advances and is logged as a failure.
 */
using Prime31;
using System;
using UnityEngine;

public class TutorialTipFacebook : TutorialBase
{
	public TutorialTipFacebook()
	{
	}

	public override int GetPriority()
	{
		return 3;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.TipFacebook;
	}

	public override bool IsReadyToStart()
	{
		// The manager instances are null-checked first, so the calls on them below cannot run
		// against a missing instance during startup.
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || BuildingManager.Instance == null)
		{
			return false;
		}
		if (!BuildingManager.Instance.HasLighthouse())
		{
			return false;
		}
		if (!TutorialsManager.Instance.InPlayerStronghold())
		{
			return false;
		}
		// Requires no open panel, so the tip does not start on top of another window.
		if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
		{
			return false;
		}
		bool flag = false;
		// An already valid session leaves nothing to offer, so the tip is not ready.
		flag = FacebookCombo.isSessionValid();
		if (flag)
		{
			return false;
		}
		if (TutorialsManager.Instance.IsTutorialCompelete(TutorialsManager.Tutorial.TipFacebook))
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
		// Needs step 7 in both counters and the player in the stronghold; case 7 of Run keeps the
		// display counter level.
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
				this.AdvanceStep();
				break;
			}
			case 1:
			{
				// Step 1 waits silently for the map view; the guide in step 2 appears only after
				// the player returns to the stronghold.
				if (TutorialsManager.Instance.InMapView())
				{
					this.AdvanceStep();
				}
				break;
			}
			case 2:
			{
				if (TutorialsManager.Instance.InPlayerStronghold())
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
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342622), false, string.Empty);
						this.CurrentDisplayedStep = this.CurrentTutorialStep;
					}
				}
				break;
			}
			case 3:
			{
				// The login panel opens only once, because later frames break out here. The step
				// is then moved only by the login callbacks, not by Run.
				if (this.CurrentDisplayedStep >= this.CurrentTutorialStep)
				{
					break;
				}
				UIPanel uIPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.FACEBOOKLOGIN, true);
				// Texts and the choice handler are attached only when both the panel and its
				// TutorialFacebook component exist; the step is marked displayed either way.
				if (uIPanel)
				{
					TutorialFacebook component = uIPanel.GetComponent<TutorialFacebook>();
					if (component)
					{
						component.SetTitleText(Language.Get(bl.wn(-1075505187), bl.wn(-1075455789)));
						component.SetText(Language.Get(bl.wn(-1075342648), bl.wn(-1075455789)));
						component.SetYesText(Language.Get(bl.wn(-1075470098), bl.wn(-1075472992)));
						component.SetNoText(Language.Get(bl.wn(-1075563421), bl.wn(-1075472992)));
						// Step 3 has no advance of its own in Run; progress comes from
						// OnLoginChoice and the login callbacks it subscribes.
						component.OnYesNoClicked += new Action<bool>(this.OnLoginChoice);
					}
				}
				this.CurrentDisplayedStep = this.CurrentTutorialStep;
				break;
			}
			case 4:
			{
				if (TutorialsManager.Instance.InPlayerStronghold())
				{
					this.toCheckAdvancement.Clear();
					this.toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
					if (TutorialsManager.Instance.IsElementClicked(ref this.toCheckAdvancement))
					{
						// Dismissing this guide jumps straight to step 7, skipping 5 and 6, and
						// sets both counters so IsComplete can succeed at once.
						this.CurrentTutorialStep = 7;
						this.CurrentDisplayedStep = this.CurrentTutorialStep;
					}
					else if (!TutorialsManager.Instance.InPlayerStronghold())
					{
						this.BacktrackStep();
					}
					else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
					{
						TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342546), false, string.Empty);
						this.CurrentDisplayedStep = this.CurrentTutorialStep;
					}
				}
				break;
			}
			case 5:
			{
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.SETTINGS)
				{
					this.AdvanceStep();
				}
				else if (!TutorialsManager.Instance.InPlayerStronghold())
				{
					this.BacktrackStep();
				}
				else if (this.CurrentDisplayedStep < this.CurrentTutorialStep)
				{
					// The settings HUD element is unlocked and shown before it is highlighted, so
					// the highlighted button is visible.
					this.toHighlight.Clear();
					this.toHighlight.element = eHLElement.SETTINGS_BUTTON;
					HUDElement.Unlock(eHUDElement.SETTINGS);
					HUDElement.ShowElement(eHUDElement.SETTINGS);
					TutorialsManager.Instance.HighlightElement(ref this.toHighlight, true);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 6:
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
					TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075342540), false, string.Empty);
					this.CurrentDisplayedStep = this.CurrentTutorialStep;
				}
				break;
			}
			case 7:
			{
				this.CurrentDisplayedStep = this.CurrentTutorialStep;
				break;
			}
		}
	}

	private void OnLoginChoice(bool accepted)
	{
		// Declining calls AdvanceStep without any login attempt.
		if (!accepted)
		{
			this.AdvanceStep();
		}
		else
		{
			// Subscribes to both result events before starting the login, so the result is handled
			// whichever way it arrives.
			FacebookManager.sessionOpenedEvent += new Action(this.OnSessionOpened);
			FacebookManager.loginFailedEvent += new Action<P31Error>(this.OnLoginFailed);
			FacebookCombo.login();
		}
	}

	private void OnSessionOpened()
	{
		this.AdvanceStep();
		// The 30 bonus applies only when GetFacebookID() returns an empty string, for example 100 becomes
		// 130.
		if (GameManager.Instance.GetFacebookID() == string.Empty)
		{
			GameManager instance = GameManager.Instance;
			instance.SetSkulls(instance.GetSkulls() + 30);
		}
		// The reward is marked claimed on every successful session, whether or not the 30 was
		// added.
		GameManager.Instance.SetFacebookRewardClaimed();
		// Whatever AdvanceStep did above, the step is then forced to 7 with both counters equal,
		// the state IsComplete checks for.
		this.CurrentTutorialStep = 7;
		this.CurrentDisplayedStep = this.CurrentTutorialStep;
		EventManager.Instance.AddEvent(PirateEventCreator.FacebookLogin(true));
	}

	private void OnLoginFailed(P31Error error)
	{
		// A failed login only advances and logs a failure event; no reward is given.
		this.AdvanceStep();
		EventManager.Instance.AddEvent(PirateEventCreator.FacebookLogin(false));
	}
}
