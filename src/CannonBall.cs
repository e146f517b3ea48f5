/*
 * On impact, it deals splash damage at its own position using its instigator and damage flags, and
 * then removes itself.
 */
using UnityEngine;

public class CannonBall : BallisticProjectile
{   
    protected override void Explode()
    {
        new ExplosiveDamage(Instigator, cachedTransform.position, splashRadius, damage, null,2f, "cannon_hit_squad", 375f,!damagePlayerUnits,damageBuildings, -1f, true);
        Destroy(gameObject);
    }
}
