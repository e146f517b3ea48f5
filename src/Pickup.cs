/*
 * Base for touchable pickups: Collect is tied to the release event for the object's whole
 * lifetime, and subclasses override Collect and CollectFX. The gold amount is rolled in Start, and
 * the first pickup the player ever sees also gets a tap hint.
 */
using UnityEngine;

public class Pickup : TouchableObject
{
    public GameObject tapMeTarget;
    public string m_CollectSfx = Sfx.PICK_UP_GENERIC;
    public int m_GoldAmountMin;
	public int m_GoldAmountMax = 100;
	public int m_ItemLevel = 1;

	protected int m_GoldAmount;
	protected int m_OtherAmount;
	public GameObject m_CollectParticleResource;

	protected GameObject m_ItemPrefab;

	void Awake()
	{
		ConfigureListeners();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

        GUIManager.Instance.RemoveTutorialHint(gameObject.GetInstanceID());
		RemoveListeners();
	}

	public override void Start()
	{
		base.Start();

		// Integer Random.Range excludes the maximum, so the defaults give 0 to 99;
		// ConfigureFromBuildingLevel must run before Start to change the range.
		m_GoldAmount = Random.Range(m_GoldAmountMin, m_GoldAmountMax);

        // Add hint for first pebble collected
        if (!LocalDB.HasKey("FirstPebbleCollected"))
        {
            GUIManager.Instance.AddTutorialHint(tapMeTarget, TutorialsManager.HintStyle.TAP, 0f);
            // Saving the flag means no later pickup shows the hint again.
            LocalDB.SaveString("FirstPebbleCollected", "true");
        }
	}

	void ConfigureListeners()
	{
		this.onRelease += Collect;
	}

	void RemoveListeners()
	{
		this.onRelease -= Collect;
	}

	protected virtual void Collect(TouchableObject touchableObject)
	{

	}

	public virtual void CollectFX(int goldAmount, int otheramount)
	{
		// The default effect just destroys the pickup, and OnDestroy then removes its hint and
		// listener.
		Destroy(gameObject);
	}

    public virtual void ConfigureFromBuildingLevel(BuildingLevel data)
    {
        m_GoldAmountMin = data.pickupgoldmin;
        m_GoldAmountMax = data.pickupgoldmax;
    }
}
