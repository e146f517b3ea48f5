using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TWUtils;

public class TappableUnit : TouchableObject 
{
  [System.Serializable]
  public struct RandomTapEffect
  {
    public string animation;
    public string sfx;
    public int randomWeight;
  }
	
  /// <summary>
  /// Unit prefab to load.
  /// </summary>
  public UnitTypes unitType;

  public string propName = string.Empty;

  /// <summary>
  /// List of random tap effects.
  /// </summary>
  [Tooltip("Random effects. Get's played when unit is tapped.")]
  public List<RandomTapEffect> randomEffects = new List<RandomTapEffect>();

  /// <summary>
  /// Animation being played when the unit is idle.
  /// </summary>
  public string idleAnimation;

  /// <summary>
  /// Cached reference to the unit model's animation.
  /// </summary>
  [System.NonSerialized]
  UnityEngine.Animation currentAnimation;

  [System.NonSerialized]
  float nextRandomEffect = -1.0f;

  /// <summary>
  /// The soldier AI on the unit model shown under this object, if any.
  /// </summary>
  BaseSoldierAI baseAI
  {
    get { return GetComponentInChildren<BaseSoldierAI>(); }
  }

  /// <summary>
  /// Returns random effect.
  /// In order to determine weights, use numbersRandomRange up to [y-1].
  /// Example:
  ///  0-29: 30%
  /// 30-49: 20%
  /// 50-99: 50%
  /// </summary>
  public int GetRandomEffectIndex ()
  {
    int weightSum = 0;
    int randomIndex = -1;
    for( int i = 0; i < randomEffects.Count; ++i )
    {
      // Choose next with chances being the inverse of the current weight sum.
      var weight = randomEffects[i].randomWeight;
      var rand = UnityEngine.Random.Range( 0, weightSum + weight );
      if( rand >= weightSum )
      {
        randomIndex = i;
      }
      weightSum += weight;
    }
    return randomIndex;
  }

  /// <summary>
  /// Normalizes weights of all random tap effects.
  /// </summary>
  /// <remarks>
  /// This function will round down all weights to the nearest integer. Therefor
  /// this function can not normalize the weights exactly, but to a number that
  /// is smaller or equal the actual sum of all weights.
  /// </remarks>
  public void NormalizeRandomWeights()
  {
    int weightSum = 0;
    for( int i = 0; i < randomEffects.Count; ++i )
    {
      weightSum += randomEffects[i].randomWeight;
    }
    float scale = 1.0f / weightSum;
    for( int i = 0; i < randomEffects.Count; ++i )
    {
      var effect = randomEffects[i];
      effect.randomWeight = Mathf.FloorToInt( effect.randomWeight * scale * 100.0f );
      randomEffects[i] = effect;
    }
  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  public override void Start()
  {
    base.Start();

    // If the level type of the current level is an adventure level. Spawn the prefab.
    // Build levels should have this prop visible as well, but then the level should spawn
    // the prop. Espacially for pre-/post-build spawning, the level needs to take full
    // control of the prop.
    if( GameManager.Instance.CurrentLevel != null &&
       GameManager.Instance.CurrentLevel.LevelType == LevelType.EVIL_PIRATE_CAMP )
    {
      StartCoroutine( SetupUnitPrefab( unitType ) );
    }
  }

  IEnumerator SetupUnitPrefab( UnitTypes unitType )
  {
    // Get a prefab by transforming the unit type into it's resource name.
    string prefabPath = string.Concat( "units", Path.DirectorySeparatorChar, unitType.Path() );
    var prefab = Resources.Load( prefabPath );
    if( prefab == null )
    {
      yield break;
    }
    var go = GameObject.Instantiate( prefab ) as GameObject;
    if (go == null)
      yield break;

    // Create a minimal soldier, just so we have the Template data available.
    var soldier = MilitaryUnit.Spawn( unitType, MCCTeams.PLAYER, null, this.transform.position, this.transform.rotation );
    soldier.isLocked = true; // Make sure the gameObject is not put into a pool.
    Destroy( go );
    // Yield a frame because we we destroyed the gameObject directly after we've
    // made sure we instantiate it when we call MilitaryUnit.Spawn.
    yield return null;
    // Now get the clean prefab instance.
    go = soldier.baseAI.ModelInstances[0].gameObject;
    soldier.Destroy();

    // Setup the prefab.
    go.name = unitType.AsString();
    var transform = go.transform;
    transform.parent = this.transform;
    transform.localPosition = Vector3.zero;
    transform.localScale = Vector3.one;
    transform.localRotation = Quaternion.identity;

    // Deactivate the ai of the soldier.
    if (this.baseAI != null)
    {
      this.baseAI.enabled = false;
    }

    currentAnimation = go.GetComponent<UnityEngine.Animation>();
    if( currentAnimation == null )
      currentAnimation = go.GetComponentInChildren<UnityEngine.Animation>();
  }

  /// <summary>
  /// Plays a random idle animation when the unit is tapped.
  /// </summary>
  public override void OnPress()
  {
    //Throttle random effects.
    if( Time.time <= nextRandomEffect )
      return;

    if (currentAnimation == null)
      return;

    var randomEffectIndex = GetRandomEffectIndex();
    if( randomEffectIndex < 0 )
      return;

    // Get animation state and crossfade into animation if the idle animation is
    // not already playing.
    var state = !string.IsNullOrEmpty( randomEffects[randomEffectIndex].animation )
      ? currentAnimation[randomEffects[randomEffectIndex].animation] : null;
    if( state != null ) 
    {
      if(string.IsNullOrEmpty(randomEffects[randomEffectIndex].sfx)==false)
      {
        AudioManager.sharedInstance.PlaySound(randomEffects[randomEffectIndex].sfx, SoundInterruptType.DontInterrupt, false);
      }
      
      nextRandomEffect = Time.time + state.length + 10.0f; 
      // Play the animation.
      currentAnimation.CrossFade( randomEffects[randomEffectIndex].animation, 0.2f );
      // Enqueue idle animation if a different idle animation is specified.
      if( string.IsNullOrEmpty( idleAnimation ) == false )
      {
        currentAnimation.CrossFadeQueued( idleAnimation, 0.2f );
      }
    }

    // record interaction
    EventManager.Instance.AddEvent( 
      PirateEventCreator.InteractiveUnitTapped( base.name, unitType, randomEffects[randomEffectIndex].animation, randomEffects[randomEffectIndex].randomWeight ) );
  }
}
