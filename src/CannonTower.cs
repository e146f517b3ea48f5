/*
 * A tower that fires cannonballs at its target. The prefab is loaded once into a static field that
 * every instance shares. Attack aims the gun, shows muzzle smoke and spawns a ball. The ball's
 * targets and damage are then set from the owning building.
 */
using UnityEngine;

public class CannonTower : BaseTower
{   
    private static Object projectile = null;
	
	public override void Start()
    {
        base.Start();
        
        if (projectile == null)
		{
			projectile = Resources.Load("CannonBall");
		}
    }
    
    protected override void Attack()
    {
        if(!Target)
            return;
        
        // No shot, sound or projectile happens once a retreat has been ordered.
        if (SquadManager.Instance.RetreatOrderGiven) return;
        PlaySound("v2_air_mortar_shot");
        
		Transform shootFrom = GunBone;
		Transform smokeDir;
		
		if (ShootBase != null)
		{
			smokeDir = ShootBase;
		}
		else
		{
			smokeDir = GunBone;
		}
		
		if(shootFrom == null)
		{
			shootFrom = cachedTransform;
		}
		
        // Aiming is done only for a real gun bone, so the fallback tower transform is never
        // rotated here.
        if (GunBone != null)
		{
			shootFrom.LookAt(Target.transform.position);
		}
        

		if (smokeDir)
		{
			smokeDir.LookAt(Target.transform.position);
			// The smoke transform is turned 180 degrees so that its forward direction points away
			// from the target before the smoke particle is spawned.
			smokeDir.Rotate(0,180,0);
			ParticleManager.sharedInstance.SpawnParticle("CannonShot",smokeDir.position,smokeDir.forward,1.0f);
		}
     
        
        if (projectile)
		{
			GameObject go = Instantiate(projectile, shootFrom.position, shootFrom.rotation) as GameObject;
			if (go)
			{
			    CannonBall _cannonBall = go.GetComponent<CannonBall>();
			    if(_cannonBall != null)
			    {
			        _cannonBall.Instigator = BaseBuilding.cachedGameObject;
			        _cannonBall.Target = Target;
			        
			        if(BaseBuilding)
			        {
			            // Player buildings deal full damage. Enemy buildings scale it by the
			            // sights buff, so a buff value of 0.85 turns 100 into 85.
			            float adjust_sights = 1.0f;
			            if(BaseBuilding.enemyBuilding)
			            {
			                adjust_sights = BuffManager.Instance.GetBuffPercentage(false,BuffID.ADJUST_SIGHTS);
			            }
			            // The ball hits player units when an enemy building is uncontrolled, or
			            // when a player building is controlled. A controlled enemy building hits
			            // buildings instead.
			            _cannonBall.DamagePlayerUnits = ((BaseBuilding.IsControlled == false && BaseBuilding.enemyBuilding)
			                || (BaseBuilding.IsControlled == true && BaseBuilding.enemyBuilding == false));
			            _cannonBall.DamageBuildings = BaseBuilding.IsControlled;
			            // The cast truncates, so a base damage of 33 at 0.5 gives 16.
			            _cannonBall.Damage = (int)(BaseBuilding.Data.Damage * adjust_sights);
			        }
			    }
			    // The ball is destroyed after five seconds even if it never explodes.
			    Destroy(go, 5.0f);
			}
		}

    }
}
