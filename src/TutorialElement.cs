/*
 * Ties a scene object to a tutorial descriptor so the tutorial system can highlight it and learn
 * when it is used. On enable, the component subscribes to TutorialsManager's add, remove and
 * behaviour-change events and to TouchManager releases. Each event carries a descriptor, and the
 * element reacts only when that descriptor equals its own under the field-wise == defined below.
 * Highlight work is handed to GUIManager, keyed by this GameObject's instance ID, while clicks and
 * matching touch releases are reported back through TutorialsManager.TutorialElementClicked. Start
 * also asks the manager whether a highlight is already pending for this element, which covers
 * requests made before it existed.
 */
using System;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Element itself can't do much but wait to be called for highlighting.
/// TutorialManager will call the element, but has to wait for in-game panels load first.
/// GUI itself will handle highlighting. Clicking would be handled by this script.
/// </summary>
public class TutorialElement : MonoBehaviour
{
    /// <summary>
    /// Identifies this element to the tutorial system. The per-request fields (click and required
    /// amounts, DestroyOnDisable, hlBehaviour) are overwritten by incoming events, while the
    /// identifying fields stay as set on the component.
    /// </summary>
    public TutorialElementDescriptor descriptor;

    /// <summary>
    /// Set for building, first forest and spawn zone elements, so Update keeps re-applying their 3D
    /// highlight every frame until a remove event clears it.
    /// </summary>
    bool needConstantHighlight = false;
    /// <summary>
    /// Tracks whether the handlers below are currently subscribed, so OnEnable and OnDisable add
    /// and remove them as a matched pair and never subscribe twice.
    /// </summary>
    bool initialized = false;
	
    void OnEnable()
    {
        if (initialized)
            return;

        TouchManager.onRelease += OnTouchReleased;

        TutorialsManager.onElementHighlightAdded += AddHighlightToElement;
        TutorialsManager.onElementHighlightRemoved += RemoveHighlightFromElement;
        TutorialsManager.onElementHighlightBehaviourChange += ChangeElementHighlightBehaviour;

        initialized = true;
    }

    void OnDisable()
    {
        if (!initialized)
            return;

        TutorialsManager.onElementHighlightAdded -= AddHighlightToElement;
        TutorialsManager.onElementHighlightRemoved -= RemoveHighlightFromElement;
        TouchManager.onRelease -= OnTouchReleased;
        TutorialsManager.onElementHighlightBehaviourChange -= ChangeElementHighlightBehaviour;
        initialized = false;
    }

    // Click callback
    void OnTouchReleased(GameObject _go)
    {
        // A touch release is forwarded only for move-here markers and the gold storage building;
        // every other descriptor ignores releases.
        if (descriptor.element == eHLElement.MOVE_UNITS_HERE)
        {
            if (TutorialsManager.Instance != null)
                TutorialsManager.Instance.TutorialElementClicked(descriptor);
        }
        else if (descriptor.element == eHLElement.BUILDING && descriptor.buildingType == eBuildingType.GOLD_STORAGE)
        {
            if (TutorialsManager.Instance != null)
                TutorialsManager.Instance.TutorialElementClicked(descriptor);
        }

    }
    void OnClick()
    {
        // Counts the remaining required clicks down and refreshes the number the GUI shows; for
        // example, a clickAmount of 3 becomes 2. At zero the counter is left alone, but the click
        // is still reported.
        if (descriptor.clickAmount > 0)
        {
            descriptor.clickAmount--;
            GUIManager.Instance.SetTutorialHighlightClickAmount(gameObject.GetInstanceID(), descriptor.clickAmount);
        }

        if (TutorialsManager.Instance != null)
            TutorialsManager.Instance.TutorialElementClicked(descriptor);
    }

    public void Update()
    {
        // The 3D highlight is re-requested each frame rather than once. It is dropped while the
        // radial menu panel is open, so it comes back when that panel closes.
        if (needConstantHighlight)
        {
            // in radial menu don't highlight "add to plans button"
            if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU)
                GUIManager.Instance.RemoveTutorialHighlight(gameObject.GetInstanceID());
            else
                GUIManager.Instance.AddTutorial3DHighlight(gameObject, descriptor.hlBehaviour);           
        }

