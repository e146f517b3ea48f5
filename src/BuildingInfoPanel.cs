/*
 * Fills a building's info panel with its title, name, level, upgrade price or instant-finish cost,
 * next-level unlock notices and up to five bars comparing current and next values. Setting
 * ParentBuilding drives it: FindReferences resolves child widgets by path, then UpdateBuilding
 * refreshes everything, and the building-upgraded event re-runs that refresh. Start takes the
 * building from the current window's BuildingPanel and re-runs OnEnable, which renders the
 * building and locks a raid camp's upgrade button during a raid. PopulateHitpoints fills the five
 * bar slots with its own counter; the other bar methods share the nextFreeHitpointbar cursor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingInfoPanel : MonoBehaviour
{
    /// <summary>
    /// The building shown by the panel. Assigning a different building moves the upgrade-event
    /// subscription over and rebuilds every widget; assigning the same building again does nothing.
    /// </summary>
    public Building ParentBuilding
    {
        get
        {
            return this.m_building;
        }
        set
        {
            if (this.m_building != value)
            {
                // Removing the handler before re-adding it keeps repeated assignments from
                // stacking subscriptions to the static event.
                BuildingManager.onBuildingUpgraded -= new Action<Building>(this.UpgradeFinished);
                this.m_building = value;
                // FindReferences must run before UpdateBuilding, because the refresh writes into
                // the labels, grid and bar slots it looks up, and it tags each bar with the new
                // building's type.
                this.FindReferences();
                this.UpdateBuilding();
                BuildingManager.onBuildingUpgraded += new Action<Building>(this.UpgradeFinished);
            }
        }
    }
    /// <summary>
    /// Caches base.transform on first use; every child path in FindReferences is resolved under it.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (this.m_transform == null)
            {
                this.m_transform = base.transform;
            }
            return this.m_transform;
        }
    }
    private void Start()
    {
        // With no in-game window open the panel gets no building, and the later steps, including
        // the explicit OnEnable call, are skipped.
        UIPanel currentInGameWindow = GUIManager.Instance.GetCurrentInGameWindow();
        if (currentInGameWindow == null)
        {
            return;
        }
        // The title is set through this BuildingPanel, so it has to be assigned before
        // ParentBuilding triggers UpdateBuilding.
        this.Panel = currentInGameWindow.GetComponent<BuildingPanel>();
        if (this.Panel)
        {
            this.ParentBuilding = this.Panel.ParentBuilding;
        }
        if (this._nextLevelLabel != null)
        {
            this._nextLevelLabel.text = Language.Get("BUILDING_INFO_NEXT_LEVEL", "autoloc");
        }
        // Unity calls OnEnable before Start, so on first activation OnEnable finds no building and
        // returns early; calling it here completes that setup once the building is known.
        this.OnEnable();
    }
    private void OnEnable()
    {
        // Without a building there is nothing to render or lock, so enabling an empty panel does
        // nothing.
        if (this.ParentBuilding == null)
        {
            return;
        }
        // Any image generator already in the scene is reused; only when none exists is one created
        // from the VillageImageGenerator resource.
        this.buildingImageGenerator = UnityEngine.Object.FindObjectOfType<GameObjectImageGenerator>();
        if (this.buildingImageGenerator == null)
        {
            UnityEngine.Object original = Resources.Load("VillageImageGenerator");
            if (original)
            {
                // The new generator is placed at (10000, 10000, 10000), away from the scene's
                // origin.
                GameObject gameObject = UnityEngine.Object.Instantiate(original, new Vector3(10000f, 10000f, 10000f), Quaternion.identity) as GameObject;
                if (this.ParentBuilding)
                {
                    this.buildingImageGenerator = gameObject.GetComponent<GameObjectImageGenerator>();
                    if (this.buildingImageGenerator)
                    {
                        // Both branches give the generator the same fixed background colour before
                        // handing it the building to render.
                        this.buildingImageGenerator.BackgroundColor = new Color(0.27058825f, 0.39607844f, 0.48235294f);
                        this.buildingImageGenerator.SetBuilding(this.ParentBuilding);
                    }
                }
            }
            else
            {
                Debug.LogError("Building infopanel asking for image picture instructions.");
            }
        }
        else if (this.ParentBuilding)
        {
            this.buildingImageGenerator.BackgroundColor = new Color(0.27058825f, 0.39607844f, 0.48235294f);
            this.buildingImageGenerator.SetBuilding(this.ParentBuilding);
        }
        // For a raid camp the upgrade button is disabled and its sprite greyed while the
        // building's data holds an active raid mission, and re-enabled with a white sprite
        // otherwise; since this runs on each enable, the state follows the mission. upgradeButton
        // must have been found by FindReferences.
        if (this.m_building.buildingType == eBuildingType.RAID_CAMP)
        {
            UISprite componentInChildren = this.upgradeButton.GetComponentInChildren<UISprite>();
            if (this.m_building.Data != null && this.m_building.Data.ActiveRaidMission != null)
            {
                this.upgradeButton.EnableUpgradeButton(false);
                if (componentInChildren != null)
                {
                    componentInChildren.color = Color.gray;
                }
            }
            else
            {
                this.upgradeButton.EnableUpgradeButton(true);
                if (componentInChildren != null)
                {
                    componentInChildren.color = Color.white;
                }
            }
        }
    }
    private void OnDestroy()
    {
        // Destroys the GameObject of whichever generator this panel holds, whether OnEnable
        // created it or found it already in the scene.
        if (this.buildingImageGenerator)
        {
            UnityEngine.Object.Destroy(this.buildingImageGenerator.gameObject);
        }
        this.Deregister();
    }
    /// <summary>
    /// Removes the handlers this panel may have added: the instant-finish click, the
    /// building-upgraded event and the cancel click. Each removal is guarded, so a panel that never
    /// got a building or buttons can still tear down.
    /// </summary>
    private void Deregister()
    {
        if (this.InstantUpgradeBtn != null)
        {
            UIEventListener.Get(this.InstantUpgradeBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.FinishUpgrade);
        }
        if (this.m_building)
        {
            BuildingManager.onBuildingUpgraded -= new Action<Building>(this.UpgradeFinished);
        }
        if (this.cancelButton)
        {
            UIEventListener.Get(this.cancelButton).onClick -= new UIEventListener.VoidDelegate(this.ConfirmCancel);
        }
    }
    /// <summary>
    /// Resolves widgets by fixed child paths; a missing path leaves its field as it was, and the
    /// refresh methods check the labels and grid before writing to them.
    /// </summary>
    private void FindReferences()
    {
        Transform transform = null;
        transform = this.cachedTransform.FindChild("BuildingName");
        if (transform != null)
        {
            this.m_buildingNameLabel = transform.GetComponent<UILabel>();
        }
        // Looks for Hitpoints0 to Hitpoints4; each bar found starts hidden until a method here
        // fills it, and a missing child leaves its slot null.
        for (int i = 0; i < 5; i++)
        {
            transform = this.cachedTransform.FindChild("Hitpoints" + i);
            if (transform != null)
            {
                NGUITools.SetActive(transform.gameObject, false);
                // The child is expected to carry a BuildingInfoHitpoints component, since the next
                // line writes through it.
                this.hitpointbars[i] = transform.GetComponent<BuildingInfoHitpoints>();
                this.hitpointbars[i].buildingType = this.m_building.buildingType;
            }
        }
        transform = this.cachedTransform.FindChild("BuildingDescription");
        if (transform != null)
        {
            this.m_buildingDescriptionLabel = transform.GetComponent<UILabel>();
        }
        transform = this.cachedTransform.FindChild("Actions/UpgradeContainer");
        if (transform != null)
        {
            this.upgradeButton = transform.GetComponent<UpgradeButton>();
            this.upgradeButton.InfoPanel = this;
            // Event buildings hide the upgrade container's parent, so no upgrade action is offered
            // for them.
            if (this.m_building.buildingClass == eBuildingClass.EVENT)
            {
                NGUITools.SetActive(this.upgradeButton.transform.parent.gameObject, false);
            }
        }
        transform = this.cachedTransform.FindChild("Actions/Upgrade/Counter/Label");
        if (transform != null)
        {
            this.PriceTimeLabel = transform.GetComponent<UILabel>();
        }
        transform = this.cachedTransform.FindChild("Actions/NextLevelLabel");
        if (transform != null)
        {
            this.m_nextLevelInfoLabel = transform.GetComponent<UILabel>();
        }
        transform = this.cachedTransform.FindChild("NoticePanel/Grid");
        if (transform != null)
        {
            this.NoticePanelGrid = transform.GetComponent<UIGrid>();
        }
    }
    /// <summary>
    /// Refreshes the texts and then, in this order, the price area, the notice grid and the bars.
    /// Besides the ParentBuilding setter, it runs after any building upgrade and after a successful
    /// instant finish.
    /// </summary>
    public void UpdateBuilding()
    {
        if (this.Panel)
        {
            // The building type's enum name is the localisation key for the title; the name label
            // appends INFO_LINE to it, so a CARPENTER building reads the key CARPENTERINFO_LINE.
            this.Panel.SetTitle(Language.Get(this.m_building.buildingType.ToString(), "autoloc"));
        }
        if (this.m_buildingNameLabel)
        {
            this.m_buildingNameLabel.text = Language.Get(this.m_building.buildingType.ToString() + "INFO_LINE", "autoloc");
        }
        if (this.m_buildingDescriptionLabel)
        {
            // A level of 0 clears the description; otherwise the <level> token is replaced and the
            // whole text upper-cased, e.g. level 3 puts 3 where <level> stood.
            if (this.m_building.Level > 0)
            {
                this.m_buildingDescriptionLabel.text = Language.Get("BUILDING_INFO_LEVEL", "autoloc").Replace("<level>", this.m_building.Level.ToString()).ToUpper();
            }
            else
            {
                this.m_buildingDescriptionLabel.text = string.Empty;
            }
        }
        if (this.m_nextLevelInfoLabel)
        {
            this.m_nextLevelInfoLabel.text = Language.Get("BUILDING_INFO_NEXT_LEVEL", "autoloc");
        }
        this.UpdatePrice();
        this.PopulateNoticePanel();
        this.PopulateHitpoints();
    }
    /// <summary>
    /// Rebuilds the unlock notices from scratch: clears the grid, adds one prefab item per notice
    /// for the next level, then lays the grid out again. Without a grid nothing happens.
    /// </summary>
    private void PopulateNoticePanel()
    {
        if (this.NoticePanelGrid == null)
        {
            return;
        }
        // Children are copied into a list first and destroyed in a second loop rather than while
        // walking the grid's child list.
        List<GameObject> list = new List<GameObject>();
        Transform gridTransform = this.NoticePanelGrid.transform;
        for (int k = 0; k < gridTransform.childCount; k++)
        {
            Transform transform = gridTransform.GetChild(k);
            list.Add(transform.gameObject);
        }
        for (int i = 0; i < list.Count; i++)
        {
            GameObject gameObject = list[i];
            if (gameObject == null)
            {
                continue;
            }
            UnityEngine.Object.Destroy(gameObject);
        }
        list.Clear();
        UnityEngine.Object original = Resources.Load("Prefabs/GUI/BuildingPanels/UpgradeNoticeItemUnlock");
        GameObject gameObject2 = null;
        List<UpgradeNoticeItem> list2 = new List<UpgradeNoticeItem>();
        int buildingMaxLevel = BuildingManager.Instance.GetBuildingMaxLevel(this.m_building.buildingType);
        // At the maximum level no notices are made, so the grid ends up empty. Below it, the first
        // entry is a fixed level-up notice with its own sprite, text and green colour, and
        // GetUnlocks appends what becomes available at Level + 1.
        if (this.m_building.Level < buildingMaxLevel)
        {
            UpgradeNoticeItem upgradeNoticeItem = new UpgradeNoticeItem();
            upgradeNoticeItem.isLevelUp = false;
            upgradeNoticeItem.imageAtlas = QualitySetter.Instance.MainGUIReferenceAtlas;
            upgradeNoticeItem.imageSprite = "Xplogo36x33";
            upgradeNoticeItem.text = Language.Get("BUILDING_INFO_AFTER_LEVEL_UP", "autoloc");
            upgradeNoticeItem.textColor = new Color(0.49803922f, 0.9490196f, 0.11372549f);
            list2.Add(upgradeNoticeItem);
            BuildingManager.Instance.GetUnlocks(ref list2, this.m_building.buildingType, this.m_building.Level + 1);
        }
        for (int j = 0; j < list2.Count; j++)
        {
            UpgradeNoticeItem upgradeNoticeItem2 = list2[j];
            // Null entries are skipped and get no prefab.
            if (upgradeNoticeItem2 == null)
            {
                continue;
            }
            gameObject2 = (UnityEngine.Object.Instantiate(original) as GameObject);
            // Each item is parented to the grid and reset to zero local position and unit scale,
            // so the grid's Reposition alone decides where it sits.
            gameObject2.transform.parent = this.NoticePanelGrid.gameObject.transform;
            gameObject2.transform.localPosition = Vector3.zero;
            gameObject2.transform.localScale = Vector3.one;
            UnlockItem component = gameObject2.GetComponent<UnlockItem>();
            if (component)
            {
                component.Init(upgradeNoticeItem2);
            }
        }
        // Flags the grid and lays it out immediately so the new items are arranged in this frame.
        this.NoticePanelGrid.repositionNow = true;
        this.NoticePanelGrid.Reposition();
    }
    /// <summary>
    /// Shows current hit points against the next level's in bar 0, with 0 as the next value when
    /// Level + 1 has no data, then sets the shared cursor to 1 so the populate methods start at the
    /// second bar. When bar 0 is missing it returns without moving the cursor.
    /// </summary>
    public void UpdateHitpoints()
    {
        if (this.hitpointbars[0] == null)
        {
            return;
        }
        BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
        NGUITools.SetActive(this.hitpointbars[0].gameObject, true);
        this.hitpointbars[0].CurrentValue = this.m_building.Hitpoints;
        this.hitpointbars[0].Name = "Health";
        this.hitpointbars[0].ImageName = "Icons/Icon-Health";
        this.hitpointbars[0].SetImage("Icons/Icon-Health", 85, 72);
        this.hitpointbars[0].NextValue = ((buildingLevelDataFor == null) ? 0 : buildingLevelDataFor.hitpoints);
        this.hitpointbars[0].Refresh();
        this.nextFreeHitpointbar = 1;
    }
    /// <summary>
    /// Adds up to two storage bars from the cursor onwards, gold before rum. Each kind's flag is
    /// cleared once its bar is filled, so each appears at most once, and the loop stops when no
    /// flags remain, the slots run out or a slot is null. Example: a building with both kinds and
    /// the cursor at 1 fills bars 1 and 2 and leaves the cursor at 3.
    /// </summary>
    private void PopulateUpgradeStorageInfo()
    {
        StorageType storageType = StorageType.None;
        if (this.m_building.HasGoldStorageSpace())
        {
            storageType |= StorageType.Gold;
        }
        if (this.m_building.HasRumStorageSpace())
        {
            storageType |= StorageType.Rum;
        }
        BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
        while (this.nextFreeHitpointbar < 5)
        {
            BuildingInfoHitpoints buildingInfoHitpoints = this.hitpointbars[this.nextFreeHitpointbar];
            if (buildingInfoHitpoints == null)
            {
                Debug.LogError("Hitpointbar not initialized.");
                break;
            }
            if ((storageType & StorageType.Gold) != StorageType.None)
            {
                storageType &= ~StorageType.Gold;
                buildingInfoHitpoints.CurrentValue = this.m_building.GetGoldStorageMaxSpace();
                // The next level's storage1 is used for gold and storage2 for rum; both fall back
                // to 0 without next-level data.
                buildingInfoHitpoints.NextValue = ((buildingLevelDataFor == null) ? 0 : buildingLevelDataFor.storage1);
                buildingInfoHitpoints.Name = "Storage";
                buildingInfoHitpoints.ImageName = "Icons/Icon-Gold";
                buildingInfoHitpoints.SetImage("Icons/Icon-Gold", 72, 69);
            }
            else
            {
                if ((storageType & StorageType.Rum) == StorageType.None)
                {
                    break;
                }
                storageType &= ~StorageType.Rum;
                buildingInfoHitpoints.CurrentValue = this.m_building.GetRumStorageMaxSpace();
                buildingInfoHitpoints.NextValue = ((buildingLevelDataFor == null) ? 0 : buildingLevelDataFor.storage2);
                buildingInfoHitpoints.Name = "Storage";
                buildingInfoHitpoints.ImageName = "Icons/Icon-Rum";
                buildingInfoHitpoints.SetImage("Icons/Icon-Rum", 83, 91);
            }
            NGUITools.SetActive(buildingInfoHitpoints.gameObject, true);
            buildingInfoHitpoints.Refresh();
            this.nextFreeHitpointbar++;
        }
    }
    /// <summary>
    /// Fills bars from index 0 in a fixed order: health, then each production, storage, queue,
    /// damage, range, population and carpenter bar the building qualifies for, and experience last.
    /// The index advances only when a bar is filled, and once it reaches 5 all further calls are
    /// ignored, so the last entries, experience included, drop out when more than five apply.
    /// Example: gold production plus gold storage fills health, gold production, gold storage and
    /// experience into bars 0 to 3. nextFreeHitpointbar is neither read nor moved.
    /// </summary>
    private void PopulateHitpoints()
    {
        // Current-level data is read only for the population-cap test; the other conditions come
        // from the building itself.
        BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level);
        int num = 0;
        num = this.SetHitpointBar(num, "Icons/Icon-Health", 75, 75, RadialMenu.UpgradeValueType.Hitpoints);
        if (this.m_building.HasGoldProduction())
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Gold", 75, 75, RadialMenu.UpgradeValueType.GoldProduction);
        }
        if (this.m_building.HasRumProduction())
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Rum", 75, 75, RadialMenu.UpgradeValueType.RumProduction);
        }
        if (this.m_building.HasGoldStorageSpace())
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Gold", 75, 75, RadialMenu.UpgradeValueType.GoldStorageSpace);
        }
        if (this.m_building.HasRumStorageSpace())
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Rum", 75, 75, RadialMenu.UpgradeValueType.RumStorageSpace);
        }
        if (this.m_building.HasInternalGoldStorageSpace())
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Gold", 75, 75, RadialMenu.UpgradeValueType.InternalGoldStorageSpace);
        }
        if (this.m_building.HasInternalRumStorageSpace())
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Rum", 75, 75, RadialMenu.UpgradeValueType.InternalRumStorageSpace);
        }
        // Queue, damage and range are tested on the building's Data, which is dereferenced here
        // without a null check, so it has to be set.
        if (this.m_building.Data.UnitQueueMax > 0)
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Party", 75, 75, RadialMenu.UpgradeValueType.QueueSize);
        }
        if (this.m_building.Data.Damage > 0)
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Attack", 75, 75, RadialMenu.UpgradeValueType.Damage);
        }
        if (this.m_building.Data.Range > 0f)
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Range", 75, 75, RadialMenu.UpgradeValueType.Range);
        }
        if (buildingLevelDataFor != null && buildingLevelDataFor.populationcap > 0)
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Party", 75, 75, RadialMenu.UpgradeValueType.PopulationCap);
        }
        if (this.m_building.buildingType == eBuildingType.CARPENTER)
        {
            num = this.SetHitpointBar(num, "Icons/Icon-Builders", 75, 75, RadialMenu.UpgradeValueType.Carpenters);
        }
        num = this.SetHitpointBar(num, "Icons/Icon-XP", 75, 75, RadialMenu.UpgradeValueType.Experience);
    }
    /// <summary>
    /// Fills the bar at index for one value type and returns index + 1; an out-of-range index or a
    /// missing bar returns index unchanged, so the caller's next value tries the same slot.
    /// </summary>
    private int SetHitpointBar(int index, string imgname, int imgw, int imgh, RadialMenu.UpgradeValueType valuetype)
    {
        if (index < 0 || index >= 5)
        {
            return index;
        }
        BuildingInfoHitpoints buildingInfoHitpoints = this.hitpointbars[index];
        if (!buildingInfoHitpoints)
        {
            return index;
        }
        int num = 0;
        int num2 = 0;
        // Experience is handled apart: the current-value label is removed, HideAll is set on the
        // bar, and the values are the player's experience from GameManager and the XP granted for
        // the next level's build time, both 0 when Level + 1 has no data.
        if (valuetype == RadialMenu.UpgradeValueType.Experience)
        {
            buildingInfoHitpoints.DestroyLabelCurrent();
            BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
            if (buildingLevelDataFor != null)
            {
                num = GameManager.Instance.GetExperience();
                num2 = BuildingManager.Instance.GetXPGained(buildingLevelDataFor.buildingtime);
            }
            buildingInfoHitpoints.HideAll = true;
        }
        else
        {
            // Every other type takes both numbers from RadialMenu for this building and value
            // type.
            num = RadialMenu.GetCurrentValue(this.m_building, valuetype);
            num2 = RadialMenu.GetUpgradeValue(this.m_building, valuetype);
        }
        NGUITools.SetActive(buildingInfoHitpoints.cachedGameObject, true);
        // The next value is current plus gain, e.g. a current value of 100 with an upgrade gain of
        // 25 shows 125.
        int nextValue = num + num2;
        buildingInfoHitpoints.CurrentValue = num;
        buildingInfoHitpoints.NextValue = nextValue;
        // The label key is the value type's upper-cased name, e.g. Damage becomes DAMAGE; two
        // names are swapped for other keys below, one of them only on a voodoo tower.
        string text = valuetype.ToString().ToUpper();
        if (text == "VOODOOTOWERFISHING" && this.m_building.buildingType == eBuildingType.VOODOO_TOWER)
        {
            text = "BUILDING_INFO_VOODOO_POWER_LINE";
        }
        if (text == "XP")
        {
            text = "TOOLTIP_HITPOINT_XP";
        }
        buildingInfoHitpoints.Name = text;
        // Only the two production types get a suffix: the localised per-second text with every
        // occurrence of <color removed.
        if (valuetype == RadialMenu.UpgradeValueType.RumProduction || valuetype == RadialMenu.UpgradeValueType.GoldProduction)
        {
            buildingInfoHitpoints.Suffix = Language.Get("PER_SECOND", "autoloc").Replace("<color", string.Empty);
        }
        else
        {
            buildingInfoHitpoints.Suffix = string.Empty;
        }
        buildingInfoHitpoints.ImageName = imgname;
        buildingInfoHitpoints.SetImage(imgname, imgw, imgh);
        buildingInfoHitpoints.Refresh();
        index++;
        return index;
    }
    /// <summary>
    /// Adds production bars from the cursor, gold before rum, with the same flag-clearing loop as
    /// the storage bars. For gold, a raid camp compares production speed at Level and Level + 1,
    /// while any other building shows total colony income as both current and next value, so no
    /// change appears. Rum always compares production speeds. Here the cursor advances before the
    /// bar is shown.
    /// </summary>
    private void PopulateProductionInfo()
    {
        StorageType storageType = StorageType.None;
        if (this.m_building.HasGoldProduction())
        {
            storageType |= StorageType.Gold;
        }
        if (this.m_building.HasRumProduction())
        {
            storageType |= StorageType.Rum;
        }
        while (this.nextFreeHitpointbar < 5)
        {
            BuildingInfoHitpoints buildingInfoHitpoints = this.hitpointbars[this.nextFreeHitpointbar];
            if (buildingInfoHitpoints == null)
            {
                Debug.LogError("Hitpointbar not initialized.");
                break;
            }
            if ((storageType & StorageType.Gold) != StorageType.None)
            {
                storageType &= ~StorageType.Gold;
                buildingInfoHitpoints.Name = "Gold";
                if (this.m_building.buildingType == eBuildingType.RAID_CAMP)
                {
                    buildingInfoHitpoints.CurrentValue = (float)BuildingManager.Instance.GetProductionSpeed(this.m_building.buildingType, this.m_building.Level);
                    buildingInfoHitpoints.NextValue = (float)BuildingManager.Instance.GetProductionSpeed(this.m_building.buildingType, this.m_building.Level + 1);
                }
                else
                {
                    buildingInfoHitpoints.CurrentValue = GameManager.Instance.GetTotalColonyIncome();
                    buildingInfoHitpoints.NextValue = GameManager.Instance.GetTotalColonyIncome();
                }
                // This suffix is fixed English text, not the localised per-second string that
                // SetHitpointBar uses.
                buildingInfoHitpoints.Suffix = "per second";
                buildingInfoHitpoints.ImageName = "Icons/Icon-Gold";
                buildingInfoHitpoints.SetImage("Icons/Icon-Gold", 72, 69);
            }
            else if ((storageType & StorageType.Rum) != StorageType.None)
            {
                storageType &= ~StorageType.Rum;
                buildingInfoHitpoints.CurrentValue = (float)BuildingManager.Instance.GetProductionSpeed(this.m_building.buildingType, this.m_building.Level);
                buildingInfoHitpoints.NextValue = (float)BuildingManager.Instance.GetProductionSpeed(this.m_building.buildingType, this.m_building.Level + 1);
                buildingInfoHitpoints.Suffix = "per second";
                buildingInfoHitpoints.Name = "Rum";
                buildingInfoHitpoints.ImageName = "Icons/Icon-Rum";
                buildingInfoHitpoints.SetImage("Icons/Icon-Rum", 83, 91);
            }
            else
            {
                break;
            }
            this.nextFreeHitpointbar++;
            NGUITools.SetActive(buildingInfoHitpoints.gameObject, true);
            buildingInfoHitpoints.Refresh();
        }
    }
    /// <summary>
    /// Adds one queue-size bar at the cursor when the current level's queue size is non-zero. A
    /// full cursor (5), missing current-level data or a zero size returns without consuming the
    /// slot; the next value is 0 when Level + 1 has no data.
    /// </summary>
    private void PopulateQueueSizeInfo()
    {
        if (this.nextFreeHitpointbar >= 5)
        {
            return;
        }
        BuildingInfoHitpoints buildingInfoHitpoints = this.hitpointbars[this.nextFreeHitpointbar];
        BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level);
        if (buildingLevelDataFor == null)
        {
            return;
        }
        if (buildingLevelDataFor.queuesize == 0)
        {
            return;
        }
        BuildingLevel buildingLevelDataFor2 = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
        buildingInfoHitpoints.CurrentValue = (float)buildingLevelDataFor.queuesize;
        buildingInfoHitpoints.NextValue = ((buildingLevelDataFor2 == null) ? 0f : ((float)buildingLevelDataFor2.queuesize));
        buildingInfoHitpoints.Name = "Queue";
        buildingInfoHitpoints.ImageName = "Icons/Icon-Party";
        buildingInfoHitpoints.SetImage("Icons/Icon-Party", 85, 85);
        NGUITools.SetActive(buildingInfoHitpoints.gameObject, true);
        buildingInfoHitpoints.Refresh();
        this.nextFreeHitpointbar++;
    }
    /// <summary>
    /// Same pattern for scan range: one bar when the current level's range is positive, 0 as the
    /// next value without next-level data, and no slot consumed otherwise.
    /// </summary>
    private void PopulateDistanceInfo()
    {
        if (this.nextFreeHitpointbar >= 5)
        {
            return;
        }
        BuildingInfoHitpoints buildingInfoHitpoints = this.hitpointbars[this.nextFreeHitpointbar];
        BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level);
        BuildingLevel buildingLevelDataFor2 = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
        if (buildingLevelDataFor == null)
        {
            return;
        }
        if (buildingLevelDataFor.range <= 0f)
        {
            return;
        }
        buildingInfoHitpoints.CurrentValue = (float)buildingLevelDataFor.range;
        buildingInfoHitpoints.NextValue = ((buildingLevelDataFor2 == null) ? 0f : ((float)buildingLevelDataFor2.range));
        buildingInfoHitpoints.Name = "Scan (Tiles)";
        buildingInfoHitpoints.ImageName = "Icons/Icon-Range";
        buildingInfoHitpoints.SetImage("Icons/Icon-Range", 85, 85);
        NGUITools.SetActive(buildingInfoHitpoints.gameObject, true);
        buildingInfoHitpoints.Refresh();
        this.nextFreeHitpointbar++;
    }
    /// <summary>
    /// Same pattern for damage; a voodoo tower labels the bar as its fishing line, every other
    /// building as ATK.
    /// </summary>
    private void PopulateAttackDamageInfo()
    {
        if (this.nextFreeHitpointbar >= 5)
        {
            return;
        }
        BuildingInfoHitpoints buildingInfoHitpoints = this.hitpointbars[this.nextFreeHitpointbar];
        BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level);
        BuildingLevel buildingLevelDataFor2 = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
        if (buildingLevelDataFor == null)
        {
            return;
        }
        if (buildingLevelDataFor.damage <= 0)
        {
            return;
        }
        buildingInfoHitpoints.CurrentValue = (float)buildingLevelDataFor.damage;
        buildingInfoHitpoints.NextValue = ((buildingLevelDataFor2 == null) ? 0f : ((float)buildingLevelDataFor2.damage));
        if (this.m_building.buildingType == eBuildingType.VOODOO_TOWER)
        {
            buildingInfoHitpoints.Name = "Fishing Line:";
        }
        else
        {
            buildingInfoHitpoints.Name = "ATK";
        }
        buildingInfoHitpoints.ImageName = "Icons/Icon-Attack";
        buildingInfoHitpoints.SetImage("Icons/Icon-Attack", 85, 85);
        NGUITools.SetActive(buildingInfoHitpoints.gameObject, true);
        buildingInfoHitpoints.Refresh();
        this.nextFreeHitpointbar++;
    }
    /// <summary>
    /// Shows one of two groups: upgrade price and duration while the building is idle, or
    /// instant-finish cost and remaining time while it upgrades; at the maximum level both are
    /// hidden. InstantUpgradeBtn must be assigned, since its handler is rebound before any check.
    /// </summary>
    public void UpdatePrice()
    {
        // Each call removes the click handlers before adding them, so a refresh keeps one of each.
        UIEventListener.Get(this.InstantUpgradeBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.FinishUpgrade);
        UIEventListener.Get(this.InstantUpgradeBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.FinishUpgrade);
        if (this.cancelButton)
        {
            UIEventListener.Get(this.cancelButton).onClick -= new UIEventListener.VoidDelegate(this.ConfirmCancel);
            UIEventListener.Get(this.cancelButton).onClick += new UIEventListener.VoidDelegate(this.ConfirmCancel);
        }
        int buildingMaxLevel = BuildingManager.Instance.GetBuildingMaxLevel(this.m_building.buildingType);
        // At or above the maximum level both groups are hidden and the method returns, leaving the
        // labels as they were.
        if (this.m_building.Level >= buildingMaxLevel)
        {
            if (this.UpgradeElements)
            {
                NGUITools.SetActive(this.UpgradeElements, false);
            }
            if (this.InstantUpgradeElements)
            {
                NGUITools.SetActive(this.InstantUpgradeElements, false);
            }
            return;
        }
        if (!this.m_building.Upgrading)
        {
            if (this.InstantUpgradeElements)
            {
                NGUITools.SetActive(this.InstantUpgradeElements, false);
            }
            // The price is for reaching Level + 1; any value below 1 shows the localised free text
            // instead of a number.
            int priceForLevel = BuildingManager.Instance.GetPriceForLevel(this.m_building.buildingType, this.m_building.Level + 1);
            if (this.UpgradeElements)
            {
                NGUITools.SetActive(this.UpgradeElements, true);
            }
            if (this.PriceLabel)
            {
                if (priceForLevel < 1)
                {
                    this.PriceLabel.text = Language.Get("BUILDING_INFO_FREE", "autoloc");
                }
                else
                {
                    this.PriceLabel.text = priceForLevel.ToString();
                }
            }
            if (this.PriceImage)
            {
                // Only the GOLD currency shows the gold icon; every other currency type shows the
                // rum icon.
                this.PriceImage.spriteName = ((BuildingManager.Instance.GetCurrencyTypeForBuilding(this.m_building.buildingType) != LeaderItem.CurrencyType.GOLD) ? "Icon-Rum" : "Icon-Gold");
            }
            if (this.PriceTimeLabel)
            {
                BuildingLevel buildingLevelDataFor = BuildingManager.Instance.GetBuildingLevelDataFor(this.m_building.buildingType, this.m_building.Level + 1);
                if (buildingLevelDataFor != null)
                {
                    // buildingtime is taken as whole seconds, so 5400 becomes a 1 h 30 min
                    // TimeSpan before formatting.
                    TimeSpan time = new TimeSpan(0, 0, (int)buildingLevelDataFor.buildingtime);
                    this.PriceTimeLabel.text = Language.Get("BUILDING_INFO_UPGRADE_DURATION", "autoloc").Replace("<time>", ToolKit.GetTimeAsString(time));
                }
            }
        }
        else
        {
            if (this.UpgradeElements)
            {
                NGUITools.SetActive(this.UpgradeElements, false);
            }
            if (this.InstantUpgradeElements)
            {
                NGUITools.SetActive(this.InstantUpgradeElements, true);
            }
            if (this.InstantUpgradeBar && this.InstantUpgradeBar.gameObject)
            {
                NGUITools.SetActive(this.InstantUpgradeBar.gameObject, true);
            }
            // While upgrading, the remaining construction time feeds both labels: its total
            // minutes go to the cost formula and the span itself is formatted for display.
            TimeSpan constructionTimeLeft = this.m_building.GetConstructionTimeLeft();
            if (this.InstantUpgradeLabel)
            {
                int finishCost = this.CalculateFinishUpgradeBlueprintCost(constructionTimeLeft.TotalMinutes);
                if (finishCost < 1)
                {
                    this.InstantUpgradeLabel.text = Language.Get("BUILDING_INFO_FREE", "autoloc");
                }
                else
                {
                    this.InstantUpgradeLabel.text = finishCost.ToString();
                }
            }
            if (this.InstantUpgradeTime)
            {
                this.InstantUpgradeTime.text = ToolKit.GetTimeAsString(constructionTimeLeft);
            }
        }
    }
    /// <summary>
    /// Turns remaining minutes into an instant-finish cost. While any main tutorial is left it is
    /// always 0. Otherwise AmountToSkulls decides, and its result is used whenever it is not
    /// negative; only a negative result falls through to the formula on seconds below.
    /// </summary>
    private int CalculateFinishUpgradeBlueprintCost(double minutes)
    {
        bool freeForShortTimes = true;
        if (TutorialsManager.Instance && TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
        {
            return 0;
        }
        int amount = QuabefenAppParameters.AmountToSkulls(minutes, QuabefenAppParameters.ResourceToSkullsType.TIME, freeForShortTimes);
        if (amount >= 0)
        {
            return amount;
        }
        // In the fallback, with freeForShortTimes set, up to 180 seconds costs nothing; beyond
        // that each band grows linearly and is rounded to the nearest integer. Example: 10 minutes
        // is 600 s, so 0.00960452 × 540 + 1 ≈ 6.19 gives 6.
        float seconds = (float)minutes * 60f;
        if (seconds <= 180f && freeForShortTimes)
        {
            return 0;
        }
        if (seconds <= 60f)
        {
            return 1;
        }
        if (seconds <= 3600f)
        {
            return (int)Mathf.Round(0.00960452f * (seconds - 60f) + 1f);
        }
        // Example for this band: 2 hours is 7200 s, so 0.006884058 × 3600 + 30 ≈ 54.78 gives 55.
        if (seconds <= 86400f)
        {
            return (int)Mathf.Round(0.006884058f * (seconds - 3600f) + 30f);
        }
        // Past one day: 2 days is 172800 s, so 0.006095679 × 86400 + 640 ≈ 1166.67 gives 1167.
        return (int)Mathf.Round(0.006095679f * (seconds - 86400f) + 640f);
    }
    /// <summary>
    /// Handler for BuildingManager.onBuildingUpgraded; it refreshes the panel for any upgraded
    /// building, since the argument is not compared with the shown one.
    /// </summary>
    public void UpgradeFinished(Building building)
    {
        this.UpdateBuilding();
    }
    /// <summary>
    /// Click handler of the instant-upgrade button; the panel refreshes only when
    /// InstantFinishUpgrade reports success, so a refused finish leaves the display unchanged.
    /// </summary>
    public void FinishUpgrade(GameObject sender)
    {
        if (this.m_building && this.m_building.InstantFinishUpgrade())
        {
            this.UpdateBuilding();
        }
    }
    /// <summary>
    /// The upgrade button's first press (true) shows the next level's values for confirmation; its
    /// reset (false) hides them again.
    /// </summary>
    internal void FinishButtonPressed(bool pressed)
    {
        this.ShowUpgradeInfo(pressed);
    }

    /// <summary>
    /// Lets the upgrade button take (or refuse) the confirming press.
    /// </summary>
    internal void EnableUpgradeConfirmationButtons(bool enable)
    {
        if (this.upgradeButton)
        {
            // The UIButton is looked up on the UpgradeButton's own GameObject; when either is
            // missing the call does nothing.
            UIButton button = this.upgradeButton.GetComponent<UIButton>();
            if (button)
            {
                button.isEnabled = enable;
            }
        }
    }

    internal void ShowUpgradeInfo(bool show)
    {
        if (this.m_nextLevelInfoLabel)
        {
            // The heading shows Level + 1, e.g. a level 4 building reads 5.
            this.m_nextLevelInfoLabel.text = Language.Get("BUILDING_INFO_NEXT_LEVEL_LBL", "autoloc").Replace("<level>", (this.m_building.Level + 1).ToString());
        }
        // Unlike the populate methods this loop skips no empty slot, so all five bars have to have
        // been found by FindReferences.
        for (int i = 0; i < this.hitpointbars.Length; i++)
        {
            this.hitpointbars[i].ShowUpgradeInfo(show);
        }
    }
    /// <summary>
    /// Click handler of the cancel button. Only while the building is upgrading, it opens a
    /// confirmation dialog quoting half the price of the next level, rounded down by integer
    /// division (a price of 301 quotes 150); confirming calls CancelUpgrade.
    /// </summary>
    private void ConfirmCancel(GameObject sender)
    {
        if (this.m_building == null)
        {
            return;
        }
        if (this.m_building.Upgrading)
        {
            int num = this.m_building.GetUpgradePriceToLevel(this.m_building.Level + 1) / 2;
            int num2 = GameManager.Instance.GetTotalGold() - GameManager.Instance.GetMaxGoldCapacity();
            string text = Language.Get("GENERIC_CANCEL_UPGRADE_MESSAGE", "autoloc").Replace("<amount>", num.ToString());
            if (num > num2)
            {
                text += "\n\n" + Language.Get("GENERIC_CANCEL_UPGRADE_MESSAGE_NOT_ENOUGH_SPACE", "autoloc");
            }
            GUIManager.Instance.ShowOkDialog(Language.Get("GENERIC_CANCEL_UPGRADE_TITLE", "autoloc"), text, Language.Get("GENERIC_CANCEL_UPGRADE_CONFIRM", "autoloc"), new Action<OkDialog>(this.CancelUpgrade), null, 4);
        }
    }
    /// <summary>
    /// Rechecks the building and its upgrading state, since either may have changed while the
    /// dialog was open, before cancelling.
    /// </summary>
    private void CancelUpgrade(OkDialog dialog)
    {
        if (this.m_building == null)
        {
            return;
        }
        if (!this.m_building.Upgrading)
        {
            return;
        }
        this.m_building.CancelUpgrading();
    }
    /// <summary>
    /// Number of bar slots; the array size and the loop bounds use the same value as the literal 5.
    /// </summary>
    public const int BAR_AMOUNT = 5;
    /// <summary>
    /// Window component found in Start; when set, UpdateBuilding writes the title through it.
    /// </summary>
    public BuildingPanel Panel;
    public UILabel _nextLevelLabel;
    /// <summary>
    /// Grid holding the unlock notices, found under NoticePanel/Grid; PopulateNoticePanel does
    /// nothing while it is null.
    /// </summary>
    private UIGrid NoticePanelGrid;
    /// <summary>
    /// Backing field of ParentBuilding; most methods read it directly and need it to be set.
    /// </summary>
    private Building m_building;
    public GameObjectImageGenerator buildingImageGenerator;
    public GameObject cancelButton;
    private UILabel m_buildingNameLabel;
    private UILabel m_nextLevelInfoLabel;
    private UILabel m_buildingDescriptionLabel;
    private UILabel PriceTimeLabel;
    /// <summary>
    /// Bar slots filled by FindReferences from Hitpoints0 to Hitpoints4; a slot stays null when its
    /// child is missing.
    /// </summary>
    private BuildingInfoHitpoints[] hitpointbars = new BuildingInfoHitpoints[5];
    /// <summary>
    /// Cursor into hitpointbars shared by UpdateHitpoints and the populate methods that read it;
    /// they only advance it, and UpdateHitpoints sets it back to 1.
    /// </summary>
    private int nextFreeHitpointbar;
    public UpgradeButton upgradeButton;
    public UILabel PriceLabel;
    public UILabel InstantUpgradeLabel;
    public UILabel InstantUpgradeTime;
    public UIButton InstantUpgradeBtn;
    /// <summary>
    /// Group holding price and duration while idle; InstantUpgradeElements is the group for a
    /// running upgrade. UpdatePrice toggles them so that at most one is visible.
    /// </summary>
    public GameObject UpgradeElements;
    public GameObject InstantUpgradeElements;
    public BuildingInfoUpgradeBar InstantUpgradeBar;
    public UISprite PriceImage;
    private Transform m_transform;
}
