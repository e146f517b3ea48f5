/*
 * A tower that slows every player soldier within its range while it attacks, and shows a child
 * effect between AttackStarted and AttackEnded.
 */
using UnityEngine;

public class VoodooTower : BaseTower
{

	private GameObject effect;

	protected override void AttackStarted()
	{
		Object prefab = Resources.Load ("FX/Tower/Voodoo/FX_tower_voodoo");
		if(prefab)
		{
			effect = Instantiate(prefab, cachedTransform.position, cachedTransform.rotation) as GameObject;
			effect.transform.parent = transform;
		}
	}

	protected override void AttackEnded()
	{
		if(effect)
		{
			GameObject.Destroy(effect);
		}
	}

	protected override void Attack()
	{
		if (SquadManager.Instance.RetreatOrderGiven) return;
		foreach(BaseSoldierAI player in BaseSoldierAI.PlayerInstances)
		{
			if(Mathf.Abs(Vector3.Distance(transform.position, player.transform.position)) <= BaseBuilding.Data.Range)
			{
				// Damage acts as a slowing percentage: Damage 30 gives a factor of (100 - 30) /
				// 100 = 0.7, passed together with FireRate.
				player.Slowdown((100 - BaseBuilding.Data.Damage) / 100f, BaseBuilding.Data.FireRate);
			}
		}
	}
}
