using UnityEngine;

/// <summary>
/// The special gift a player leaves in a friend's stronghold: placed from the gift item
/// (rewardItem), it carries the giver in its data.
/// </summary>
public class BuildingSpecialGift : Building
{
	[HideInInspector]
	public SpecialGiftItem rewardItem = null;
}
