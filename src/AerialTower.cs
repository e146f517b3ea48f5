/*
 * Fires homing rockets for a defensive tower: each Attack turns the tower toward its target,
 * spawns a short-lived launch effect and a rocket prefab loaded from Resources, and hands the
 * rocket its instigator, target and damage.
 */
using UnityEngine;

public class AerialTower : BaseTower
{
    public Transform FirePosition;
    protected override void Attack()
    {
        // No shot is fired without a target or once the squad retreat has been ordered.
        if (!Target)
        {
            return;
        }

        if (SquadManager.Instance.RetreatOrderGiven)
        {
            return;
        }

        Object muzzlePrefab = Resources.Load("ArtilleryBlitz_Launch_Missile");
        if (muzzlePrefab)
        {
            Transform t = cachedTransform;
            t.LookAt(Target.transform.position);
            GameObject muzzleVFX = Instantiate(muzzlePrefab, t.position, t.rotation) as GameObject;
            if (muzzleVFX)
            {
                // The launch effect is removed after 5 seconds.
                Destroy(muzzleVFX, 5);
            }
        }

        Object projectilePFX = Resources.Load("AerialTowerRocket");
        if (projectilePFX)
        {
            Transform t = cachedTransform;
            t.LookAt(Target.transform.position);
            GameObject projectile;
            // The rocket starts at FirePosition when one is set, otherwise at the tower's own
            // position.
            if (FirePosition != null)
            {
                projectile = Instantiate(projectilePFX, FirePosition.position, t.rotation) as GameObject;
            }
            else
            {
                projectile = Instantiate(projectilePFX, t.position, t.rotation) as GameObject;
            }

            if (projectile)
            {
                HomingProjectile homingMissile = projectile.GetComponent<HomingProjectile>();
                float damageScale = 1.0F;
                // Only enemy buildings get the ADJUST_SIGHTS multiplier; e.g. Damage 100 with a
                // scale of 1.2 gives 120, truncated to int.
                if (BaseBuilding && BaseBuilding.enemyBuilding)
                {
                    damageScale = BuffManager.Instance.GetBuffPercentage(false, BuffID.ADJUST_SIGHTS);
                }
                if (homingMissile != null)
                {
                    homingMissile.Instigator = BaseBuilding.cachedGameObject;
                    homingMissile.Target = Target.transform;
                    homingMissile.Damage = (int)(BaseBuilding.Data.Damage * damageScale);
                    homingMissile.Shoot(8.0F);
                }
                AudioManager.sharedInstance.PlaySound("TowerRocketShoot", true);
            }
        }

    }
}
