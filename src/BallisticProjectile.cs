/*
 * Flies the object in an arc toward a target set through Target, which must be assigned after
 * spawning to fix the landing point and a raised aim point. Each frame the aim point sinks toward
 * the landing point while the object moves toward the aim point, which bends the path. Explode
 * runs near the landing point, and the object is destroyed at or below height zero.
 */
using UnityEngine;

public class BallisticProjectile : MonoBehaviour 
{
	protected Vector3 finalTargetPosition;
	protected Vector3 targetPosition;
	protected GameObject target;

	protected Transform cachedTransform;
	
	[System.NonSerialized]
	public GameObject Instigator;
	
	protected int damage;
	public int Damage
	{
		get{return damage;}
		set{damage = value;}
	}
	
	protected bool damagePlayerUnits;
	public bool DamagePlayerUnits
	{
		get{return damagePlayerUnits;}
		set{damagePlayerUnits = value;}
	}
	
	protected float speed = 10;
	protected float heightMultiplier = 1.5f;
	
	protected bool damageBuildings = true;
	public bool DamageBuildings
	{
		get{return damageBuildings;}
		set{damageBuildings = value;}
	}
		
	protected float splashRadius = 1.5f;
	public float SplashRadius
	{
		get{return splashRadius;}
		set{splashRadius = value;}
	}
	
	public GameObject Target
	{
		get
		{
			return target;
		}
		
		set
		{
			target = value;
			if(target!=null)
			{
				finalTargetPosition = target.transform.position;
				targetPosition = finalTargetPosition;
				var targetDistance = Vector3.Distance(transform.position, targetPosition);
				// Example: a target 10 units away with heightMultiplier 1.5 puts the aim point 15
				// units above it.
				targetPosition.y += targetDistance * heightMultiplier;
			
				transform.LookAt(targetPosition);
			}
			else
			{
				Destroy(gameObject);
			}
			
		}
	}
	
	void Awake()
	{
		cachedTransform = transform;	
	}
		
	void Update () 
	{		
		var step = speed * Time.deltaTime;
		
		// The aim point moves 1.5 times the projectile's step, so it reaches the landing point
		// before the projectile and the path curves down.
		targetPosition = Vector3.MoveTowards(targetPosition, finalTargetPosition, step * heightMultiplier);
	
		cachedTransform.position = Vector3.MoveTowards(cachedTransform.position, targetPosition, step);
		
		// With splashRadius 1.5, this triggers within 0.495 units of the landing point; a radius
		// of zero never explodes.
		if((splashRadius > 0)
		   &&(Vector3.Distance(cachedTransform.position, finalTargetPosition)<=(splashRadius * 0.33f)))
		{
			Explode();
		}
		
		
		if(cachedTransform.position.y <= 0)
		{
			Destroy(gameObject);			
		}		
	}
	
	protected virtual void Explode()
	{
	}
	
}
