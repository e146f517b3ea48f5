/*
 * Sets up the battle menu. Awake shows the locked-PvP overlay when the player has no lighthouse
 * and greys the league background when league opt-in is off. Start hides eight HUD elements, and
 * OnDestroy shows again each of those that is unlocked. The hide list in Start and the show list
 * in OnDestroy must stay in step, or an element stays hidden after the menu closes.
 */
using UnityEngine;

public class BattleAhoiMenu : MonoBehaviour
{
	public GameObject _leagueButton;
	public GameObject _pvpButtonLocked;
	public GameObject _mapButton;
	public UISprite _leagueBG;
	public UILabel _leagueText;
	#region Unity Lifecycle
	private void OnDestroy()
	{
		if(HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
		{
			HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
		}
		if(HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
		{
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
		}
		if(HUDElement.IsUnlocked(eHUDElement.TOPLIST))
		{
			HUDElement.ShowElement(eHUDElement.TOPLIST);
		}
		if(HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
		{
			HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
		}
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
		{
			HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
		}
		if(HUDElement.IsUnlocked(eHUDElement.SETTINGS))
		{
			HUDElement.ShowElement(eHUDElement.SETTINGS);
		}
		if(HUDElement.IsUnlocked(eHUDElement.CHAT))
		{
			HUDElement.ShowElement(eHUDElement.CHAT);
		}
		if(HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
		{
			HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
		}
	}

	/// <summary>
	/// Runs before Start, so the lock overlay and league tint are set before the HUD is hidden.
	/// </summary>
	void Awake()
	{
		// determine if I should show or hide the lighthouse because I dont have one
		bool  hasLighthouse = BuildingManager.Instance.HasLighthouse();
		
		if (hasLighthouse) 		
		{
			_pvpButtonLocked.SetActive(false);
		}
		else
		{
			_pvpButtonLocked.SetActive(true);
		}

		// Colorize league button
		if (GameManager.Instance._leagueOptin)
		{
			_leagueBG.color = Color.white;
		}
		else
		{
			_leagueBG.color = Color.grey;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// These elements are hidden whether they are unlocked or not.
		HUDElement.HideElement(eHUDElement.BLACK_MARKET);
		HUDElement.HideElement(eHUDElement.CONSTRUCTION);
		HUDElement.HideElement(eHUDElement.TOPLIST);
		HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
		HUDElement.HideElement (eHUDElement.BATTLE_LOG);
		HUDElement.HideElement (eHUDElement.SETTINGS);
		HUDElement.HideElement (eHUDElement.CHAT);
		HUDElement.HideElement (eHUDElement.PEARL_SHOP);
	}
	#endregion
}
