/*
 * Binds one NGUI panel to the enum value naming which screen it is.
 */
using UnityEngine;
using System;

/// <summary>
/// Being serializable lets Unity store and edit both public fields, as in the inspector.
/// </summary>
[System.Serializable]
public class PanelContainer
{
	public UIPanel panel;
	public ContainerID ID;

	public enum ContainerID
	{
		/// <summary>
		/// NONE is 0, so an unset ID reads as NONE; later members count up implicitly: MAIN_MENU 1,
		/// HUD 2.
		/// </summary>
		NONE = 0, 
			MAIN_MENU, 
			HUD, 
			SETTINGS, 
			CONSTRUCTION_MENU, 
			MAP, 
			DOLLAR_SHOP, 
			COLONY_CONQUERED, 
			COLLECTABLE_RUM, 
			TUTORIAL_PANEL, 
			IMPORTANT_MESSAGE, 
			BUILDING_INFO_WINDOW, 
			LEVEL_UP, 
			COLLECT_MESSAGE, 
			YESNO, 
			NAVAL_VICTORY, 
			NAVAL_DEFEAT, 
			CHEATS, 
			WIPSCREEN, 
			HELP_SCREEN, 
			RADIAL_MENU, 
			CHAT_WINDOW, 
			ATTACK_NOTICE, 
			CARD_GAME, 
			MAP_MENU, 
			TOPLISTS, 
			BATTLELOG, 
			BATTLE_MENU, 
			RANDOM_PVP_BATTLE, 
			LEAGUE_MENU, 
			FACEBOOKLOGIN, 
			USESKULLSDIALOG, 
			OFFER, 
			INTRO, 
			BROADCAST_MESSAGE, 
			CREATE_BROADCAST_MESSAGE, 
			MISSIONS_PANEL,
			RANDOM_RANKED_BATTLE,
			LEAVE_MESSAGE,
			RECEIVE_MESSAGE,
			SPECIAL_SHOP,
			TUTORIAL_COMPLETE,
			SHOW_ME_HOW,
			PLAYERPROFILE,
			GANGPROFILE,
			WINDOW_FRAME,
			SOCIAL_HUB,
			SEND_GIFT,
			RECEIVE_GIFT,
			DONATE_CONSUMABLE,
			BEGIN_RAID,
			/// <summary>
			/// Unity saves enums as integers, so new screens go after this one; inserting earlier
			/// shifts saved IDs.
			/// </summary>
			PEARL_SHOP,
			DIALOG
	}
}
