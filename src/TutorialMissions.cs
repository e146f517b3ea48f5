/*
 * Final tutorial. It sets the TUTORIAL_COMPLETED stat, walks the player through opening the
 * missions window and collecting the tutorial mission, shows a guide about daily missions, and
 * then reveals the rest of the HUD. Several steps advance early if the tutorial mission is already
 * fully completed, and steps 1 to 5 backtrack when the player is outside the stronghold.
 * IsComplete needs step 7 reached and displayed plus that mission fully completed, so finishing
 * the steps alone is not enough.
 */
using UnityEngine;


public class TutorialMissions : TutorialBase
{
	public override int GetPriority()
	{
		return 0;
	}

	public override TutorialsManager.Tutorial GetTutorialType()
	{
		return TutorialsManager.Tutorial.Missions;
	}
	
	public override bool IsReadyToStart()
	{
		return false;
	}
	
	public override bool IsComplete()
	{
		if(TutorialsManager.Instance == null || GameManager.Instance == null)
			return false;
		
		if(CurrentDisplayedStep >= 7 && CurrentTutorialStep >= 7 && MissionManager.Instance.IsMissionFullyCompleted(TutorialConstants.TUTORIAL_MISSION_ID))
			return true;
		
		return false;
	}
	
	public override void PrepareFirstRun()
	{
		StartDelay = 1f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
	}

	public override void Run()
	{
		CheckForAbort();
		
		if(Time.time < AllowRunFromTime)
			return;
		
		switch(CurrentTutorialStep)
		{
		case 0:
			// set to complete
			MissionManager.Instance.SetStat(MissionManager.StatsTypes.TUTORIAL_COMPLETED, 1);
			AdvanceStep();
			break;
		case 1:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			// A mission already completed stands in for the guide dismissal; steps 2 and 3 check
			// the same condition.
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement) || MissionManager.Instance.IsMissionFullyCompleted(TutorialConstants.TUTORIAL_MISSION_ID))
			{
				AdvanceStep();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				// show dialog
				TutorialsManager.Instance.ShowTutorialGuide("Check your Missions window, you have something to do there and there's an added reward for completing it.", false, "OK");
				
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 2:
			// check for advance
			if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.MISSIONS_PANEL ||
			MissionManager.Instance.IsMissionFullyCompleted(TutorialConstants.TUTORIAL_MISSION_ID))
			{
				AdvanceStep();
			}
			// check for out of stronghold
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			// set up tutorial
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.MISSION_INDICATOR;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 3:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.MISSION_COLLECT_BUTTON;
			toCheckAdvancement.missionID = TutorialConstants.TUTORIAL_MISSION_ID;
			// Advancing here depends on the mission becoming fully completed, not on a click. The
			// open panel is hidden before moving on.
			if(MissionManager.Instance.IsMissionFullyCompleted(TutorialConstants.TUTORIAL_MISSION_ID))
			{
				GUIManager.Instance.HideCurrentInGamePanel();
				AdvanceStep();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				toHighlight.Clear();
				toHighlight.element = eHLElement.MISSION_COLLECT_BUTTON;
				toHighlight.missionID = TutorialConstants.TUTORIAL_MISSION_ID;
				TutorialsManager.Instance.HighlightElement(ref toHighlight, true);
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 4:
			// check for advance
			if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.MISSIONS_PANEL)
			{
				// delay
				StartDelay = 1f;
				StartTime = Time.time;
				
				AdvanceStep();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			// set up tutorial
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 5:
			// check for advance
			toCheckAdvancement.Clear();
			toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
			if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
			{
				// advance to end and show daily mission timer
				AdvanceStep(2);
				DailyMissionManager.Instance.TutorialEnded();
			}
			else if(!TutorialsManager.Instance.InPlayerStronghold())
			{
				BacktrackStep();
			}
			// set up tutorial
			else if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				TutorialsManager.Instance.ShowTutorialGuide("Sometimes those wayward Scallywags have things for you like... oh I don't know... sweet booty. You'll also receive your daily Mission which renews every day!", false, "Got it");
				
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		case 7:
			if(CurrentDisplayedStep < CurrentTutorialStep)
			{
				// The tracking call and the HUD reveal run once, under the displayed-step guard.
				Nanigans.TrackTutorial(GameManager.Instance.GetPlayerId());
				
				// show final UI
				HUDElement.Unlock(eHUDElement.CHAT);
				HUDElement.ShowElement(eHUDElement.CHAT);
				
				HUDElement.Unlock(eHUDElement.BATTLE_LOG);
				HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
				
				HUDElement.Unlock(eHUDElement.BATTLE_MENU);
				HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
				
				HUDElement.Unlock(eHUDElement.TOPLIST);
				HUDElement.ShowElement(eHUDElement.TOPLIST);
				
				HUDElement.Unlock(eHUDElement.SOCIAL_HUB);
				HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
				
				HUDElement.Unlock(eHUDElement.LEADER_XP);
				HUDElement.ShowElement(eHUDElement.LEADER_XP);
				
				HUDElement.Unlock(eHUDElement.NOTORIETY);
				HUDElement.ShowElement(eHUDElement.NOTORIETY);
				
				// Prefers the button reference held by TutorialsManager. Only without it does the
				// code search the scene for an object named HUDTopLists, and it does nothing if
				// none is found.
				if(TutorialsManager.Instance.topListsButton != null)
					NGUITools.SetActive(TutorialsManager.Instance.topListsButton, true);
				else
				{
					// turn on top lists
					GameObject topLists = GameObject.Find("HUDTopLists");
					if(topLists != null)
						NGUITools.SetActive(topLists, true);
				}
				
				CurrentDisplayedStep = CurrentTutorialStep;
			}
			break;
		}
	}
	
	public override void OnComplete()
	{
		// Unlocks a wider set than step 7, adding black market, pearl shop and immunity. Of these,
		// only pearl shop and immunity are also shown here.
		base.OnComplete();
		
		// show final UI
		HUDElement.Unlock(eHUDElement.CHAT);
		HUDElement.Unlock(eHUDElement.BATTLE_LOG);
		HUDElement.Unlock(eHUDElement.BATTLE_MENU);
		HUDElement.Unlock(eHUDElement.TOPLIST);
		HUDElement.Unlock(eHUDElement.SOCIAL_HUB);
		HUDElement.Unlock(eHUDElement.BLACK_MARKET);
		HUDElement.Unlock(eHUDElement.NOTORIETY);
		HUDElement.Unlock(eHUDElement.LEADER_XP);
		HUDElement.Unlock(eHUDElement.PEARL_SHOP);
		HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
		
		HUDElement.Unlock(eHUDElement.IMMUNITY);
		HUDElement.ShowElement(eHUDElement.IMMUNITY);
		
		// Repeats step 7's top-lists enabling, so it happens even when step 7's setup has not run.
		if(TutorialsManager.Instance.topListsButton != null)
			NGUITools.SetActive(TutorialsManager.Instance.topListsButton, true);
		else
		{
			// turn on top lists
			GameObject topLists = GameObject.Find("HUDTopLists");
			if(topLists != null)
				NGUITools.SetActive(topLists, true);
		}
	}
}
