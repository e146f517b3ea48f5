/*
 * Guides the player toward a PvE raid over repeated Run calls. It highlights the battle menu
 * button and waits for that menu to open, then highlights the map button and waits for the player
 * to leave the battle menu. _step records progress between calls.
 */
using UnityEngine;

public class ShowMeHowRaidPvE : ShowMeHowBase
{
	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.RaidPvE;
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
			_toHighlight.element = eHLElement.BATTLE_MENU_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			
			AdvanceStep();
			
			break;
			
		case 1:
			
			// Opening the battle menu advances the guide. Staying on the HUD keeps it waiting, and
			// any other panel aborts it.
			if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BATTLE_MENU)
			{
				ClearHighlights();
				AdvanceStep();
			}
            else if(GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.HUD)
            {
                Abort();
            }
			
			break;
			
		case 2:
			
			_toHighlight.Clear();
			_toHighlight.element = eHLElement.MAP_BUTTON;
			TutorialsManager.Instance.HighlightElement(ref _toHighlight, true);
			
			AdvanceStep();
			
			break;
			
		case 3:

			// Leaving the battle menu, presumably through the highlighted map button, ends the
			// guidance.
			if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BATTLE_MENU)
			{
				ClearHighlights();
				AdvanceStep();
			}
			
			break;
			
		default:
			
			Abort();
			
			break;
		}
	}
}
