using UnityEngine;

/// <summary>
/// Targeting reticle. Most of the placement is also done by the level art so
/// it may be easier to always parent this to the centered object and offset
/// the reticle in local space.
/// </summary>
public class TargetReticle : MonoBehaviour
{
  public enum ReticleType
  {
    NONE = 0,
    ATTACK,
    MOVE
  }

  /// <summary>
  /// Child that contains a mesh with a shader and material the reticle's color
  /// is adapted to. Shows the reticle.
  /// </summary>
  public GameObject ReticleAttack;
  public GameObject ReticleMove;

  private Transform _cachedTransform;

  public Transform cachedTransform
  {
    get
    {
      if (_cachedTransform == null)
      {
        _cachedTransform = transform; 
      }
      return _cachedTransform;
    }
  }

  /// <summary>
  /// Current reticle mode.
  /// </summary>
  private ReticleType _type = ReticleType.NONE;
  public ReticleType Type
  {
    get { return _type; }
    set
    {
      if( _type != value )
      {
        _type = value;
        InitReticle();
      }
    }
  }

  /// <summary>
  /// Child that contains a mesh with a shader and material the reticle's color
  /// is adapted to. Shows the reticle.
  /// </summary>
  public Renderer ReticleAttackRenderer;
  public Renderer ReticleMoveRenderer;

  /// <summary>
  /// Shared material for displaying the reticle.
  /// </summary>
  public Material ReticleSharedMaterial;

  /// <summary>
  /// Child that contains the targeting arrows.
  /// </summary>
  public GameObject ReticleAttackArrows;
  public GameObject ReticleMoveArrows;

  Animation arrowsAttackAnimation;
  Animation arrowsMoveAnimation;

  /// <summary>
  /// Animation being played when shown or hiding.
  /// </summary>
  Animation reticleAnimation;

