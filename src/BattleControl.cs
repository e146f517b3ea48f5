/*
 * Builds and maintains the scrollable battle bar of squad and consumable buttons. Awake fills a
 * type-to-prefab map and calls InitGrid, which creates one button per owned non-leader unit type
 * and one per unlocked consumable under the grid, links each to the shared drag panel, and
 * installs a sort that puts squads before consumables. Each rebuild sets framecount to -2, so
 * Update asks the grid to reposition after a two-frame delay. Update also freezes the RTS camera
 * while the panel is dragged. Static SquadManager events toggle the select-all button, and
 * tutorial hooks add or label buttons on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleControl : MonoBehaviour
{
    public SquadBuilder builder;
    public UIGrid grid;
    public UIDraggablePanel dragPanel;
		public SquadSelectAllButton selectAllButton;

    /// <summary>
    /// Set in Awake with no check for an existing instance, so the most recently awakened
    /// BattleControl is the one reached through this field.
    /// </summary>
    public static BattleControl Instance;

    [System.Serializable]
    public struct ConsumableButtonPrefab
    {
        public PowerupType type;
        public GameObject prefab;
    }
    public List<ConsumableButtonPrefab> itemButtonResources;
    /// <summary>
    /// Built from itemButtonResources in Awake. InitConsumables and AddTutorialButtons index it
    /// directly, so every consumable that can be unlocked needs an entry or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<PowerupType, GameObject> itemButtons;
    public GameObject squadButtonResource;
    /// <summary>
    /// Holds the SquadBuilderButton components rather than the instantiated root objects, and is
    /// used for lookups, refresh and teardown.
    /// </summary>
    private List<SquadBuilderButton> squadButtons;
    private List<PlaceableItem> squadConsumables;
    /// <summary>
    /// A negative value counts frames left before the grid repositions; see Update.
    /// </summary>
    private int framecount = 0;
    private bool isDragging;
    /// <summary>
    /// Order matters: the prefab map must be filled before InitGrid, because InitConsumables reads
    /// it. Dictionary.Add throws ArgumentException if itemButtonResources lists one PowerupType
    /// twice.
    /// </summary>
    void Awake()
    {
        Instance = this;
        if (builder == null)
        {
            builder = GetComponent<SquadBuilder>();
        }
        if (grid == null)
        {
            grid = GetComponent<UIGrid>();
        }
        itemButtons = new Dictionary<PowerupType, GameObject>();
        foreach (ConsumableButtonPrefab item in itemButtonResources)
        {
            itemButtons.Add(item.type, item.prefab);
        }
        // These events are static, so OnDestroy removes the handlers; otherwise the static event
        // would keep calling into a destroyed component.
        SquadManager.SquadSpawned += HandleSquadSpawned;
        SquadManager.SquadRemoved += HandleSquadRemove;
        InitGrid();
    }
    void OnDestroy()
    {
        SquadManager.SquadSpawned -= HandleSquadSpawned;
        SquadManager.SquadRemoved -= HandleSquadRemove;
    }

    void HandleSquadSpawned()
    {
        // The truth test skips an unassigned or destroyed button. This handler shows the button
        // once at least one squad exists, and the remove handler hides it when none remain.
        if (SquadManager.Instance.GetSquadCount() > 0 && selectAllButton)
        {
            NGUITools.SetActive(selectAllButton.gameObject, true);
        }
    }

    void HandleSquadRemove()
    {
        if (SquadManager.Instance.GetSquadCount() <= 0 && selectAllButton)
        {
            NGUITools.SetActive(selectAllButton.gameObject, false);
        }
    }

    //unity event system uses this function to tell the ui it can hide the squad select all button at the start
    void Start()
    {
        if (selectAllButton)
        {
            NGUITools.SetActive(selectAllButton.gameObject, false);
        }
    }
    /// <summary>
    /// Adds buttons that a tutorial needs but the normal build did not create. For Sea4Consumable
    /// (GrenadeBomb) and BombardmentConsumable (ShipSupport), a button is added only when that
    /// consumable has no unlocked count, because InitConsumables already made one otherwise. For
    /// TheGreatEscape, owned non-leader SCALLYWAG and SCOUNDRELL squads get a button unless one
    /// already exists.
    /// </summary>
    public void AddTutorialButtons(TutorialsManager.Tutorial tut)
    {
        if (tut == TutorialsManager.Tutorial.BombardmentConsumable || tut == TutorialsManager.Tutorial.Sea4Consumable)
        {
            Dictionary<PowerupType, PowerupData> unlockedConsumables = UnitManager.Instance.GetUnlockedConsumables();
            GameObject tutorialButton = null;
            if (tut == TutorialsManager.Tutorial.Sea4Consumable)
            {
                // Indexing throws KeyNotFoundException if GetUnlockedConsumables has no entry for
                // this type.
                if (unlockedConsumables[PowerupType.GrenadeBomb].Count > 0)
                {
                    return;
                }
                tutorialButton = itemButtons[PowerupType.GrenadeBomb];
            }
            else if (tut == TutorialsManager.Tutorial.BombardmentConsumable)
            {
                if (unlockedConsumables[PowerupType.ShipSupport].Count > 0)
                {
                    return;
                }
                tutorialButton = itemButtons[PowerupType.ShipSupport];
            }
            if (tutorialButton)
            {
                // This button is not added to squadConsumables, so ShowButton(PowerupType) cannot
                // find it and InitConsumables does not destroy it on a rebuild.
                GameObject newButton = (GameObject)Instantiate(tutorialButton);
                if (newButton)
                {
                    // Setting the parent keeps the world transform, so scale and local position
                    // are reset to fit the grid; the grid's reposition then places the button.
                    newButton.transform.parent = grid.transform;
                    newButton.transform.localScale = Vector3.one;
                    newButton.transform.localPosition = Vector3.zero;
                    BattleButton consumable = newButton.GetComponent<BattleButton>();
                    if (consumable)
                    {
                        consumable.item.Init();
                        UIDragPanelContents dragPanelContents = consumable.item.GetComponent<UIDragPanelContents>();
                        if (dragPanelContents)
                        {
                            dragPanelContents.draggablePanel = dragPanel;
                        }
                    }

                }
            }

        }
        else if (tut == TutorialsManager.Tutorial.TheGreatEscape)
        {
            foreach (var keypair in UnitManager.Instance.dictUnits)
            {
                // Same filter as InitUnitButtons: the count cast to int must be positive and the
                // type must not be the current leader.
                if (((int)keypair.Value) > 0 && !LeaderManager.Instance.UnitIsLeader(keypair.Key))
                {
                    if (keypair.Key == UnitTypes.SCALLYWAG || keypair.Key == UnitTypes.SCOUNDRELL)
                    {
                        if (SquadButtonExists(keypair.Key))
                        {
                            continue;
                        }
                        else if (squadButtonResource)
                        {
                            GameObject newButton = (GameObject)Instantiate(squadButtonResource);
                            if (newButton)
                            {
                                newButton.transform.parent = grid.transform;
                                newButton.transform.localScale = Vector3.one;
                                newButton.transform.localPosition = Vector3.zero;
                                BattleButton consumable = newButton.GetComponent<BattleButton>();
                                if (consumable)
                                {
                                    consumable.squad.unitType = keypair.Key;
                                    consumable.squad.Init(builder);
                                    squadButtons.Add(consumable.squad);
                                    UIDragPanelContents dragPanelContents = consumable.squad.GetComponent<UIDragPanelContents>();
                                    if (dragPanelContents)
                                    {
                                        dragPanelContents.draggablePanel = dragPanel;
                                    }
                                    AddTutorialComponent(consumable.squad.gameObject, keypair.Key);
                                }
                            }
                        }
                    }
                }
            }
        }
        grid.repositionNow = true;
    }
    /// <summary>
    /// Asks each tracked squad button to redraw. The truth test skips entries whose objects have
    /// been destroyed.
    /// </summary>
    public void RefreshUnits()
    {
        foreach (SquadBuilderButton button in squadButtons)
        {
            if (button)
            {
                button.UpdateUI();
            }
        }
    }

    bool SquadButtonExists(UnitTypes type)
    {
        foreach (SquadBuilderButton button in squadButtons)
        {
            if (button.unitType == type)
            {
                return true;
            }
        }
        return false;
    }

    bool SquadButtonExists(PowerupType type)
    {
        foreach (PlaceableItem item in squadConsumables)
        {
            if (item.powerupType == type)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rebuilds all buttons, then sets the sort before requesting a reposition so the new order
    /// applies. The spring target is zeroed before ResetPosition so a running spring does not pull
    /// the list away from its start.
    /// </summary>
    public void InitGrid()
    {
        InitUnitButtons();
        InitConsumables();
        grid.onCustomSort = CompareFunctor;
        grid.repositionNow = true;
        SpringPanel spring = dragPanel.GetComponent<SpringPanel>();
        if (spring)
        {
            spring.target = Vector3.zero;
        }
        dragPanel.ResetPosition();
    }
    void InitUnitButtons()
    {
        // Unity defers Destroy to the end of the frame, so the old buttons still sit under the
        // grid this frame even though the list is cleared right after. The parent GameObject of
        // each tracked component is destroyed, not the component's own object.
        if (squadButtons != null && squadButtons.Count > 0)
        {
            for (int i = squadButtons.Count - 1; i >= 0; i--)
            {
                Destroy(squadButtons[i].transform.parent.gameObject);
            }
        }
        if (squadButtons == null)
        {
            squadButtons = new List<SquadBuilderButton>();
        }
        else
        {
            squadButtons.Clear();
        }
        // Iteration follows dictUnits order, but CompareFunctor decides the final layout.
        foreach (var keypair in UnitManager.Instance.dictUnits)
        {
            if (((int)keypair.Value) > 0 && !LeaderManager.Instance.UnitIsLeader(keypair.Key))
            {
                if (squadButtonResource)
                {
                    GameObject newButton = (GameObject)Instantiate(squadButtonResource);
                    if (newButton)
                    {
                        newButton.transform.parent = grid.transform;
                        newButton.transform.localScale = Vector3.one;
                        newButton.transform.localPosition = Vector3.zero;
                        BattleButton consumable = newButton.GetComponent<BattleButton>();
                        if (consumable)
                        {
                            consumable.squad.unitType = keypair.Key;
                            consumable.squad.Init(builder);
                            squadButtons.Add(consumable.squad);
                            UIDragPanelContents dragPanelContents = consumable.squad.GetComponent<UIDragPanelContents>();
                            if (dragPanelContents)
                            {
                                dragPanelContents.draggablePanel = dragPanel;
                            }
                            AddTutorialComponent(consumable.squad.gameObject, keypair.Key);
                        }
                    }
                }
            }
        }
        // For example, Update takes -2 to -1 and then to 0, and on the third Update repositionNow
        // is set.
        framecount = -2;
    }
    void InitConsumables()
    {
        if (squadConsumables != null && squadConsumables.Count > 0)
        {
            for (int i = squadConsumables.Count - 1; i >= 0; i--)
            {
                Destroy(squadConsumables[i].transform.parent.gameObject);
            }
        }
        if (squadConsumables == null)
        {
            squadConsumables = new List<PlaceableItem>();
        }
        else
        {
            squadConsumables.Clear();
        }
        // Only consumables with a positive Count get a button; a null prefab entry skips that
        // type.
        Dictionary<PowerupType, PowerupData> consumableDictionary = UnitManager.Instance.GetUnlockedConsumables();
        GameObject buttonprefab = null;
        foreach (var pair in consumableDictionary)
        {
            if (pair.Value.Count > 0)
            {
                buttonprefab = itemButtons[pair.Key];
                if (buttonprefab)
                {
                    GameObject newButton = (GameObject)Instantiate(buttonprefab);
                    if (newButton)
                    {
                        newButton.transform.parent = grid.transform;
                        newButton.transform.localScale = Vector3.one;
                        newButton.transform.localPosition = Vector3.zero;
                        BattleButton consumable = newButton.GetComponent<BattleButton>();
                        if (consumable)
                        {
                            consumable.item.Init();
                            squadConsumables.Add(consumable.item);
                            UIDragPanelContents dragPanelContents = consumable.item.GetComponent<UIDragPanelContents>();
                            if (dragPanelContents)
                            {
                                dragPanelContents.draggablePanel = dragPanel;
                            }
                        }
                    }
                }
            }
        }
        // InitGrid calls both builders, so the delay counts from this later reset.
        framecount = -2;
    }
    /// <summary>
    /// framecount climbs to 0 and then stays at 0, so after the delay repositionNow is set on every
    /// following frame.
    /// </summary>
    void Update()
    {
        if (framecount < 0)
        {
            ++framecount;
        }
        else if (framecount == 0)
        {
            grid.repositionNow = true;
        }
        // The RTS camera is frozen on each frame the panel is dragged and unfrozen on each frame
        // it is not.
        if (dragPanel.IsDragging())
        {
            if (RtsCamera.instance)
            {
                RtsCamera.instance.Freeze = true;
            }
            isDragging = true;
        }
        else
        {
            if (RtsCamera.instance)
            {
                RtsCamera.instance.Freeze = false;
            }
            isDragging = false;
        }
    }

    /// <summary>
    /// Gets or adds the tutorial and HUD hint components on a squad button. It marks the tutorial
    /// element as SELECT_UNIT_TO_SQUAD for this unit type and maps the unit type to its HUD element
    /// kind.
    /// </summary>
    void AddTutorialComponent(GameObject obj, UnitTypes unitType)
    {
        TutorialElement tutorialComp = obj.GetComponent<TutorialElement>();
        if(tutorialComp == null)
        {
            tutorialComp = obj.AddComponent<TutorialElement>();
        }
        if (tutorialComp)
        {
            TutorialElementDescriptor eDesc = new TutorialElementDescriptor();
            eDesc.element = eHLElement.SELECT_UNIT_TO_SQUAD;
            eDesc.unitType = unitType;
            tutorialComp.descriptor = eDesc;
        }
        HUDElement hudHint = obj.GetComponent<HUDElement>();
        if (hudHint == null)
        {
            hudHint = obj.AddComponent<HUDElement>();
        }
        if (hudHint)
        {
            // Unit types without a case leave ElementType as it was. CRAZY_CANNONEER maps to
            // UNIT_SEADOG and FIRST_MAID to UNIT_MAID.
            switch(unitType)
            {
                case UnitTypes.SCALLYWAG:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_SCALLYWAG;
                    }
                    break;
                case UnitTypes.SCOUNDRELL:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_SCOUNDRELL;
                    }
                    break;
                case UnitTypes.CLUBBER:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_CLUBBER;
                    }
                    break;
                case UnitTypes.CRAZY_CANNONEER:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_SEADOG;
                    }
                    break;
                case UnitTypes.CANNON_UNIT:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_CANNON;
                    }
                    break;
                case UnitTypes.ZEPPELIN:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_ZEPPELIN;
                    }
                    break;
                case UnitTypes.SAPPER:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_SAPPER;
                    }
                    break;
                case UnitTypes.FIRST_MAID:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_MAID;
                    }
                    break;
                case UnitTypes.CALICO_KONG:
                    {
                        hudHint.ElementType = eHUDElement.UNIT_KONG;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Toggles only the first squad button of the type, then returns. It acts on the component's
    /// own object, not on the parent that a rebuild destroys.
    /// </summary>
    public void ShowButton(UnitTypes type, bool visible)
    {
        foreach (SquadBuilderButton button in squadButtons)
        {
            if (button.unitType == type)
            {
                NGUITools.SetActive(button.gameObject, visible);
                return;
            }
        }
    }
    public void ShowButton(PowerupType type, bool visible)
    {
        foreach (PlaceableItem button in squadConsumables)
        {
            if (button.powerupType == type)
            {
                NGUITools.SetActive(button.gameObject, visible);
                return;
            }
        }
    }
    public void ShowPanel(bool visible)
    {
        if (dragPanel)
        {
            NGUITools.SetActive(dragPanel.gameObject, visible);
        }
    }
    /// <summary>
    /// Squad buttons come before consumable buttons. Two squads are ordered by UnitTypes value and
    /// two consumables by PowerupType value, ascending. For example, squads with values 3 and 1
    /// return 2, so the 3 goes after the 1. Every grid child needs a BattleButton, and one without
    /// a squad needs an item, or this throws NullReferenceException.
    /// </summary>
    int CompareFunctor(Transform left, Transform right)
    {
        BattleButton leftbutton = left.GetComponent<BattleButton>();
        BattleButton rightbutton = right.GetComponent<BattleButton>();
        if (leftbutton.squad != null && rightbutton.squad != null)
        {
            return (int)(leftbutton.squad.unitType) - (int)(rightbutton.squad.unitType);
        }
        if(leftbutton.squad != null)
        {
            return -1;
        }
        else if (rightbutton.squad != null)
        {
            return 1;
        }
        return (int)(leftbutton.item.powerupType) - (int)(rightbutton.item.powerupType);
    }
}
