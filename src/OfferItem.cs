/*
 * Fills one offer entry in the UI from a reward. Init writes the reward's name into the label when
 * present, then SetImage chooses an atlas and sprite name by reward type. Building rewards derive
 * the sprite name from the building type, leaders ask UnitManager, and resource boosts pick
 * between two sprites by currency.
 */
using UnityEngine;

public class OfferItem : MonoBehaviour {
	public UILabel Label;
	public UISprite Image;

	public void Init(OffersManager.Reward reward){
		if (Label) {
			Label.text = reward.GetName();
		}
		
		SetImage(reward);
	}

	void SetImage(OffersManager.Reward reward){
		// Without a sprite there is nothing to set, so the atlas loads below are skipped.
		if (!Image) {
			return;
		}

		UIAtlas buildingAtlas, utilityAtlas;

		// All five atlas prefabs are loaded on every call, whatever the reward type; a missing
		// prefab leaves its atlas null.
		GameObject skullObject = Resources.Load(StringTable.LookupString(-1075475810)) as GameObject;
		GameObject utilityObject = Resources.Load(StringTable.LookupString(-1075475738)) as GameObject;
		GameObject immunityObject = Resources.Load(StringTable.LookupString(-1075475764)) as GameObject;
		GameObject buildingObject = Resources.Load(StringTable.LookupString(-1075513862)) as GameObject;
		GameObject leaderObject = Resources.Load(StringTable.LookupString(-1075513920)) as GameObject;
		UIAtlas skullAtlas = null; 
		utilityAtlas = null;
		UIAtlas immunityAtlas = null; 
		buildingAtlas = null;
		UIAtlas leaderAtlas = null;

		if(skullObject != null){ skullAtlas = skullObject.GetComponent<UIAtlas>();}
		if(utilityObject != null){ utilityAtlas = utilityObject.GetComponent<UIAtlas>();}
		if(immunityObject != null){ immunityAtlas = immunityObject.GetComponent<UIAtlas>();}
		if(buildingObject != null){ buildingAtlas = buildingObject.GetComponent<UIAtlas>();}
		if(leaderObject != null){ leaderAtlas = leaderObject.GetComponent<UIAtlas>();}

		// Reward types without a case leave the sprite unchanged.
		switch(reward.Type){
		case OffersManager.RewardType.SKULLS:
			Image.spriteName = StringTable.LookupString(-1075466325);
			Image.atlas = skullAtlas;
			break;
		case OffersManager.RewardType.FILL_UP:
			Image.atlas = utilityAtlas;
			Image.spriteName = StringTable.LookupString(-1075513902);
			break;

		case OffersManager.RewardType.BUILDING_UPGRADE:
			Image.spriteName = ConvertBuildingtoSprite(reward.GetBuilding());
			Image.atlas = buildingAtlas;
			break;

		case OffersManager.RewardType.CARPENTER_UPGRADE:
			// Carpenter upgrades always use the carpenter's sprite rather than the reward's
			// building.
			Image.spriteName = ConvertBuildingtoSprite(eBuildingType.CARPENTER);
			Image.atlas = buildingAtlas;
			break;

		case OffersManager.RewardType.DECORATIVE_BUILDING:
			Image.spriteName = ConvertBuildingtoSprite(reward.GetBuilding());
			Image.atlas = buildingAtlas;
			break;

		case OffersManager.RewardType.UNLOCK_LEADER:
			Image.spriteName = UnitManager.Instance.GetLeaderSprite(reward.GetLeader());
			Image.atlas = leaderAtlas; 
			break;

		case OffersManager.RewardType.RESOURCE_BOOST:
			Image.atlas = utilityAtlas;
			// GOLUM_DUST boosts get their own sprite; every other currency shares the second one.
			if(reward.GetBoostCurrency() == LeaderItem.CurrencyType.GOLUM_DUST){
				Image.spriteName = StringTable.LookupString(-1075513794);
			}
			else{
				Image.spriteName = StringTable.LookupString(-1075513853);
			}
			break;

		case OffersManager.RewardType.IMMUNITY:
			Image.spriteName = StringTable.LookupString(-1075461861);
			Image.atlas = immunityAtlas;
			break;
		}
	}

	string ConvertBuildingtoSprite(eBuildingType buildingType){
		// The enum name in lower case plus a fixed suffix, so CARPENTER becomes carpenter followed
		// by that suffix.
		return buildingType.ToString().ToLower() + StringTable.LookupString(-1075464463);
	}
}