  /// <summary>
  /// Awake this instance.
  /// </summary>
  private void Awake()
  {
    // Create the shared reticle material from the reticle's child renderer.
    if( ReticleAttackRenderer )
    {
      if( ReticleSharedMaterial == null )
      {
        ReticleSharedMaterial = ReticleAttackRenderer.material;
      }
      // Replace all materials with the shared material.
      ReticleAttackRenderer.material = ReticleSharedMaterial;
    }
    if( ReticleMoveRenderer )
    {
      if (ReticleSharedMaterial == null)
      {
        ReticleSharedMaterial = ReticleMoveRenderer.material;
      }
      // Replace all materials with the shared material.
      ReticleMoveRenderer.material = ReticleSharedMaterial;
    }
  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  private void Start()
  {
    // Init the reticle.
    InitReticle();
  }

  /// <summary>
  /// Initializes the reticle.
  /// 
  /// This will show or hide any child object depending on the current reticle type.
  /// </summary>
  public void InitReticle()
  {
    reticleAnimation = null;

    if( ReticleAttack )
    {
      var visible = _type == ReticleType.ATTACK;
      ReticleAttack.SetActive( visible );
      ReticleAttackArrows.SetActive( visible );

      if (visible == true)
      {
        reticleAnimation = ReticleAttack.GetComponent<Animation>();
        arrowsAttackAnimation = ReticleAttackArrows.GetComponent<Animation>();
      }
    }

    if (ReticleMove)
    {
      var visible = _type == ReticleType.MOVE;
      ReticleMove.SetActive(visible);
      ReticleMoveArrows.SetActive(visible);

      if (visible == true)
      {
        reticleAnimation = ReticleMove.GetComponent<Animation>();
        arrowsMoveAnimation = ReticleMoveArrows.GetComponent<Animation>();
      }
    }
  }

  /// <summary>
  /// Sets the color of the reticle.
  /// </summary>
  /// <param name="color">Reticle's new color.</param>
  public void SetColor( Color color )
  {
    if( ReticleSharedMaterial == null )
    {
      return;
    }
    ReticleSharedMaterial.color = color;
  }

  /// <summary>
  /// Initializes the reticle animation then shows the arrows.
  /// </summary>
  public void Show()
  {
    // Nothing to do.
    if( _type == ReticleType.NONE )
    {
      return;
    }

    ShowObjects();

    if( reticleAnimation )
    {
      var start = reticleAnimation.GetClip( "Start" );
      var loop = reticleAnimation.GetClip( "Idle" );
      if( start )
      {
        reticleAnimation.Play( "Start" );
      }
      if( loop )
      {
        reticleAnimation.CrossFadeQueued( "Idle", 0.1f );
      }

      Animation arrowsAnim = null;
      if (_type == ReticleType.ATTACK)
        arrowsAnim = arrowsAttackAnimation;
      else if (_type == ReticleType.MOVE)
        arrowsAnim = arrowsMoveAnimation;

      if (arrowsAnim)
      {
        start = arrowsAnim.GetClip("Start");
        loop = arrowsAnim.GetClip("Idle");
        if (start)
        {
          arrowsAnim.Play("Start");
        }
        if (loop)
        {
          arrowsAnim.CrossFadeQueued("Idle", 0.1f);
        }
      }
    }
  }

  /// <summary>
  /// Initializes the reticle animation then delays hiding the arrows.
  /// </summary>
  public void Hide()
  {
    if (_type == ReticleType.NONE)
    {
      HideObjects();
      return;
    }

    Animation an = null;
    Animation arrowsAnim = null;
    if (_type == ReticleType.MOVE)
    {
      if (ReticleMove && ReticleMove.activeSelf == true)
      {
        an = ReticleMove.GetComponent<Animation>();
        arrowsAnim = arrowsMoveAnimation;
      }
    }
    else if (_type == ReticleType.ATTACK)
    {
      if (ReticleAttack && ReticleAttack.activeSelf == true)
      {
        an = ReticleAttack.GetComponent<Animation>();
        arrowsAnim = arrowsAttackAnimation;
      }
    }

    if (an)
    {
      var outro = an.GetClip("Out");
      float duration = 0.0f;
      if (outro)
      {
        an.CrossFade("Out", 0.1f);
        duration = Mathf.Max(duration, outro.length);
      }
      outro = arrowsAnim ? arrowsAnim.GetClip("Out") : null;
      if (outro)
      {
        arrowsAnim.CrossFade("Out", 0.1f);
        duration = Mathf.Max(duration, outro.length);
      }
      Invoke("HideObjects", duration);
    }
  }

  /// <summary>
  /// Shows the objects.
  /// </summary>
  public void ShowObjects()
  {
    if (_type == ReticleType.MOVE)
    {
      if(ReticleMove)
        ReticleMove.SetActive(true);
      if (ReticleMoveArrows)
        ReticleMoveArrows.SetActive(true);
    }
    else if (_type == ReticleType.ATTACK)
    {
      if (ReticleAttack)
        ReticleAttack.SetActive(true);
      if (ReticleAttackArrows)
        ReticleAttackArrows.SetActive(true);
    }
    gameObject.SetActive(true);
  }

  /// <summary>
  /// Hides the objects.
  /// </summary>
  public void HideObjects()
  {
    // Don't destroy the reticle immediately after unparenting it. Else we may
    // cause some pretty nasty nullref exceptions and screw with the way
    // actionmacher fetches its variables. But now is probably a good time to
    // unparent the reticle.
    cachedTransform.parent = null;
    if( ReticleMove )
    {
      ReticleMove.SetActive( false );
    }
    if( ReticleAttack )
    {
      ReticleAttack.SetActive( false );
    }
    if( ReticleMoveArrows )
    {
      ReticleMoveArrows.SetActive( false );
    }
    if( ReticleAttackArrows )
    {
      ReticleAttackArrows.SetActive( false );
    }
    gameObject.SetActive( false );
  }
}