        // Shows how many more units of descriptor.unitType still have to go into the squad plans;
        // for example, requiredAmount 5 with 3 already planned displays 2.
        if (descriptor.requiredAmount > 0)
        {
            GUIManager.Instance.SetTutorialHighlightClickAmount(gameObject.GetInstanceID(), descriptor.requiredAmount - SquadBuilder.CertainUnitCountInPlans(descriptor.unitType));
        }
    }
    
    // Tutorial Element highlight events
    void AddHighlightToElement(TutorialElementDescriptor descriptor, bool _isFromTutorialManager)
    {
        if (GUIManager.Instance == null)
            return;

        // The parameter shadows the field here: descriptor is the request and this.descriptor is
        // the element's own. The == check matches on identifying fields only, not on amounts or
        // behaviour.
        if (descriptor == this.descriptor)
        {
            // Copies the per-request settings, so later clicks and the Update counter work from
            // the values the manager asked for.
            this.descriptor.DestroyOnDisable = descriptor.DestroyOnDisable;
            this.descriptor.clickAmount = descriptor.clickAmount;
            this.descriptor.requiredAmount = descriptor.requiredAmount;

            // Process Different elements
            if (descriptor.element == eHLElement.BUILDING || 
                descriptor.element == eHLElement.FIRST_FOREST || 
                    descriptor.element == eHLElement.SPAWN_ZONE)
            {
                needConstantHighlight = true;
                GUIManager.Instance.AddTutorial3DHighlight(gameObject, 
                                                           this.descriptor.hlBehaviour, 
                                                           _isFromTutorialManager);
            }
            else
            {
                // Flat GUI highlight: the counter shows requiredAmount when a unit count is
                // tracked, otherwise the number of clicks still expected.
                if (descriptor.requiredAmount > 0)
                    GUIManager.Instance.AddTutorialHighlight(gameObject, 
                                                             this.descriptor.DestroyOnDisable,
                                                             this.descriptor.hlBehaviour, 
                                                             descriptor.requiredAmount);
                else
                    GUIManager.Instance.AddTutorialHighlight(gameObject, 
                                                             this.descriptor.DestroyOnDisable,
                                                             this.descriptor.hlBehaviour, 
                                                             descriptor.clickAmount);
            }
        }
    }

    void RemoveHighlightFromElement(TutorialElementDescriptor descriptor)
    {
        if (GUIManager.Instance == null)
            return;

        if (descriptor == this.descriptor)
        {
            // Clearing needConstantHighlight stops Update from re-adding the 3D highlight on the
            // next frame after it is removed here.
            this.descriptor.DestroyOnDisable = false;
            needConstantHighlight = false;
            GUIManager.Instance.RemoveTutorialHighlight(gameObject.GetInstanceID());
        }
    }

    void ChangeElementHighlightBehaviour(TutorialElementDescriptor descriptor)
    {
        if (descriptor == this.descriptor)
        {
            // Only the highlight behaviour is taken over; amounts and other settings from the
            // earlier add event stay as they were.
            this.descriptor.hlBehaviour = descriptor.hlBehaviour;
        }
    }

    // Checking tutorial manager if this element need highlighting
    void Start()
    {
        if (gameObject != null)
        {
            // Filling objectRef lets manager descriptors compare against this specific object when
            // both sides carry one. A request with a null objectRef still matches any element with
            // the same identifying fields.
            descriptor.objectRef = gameObject;

            // Picks up a highlight requested before this element started. The manager may adjust
            // descriptor through ref, and the same counter choice as in AddHighlightToElement
            // follows.
            if (TutorialsManager.Instance != null && TutorialsManager.Instance.ShouldHighlight(ref descriptor))
            {
                descriptor.clickAmount = TutorialsManager.Instance.GetClickAmount(ref descriptor);
                descriptor.requiredAmount = TutorialsManager.Instance.GetRequiredAmount(ref descriptor);

                if (descriptor.requiredAmount > 0)
                {
                    GUIManager.Instance.AddTutorialHighlight(gameObject,
                                                             descriptor.DestroyOnDisable,
                                                             descriptor.hlBehaviour, 
                                                             descriptor.requiredAmount);
                }
                else
                {
                    GUIManager.Instance.AddTutorialHighlight(gameObject, 
                                                             descriptor.DestroyOnDisable,
                                                             descriptor.hlBehaviour,
                                                             descriptor.clickAmount);
                }
            }
        }
    }
}

