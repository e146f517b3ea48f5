using UnityEngine;

public class TappableAnimal : TouchableObject
{
	[Tooltip("Particle effect when clicked.")]
	public GameObject PoofParticle = null;
	
	[Tooltip("Sound effect when clicked.")]
	public string PoofSound;

	[Tooltip("Particle effect when spawned.")]
	public GameObject AppearParticle = null;

	[Tooltip("What stat to increase when clicked. Choose NONE if you don't want to increase anything.")]
	public MissionManager.StatsTypes StatType = MissionManager.StatsTypes.NONE;

	[Tooltip("Sleep time.\nHow long the animal sleeps when it's tapped")]
	public float SleepTime = 10.0f;
	
	protected float wakeupTime;
	
	/// <summary>
	/// Returns true if the animal is still sleeping and can't be respawned yet.
	/// </summary>
	public bool Sleeping
	{
		get
		{
			bool sleeping = wakeupTime > Time.time;
			return sleeping;
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		Respawn();
		
		wakeupTime += Random.Range(0.0f, 30.0f);
	}
	
	/// <summary>
	/// Handle tapping of this object.
	/// </summary>
	public override void OnPress ()
	{
		if(PoofParticle)
		{
			ObjectPoolManager.CreatePooledParticle( PoofParticle, cachedTransform.position, cachedTransform.rotation, 1.0f);
		}
		
		if(string.IsNullOrEmpty(PoofSound)==false)
		{
			AudioManager.sharedInstance.PlaySound( PoofSound, true);
		}

		if (StatType != MissionManager.StatsTypes.NONE)
		{
			MissionManager.Instance.IncStat(StatType, 1);
		}

	  Respawn();
		
		SquadManager.Instance.m_bIgnoreRelease = true;

		base.OnPress ();
	}

	/// <summary>
	/// Respawn this instance.
	/// </summary>
	public virtual void Respawn ()
	{
		
	}
	
	/// <summary>
	/// Appear.
	/// </summary>
	protected virtual void Appear ()
	{
		if(AppearParticle)
		{
			ObjectPoolManager.CreatePooledParticle(AppearParticle, cachedTransform.position, cachedTransform.rotation, 1.0f);
		}
	}
	
	/// <summary>
	/// Wakes from sleep.
	/// </summary>
	/// <returns><c>true</c>, if from sleep was waked, <c>false</c> otherwise.</returns>
	protected virtual bool WakeFromSleep()
	{
		if(Sleeping==true)
		{
			return false;
		}
		
		return true;
	}
}
