/*
 * Walks the player to a friend's stronghold to give a gift, one step per Run call. The steps are:
 * highlight the battle menu button, wait for the battle menu, highlight the attack entry, wait for
 * the random PvP screen with its opponent info open, and highlight attack again. Then it waits for
 * the visit to load and highlights the gift, finishing when the gift is selected or the player
 * leaves. Each waiting step treats the expected panel as progress, tolerates the previous panel
 * and aborts on anything else.
 */
using UnityEngine;

public class ShowMeHowGiveGifts : ShowMeHowBase
{
	public override ShowMeHowManager.ShowMeHow GetShowMeHowType()
	{
		return ShowMeHowManager.ShowMeHow.GiveGifts;
	}

	public override bool ShouldAbort()
	{
		if (TutorialsManager.Instance == null || GUIManager.Instance == null || HUDPanel.instance == null)
		{
			return true;
		}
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
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			case 1:	
				// With no panel open, the step keeps waiting. Any panel other than the battle menu
				// aborts.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.BATTLE_MENU)
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
				{
					Abort();
				}
				break;
			case 2:	
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.ATTACK_PLAYER;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			case 3:	
				// Staying on the battle menu keeps waiting. Any other panel aborts.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RANDOM_PVP_BATTLE)
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.BATTLE_MENU)
				{
					Abort();
				}
				break;
			case 4:	
				// Waits on the random PvP screen until its opponent info object is active. Losing
				// the screen, its menu component or the info object aborts.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RANDOM_PVP_BATTLE)
				{
					Abort();
				}
				else
				{
					UIPanel currentAttackMenu = GUIManager.Instance.GetCurrentInGameWindow();
					if (!currentAttackMenu)
					{
						Abort();
						return;
					}
					
					RandomBattleMenu attackMenu = currentAttackMenu.GetComponent<RandomBattleMenu>();
					if (!attackMenu)
					{
						Abort();
						return;
					}
					
					var opponentInfoWindow = attackMenu._opponentInfo;
					if (!opponentInfoWindow)
					{
						Abort();
						return;
					}
					
					if (opponentInfoWindow.activeInHierarchy)
					{
						AdvanceStep();
					}
				}
				break;
			case 5:	
				_toHighlight.Clear();
				// The same attack element is highlighted again, now with the opponent info open.
				_toHighlight.element = eHLElement.ATTACK_PLAYER;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			case 6:	
				// No open panel means the player has left the PvP screen, which counts as
				// progress. Closing only the opponent info aborts.
				if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.NONE)
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RANDOM_PVP_BATTLE)
				{
					Abort();
				}
				else
				{
					UIPanel currentAttackMenu = GUIManager.Instance.GetCurrentInGameWindow();
					if (!currentAttackMenu)
					{
						Abort();
						return;
					}
					
					RandomBattleMenu attackMenu = currentAttackMenu.GetComponent<RandomBattleMenu>();
					if (!attackMenu)
					{
						Abort();
						return;
					}
					
					var opponentInfoWindow = attackMenu._opponentInfo;
					if (!opponentInfoWindow)
					{
						Abort();
						return;
					}
					
					if (!opponentInfoWindow.activeInHierarchy)
					{
						Abort();
					}
				}
				break;
			case 7:	
				// Waits until a friend's stronghold is loaded and the loading screen is hidden.
				// Opening any panel meanwhile aborts.
				if (TutorialsManager.Instance.InFriendStronghold() && !GUIManager.Instance.loadingScreen.gameObject.activeSelf)
				{
					AdvanceStep();
				}
				else if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
				{
					Abort();
				}
				break;
			case 8:	
				_toHighlight.Clear();
				_toHighlight.element = eHLElement.GIFT;
				TutorialsManager.Instance.HighlightElement(ref _toHighlight);
				AdvanceStep();
				break;
			case 9:	
				
				// Opening a panel or leaving the stronghold also ends this step without aborting,
				// as does the gift barrel's selected sprite becoming active.
				if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.NONE || !TutorialsManager.Instance.InFriendStronghold())
				{
					ClearHighlights();
					AdvanceStep();
				}
				else if (HUDPanel.instance)
				{
					GiftBarrelItem giftBarrelItem = HUDPanel.instance.GetComponentInChildren<GiftBarrelItem>();
					if (giftBarrelItem && giftBarrelItem.m_SelectedSprite && giftBarrelItem.m_SelectedSprite.gameObject && giftBarrelItem.m_SelectedSprite.gameObject.activeSelf)
					{
						ClearHighlights();
						AdvanceStep();
					}
				}
				
				break;
			// Any _step past 9 ends the guide.
			default:
				Abort();
				break;
		}
	}
}
