/*
 * Tutorial step machine that introduces gold and rum. PrepareFirstRun tops both currencies up to
 * storage capacity. Run then shows one guide that reveals the currency HUD and, once the guide is
 * dismissed, loads the stronghold level. Each Run call first checks for abort and waits for
 * AllowRunFromTime. A step's setup runs only while CurrentDisplayedStep lags CurrentTutorialStep,
 * and setting the two equal marks the step shown. IsComplete turns true only after step 5 has
 * brought both counters to 5.
 */
using UnityEngine;


public class TutorialIntroducingCurrencies : TutorialBase
{
	private const string StrongholdLevelName = "StrongholdLevel";
	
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
		if(TutorialsManager.Instance == null || GameManager.Instance == null)
			return false;
		
		if(CurrentDisplayedStep >= 5 && CurrentTutorialStep >= 5)
			return true;
		
		return false;
	}
	
	public override void PrepareFirstRun()
	{
		StartDelay = 0.0f;
		StartTime = Time.time;
		ShouldAbort = false;
		CurrentTutorialStep = 0;
		
		// set gold limit
		int currentGold = GameManager.Instance.GetTotalGold();
		int goldSpace = BuildingManager.Instance.GetGoldStorageSpace();
		// This only ever raises gold, never lowers it. With 40 gold and 100 space the difference
		// is -60, so ChangeGold(60, true) brings the total to 100; with 150 gold nothing changes.
		if(currentGold - goldSpace < 0)
			GameManager.Instance.ChangeGold(goldSpace-currentGold, true);
		
		// set rum limit
		int currentRum = GameManager.Instance.GetTotalRum();
		int rumSpace = BuildingManager.Instance.GetRumStorageSpace();
		// Rum follows the same top-up rule as gold.
		if(currentRum - rumSpace < 0)
			GameManager.Instance.ChangeRum(rumSpace-currentRum, true);
		
		TutorialsManager.Instance.SetProgress(1, 0.66f);
	}
	
	public override void Run()
	{
		CheckForAbort();
		
		if(Time.time < AllowRunFromTime)
			return;
		
		switch(CurrentTutorialStep)
		{
			case 0:
				AdvanceStep();
				break;
			case 1:
				toCheckAdvancement.Clear();
				toCheckAdvancement.element = eHLElement.GUIDE_DISMISSED_BUTTON;
				if(TutorialsManager.Instance.IsElementClicked(ref toCheckAdvancement))
				{
					// Dismissal moves on toward the stronghold load. Case 5 is the only later step
					// this switch handles, and no case exists for steps 2 to 4.
					AdvanceStep(4);
				}
				else if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					TutorialsManager.Instance.ShowTutorialGuide("Unlike Treasure which takes time to produce, starting at 100 each, Gold and Rum will be merged into your Stronghold immediately and are used for almost everything in the game. ", true, "Nice");
					
					HUDElement.Unlock(eHUDElement.GOLD);
					HUDElement.ShowElement(eHUDElement.GOLD);
					HUDElement.Unlock(eHUDElement.RUM);
					HUDElement.ShowElement(eHUDElement.RUM);
					HUDElement.Unlock(eHUDElement.SKULLS);
					HUDElement.ShowElement(eHUDElement.SKULLS);
					HUDElement.Unlock(eHUDElement.CARPENTERS);
					HUDElement.ShowElement(eHUDElement.CARPENTERS);
					
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
			case 5:
				// track
				EventManager.Instance.AddAPIEvent(PirateEventCreator.FirstTimeExperience(401, "TUTORIAL Seizing", "Ye'll be needing a better purse to store all that gold."));
				if(CurrentDisplayedStep < CurrentTutorialStep)
				{
					GUIManager.Instance.HideCurrentInGamePanelImmediate();
					GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
					// The level load happens once, under the displayed-step guard. Marking step 5
					// displayed right after it is what satisfies IsComplete.
					GameManager.Instance.LoadLevel(StrongholdLevelName, LevelType.STRONGHOLD);
					CurrentDisplayedStep = CurrentTutorialStep;
				}
				break;
		}
	}

	public override void OnComplete()
	{
		// Repeats step 1's unlock and show, so the four HUD elements end up visible even if step
		// 1's setup never ran.
		HUDElement.Unlock(eHUDElement.GOLD);
		HUDElement.Unlock(eHUDElement.RUM);
		HUDElement.Unlock(eHUDElement.SKULLS);
		HUDElement.Unlock(eHUDElement.CARPENTERS);
		
		HUDElement.ShowElement(eHUDElement.GOLD);
		HUDElement.ShowElement(eHUDElement.RUM);
		HUDElement.ShowElement(eHUDElement.SKULLS);
		HUDElement.ShowElement(eHUDElement.CARPENTERS);
		
		TutorialsManager.Instance.SetProgress(1, 1f);
	}
}
