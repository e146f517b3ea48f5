using UnityEngine;

/// <summary>
/// Handles the instant-finish button in a building's radial menu. On click it finds the RadialMenu
/// two levels up, finishes the first pending job in a fixed order, marks the background green and
/// closes the menu.
/// </summary>
public class FinishConstruction : MonoBehaviour 
{
	public GameObject backgroundImage;
	private Vector3 scale = Vector3.zero;
	
	void Start ()
	{
		UIPlaySound sound = GetComponent<UIPlaySound>();
		if(sound) {
			// Loaded here, and again on click if the clip is still missing, so the button sound is
			// set before it plays.
			sound.audioClip = Instantiate( Resources.Load("Common/Sounds/SFX_button") ) as AudioClip;
		}
	}
	
	void OnClick()
	{
		processInstantFinishHandler();
	}
	
	
	private void processInstantFinishHandler()
	{
		if(!transform.parent) {
			return;
		}
		UIPlaySound sound = GetComponent<UIPlaySound>();
		if(sound && sound.audioClip == null) {
			sound.audioClip = Instantiate( Resources.Load("Common/Sounds/SFX_button") ) as AudioClip;
		}
		
		RadialMenu parent = transform.parent.parent.GetComponent<RadialMenu>();
		if(parent) {
			
			// Only the first matching case runs: building upgrade, then unit hiring, then an
			// active raid mission, then alchemist brews ahead of alchemist consumable upgrades,
			// and last blacksmith unit upgrades.
			if(parent.Building.Upgrading) {
				
				parent.Building.InstantFinishUpgrade();
				
			} else if(parent.Building.CanHireUnits()) {
				
				Building building = parent.Building;
				// The building reference is passed by ref, so it is first copied into a local
				// variable.
				UnitManager.Instance.InstantHireUnitsFrom(ref building);
				
			} else if(parent.Building.Data != null && parent.Building.Data.ActiveRaidMission != null) {
				
				parent.Building.Data.InstantFinishRaidMission();
				
			}
			else if(parent.Building.buildingType == eBuildingType.MAD_ALCHEMIST)
			{
				if(UnitManager.Instance.IsAnyConsumableBeingBrewed())
				{
					UnitManager.Instance.InstantFinishConsumableBrews();
				}
				else
				if(UnitManager.Instance.IsAnyConsumableBeingUpgraded())
				{
					UnitManager.Instance.InstantFinishConsumableUpgrades();
				}
			}
			else if(parent.Building.buildingType == eBuildingType.BLACKSMITH)
			{
				if(UnitManager.Instance != null && UnitManager.Instance.IsAnyUnitBeingUpgraded())
				{
					UnitManager.Instance.InstantFinishUpgrade();
					parent.Building.PlayInstaFinishParticles();
				}
			}
		}
		
		if(backgroundImage) {
			UISprite sprite = backgroundImage.GetComponent<UISprite>();
			if(sprite) sprite.spriteName = "background_green_top";
		}
		
		// The menu closes even when no case matched.
		if(parent) parent.Close();
	}
}
