/*
 * Tower attack that fires at its current target when firing is not blocked by a squad retreat or a
 * tutorial step. It plays a shot sound, spawns a muzzle flash and launches a PistolBullet. Both
 * prefabs are loaded into static fields shared by every tower of this type, so Start must run
 * before Attack can spawn anything. Each bullet gets the base building as instigator, the tower's
 * target, a flag for damaging player units, and damage scaled by a buff when the tower belongs to
 * the enemy.
 */
using UnityEngine;

public class PistolTower : BaseTower
{
    private static Object muzzleFlashPrefab = null;
    private static Object bulletPrefab = null;

    public override void Start()
    {
        base.Start();
        // Only the first tower to start pays for the load; if a path fails to load, the field
        // stays null and Attack skips that effect.
        if (muzzleFlashPrefab == null)
        {
            muzzleFlashPrefab = Resources.Load("Misc/RiflePopEffect");
        }

        if (bulletPrefab == null)
        {
            bulletPrefab = Resources.Load("Instantiatables/PistolBullet");
        }
    }

    protected override void Attack()
    {
        if (!Target)
        {
            return;
        }

        if (SquadManager.Instance.RetreatOrderGiven)
        {
            return;
        }

        // During TheGreatDefense the tower stays silent until the tutorial manager sets its allow
        // flag.
        if (TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.TheGreatDefense && TutorialsManager.Instance.m_allowTurretToAttack == false)
        {
            return;
        }

        PlaySound("ArwenArrow|TowerPistol");

        // muzzle flash
        if (muzzleFlashPrefab)
        {
            Transform gunTransform = GunBone;
            Transform muzzleFlashTransform;
            // The flash spawns at ShootBase when present, otherwise at GunBone; if both are null,
            // no flash appears.
            if (ShootBase != null)
            {
                muzzleFlashTransform = ShootBase;
            }
            else
            {
                muzzleFlashTransform = GunBone;
            }

            // Falls back to the tower's own transform, but the LookAt below runs only when a gun
            // bone exists, so the tower body is never turned here.
            if (gunTransform == null)
            {
                gunTransform = cachedTransform;
            }

            if (GunBone != null)
            {
                gunTransform.LookAt(Target.transform.position);
            }

            if (muzzleFlashTransform != null)
            {
                muzzleFlashTransform.LookAt(Target.transform.position);
                // This rotates the real bone. When it is GunBone, the bullet step below re-aims it
                // at the target, so the bullet still leaves facing forward.
                muzzleFlashTransform.Rotate(0, 180, 0);
                GameObject obj = Instantiate(muzzleFlashPrefab, muzzleFlashTransform.position, muzzleFlashTransform.rotation) as GameObject;
                if (obj)
                {
                    // The flash instance is removed after five seconds.
                    Destroy(obj, 5f);
                }
            }
        }

        // bullet
        if (bulletPrefab)
        {
            Transform tf = GunBone;
            if (tf == null)
            {
                tf = cachedTransform;
            }

            if (GunBone != null)
            {
                tf.LookAt(Target.transform.position);
            }

            GameObject bullet = Instantiate(bulletPrefab, tf.position, tf.rotation) as GameObject;
            if (bullet)
            {
                PistolBullet pistolBullet = bullet.GetComponent<PistolBullet>();
                if (pistolBullet != null)
                {
                    pistolBullet.Instigator = BaseBuilding.gameObject;
                    pistolBullet.Target = Target;
                    if (BaseBuilding)
                    {
                        float damageMultiplier = 1f;
                        if (BaseBuilding.enemyBuilding)
                        {
                            // Only enemy towers get the buff; player towers keep a multiplier of
                            // 1.
                            damageMultiplier = BuffManager.Instance.GetBuffPercentage(false, BuffID.ADJUST_SIGHTS);
                        }

                        // Control inverts the side. A controlled enemy building spares player
                        // units and a controlled player building hits them; an uncontrolled
                        // building follows enemyBuilding.
                        pistolBullet.DamagePlayerUnits = BaseBuilding.IsControlled ? !BaseBuilding.enemyBuilding : BaseBuilding.enemyBuilding;
                        // Example: base damage 7 with a multiplier of 1.5 gives 10.5, truncated to
                        // 10.
                        pistolBullet.Damage = (int)(BaseBuilding.Data.Damage * damageMultiplier);
                    }
                }

                // The bullet is removed after five seconds even if it never reaches the target.
                Destroy(bullet, 5f);
            }
        }
    }
}