[System.Serializable]
public class TutorialElementDescriptor
{
    /// <summary>
    /// Leaves DestroyOnDisable false, unlike the other constructor and Clear, which both set it
    /// true.
    /// </summary>
    public TutorialElementDescriptor() {}

    public TutorialElementDescriptor(eHLElement _element, eBuildingType _type, eHighlightBehaviour _behaviour)
    {
        element = _element;
        buildingType = _type;
        hlBehaviour = _behaviour;
        DestroyOnDisable = true;
    }

    public eHLElement element;
    public eHighlightBehaviour hlBehaviour = eHighlightBehaviour.DEFAULT;
    public PowerupType powerupType = PowerupType.LAST_ITEM;
    public PowerupCategory powerupCategory = PowerupCategory.NONE;
    public int clickAmount = 0;
    public int requiredAmount = 0;
    public UnitTypes unitType = UnitTypes.NONE;
    public eBuildingType buildingType = eBuildingType.NONE;
    public eBuildingCategory buildingCategory = eBuildingCategory.NONE;
    public StoreCategory storeCategory = StoreCategory.UNIT_CHEAT;
    public int BuyYield = 0;
    public string missionID = string.Empty;
    public GameObject objectRef = null;

    public bool DestroyOnDisable
    {
        get;
        set;
    }

    /// <summary>
    /// Delegates to the field-wise == below, so Equals follows the same loose objectRef rule.
    /// </summary>
    public override bool Equals(object obj)
    {
        return (this == (TutorialElementDescriptor)obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Resets every field to its declared default, except DestroyOnDisable, which becomes true.
    /// Tutorials call this before reusing one descriptor for each new highlight or click check.
    /// </summary>
    public void Clear()
    {
        element = eHLElement.NONE;
        unitType = UnitTypes.NONE;
        buildingType = eBuildingType.NONE;
        buildingCategory = eBuildingCategory.NONE;
        powerupType = PowerupType.LAST_ITEM;
        powerupCategory = PowerupCategory.NONE;
        storeCategory = StoreCategory.UNIT_CHEAT;
        BuyYield = 0;
        missionID = string.Empty;
        objectRef = null;
        DestroyOnDisable = true;
        hlBehaviour = eHighlightBehaviour.DEFAULT;
        clickAmount = 0;
        requiredAmount = 0;
    }

    /// <summary>
    /// Two descriptors are equal when element and all identifying fields match. hlBehaviour,
    /// clickAmount, requiredAmount and DestroyOnDisable are not compared.
    /// </summary>
    public static bool operator == (TutorialElementDescriptor a, TutorialElementDescriptor b)
    {
        if (a.element != b.element) return false;

        if (a.buildingCategory != b.buildingCategory ||
            a.buildingType != b.buildingType ||
            a.powerupCategory != b.powerupCategory ||
            a.powerupType != b.powerupType ||
            a.unitType != b.unitType||
            a.storeCategory != b.storeCategory ||
            a.BuyYield != b.BuyYield ||
            a.missionID != b.missionID)
        {
            return false;
        }
        
        // objectRef only counts when both sides are non-null. For example, a request with a null
        // objectRef equals an element descriptor holding its GameObject, but two different
        // non-null objects do not.
        if (a.objectRef != b.objectRef)
        {
            if (a.objectRef != null && b.objectRef != null)
                return false;
        }

        return true;
    }
    
    /// <summary>
    /// Written out as the exact negation of ==, so both operators agree on the same fields and the
    /// same objectRef rule.
    /// </summary>
    public static bool operator != (TutorialElementDescriptor a, TutorialElementDescriptor b)
    {
        if (a.element != b.element ||
           a.buildingCategory != b.buildingCategory ||
            a.buildingType != b.buildingType ||
            a.powerupCategory != b.powerupCategory ||
            a.powerupType != b.powerupType ||
            a.unitType != b.unitType ||
            a.storeCategory != b.storeCategory ||
            a.BuyYield != b.BuyYield ||
            a.missionID != b.missionID ||
            (a.objectRef != b.objectRef && a.objectRef != null && b.objectRef != null))
        {
            return true;
        }
        return false;
    }
}
