/*
 * Turns an explosion into its effects: a sound, a pooled particle, area damage to soldiers and
 * buildings, and a camera shake plus shader ripple. The ExplosiveDamage constructor does all the
 * work at once: it picks a particle template, plays the sound, damages soldiers within a flat 2D
 * radius and attackable buildings in range, then calls AddForce on the shared ExplosionRipple.
 * AddForce restarts two coroutines: one shakes the RtsCamera offset, and the other steps the
 * materials' "_Time" value. EventSpawnSound separately plays a named sound when its event fires.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class EventSpawnSound : ObjectEventBase
{
	public string	Filename;

	public EventSpawnSound( GameObject theObjectContainingEvent, bool toDestroyItAfter = true )
		: base( theObjectContainingEvent , toDestroyItAfter)
	{}

	public override void Do( Object theEventBeingDone )
	{
		// Nothing plays if there is no audio manager or the filename is null or empty.
		if( AudioManager.sharedInstance != null && !string.IsNullOrEmpty( Filename ) )
		{
			AudioManager.sharedInstance.PlaySound( Filename , SoundInterruptType.DontInterrupt );
		}
	}
}


public class ExplosionRipple : MonoBehaviour
{
	private IEnumerator	AddForceInternalLocked()
    {
        // isLocked stops a second shake loop from running on top of one already in progress;
        // AddForce clears the flag after stopping the old routine.
        if (isLocked)
            yield break;

        isLocked = true;

        RtsCamera		rtsCamera = null;
        if (Camera.main != null) rtsCamera = Camera.main.GetComponent<RtsCamera>();

        if (null == rtsCamera)
        {
            // The flag is cleared before leaving so a later call can still start a shake.
            isLocked = false;
            yield break;
        }

        while ( bloatingDegree2 > 0 )
        {
            Vector3		offset = rtsCamera.Offset;

            // The wobble shrinks with the square of the remaining fraction, e.g. bloatingDegree 1
            // and bloatingDegree2 0.5 give 0.25 × amplitude × 0.01. Different sine rates on the up
            // and right axes make the path irregular, and each frame adds to the existing offset.
            offset += Mathf.Sin(bloatingDegree2 * 20) * Camera.main.transform.up
                * bloatingAmplitude * Mathf.Pow( (float)bloatingDegree2 / (float)bloatingDegree , 2 ) 
                * 0.01f;

            offset += Mathf.Sin(bloatingDegree2 * 14) * Camera.main.transform.right
                * bloatingAmplitude * Mathf.Pow( (float)bloatingDegree2 / (float)bloatingDegree , 2 ) 
                * 0.01f ;

            rtsCamera.Offset = offset;
            // Counts down 4 per second, so a degree of 1 shakes for about a quarter second.
            bloatingDegree2 -= Time.deltaTime * 4;

            yield return null;
        }

        isLocked = false;
    }



	private IEnumerator	OneShotChanges()
	{

		lockShoter = true;

		// With timeInSeconds 2 and refreshRate 0.05, theForce runs from 1.5 to 2 in steps of
		// 0.025. That is 20 waits, about one second, while "_Time" rises from 0.75 toward 1.
		for ( float theForce = 0.75f * timeInSeconds; theForce < timeInSeconds; )
		{
			for ( int index = 0 ; index < materials.Length; index++ )
				materials[index].SetFloat("_Time", theForce/timeInSeconds);

            theForce += refreshRate * .5f;
			yield return new WaitForSeconds(refreshRate);
		}

		lockShoter = false;
	}

	public void AddForce( Vector3 theCenter, float thePower = 1, float theBloatingDegree = 1 )
	{
        bloatingDegree = bloatingDegree2 = theBloatingDegree;
        bloatingAmplitude = thePower;
		for ( int index = 0 ; index < materials.Length; index++ )
		    materials[index].SetVector("_Center", new Vector4( theCenter.x, theCenter.y, theCenter.z, bloatingAmplitude));

		// lockShoter is only true while a ripple is still running; both coroutines are then
		// stopped and their flags cleared so the new ones start from the beginning.
		if ( lockShoter)
		{
            if (shakeRoutine != null) StopCoroutine(shakeRoutine);
            isLocked = false;

            if (rippleRoutine != null) StopCoroutine(rippleRoutine);
            lockShoter = false;
		}

		rippleRoutine = StartCoroutine(OneShotChanges());

        bloatingDegree2 = bloatingDegree;
        shakeRoutine = StartCoroutine(AddForceInternalLocked());
	}


	// Use this for initialization
	void Start () 
	{
		// Replaces any inspector value with 2 once the object starts.
		timeInSeconds = 2;
	}


	void Awake()
	{
		// The most recent Awake becomes the shared instance.
		m_sharedInstance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
	}

	public float refreshRate = 0.05f;
	public float timeInSeconds = 1.0f;
	

	public static ExplosionRipple sharedInstance
	{
		get{
			return m_sharedInstance;
		}
	}
	private static ExplosionRipple m_sharedInstance;


	public Material[]	materials;

    private float bloatingDegree;
    private float bloatingDegree2;
	private float bloatingAmplitude;	
	private bool isLocked;
	private bool lockShoter;
	private Coroutine shakeRoutine;
	private Coroutine rippleRoutine;
}


public class ExplosiveDamage 
{
	public ExplosiveDamage(GameObject instigator, Vector3 bombPosition, float damageRadius, int damage, GameObject templateForParticle = null, float scaleParticlize = 1, string soundName = "SFX/explosion_0", float soundVolume = 1, bool damageUnits = true, bool damageBuildings = true, float destroyParticleInSec = -1, bool randomizeTemplate = true )
	{
		// Only a template passed in by the caller, with randomizeTemplate set, gets the altered
		// rotation and the scaleParticlize factor; randomly picked defaults get neither.
		bool randomizedInternaly = randomizeTemplate;

		if ( templateForParticle == null)
		{
			// The default templates are loaded once and cached in a static array shared by every
			// explosion.
			if ( templatesForRandomizationSelection == null)
			{
				string[] names = new string[]{"FX/FX_bum_001_L","FX/FX_dipl_bum_lead_001", "FX/FX_bum_001_M" }; 

				templatesForRandomizationSelection = new GameObject[ names.Length ];
				for( int i=0; i<names.Length; i++)
				{
					templatesForRandomizationSelection[i] = Resources.Load( names[i] ) as GameObject;
				}
			}
			templateForParticle = templatesForRandomizationSelection[ UnityEngine.Random.Range(0 , templatesForRandomizationSelection.Length ) ];
			randomizedInternaly = false;
		}
		bombPosition.y += 0.1f;

		if ( AudioManager.sharedInstance != null )
		{
			AudioManager.sharedInstance.PlaySound( soundName, true );
			
		}


		if ( templateForParticle != null )
		{
			Quaternion	rotation = Quaternion.identity;
			if (randomizedInternaly)
			{
				rotation.x = 1;
			}
			rotation.y = 0;
			rotation.z = 0;
			
			GameObject newParticle = ObjectPoolManager.CreatePooledParticle( templateForParticle, bombPosition, rotation, 1); 
            if ( newParticle )
            {
                if (randomizedInternaly)
                    newParticle.transform.localScale *= scaleParticlize;

                if ( destroyParticleInSec > 0)
                    GameObject.Destroy(newParticle, destroyParticleInSec );
            }
		} // end if


		// Comparing squared distances avoids a square root, e.g. radius 3 hits targets with
		// distance2 below 9.
		float everywhereOutRadius2 = damageRadius * damageRadius;

        // units
	    List<BaseSoldierAI>	targets;
	    // damageUnits true damages the enemy list; false damages the player list instead.
	    if (damageUnits)
        {
	        targets = BaseSoldierAI.EnemyInstances;
        }
        else
        {
	        targets = BaseSoldierAI.PlayerInstances;
        }
	    for ( int index = targets.Count - 1; index >= 0; index-- )
	    {
            BaseSoldierAI target = targets[index];
            // Null and dead soldiers are skipped, so they take no damage.
            if (target == null)
                continue;
            if (!target.isAlive)
                continue;

            float distance2 = ToolKit.SqrDistance2D(bombPosition, target.cachedTransform.position);
            if (distance2 < everywhereOutRadius2)
                target.Takehit(damage, eWeaponTypes.CANNON, instigator, 0f, false);
	    } // end for



		if ( damageBuildings)
		{ 
			// look at buildings
			List<Building> allBuildings;
			// Buildings are found by a range query on the plain radius, and only attackable ones
			// take damage.
			Building.GetBuildingsInRange( out allBuildings, bombPosition, damageRadius);

			for ( int theTargetIndex = allBuildings.Count-1; theTargetIndex >= 0; theTargetIndex-- )
			{
				Building theTarget = allBuildings[ theTargetIndex ];
				
				if ( !theTarget ) continue; 
				if (!theTarget.Attackable()) continue;
				
				theTarget.Takehit( damage , instigator, eWeaponTypes.NONE, false ); 
			}
		} // end if



		if (ExplosionRipple.sharedInstance != null)
		{
			// Every explosion shakes with fixed power 2 and degree 1.
			ExplosionRipple.sharedInstance.AddForce( bombPosition, 2f, 1f);
		}

	} // end ExplosiveDamage

	static GameObject[]	templatesForRandomizationSelection;	
}
