/*
 * Sets up the three donation slots, grog, bombardment and cluster bomb, for the given recipient
 * id. Unassigned slots are skipped.
 */
using UnityEngine;

public class DonateConsumable : MonoBehaviour
{
	public DonationItem GrogItem;

	public DonationItem BombardmentItem;

	public DonationItem ClusterBombItem;

	public void Init(string userId)
	{
		if ((bool)GrogItem)
		{
			GrogItem.Init(PowerupType.GangBottleOfGrog, userId);
		}
		if ((bool)BombardmentItem)
		{
			BombardmentItem.Init(PowerupType.GangBombardment, userId);
		}
		if ((bool)ClusterBombItem)
		{
			ClusterBombItem.Init(PowerupType.GangClusterBomb, userId);
		}
	}
}
