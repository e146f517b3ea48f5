/*
 * Shows a broadcast message and hides ten HUD buttons while the panel exists. Start hides them,
 * and OnDestroy brings back only those that HUDElement reports as unlocked, so locked ones stay
 * hidden.
 */
using UnityEngine;

public class BroadcastMessagesPanel : MonoBehaviour
{
	public UILabel _message;
	
	internal void SetMessageText( string text )
	{
		// Turns each literal backslash-n pair in the text into a real line break.
		_message.text = text.Replace(@"\n", "\n");
	}

	void Start ( )
	{	
		HUDElement.HideElement ( eHUDElement.BLACK_MARKET );	
		HUDElement.HideElement ( eHUDElement.CONSTRUCTION );
		HUDElement.HideElement ( eHUDElement.TOPLIST );
		HUDElement.HideElement ( eHUDElement.SOCIAL_HUB );
		HUDElement.HideElement ( eHUDElement.BATTLE_MENU );
		HUDElement.HideElement ( eHUDElement.MAP );
		HUDElement.HideElement ( eHUDElement.BATTLE_LOG );
		HUDElement.HideElement ( eHUDElement.SETTINGS );
		HUDElement.HideElement ( eHUDElement.CHAT );
		HUDElement.HideElement ( eHUDElement.PEARL_SHOP );
	}
	
	void OnDestroy()
	{
		// This list must match the one in Start, or an element hidden there is never shown again.
		if( HUDElement.IsUnlocked ( eHUDElement.BLACK_MARKET ) )	HUDElement.ShowElement ( eHUDElement.BLACK_MARKET );	
		if( HUDElement.IsUnlocked ( eHUDElement.CONSTRUCTION ) )	HUDElement.ShowElement ( eHUDElement.CONSTRUCTION );
		if( HUDElement.IsUnlocked ( eHUDElement.TOPLIST ) ) 		HUDElement.ShowElement ( eHUDElement.TOPLIST );
		if( HUDElement.IsUnlocked ( eHUDElement.SOCIAL_HUB ) ) 		HUDElement.ShowElement ( eHUDElement.SOCIAL_HUB );
		if( HUDElement.IsUnlocked ( eHUDElement.BATTLE_MENU ) ) 	HUDElement.ShowElement ( eHUDElement.BATTLE_MENU );
		if( HUDElement.IsUnlocked ( eHUDElement.MAP ) ) 	HUDElement.ShowElement ( eHUDElement.MAP );
		if( HUDElement.IsUnlocked ( eHUDElement.BATTLE_LOG ) ) 		HUDElement.ShowElement ( eHUDElement.BATTLE_LOG );
		if( HUDElement.IsUnlocked ( eHUDElement.SETTINGS ) ) 		HUDElement.ShowElement ( eHUDElement.SETTINGS );
		if( HUDElement.IsUnlocked ( eHUDElement.CHAT ) ) 			HUDElement.ShowElement ( eHUDElement.CHAT );
		if( HUDElement.IsUnlocked ( eHUDElement.PEARL_SHOP ) ) 		HUDElement.ShowElement ( eHUDElement.PEARL_SHOP );
	}
}
