/*
 * Guides the player to daily missions in steps driven by repeated Run calls. It highlights the
 * battle log button, then waits until the in-game panel is no longer the HUD, clears the highlight
 * and ends.
 */
using UnityEngine;

public class ShowMeHowOpenDailyMissions : ShowMeHowBase
{
	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.OpenDailyMissions;
	}

	public override bool ShouldAbort()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null)
			return true;
		
		return false;
	}
	
	public override void Run()
	{
		if (Time.time < _allowRunFromTime)
			return;
		
		if (ShouldAbort())
		{
			Abort();
			return;
		}
		
		
		switch (_step)
		{
		case 0:
			
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.BATTLE_LOG_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			
			AdvanceStep();
			
			break;
			
		case 1:
			
			// Any panel other than the HUD counts as the player having followed the highlight.
			if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.HUD)
			{
				ClearHighlights();
				AdvanceStep();
			}
			
			break;
			
		default:
			
			// Steps past the last one end the guide.
			Abort();
			
			break;
		}
	}
}
