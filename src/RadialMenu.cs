/*
 * Drives the circular popup shown for a selected building, built with NGUI widgets. Assigning
 * Building runs Initialize, which decides which buttons, labels, unit slots and progress bar to
 * show from the building's type, level and current activity and from the current level type. Most
 * controls appear only in a STRONGHOLD level and are hidden elsewhere. When a timed activity is
 * running, ShowBarButtons starts one coroutine that refreshes the bar fill, remaining-time text
 * and finish price every second, and several of those coroutines call Initialize again when the
 * activity ends. ShowUpgrades swaps the unit buttons for a list of next-level gains, which the
 * SetUpgrade overloads write into upgradeInfos slots in order using a running index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// MonoBehaviour whose public widget references are assigned from outside. The timer coroutines
/// read barFill and finishButton without checking them, so those must be set whenever the bar can
/// run.
/// </summary>
public class RadialMenu : MonoBehaviour {

    /// <summary>
    /// Enum holding all the information about potential different values
    /// an upgrade can have.
    /// </summary>
    public enum UpgradeValueType {
        /// <summary>
        /// Each kind below maps to one level-data field in GetUpgradeValue and GetCurrentValue.
        /// ShowUpgrades passes the kinds from Hitpoints to DefensivePoints.
        /// </summary>
        Hitpoints,
        GoldProduction,
        RumProduction,
        GoldStorageSpace,
        RumStorageSpace,
        InternalGoldStorageSpace,
        InternalRumStorageSpace,
        QueueSize,
        Damage,
        Range,
        PopulationCap,
        DefensivePoints,
        /// <summary>
        /// Experience has no case in GetUpgradeValue or GetCurrentValue, so both return 0 for it.
        /// </summary>
        Experience,
        /// <summary>
        /// GetUpgradeValue returns a constant 1 for Carpenters, and GetCurrentValue returns the
        /// level number.
        /// </summary>
        Carpenters
    }
    
    #region Button and GameObject variables
    /// <summary>
    /// Every Initialize call switches these controls on or off, so a change made to them elsewhere
    /// lasts only until the next rebuild.
    /// </summary>
    public GameObject moveButton;
    public GameObject destroyButton;
    public GameObject unitButton1;
    public GameObject unitButton2;
    public GameObject unitButton3;
    public GameObject infoButton;
    /// <summary>
    /// Root of the progress bar. The running timer coroutine keeps it visible, and it is hidden
    /// when that timer ends or when no timer applies.
    /// </summary>
    public GameObject bar;
    /// <summary>
    /// Clicking this icon calls OnReadCardClicked. Only the tavern card-timer case in
    /// ShowBarButtons makes it visible.
    /// </summary>
    public GameObject barIcon;
    public UILabel nameLabel;
    public UILabel levelLabel;
    /// <summary>
    /// Heading above the bar. Initialize hides it first, and the raid, card and construction paths
    /// then set its text and visibility.
    /// </summary>
    public UILabel timeTitleLabel;
    public GameObject brawlButton;
    public GameObject specialShopButton;

    /// <summary>
    /// UpdateDeathBar and BrewingBar write the price into finishPrice. The other timers write it
    /// into whichever UILabel they find under finishButton.
    /// </summary>
    public GameObject  finishButton;
    public UILabel     finishPrice;

    /// <summary>
    /// UpdateExtraInfo fills this area with either the queue count or the hourly production, using
    /// ExtraLabel and ExtraIcon.
    /// </summary>
    public GameObject extraInfo;
    public UILabel    ExtraLabel;
    public UISprite   ExtraIcon;

    /// <summary>
    /// ShowUpgradeButton sets the price, currency icon and enabled state. UpdateConstructionBar
    /// keeps the button hidden while an upgrade runs.
    /// </summary>
    public GameObject upgradeButton;
    public UILabel    upgradePriceLabel;
    public UISprite   upgradeIcon;
    public UISprite   upgradeBtnBG;

    /// <summary>
    /// ShowUpgrades toggles the upgrades container. It also stretches upgradeBG down to the last
    /// slot it filled, and upgradeLabel names the target level.
    /// </summary>
    public GameObject upgrades;
    public UISprite   upgradeBG;
    public UILabel    upgradeLabel;
    /// <summary>
    /// The SetUpgrade overloads fill these slots in order. The number of slots caps how many gains
    /// can be listed, because a gain with no free slot is dropped. SetReward uses only slot 0.
    /// </summary>
    public List<UpgradeInfoObject> upgradeInfos;
    #endregion Button and GameObject variables

    /// <summary>
    /// Reference to the building this radial menu is attached to
    /// </summary>
    private Building m_activeBuilding;

    /// <summary>
    /// The setter runs Initialize at once, so the building must not be null and must be ready to
    /// query. Start also reads the building, so this has to be set before the first frame.
    /// </summary>
    public Building Building {
        get { return m_activeBuilding; }
        set { m_activeBuilding = value; Initialize(); }
    }
    
    /// <summary>
    /// Text that displays the remaining time
    /// </summary>
    public UILabel barLabel = null;
    /// <summary>
    /// fillAmount stays in 0..1 and shows the elapsed fraction of the current timer. The sprite
    /// name is DeathBar_blue for upgrade, forge and card timers, and DeathBar for queues, raids and
    /// brewing.
    /// </summary>
    public UISprite barFill = null;

    /// <summary>
    /// Variable holding the accumulated time left of all queued units
    /// </summary>
    private System.TimeSpan timeleft;
    
    /// <summary>
    /// Variable containing the cancel button's game object.
    /// </summary>
    public GameObject   cancelButton;
    
    /// <summary>
    /// Icon sprite to display on the card button
    /// </summary>
    public UISprite     cardSprite;


    /// <summary>
    /// Hidden in Awake. ShowTavernUnits shows this panel only for a tavern in a stronghold level.
    /// </summary>
    public GameObject    TavernUnits;
    /// <summary>
    /// The seven icon slots pair by index with the seven amount labels. Slots past the number of
    /// unlocked tavern units are hidden, and units past the seventh have no slot.
    /// </summary>
    public UISprite   [] TUnit = new UISprite[7];
    public UILabel    [] TUnitAmountLbl = new UILabel[7];


    /// <summary>
    /// ShowCardButton shows the buffs panel only on a buff shop in a friend's stronghold.
    /// </summary>
    public RadialMenuBuffs buffs;

    /// <summary>
    /// UpdateExtraInfo wraps the production figure in one of these. buffColor is used when the
    /// offer multiplier is above 1, nerfColor when it is below 1, and normalColor when it is
    /// exactly 1.
    /// </summary>
    public string normalColor = "[3DCDFEM";
    public string nerfColor = "[DE546EM";
    public string buffColor = "[3DCDFEM";


    /// <summary>
    /// Subscribes the click handlers that OnDestroy later removes. The cancel button is wired to
    /// OnFinishPressed, so pressing it opens the instant-finish dialog.
    /// </summary>
    void Awake() {
        if (cancelButton)
            UIEventListener.Get(cancelButton).onClick += OnFinishPressed;

        if (barIcon)
            UIEventListener.Get(barIcon).onClick += OnReadCardClicked;

        if (TavernUnits)
            NGUITools.SetActive(TavernUnits, false);
    }

    /// <summary>
    /// Backing field for cachedTransform, filled on first access.
    /// </summary>
    private Transform m_cachedTransform;
    /// <summary>
    /// Set to true when UpdateDeathBar starts or ends. While true, the next pass shows the bar and
    /// finish button and always rewrites the time label. The flag is cleared after each pass.
    /// </summary>
    private bool sendFirst = false;
    /// <summary>
    /// Remaining queue time as it was when barLabel was last written. UpdateDeathBar compares
    /// against it to skip rewriting a label whose visible unit has not changed.
    /// </summary>
    private System.TimeSpan lastTimeLeft;
    
    /// <summary>
    /// Looks up transform once and hands back the stored reference on later calls.
    /// </summary>
    public Transform cachedTransform{
        get {
            if (m_cachedTransform == null)
                m_cachedTransform = transform;
            
            return m_cachedTransform;
        }
    }

    /// <summary>
    /// Opens the menu in unit mode by hiding every upgrade slot and the upgrades container.
    /// m_activeBuilding must already be assigned here.
    /// </summary>
    void Start() {
        

        foreach (UpgradeInfoObject info in this.upgradeInfos)
            NGUITools.SetActive(info.CachedGameObject, false);

        if (upgrades)
            NGUITools.SetActive(upgrades, false);
        
        if (upgradeButton && m_activeBuilding.Upgrading)
            NGUITools.SetActive(upgradeButton, false);

        
        // When the device screen-size value casts to 0, the menu is wrapped in a new parent scaled
        // by 1.25, so every child draws 25% larger. OnDestroy removes that wrapper under the same
        // check.
        if ((int)QualitySetter.Instance.GetDeviceScreenSize() == 0)
        {
            // The wrapper takes over the menu's old parent, so the menu stays in the same place in
            // the hierarchy, one level deeper.
            GameObject parentObject = new GameObject("RadialMenuParent");
            parentObject.transform.parent = transform.parent;
            transform.parent = parentObject.transform;

            parentObject.transform.localScale = Vector3.one * 1.25f;
        }

    }

    /// <summary>
    /// Removes the handlers that Awake added and, for the same screen-size case as Start, destroys
    /// the scaling wrapper.
    /// </summary>
    void OnDestroy() {
        if (cancelButton)
            UIEventListener.Get(cancelButton).onClick -= OnFinishPressed;

        if (barIcon)
            UIEventListener.Get(barIcon).onClick -= OnReadCardClicked;

        // Under this screen-size check the parent is the wrapper made in Start. Destroying it also
        // destroys this menu's object, which is its child.
        if ((int)QualitySetter.Instance.GetDeviceScreenSize() == 0)
        {
            if (transform.parent)
                Destroy(transform.parent.gameObject);
        }
        
        StopCoroutine(UpdateReadCardBar());
    }

    /// <summary>
    /// Rebuilds the whole menu from the building's current state. The Building setter calls it, and
    /// so do the raid, consumable-upgrade, forge and brewing timers when they finish.
    /// StartCoroutine runs a coroutine up to its first yield straight away. The timer that
    /// ShowBarButtons starts has therefore already set the bar and cancel button before the final
    /// cancel-button block here overrides it.
    /// </summary>
    public void Initialize() {
        if (timeTitleLabel != null)
            NGUITools.SetActive(timeTitleLabel.gameObject, false);

        InitUnitButtons();
        
        // Set Bar
        ShowBarButtons();

        // Set Buttons
        ShowUpgradeButton();
        ShowMoveButton();
        ShowDestroyButton();
        ShowInfoButton();

        UpdateExtraInfo();

        ShowTavernUnits();

        ShowCardButton();

        if (nameLabel) {

            // The special shop is named after the current offer type, upper-cased with _NAME
            // appended, from the Info table. Every other building uses its type name from the
            // BuildingNames table.
            if (m_activeBuilding.buildingType == eBuildingType.SPECIAL_SHOP) {
                nameLabel.text = Language.Get(GameManager.Instance.CurrentSpecialOfferInfoType.ToString().ToUpper() + "_NAME", "Info");
            } else {
                nameLabel.text = Language.Get(m_activeBuilding.buildingType.ToString(), "BuildingNames");
            }

        }

        if (levelLabel) {
            // The lighthouse and the special shop show no level.
            if (m_activeBuilding.buildingType == eBuildingType.LIGHTHOUSE || m_activeBuilding.buildingType == eBuildingType.SPECIAL_SHOP)
            {
                NGUITools.SetActive(levelLabel.gameObject, false);
            }
            else if (m_activeBuilding.buildingType == eBuildingType.BRAWL_MERMAID)
            {
                // For the mermaid brawl building the shown level is one more than the area level
                // in a stronghold, or one more than the statue level elsewhere, with a floor of 1.
                // A source value of -1 gives 0, raised to 1; a value of 0 gives 1.
                if (GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
                {
                    int level = GameManager.Instance.GetInGameAreaLevel() + 1;
                    if (level <= 1) level = 1;

                    levelLabel.text = Language.Get("LEVEL_VILLAGE_LVL_PREFIX" + level + "LEVEL_VILLAGE_LVL_POSTFIX", "Info");
                }
                else
                {
                    int level = BuildingManager.Instance.statueLevel + 1;
                    if (level <= 1) level = 1;

                    levelLabel.text = Language.Get("LEVEL_VILLAGE_LVL_PREFIX" + level + "LEVEL_VILLAGE_LVL_POSTFIX", "Info");
                }
            }
            else {
                // For other buildings the @ in the localized LEVEL text is replaced by the level
                // number, so level 3 turns @ into 3.
                levelLabel.text = Language.Get("LEVEL", "Info").Replace("@", m_activeBuilding.Level.ToString());
            }
        }
        
        // Toggle cancel button if we arent upgrading or arent a cannon
        if (cancelButton) {
            // The cancel button shows only in a stronghold, only while an already built building
            // (level above 0) is upgrading, and, when a tutorial manager exists, only after all
            // main tutorials are done.
            if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
            {
                if (TutorialsManager.Instance != null) {
                    NGUITools.SetActive(cancelButton, m_activeBuilding.Upgrading && m_activeBuilding.Level > 0 && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo());
                } else {
                    NGUITools.SetActive(cancelButton, (m_activeBuilding.Upgrading && m_activeBuilding.Level > 0));
                }
            } else {
                NGUITools.SetActive(cancelButton, false);
            }
        }
        
    }
    
    /// <summary>
    /// Returns at once when the panel is not assigned. Otherwise it shows the unlocked tavern units
    /// with their counts, but only for a tavern in a stronghold level.
    /// </summary>
    void ShowTavernUnits() {
        if (!TavernUnits)
            return;

        if (this.Building != null && this.Building.buildingType == eBuildingType.TAVERN && GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD) {

            NGUITools.SetActive(TavernUnits, true);
            List<UnitTypes> TavernUnitList = UnitManager.Instance.GetAllUnlockedTavernUnitTypes();
            // The loop runs over the slots, not the unit list. With 4 unlocked units, slots 0 to 3
            // get icons and counts, and slots 4 to 6 are hidden.
            for (int i = 0; i < TUnit.Length; i++) {
                if (TUnit[i] != null && TUnit[i].gameObject != null) {
                    if (i < TavernUnitList.Count) {
                        NGUITools.SetActive(TUnit[i].gameObject, true);
                        TUnit[i].spriteName = UnitManager.Instance.GetUnitImageName(TavernUnitList[i]);
                        if (TUnitAmountLbl[i] != null) {
                            // Leader units show an infinity sign in place of a count. Other units
                            // show x followed by the number the player owns.
                            if (LeaderManager.Instance.UnitIsLeader(TavernUnitList[i])) {
                                TUnitAmountLbl[i].text = "∞";
                            } else {
                                TUnitAmountLbl[i].text = "x " + UnitManager.Instance.GetUnitCountByType(TavernUnitList[i]).ToString();
                            }
                        }
                    } else {
                        NGUITools.SetActive(TUnit[i].gameObject, false);
                    }
                }
            }

        } else {
            NGUITools.SetActive(TavernUnits, false);
        }

    }

    /// <summary>
    /// In a stronghold the info button may become an action button for the building's running
    /// activity. Outside a stronghold it is hidden.
    /// </summary>
    void ShowInfoButton() {
        if (this.infoButton) {
            if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
            {
                UISprite icon = this.infoButton.GetComponentInChildren<UISprite>();
                bool wasChanged = false;
                if (icon) {
                    // Blacksmith, raid camp, leaders lounge, mad alchemist and the three troop
                    // buildings get their own icon and set wasChanged. Brawl mermaid and special
                    // shop hide the button, and every other type keeps the plain info icon.
                    switch (m_activeBuilding.buildingType) {
                        case eBuildingType.BLACKSMITH:
                            icon.spriteName = "FinishforgingButton";
                            wasChanged = true;
                            break;
                        case eBuildingType.RAID_CAMP:
                            wasChanged = true;
                            icon.spriteName = "cancelRaidMissionButton";
                            break;
                        case eBuildingType.LEADERS_LOUNGE:
                            wasChanged = true;
                            icon.spriteName = "MissionButtonFull";
                            break;
                        case eBuildingType.MAD_ALCHEMIST:
                            wasChanged = true;
                            icon.spriteName = "cancelPowerUpsButton";
                            break;
                        case eBuildingType.BASIC_BARRACKS:
                            wasChanged = true;
                            icon.spriteName = "boostTimeButton";
                            break;
                        case eBuildingType.SHOOTING_RANGE:
                        case eBuildingType.OUTPOST:
                            wasChanged = true;
                            icon.spriteName = "boostTimeButton";
                            break;
                        case eBuildingType.BRAWL_MERMAID:
                        case eBuildingType.SPECIAL_SHOP:
                            infoButton.SetActive(false);
                            break;
                        default:
                            icon.spriteName = "upgradeInfo";
                            break;
                    }
                }

                // A building still under construction makes the button inactive. For the
                // repurposed buttons, a running upgrade also makes it inactive. The inactive state
                // is shown by a grey tint, while the UIButton stays enabled and OpenBuildingInfo
                // is told whether a press should act.
                bool hasActiveButton = !m_activeBuilding.m_bConstructing;

                if (wasChanged || !hasActiveButton) {
                    if (hasActiveButton)
                        hasActiveButton = !m_activeBuilding.Upgrading;

                    icon.color = hasActiveButton ? Color.white : Color.gray;

                    UIButton button = infoButton.GetComponent<UIButton>();
                    if (button) {
                        button.isEnabled = true;
                    }
                    OpenBuildingInfo info = infoButton.GetComponent<OpenBuildingInfo>();
                    info.EnableInfoButton(hasActiveButton);
                }

                // A lighthouse below level 2 hides the info button, whatever was set above.
                if (this.m_activeBuilding.buildingType == eBuildingType.LIGHTHOUSE && this.m_activeBuilding.Level < 2) {
                    NGUITools.SetActive(this.infoButton, false);
                }

            } else {
                NGUITools.SetActive(infoButton, false);
            }
        }
    }

    /// <summary>
    /// In a stronghold, the brawl button shows only on the brawl mermaid, the special-shop button
    /// only on the special shop, and buffs are hidden. In a friend's stronghold only the buffs
    /// panel is toggled, shown on a buff shop, and the other two buttons are left as they were. In
    /// all other levels all three are hidden.
    /// </summary>
    void ShowCardButton() {
        if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
        {
            NGUITools.SetActive(brawlButton, m_activeBuilding.buildingType == eBuildingType.BRAWL_MERMAID);
            NGUITools.SetActive(specialShopButton, m_activeBuilding.buildingType == eBuildingType.SPECIAL_SHOP);
            if (this.buffs) {
                NGUITools.SetActive(this.buffs.gameObject, false);
            }
        }
        else if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD)
        {
            if (this.buffs) {
                NGUITools.SetActive(this.buffs.gameObject, m_activeBuilding.buildingType == eBuildingType.BUFF_SHOP);
            }
        }
        else {
            NGUITools.SetActive(brawlButton, false);
            NGUITools.SetActive(specialShopButton, false);
            if (this.buffs) {
                NGUITools.SetActive(this.buffs.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Shown only in a stronghold and only when the building reports that it can move.
    /// </summary>
    void ShowMoveButton() {
        if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
        {
            NGUITools.SetActive(moveButton, m_activeBuilding.CanMove());
        }
        else
            NGUITools.SetActive(moveButton, false);
    }

    /// <summary>
    /// Only defensive or uncategorised buildings offer the destroy button, excluding the
    /// lighthouse, brawl mermaid and special shop. The archer tower also loses it while the
    /// TheGreatDefense tutorial is running.
    /// </summary>
    void ShowDestroyButton() {
        if (destroyButton != null && m_activeBuilding != null) {
            if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
            {
                eBuildingCategory category = BuildingManager.Instance.GetBuildingCategoryFor(m_activeBuilding.buildingType);
                bool isActive = category == eBuildingCategory.DEFENSIVE || category == eBuildingCategory.NONE;
                if (m_activeBuilding.buildingType == eBuildingType.LIGHTHOUSE || m_activeBuilding.buildingType == eBuildingType.BRAWL_MERMAID || m_activeBuilding.buildingType == eBuildingType.SPECIAL_SHOP) {
                    isActive = false;
                }
                if (m_activeBuilding.buildingType == eBuildingType.ARCHER_TOWER && TutorialsManager.Instance.GetCurrentRunningTutorial() == TutorialsManager.Tutorial.TheGreatDefense)
                    isActive = false;

                NGUITools.SetActive(destroyButton, isActive);
            } else {
                NGUITools.SetActive(destroyButton, false);
            }
        }
    }

    /// <summary>
    /// Sets the upgrade button's visibility, price, currency icon and enabled state for the next
    /// level. Outside a stronghold the button is hidden.
    /// </summary>
    void ShowUpgradeButton() {
        if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
        {
            int maxLevel = BuildingManager.Instance.GetBuildingMaxLevel(m_activeBuilding.buildingType);
            // At or above the maximum level the button is hidden and nothing else is touched.
            if (m_activeBuilding.Level >= maxLevel) {
                NGUITools.SetActive(upgradeButton, false);
                return;
            }
            
            UIButton button = upgradeButton.GetComponent<UIButton>();
            // While a raid mission runs, the button is tinted grey and StartUpgrade is told to
            // refuse the press. The method returns before the SetActive(true) below, so the button
            // keeps whatever visibility it had.
            if (m_activeBuilding.Data != null && m_activeBuilding.Data.ActiveRaidMission != null) {
                upgradeBtnBG.color = Color.gray;
                if (button) {
                    button.isEnabled = true;
                }
                StartUpgrade startUpgrade = upgradeButton.GetComponent<StartUpgrade>();
                startUpgrade.EnableUpgradeButton(false);
                return;
            }

            NGUITools.SetActive(upgradeButton, true);
            
            // Prices the next level. A price below 1 (0 or negative) shows the instant text in
            // place of a number.
            int upgradeCost = BuildingManager.Instance.GetPriceForLevel(m_activeBuilding.buildingType, m_activeBuilding.Level + 1);
            if (upgradePriceLabel) {
                if (upgradeCost < 1)
                {
                    upgradePriceLabel.text = Language.Get("STR_INSTANT", "Info");
                }
                else {
                    upgradePriceLabel.text = upgradeCost.ToString();
                }
            }

            if (upgradeIcon) {
                // Gold shows the gold icon. Any other currency falls through to the rum icon.
                var currency = BuildingManager.Instance.GetCurrencyRequiredForUpgradeToo(m_activeBuilding.buildingType);
                if (currency == InGameCurrency.GOLD) {
                    upgradeIcon.spriteName = "UIGold";
                } else {
                    upgradeIcon.spriteName = "UIRumSmallIcon";
                }
            }

            if (m_activeBuilding.buildingType == eBuildingType.LIGHTHOUSE && upgradeBtnBG) {
                upgradeBtnBG.spriteName = "FinishforgingButton";
            }
            
            // The button is disabled while an upgrade runs. UpdateColor is then called so its tint
            // follows the new state.
            if (button) {
                bool isEnabled = !m_activeBuilding.Upgrading;
                    
                button.isEnabled = isEnabled;
                button.UpdateColor(true);
            }

        } else {
            NGUITools.SetActive(upgradeButton, false);
        }
    }

    /// <summary>
    /// Gives the bar to at most one timer, checked in this order: building upgrade, unit queue,
    /// raid mission, consumable upgrade, consumable brewing, forge upgrade, tavern card timer. The
    /// first match sets the fill sprite, records the total time where its coroutine needs it, and
    /// starts that coroutine. When nothing matches, or when the bar widgets are missing or the
    /// level is not a stronghold, the bar, finish button and bar icon are hidden.
    /// </summary>
    void ShowBarButtons() {
        if (bar) {
            if (barLabel && barFill) {

                if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
                {
                    if (m_activeBuilding.Upgrading) {
                        barFill.spriteName = "DeathBar_blue";

                        StartCoroutine(UpdateConstructionBar());
                        NGUITools.SetActive(barIcon, false);
                    } else if (m_activeBuilding.Data.GetUnitQueueCount() > 0) {
                        barFill.spriteName = "DeathBar";
                        timeleft = m_activeBuilding.Data.GetTotalQueueTime();
                        NGUITools.SetActive(barIcon, false);
                        StartCoroutine(UpdateDeathBar());
                    } else if (m_activeBuilding.Data != null && m_activeBuilding.Data.ActiveRaidMission != null) {
                        barFill.spriteName = "DeathBar";
                        // The raid total, computed from the mission's Duration, becomes the
                        // denominator that OnRaidMissionTimeLeftUpdated uses for the fill.
                        timeleft = m_activeBuilding.Data.GetRaidTimeTotal(m_activeBuilding.Data.ActiveRaidMission.data.Duration);
                        NGUITools.SetActive(barIcon, false);
                        NGUITools.SetActive(finishButton, false);

                        if (timeTitleLabel != null) {
                            NGUITools.SetActive(timeTitleLabel.gameObject, true);
                            // The @ placeholder in the raid title is replaced with an empty
                            // string, so the title shows no value.
                            timeTitleLabel.text = Language.Get("STR_RAID_TIME_TITLE", "Info").Replace("@", String.Empty);
                        }

                        StartCoroutine(OnRaidMissionTimeLeftUpdated());
                    } else if (m_activeBuilding.buildingType == eBuildingType.MAD_ALCHEMIST && UnitManager.Instance.IsAnyConsumableBeingUpgraded()) {
                        barFill.spriteName = "DeathBar_blue";
                        StartCoroutine(UpdateUpgradeBar());
                        NGUITools.SetActive(barIcon, false);
                    } else if (m_activeBuilding.buildingType == eBuildingType.MAD_ALCHEMIST && UnitManager.Instance.IsAnyConsumableBeingBrewed()) {
                        barFill.spriteName = "DeathBar";
                        StartCoroutine(BrewingBar());
                        NGUITools.SetActive(barIcon, false);
                    } else if (m_activeBuilding.buildingType == eBuildingType.BLACKSMITH && UnitManager.Instance.IsPlayerUpgradingAnything()) {
                        barFill.spriteName = "DeathBar_blue";
                        StartCoroutine(UpdateForgeBar());
                        NGUITools.SetActive(barIcon, false);
                    } else if (m_activeBuilding.buildingType == eBuildingType.TAVERN && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo() && BuildingManager.Instance.HasLighthouse()) {
                        barFill.spriteName = "DeathBar_blue";
                        StartCoroutine(UpdateReadCardBar());
                        NGUITools.SetActive(finishButton, false);
                        NGUITools.SetActive(barIcon, true);
                    } else
                    {
                        // Bar is not used, so lets deactivate
                        NGUITools.SetActive(bar, false);
                        NGUITools.SetActive(finishButton, false);
                        NGUITools.SetActive(barIcon, false);
                    }
                } else
                {
                    NGUITools.SetActive(bar, false);
                    NGUITools.SetActive(finishButton, false);
                    NGUITools.SetActive(barIcon, false);
                }
            } else {
                // Disable otherwise, we have no GUI look we are lost
                NGUITools.SetActive(bar, false);
                NGUITools.SetActive(finishButton, false);
                NGUITools.SetActive(barIcon, false);
            }
        }
    }

    /// <summary>
    /// this is used for the upgrading
    /// </summary>
    IEnumerator UpdateConstructionBar() {
        // Every second while the building is upgrading, this keeps the upgrade button hidden and
        // the bar and finish button shown. It also refreshes the fill, the remaining time and the
        // skull price for finishing now.
        while (m_activeBuilding.Upgrading)
        {
            if (upgradeButton)
                NGUITools.SetActive(upgradeButton, false);

            // Keep timer toggled on if we are still upgrading
            NGUITools.SetActive(bar, true);
            NGUITools.SetActive(finishButton, true);
            if (cancelButton)
            {
                if (TutorialsManager.Instance != null) {
                    NGUITools.SetActive(cancelButton, (m_activeBuilding.Level > 0 && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo()));
                } else {
                    NGUITools.SetActive(cancelButton, (m_activeBuilding.Level > 0));
                }
            }

            TimeSpan timeSpan = m_activeBuilding.GetConstructionTimeLeft();
            float secondsDouble = (float)timeSpan.TotalSeconds;
            // If BuildingTime is 600 and 150 seconds remain, the fill is 1 - 150/600 = 0.75.
            // Remaining time below zero counts as 0, so an overdue upgrade shows a full bar.
            barFill.fillAmount = Mathf.Clamp(1f - Mathf.Max(secondsDouble, 0f) / m_activeBuilding.BuildingTime,0f,1f);
            barLabel.text = ToolKit.GetTimeAsString(timeSpan);

            UILabel finishLabel = finishButton.GetComponentInChildren<UILabel>();
            if (finishLabel) {
                var time = timeSpan.TotalMinutes;
                // Converts the remaining minutes into a skull price. A price below 1 shows the
                // instant text.
                var diamantenCost = QuabefenAppParameters.AmountToSkulls(time, QuabefenAppParameters.ResourceToSkullsType.TIME, true);
                finishLabel.text = (diamantenCost < 1) ? Language.Get("STR_INSTANT", "Info") : diamantenCost.ToString();
            }

            yield return new WaitForSeconds(1.0f);
        }

        // Once the upgrade ends, a child named Upgrades_Info is shown again and the bar is hidden.
        // Unlike the raid, consumable-upgrade, forge and brewing timers, this one does not call
        // Initialize.
        Transform obj = this.transform.FindChild("Upgrades_Info");
        if (obj && obj.gameObject)
        {
            NGUITools.SetActive(obj.gameObject, true);
        }
        
        NGUITools.SetActive(bar, false);
    }

    /// <summary>
    /// Timer for the consumable upgrade at the mad alchemist. The total is the next level's upgrade
    /// time in minutes, read from UnitManager. When no consumable is upgrading any more, Initialize
    /// rebuilds the menu.
    /// </summary>
    IEnumerator UpdateUpgradeBar() {
        while (UnitManager.Instance.IsAnyConsumableBeingUpgraded()) {
            
            // Keep timer toggled on if we are still upgrading
            NGUITools.SetActive(bar, true);
            NGUITools.SetActive(finishButton, true);

            // The cancel button is forced on whenever a tutorial manager exists, with no level or
            // tutorial-progress check.
            if (cancelButton && TutorialsManager.Instance != null)
                NGUITools.SetActive(cancelButton, true);
            
            System.TimeSpan timeSpan = UnitManager.Instance.GetConsumableUpgradeTimeLeft();
            float upgradetimeTotal = UnitManager.Instance.GetUpgradeTimeInMinsToNextLevel(UnitManager.Instance.GetCunsumableTypeToUpgrade());
            float timeMinutes = (float)timeSpan.TotalMinutes;
            // With a 60-minute total and 15 minutes left, the fill is 1 - 15/60 = 0.75. The price
            // label below shows the number even when it is 0, with no instant text.
            float barPercent = Mathf.Clamp01((1f - Mathf.Max(timeMinutes, 0f) / upgradetimeTotal));
            barFill.fillAmount = barPercent;
            
            if (barLabel) {
                barLabel.text = ToolKit.GetTimeAsString(timeSpan);
            }

            UILabel finishLabel = finishButton.GetComponentInChildren<UILabel>();
            if (finishLabel) {
                var diamantenCost = QuabefenAppParameters.AmountToSkulls(timeMinutes, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
                finishLabel.text = diamantenCost.ToString();
            }
            
            yield return new WaitForSeconds(1.0f);
        }

        NGUITools.SetActive(bar, false);
        Initialize();
    }

    /// <summary>
    /// Has no exit condition and runs until it is stopped or the menu is destroyed. Each second it
    /// shows one of two states: a full, untimed bar with a white card icon while the free first
    /// pick is available, or a countdown to the next server-day midnight with a grey card icon.
    /// </summary>
    IEnumerator UpdateReadCardBar() {
        if (timeTitleLabel != null)
            timeTitleLabel.text = Language.Get("STR_CARD_TIME_TITLE", "Info");

        while (true) {
            // The bar is switched on only when it is not already active, so each tick does not
            // toggle it again.
            if (!bar.activeSelf)
                NGUITools.SetActive(bar, true);

            // If it's the first day, we know we are not going to hit the bar with this code
            if (GameManager.Instance.IsFirstCardPick() && GameManager.Instance.HasFreeCardGames()) {
                if (barFill)
                    barFill.fillAmount = 1f;
                
                if (barLabel)
                    barLabel.text = "";

                if(cardSprite)
                    cardSprite.color = Color.white;

                if(timeTitleLabel.gameObject.activeSelf)
                    NGUITools.SetActive(timeTitleLabel.gameObject, false);
                
            } else {
                var now = NetworkManager.GetServerTime();
                // The target is the next midnight. At 14:35:20 the gap is 9h24m40s. The fill is
                // 1 - gap/86400, about 0.61 here.
                var nextDay = now.Date.AddDays(1);
                var timeDiff = nextDay.Subtract(now);

                float barPercent = (float)timeDiff.TotalSeconds;

                if (barFill)
                    barFill.fillAmount = Mathf.Clamp(1f - Mathf.Max(barPercent, 0f) / 86400f, 0f, 1f);

                if (barLabel)
                    barLabel.text = ToolKit.GetTimeAsString(timeDiff);

                if (cardSprite)
                    cardSprite.color = Color.grey;

                if (!timeTitleLabel.gameObject.activeSelf)
                    NGUITools.SetActive(timeTitleLabel.gameObject, true);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }
    
    /// <summary>
    /// Runs while the building has an active raid mission. The fill is elapsed time over the total
    /// that ShowBarButtons stored in timeleft: with a 3600-second total and 900 seconds left, it is
    /// 0.75. Initialize rebuilds the menu when the mission is gone.
    /// </summary>
    IEnumerator OnRaidMissionTimeLeftUpdated() {
        while (m_activeBuilding.Data.ActiveRaidMission != null) {
            
            // Keep timer toggled on if we are still upgrading
            NGUITools.SetActive(bar, true);

            // The cancel button stays hidden for the whole raid. ShowBarButtons hid the finish
            // button, but its price label is still kept current here.
            NGUITools.SetActive(cancelButton, false);

            TimeSpan timeSpan = m_activeBuilding.Data.GetRaidTimeLeft();
            float secondsDouble = (float)timeSpan.TotalSeconds;
            float maxTime = (float)timeleft.TotalSeconds;
            barFill.fillAmount = Mathf.Clamp01((1f - Mathf.Max(secondsDouble,0f) / maxTime));
            
            if (barLabel) {
                barLabel.text = ToolKit.GetTimeAsString(timeSpan);
            }

            UILabel finishLabel = finishButton.GetComponentInChildren<UILabel>();
            if (finishLabel) {
                var time = timeSpan.TotalMinutes;
                var diamantenCost = QuabefenAppParameters.AmountToSkulls(time, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
                finishLabel.text = ((diamantenCost < 1) ? Language.Get("STR_INSTANT", "Info") : diamantenCost.ToString());
            }

            yield return new WaitForSeconds(1.0f);
        }

        NGUITools.SetActive(bar, false);
        Initialize();
    }
    
    /// <summary>
    /// Timer for the unit training queue. The fill uses timeleft as the total, and SetTime can
    /// reset that total while this runs, so the bar picks up changes to the queue.
    /// </summary>
    IEnumerator UpdateDeathBar() {
        sendFirst = true;
        while(m_activeBuilding.Data.GetUnitQueueCount() > 0 ) {
            if (sendFirst)
            {
                NGUITools.SetActive(bar, true);
                NGUITools.SetActive(finishButton, true);
            }
            
            System.TimeSpan timeSpan = m_activeBuilding.Data.GetTotalQueueTimeLeft(false);
            float secondsDouble    = (float)timeSpan.TotalSeconds;
            float maxTime          = (float)timeleft.TotalSeconds;

            float barPercent       = Mathf.Clamp01(1f - Mathf.Max(secondsDouble, 0f) / maxTime);
            barFill.fillAmount     = barPercent;

            // The label is rewritten only when the visible unit of the time changes: whole hours
            // when a day or more remains, whole minutes from 10 minutes upward, and seconds below
            // that. For example, 25h30m to 25h29m59s is still 25 whole hours, so nothing is
            // rewritten, while 12m00s to 11m59s changes the minute and is rewritten.
            double value = 0;
            if (timeSpan.TotalDays >= 1.0)
            {
                value = Math.Floor(lastTimeLeft.TotalHours) - Math.Floor(timeSpan.TotalHours);
            }
            else if (timeSpan.TotalMinutes >= 10.0)
            {
                value = Math.Floor(lastTimeLeft.TotalMinutes) - Math.Floor(timeSpan.TotalMinutes);
            }
            else 
            {
                value = Math.Floor(lastTimeLeft.TotalSeconds) - Math.Floor(timeSpan.TotalSeconds);
            }

            // Either a first pass or a change of at least one unit rewrites the label, and the
            // shown time is then stored as the new comparison point.
            if (sendFirst || (Math.Abs(value) >= 1.0))
            {
                if (barLabel)
                {
                    barLabel.text = ToolKit.GetTimeAsString(timeSpan);
                }

                lastTimeLeft = timeSpan;
            }

            if (finishPrice) {
                var time = timeSpan.TotalMinutes;
                var diamantenCost = QuabefenAppParameters.AmountToSkulls(time, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
                finishPrice.text = ((diamantenCost < 1) ? Language.Get("STR_INSTANT", "Info") : diamantenCost.ToString());
            }

            // Queue counts and the queue label are refreshed every second. They are refreshed once
            // more after the queue empties, so the counts disappear.
            SetUnitCount(unitButton1);
            SetUnitCount(unitButton2);
            SetUnitCount(unitButton3);
            RefreshQueueLabel();

            sendFirst = false;
            yield return new WaitForSeconds(1.0f);
        }

        // Clear queue text
        SetUnitCount(unitButton1);
        SetUnitCount(unitButton2);
        SetUnitCount(unitButton3);
        RefreshQueueLabel();

        // Hide bar timer
        NGUITools.SetActive(bar, false);
        // Setting sendFirst back to true makes a later run start by showing the bar and writing
        // the label again.
        sendFirst = true;
        yield break;
    }

    /// <summary>
    /// Follows the single unit upgrade that was running when the coroutine started. The loop ends
    /// when that upgrade stops or when none was found, and Initialize then rebuilds the menu.
    /// </summary>
    IEnumerator UpdateForgeBar() {
        UnitUpgrade upgrade = UnitManager.Instance.GetUpgradeUpgrading();
        System.TimeSpan timeSpan = new System.TimeSpan(0);

        while(upgrade != null && UnitManager.Instance.IsUpgrading(upgrade.unitType, upgrade.upgradeType)) {
            
            // Keep timer toggled on if we are still upgrading

            NGUITools.SetActive(bar, true);
            NGUITools.SetActive(finishButton, true);

            if (cancelButton && TutorialsManager.Instance != null)
                NGUITools.SetActive(cancelButton, true);

            // Remaining time comes from GetTimeDiff, using the upgrade's completion time and the
            // current server time.
            timeSpan = NetworkManager.Instance.GetTimeDiff(upgrade.UpgradingComplete, NetworkManager.GetServerTime());

            float secondsDouble    = (float)timeSpan.TotalSeconds;
            secondsDouble          = Mathf.Max(secondsDouble, 0f);
            float maxTime          = upgrade.upgradeTime;
            // With an upgradeTime of 7200 and 1800 seconds left, the fill is 1 - 1800/7200 = 0.75.
            // Negative remaining time was already raised to 0, so the clamp only matters for a
            // total of 0 or less.
            float barPercent       = 1f - (secondsDouble / maxTime);
            barPercent             = Mathf.Clamp01(barPercent);
            barFill.fillAmount     = barPercent;

            if (barLabel) {
                barLabel.text = ToolKit.GetTimeAsString(timeSpan);
            }

            UILabel finishLabel = finishButton.GetComponentInChildren<UILabel>();
            if (finishLabel) {
                var time = timeSpan.TotalMinutes;
                var diamantenCost = QuabefenAppParameters.AmountToSkulls(time, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
                finishLabel.text = ((diamantenCost < 1) ? Language.Get("STR_INSTANT", "Info") : diamantenCost.ToString());
            }
            
            yield return new WaitForSeconds(1.0f);
        } 

        // Hide bar timer
        NGUITools.SetActive(bar, false);
        Initialize();
        yield break;
    }

    /// <summary>
    /// Timer for the mad alchemist's brew queue. The cancel button is kept hidden, and Initialize
    /// rebuilds the menu when brewing stops.
    /// </summary>
    IEnumerator BrewingBar() {
        while(UnitManager.Instance.IsAnyConsumableBeingBrewed()) {
            
            // Keep timer toggled on if we are still upgrading

            NGUITools.SetActive(bar, true);

            NGUITools.SetActive(finishButton, true);

            if (cancelButton && TutorialsManager.Instance != null)
                NGUITools.SetActive(cancelButton, false);

            System.TimeSpan timeSpan = UnitManager.Instance.GetBrewQueueTimeLeft();
            
            float maxTime          = UnitManager.Instance.TotalBrewInSeconds;
            float secondsDouble    = (float)timeSpan.TotalSeconds;
            float barPercent       = 1f;
            // When TotalBrewInSeconds is 0 or less, the fill stays at 1 and the division is
            // skipped.
            if (maxTime > 0.0f)
                barPercent       = Mathf.Clamp01(1f - Mathf.Max(secondsDouble, 0f) / maxTime);

            float timeMinutes      = (float)timeSpan.TotalMinutes;
            barFill.fillAmount     = barPercent;

            if (barLabel) {
                barLabel.text = ToolKit.GetTimeAsString(timeSpan);
            }

            if (finishPrice) {
                var diamantenCost = QuabefenAppParameters.AmountToSkulls(timeMinutes, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
                finishPrice.text = ((diamantenCost < 1) ? Language.Get("STR_INSTANT", "Info") : diamantenCost.ToString());
            }

            yield return new WaitForSeconds(1.0f);
        } 

        // Hide bar timer
        NGUITools.SetActive(bar, false);
        Initialize();
        yield break;
    }

    /// <summary>
    /// Opens the card game and hides the card indicator only when the free first pick is available,
    /// no main tutorials remain and a lighthouse exists. Otherwise the click has no effect.
    /// </summary>
    void OnReadCardClicked(GameObject btn) {
        if (GameManager.Instance.IsFirstCardPick() && GameManager.Instance.HasFreeCardGames() && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo() && BuildingManager.Instance.HasLighthouse()) {
            GameManager.Instance.ShowCardGame();
            GUIManager.Instance.HideCardIndicator();
        }
    }

    /// <summary>
    /// Turns the building's own construction, training and raid bars back on and lets the building
    /// close its menu. It then hides the radial menu panel only if that panel is the current
    /// in-game panel.
    /// </summary>
    public void Close() {
        if (m_activeBuilding) {
            m_activeBuilding.SetConstructionBarVisible(true);
            m_activeBuilding.SetTrainingBarVisible(true);
            m_activeBuilding.SetRaidMissionBarVisible(true);
            m_activeBuilding.CloseRadialMenu();
        }

        SetReward(false);

        if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.RADIAL_MENU) {
            GUIManager.Instance.HideCurrentInGamePanel();
        }

        // Clearing the active building last leaves BuildingManager with nothing selected once the
        // menu has closed.
        BuildingManager.Instance.activeBuilding = null;
    }
    
    /// <summary>
    /// Handler for the cancel button. An alchemist upgrading a consumable, or a blacksmith
    /// upgrading a unit, gets a dialog priced at half the upgrade's cost in skulls. Otherwise a
    /// building that is upgrading gets a dialog priced at half the next level's price, compared
    /// with the available gold. All three dialogs confirm through OnFinishPressedDialog.
    /// </summary>
    void OnFinishPressed(GameObject btn) {
        if (m_activeBuilding == null) {
            return;
        }
        
        if (this.Building.buildingType == eBuildingType.MAD_ALCHEMIST && UnitManager.Instance.IsAnyConsumableBeingUpgraded()) {
            PowerupType consumableToUpgrade = UnitManager.Instance.GetCunsumableTypeToUpgrade();

            PowerUpStat upgradeStat = UnitManager.Instance.GetConsumableStatsForNextLevel(consumableToUpgrade);
            if (upgradeStat != null) {
                // Halved and rounded down, so an upgrade cost of 25 gives 12.
                int diamondCost = Mathf.FloorToInt(upgradeStat.upgradeCost / 2f);
                // Available skulls are the ones earned minus the ones spent. If the price is
                // higher, a not-enough line is added, but the dialog is still shown.
                int currentSkulls = GameManager.Instance.GetSkulls() - GameManager.Instance.GetTotalSkullsSpent();
                string textContent = Language.Get("STR_INSTANT_UPGRADE_POWERUP", "Alert").Replace("@", diamondCost.ToString());
                if (diamondCost > currentSkulls)
                {
                    textContent = textContent + "\n\n" + Language.Get("STR_NOT_ENOUGH_SKULLS", "Info");
                }

                GUIManager.Instance.ShowOkDialog(
                    Language.Get("STR_INSTANT_COMPLETION_HEADER", "Alert"), textContent,
                    Language.Get("STR_INSTANT_COMPLETION_YES", "Alert"),
                    OnFinishPressedDialog);
            }

            return;
        } else if (this.Building.buildingType == eBuildingType.BLACKSMITH && UnitManager.Instance.IsPlayerUpgradingAnything())
        {
            Dictionary<UnitTypes, Dictionary<UpgradeType, int>> upgrades = UnitManager.Instance.PlayerUpgrades;
            UnitUpgrade unitUpgrade = UnitManager.Instance.GetUpgradeUpgrading();
            if (unitUpgrade == null) {
                return;
            }

            UnitTypes unitType = unitUpgrade.unitType;
            UpgradeType upgradeType = unitUpgrade.upgradeType;
            // The stored level defaults to 0 when the player has no entry for this unit and
            // upgrade type, so the price is then read for level 1.
            int upgradeLvl = 0;
            
            if (upgrades.ContainsKey(unitType) && upgrades[unitType].ContainsKey(upgradeType))
                upgradeLvl = upgrades[unitType][upgradeType];
            
            UpgradeStat upgradeStat = UnitManager.Instance.GetUpgradeStat(unitType, upgradeType, upgradeLvl + 1);
            
            if (upgradeStat != null) {
                
                // Half the rum price, rounded down, so 45 gives 22.
                int diamondCost = Mathf.FloorToInt(upgradeStat.rumPrice / 2f);
                int currentSkulls = GameManager.Instance.GetSkulls() - GameManager.Instance.GetTotalSkullsSpent();
                string textContent = Language.Get("STR_INSTANT_UPGRADE_POWERUP", "Alert").Replace("@", diamondCost.ToString());
                if (diamondCost > currentSkulls)
                {
                    textContent = textContent + "\n\n" + Language.Get("STR_NOT_ENOUGH_SKULLS", "Info");
                }
                GUIManager.Instance.ShowOkDialog(
                    Language.Get("STR_INSTANT_COMPLETION_HEADER", "Alert"), textContent,
                    Language.Get("STR_INSTANT_COMPLETION_YES", "Alert"),
                    OnFinishPressedDialog);
            }
            return;
        }

        // Check for amount of diamonds/gold required to finish
        if (m_activeBuilding.Upgrading)
        {

            // Integer division, so a price of 75 gives 37.
            int diamondCost = m_activeBuilding.GetUpgradePriceToLevel(m_activeBuilding.Level + 1) / 2;
            // Available gold is the total gold minus the gold spent, and the price is compared
            // against that.
            int currentGold = GameManager.Instance.GetTotalGold() - GameManager.Instance.GetTotalGoldSpent();
            string textContent = Language.Get("STR_INSTANT_COMPLETION_BODY", "Alert").Replace("@", diamondCost.ToString());
            if (diamondCost > currentGold)
            {
                textContent = textContent + "\n\n" + Language.Get("STR_NOT_ENOUGH_SKULLS", "Info");
            }
            GUIManager.Instance.ShowOkDialog(
                Language.Get("STR_INSTANT_COMPLETION_HEADER", "Alert"), textContent,
                Language.Get("STR_INSTANT_COMPLETION_YES", "Alert"),
                OnFinishPressedDialog);
        }
    }

    /// <summary>
    /// Re-checks the conditions when the dialog is confirmed. The alchemist and blacksmith cases
    /// cancel the running consumable or unit upgrades. A building upgrade still in progress is
    /// finished instantly.
    /// </summary>
    void OnFinishPressedDialog(OkDialog dialog) {
        if (m_activeBuilding == null) {
            return;
        }

        if (this.Building.buildingType == eBuildingType.MAD_ALCHEMIST && UnitManager.Instance.IsAnyConsumableBeingUpgraded()) {
            UnitManager.Instance.CancelConsumableUpgrades();
            return;
        } else if (this.Building.buildingType == eBuildingType.BLACKSMITH && UnitManager.Instance.IsPlayerUpgradingAnything())
        {
            UnitManager.Instance.CancelUpgrades();
            return;
        }

        // If the upgrade ended while the dialog was open, confirming does nothing.
        if (!m_activeBuilding.Upgrading)
        {
            return;
        }

        m_activeBuilding.InstantFinishUpgrade();
    }

    /// <summary>
    /// Initializes the unit buttons
    /// </summary>
    void InitUnitButtons() {
        // Compares two lists from BuildingManager: every unit this building type can hire, and
        // those available at the building's current level.
        if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
        {
            List<UnitTypes> hirableUnits = BuildingManager.Instance.GetHirableUnitsForBuilding(m_activeBuilding.buildingType).ToList();
            List<UnitTypes> hirableUnitsForThisBuilding = BuildingManager.Instance.GetHirableUnitsForBuilding(m_activeBuilding.buildingType, m_activeBuilding.Level).ToList();

            bool enabled = m_activeBuilding.CanHireUnits();

            // With three or more hirable types only the first three get buttons. Each is enabled
            // when CanHireUnits is true and the building's level reaches that unit's unlock level.
            if (hirableUnits.Count >= 3) {
                NGUITools.SetActive(unitButton1, true);
                SetupUnitButton(hirableUnits[0], unitButton1, enabled && (m_activeBuilding.Level >= BuildingManager.Instance.GetLevelRequirementToUnlockUnitType(m_activeBuilding.buildingType, hirableUnits[0])));
                NGUITools.SetActive(unitButton2, true);
                SetupUnitButton(hirableUnits[1], unitButton2, enabled && (m_activeBuilding.Level >= BuildingManager.Instance.GetLevelRequirementToUnlockUnitType(m_activeBuilding.buildingType, hirableUnits[1])));
                NGUITools.SetActive(unitButton3, true);
                SetupUnitButton(hirableUnits[2], unitButton3, enabled && (m_activeBuilding.Level >= BuildingManager.Instance.GetLevelRequirementToUnlockUnitType(m_activeBuilding.buildingType, hirableUnits[2])));

                SetUnitCount(unitButton1);
                SetUnitCount(unitButton2);
                SetUnitCount(unitButton3);
            } else if (hirableUnits.Count == 2) {
                NGUITools.SetActive(unitButton1, true);
                SetupUnitButton(hirableUnits[0], unitButton1, hirableUnitsForThisBuilding.Contains(hirableUnits[0]));
                NGUITools.SetActive(unitButton2, true);
                SetupUnitButton(hirableUnits[1], unitButton2, hirableUnitsForThisBuilding.Contains(hirableUnits[1]));
                NGUITools.SetActive(unitButton3, false);

                SetUnitCount(unitButton1);
                SetUnitCount(unitButton2);
            } else if (hirableUnits.Count == 1) {
                NGUITools.SetActive(unitButton1, true);
                SetupUnitButton(hirableUnits[0], unitButton1, hirableUnitsForThisBuilding.Contains(hirableUnits[0]));
                NGUITools.SetActive(unitButton2, false);
                NGUITools.SetActive(unitButton3, false);

                SetUnitCount(unitButton1);
            } else {
                NGUITools.SetActive(unitButton1, false);
                NGUITools.SetActive(unitButton2, false);
                NGUITools.SetActive(unitButton3, false);
            }
        } else {
            NGUITools.SetActive(unitButton1, false);
            NGUITools.SetActive(unitButton2, false);
            NGUITools.SetActive(unitButton3, false);
        }
    }
    /// <summary>
    /// Sets up the unit button.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="button">Button.</param>
    void SetupUnitButton(UnitTypes type, GameObject button, bool enabled) {
        // Sets the button's unit type, icon and price. A disabled unit gets a grey icon and hidden
        // price and currency icon.
        TrainUnit buttonScript = button.GetComponent<TrainUnit>();
        if (buttonScript) {
            buttonScript.type = type;
            if (buttonScript.unitImage) {
                buttonScript.unitImage.spriteName = UnitManager.Instance.GetRadialMenuImageName(type);
                buttonScript.unitImage.color = enabled ? Color.white : Color.gray;
            }

            if (buttonScript.priceLabel) {
                buttonScript.priceLabel.text = UnitManager.Instance.GetUnitPrice(type).ToString();
                NGUITools.SetActive(buttonScript.priceLabel.gameObject, enabled);
            }

            if (buttonScript.currencyIcon) {
                NGUITools.SetActive(buttonScript.currencyIcon.gameObject, enabled);
            }
        }
        
        // The UIButton is enabled in every case, so the enabled flag changes only the look and the
        // price visibility.
        UIButton componentButton = button.GetComponent<UIButton>();
        if (componentButton) {
            componentButton.isEnabled = true;
        }
    }
    
    /// <summary>
    /// Sets the queue amount under the unit icon for the specific unit button
    /// </summary>
    /// <param name="button">Button.</param>
    /// <summary>
    /// While an upgrade waits for its confirming second press, the menu shows the upgrade's values
    /// in place of the unit buttons.
    /// </summary>
    public void ShowConfirmationState(bool confirming) {
        ShowUpgrades(confirming);
    }

    /// <summary>
    /// Lets the upgrade button take (or refuse) the confirming press.
    /// </summary>
    public void EnableUpgradeConfirmationButtons(bool enable) {
        if (upgradeButton) {
            UIButton button = upgradeButton.GetComponent<UIButton>();
            if (button) {
                button.isEnabled = enable;
            }
        }
    }

    /// <summary>
    /// Refreshes the queued count shown on every unit button of the menu.
    /// </summary>
    public void UpdateUnitButtons() {
        // The true argument includes inactive children, so hidden unit buttons are refreshed as
        // well.
        foreach (TrainUnit unitButton in GetComponentsInChildren<TrainUnit>(true)) {
            SetUnitCount(unitButton.gameObject);
        }
    }

    /// <summary>
    /// Shows x followed by the number of queued units of this button's type, such as x3, and hides
    /// the label when none are queued. m_activeBuilding and its Data must be set.
    /// </summary>
    public void SetUnitCount(GameObject button) {
        TrainUnit buttonScript = button.GetComponent<TrainUnit>();
        if (buttonScript && buttonScript.queueAmount) {
            
            // Count how many units are queued with this settings
            int count = m_activeBuilding.Data.GetNumUnitsInQueue(buttonScript.type);
            if (count > 0) {
                NGUITools.SetActive(buttonScript.queueAmount.gameObject, true);
                // Update text
                if (buttonScript.queueAmount) {
                    buttonScript.queueAmount.text = "x" + count;
                }
            } else {
                NGUITools.SetActive(buttonScript.queueAmount.gameObject, false);
            }
        }
    }
    
    /// <summary>
    /// Called when the queue changes. It resets the bar's total to the new full queue time and
    /// restores the queue fill sprite, but only if a building is set.
    /// </summary>
    internal void SetTime()
    {
        if (!m_activeBuilding) {
            return;
        }
        
        // Reset bar progress
        timeleft = m_activeBuilding.Data.GetTotalQueueTime();
        if (barFill) {
            barFill.spriteName = "DeathBar";
        }
        
        // A new UpdateDeathBar starts only when the bar exists and is hidden. A bar that is
        // already running keeps its coroutine, which reads the new total on its next tick.
        if (!bar || bar.activeSelf) {
            return;
        }
        
        StartCoroutine(UpdateDeathBar());
    }
    
    /// <summary>
    /// Returns at once when there is no BuildingManager. Otherwise it always asks BuildingManager
    /// for the upgrade cost, passing m_activeBuilding by ref, so the call can replace the field.
    /// Only when set is true, the cost is positive and a building list came back does it fill slot
    /// 0 with the cost and the gold icon.
    /// </summary>
    internal void SetReward(bool set)
    {
        if (BuildingManager.Instance == null) {
            return;
        }
        
        List<Building> buildings = null;
        int cost = BuildingManager.Instance.GetUpgradeCostForBuilding(ref m_activeBuilding, out buildings);

        if (buildings != null)
        {
            if (set && cost > 0 && upgradeInfos.Count > 0)
            {
                UpgradeInfoObject upgradeInfo = upgradeInfos[0];
                if (!upgradeInfo) {
                    return;
                }

                NGUITools.SetActive(upgradeInfo.CachedGameObject, set);

                if (upgradeInfo.PriceLabel) {
                    upgradeInfo.PriceLabel.text = "+" + cost;
                }

                if (upgradeInfo.CurrencyIcon) {
                    upgradeInfo.CurrencyIcon.width = 96;
                    upgradeInfo.CurrencyIcon.height = 92;
                    upgradeInfo.CurrencyIcon.spriteName = "UIGold";
                }
            }
        }
    }
    
    /// <summary>
    /// hides the unit buttons and the upgrades and shows the corresponding ones
    /// </summary>
    internal void ShowUpgrades(bool show) {
        // The unit buttons and the upgrades container are shown in turn, never together. Every
        // slot is hidden first, so entries from an earlier call do not linger. Each applicable
        // gain then claims the next slot.
        if (unitButton1) {
            NGUITools.SetActive(unitButton1, !show);
        }
        if (unitButton2) {
            NGUITools.SetActive(unitButton2, !show);
        }
        if (unitButton3) {
            NGUITools.SetActive(unitButton3, !show);
        }

        foreach (UpgradeInfoObject upgradeinfo in upgradeInfos)
        {
            if (upgradeinfo)
            {
                NGUITools.SetActive(upgradeinfo.CachedGameObject, false);
            }
        }
        
        NGUITools.SetActive(upgrades, show);
        
        if (!show)
            return;

        // Level data for the current level, used only to decide whether the population and defence
        // gains apply. It may be null.
        BuildingLevel buildingLevelData = BuildingManager.Instance.GetBuildingLevelDataFor(m_activeBuilding.buildingType, m_activeBuilding.Level);
        
        int amountOfItemsToShow = 0;
        // Each call returns the next free slot and moves on only for a positive gain. A zero gain
        // writes to and hides its slot, and the next call reuses that slot. So with +50 hit points
        // and +0 damage, hit points take slot 0 and the damage call leaves the index at 1.
        amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "MenuBuildingHealth", 104, 93, UpgradeValueType.Hitpoints);

        if (m_activeBuilding.HasGoldProduction()) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "UIGold", 96, 92, UpgradeValueType.GoldProduction);
        }

        if (m_activeBuilding.HasRumProduction()) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "UIRorc", 94, 112, UpgradeValueType.RumProduction);
        }

        if (m_activeBuilding.HasGoldStorageSpace()) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "UIgoldwagonIcon", 120, 132, UpgradeValueType.GoldStorageSpace);
        }

        if (m_activeBuilding.HasRumStorageSpace()) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "UIRumSmallIcon", 46, 61, UpgradeValueType.RumStorageSpace);
        }

        if (m_activeBuilding.HasInternalGoldStorageSpace())
        {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "UIgoldwagonIcon", 120, 132, UpgradeValueType.InternalGoldStorageSpace);
        }

        if (m_activeBuilding.HasInternalRumStorageSpace())
        {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "UIRumSmallIcon", 46, 61, UpgradeValueType.InternalRumStorageSpace);
        }

        if (m_activeBuilding.Data.UnitQueueMax > 0) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "MenuQueueIcon", 64, 74, UpgradeValueType.QueueSize);
        }

        if (m_activeBuilding.Data.Damage > 0) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "MenuBuildingDamage", 104, 93, UpgradeValueType.Damage);
        }

        if (m_activeBuilding.Data.Range > 0f) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "menuRange", 104, 93, UpgradeValueType.Range);
        }

        if (buildingLevelData != null && buildingLevelData.populationcap > 0) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "BattlePopulationCap", 100, 100, UpgradeValueType.PopulationCap);
        }

        if (buildingLevelData != null && buildingLevelData.MaximumDefensePoints > 0) {
            amountOfItemsToShow = SetUpgrade(amountOfItemsToShow, "menuDefenseIcon", 104, 110, UpgradeValueType.DefensivePoints);
        }
        
        // The building-type unlock line goes last, after all stat gains.
        amountOfItemsToShow = SetUpgrade(amountOfItemsToShow);

        if (amountOfItemsToShow > 0)
        {
            // The index counts filled slots, so this is the last visible one.
            UpgradeInfoObject upgradeInfo = upgradeInfos[amountOfItemsToShow-1];

            if (upgradeBG && upgradeInfo) {
                // The background's bottom anchors to the slot's icon, or to its label when there
                // is no icon, and is pushed down by half that widget's height. An icon of height
                // 92 gives an offset of -46.
                Transform target = upgradeInfo.CurrencyIcon != null ? upgradeInfo.CurrencyIcon.transform :
                                   upgradeInfo.PriceLabel != null ? upgradeInfo.PriceLabel.transform :
                                   null;
                if (upgradeInfo.CurrencyIcon && upgradeInfo.PriceLabel)
                {
                    int height = upgradeInfo.CurrencyIcon != null ? upgradeInfo.CurrencyIcon.height :
                                    upgradeInfo.PriceLabel != null ? upgradeInfo.PriceLabel.height :
                                    0;

                    upgradeBG.bottomAnchor.target = target;
                    upgradeBG.bottomAnchor.relative = 0f;
                    upgradeBG.bottomAnchor.absolute = -height / 2;

                    upgradeBG.ResetAnchors();
                    upgradeBG.UpdateAnchors();
                }
            }

            if (upgradeLabel)
            {
                // The header names the level being upgraded to, one above the current level.
                upgradeLabel.text = Language.Get("STR_TOBUILDING_LEVEL", "Info").Replace("@", (m_activeBuilding.Level + 1).ToString());
            }
        }
    }
    
    /// <summary>
    /// Adds at most one unlock line for the next level, chosen by building type. It returns the
    /// index unchanged when nothing applies, the building is missing or no slot is free.
    /// </summary>
    private int SetUpgrade(int index)
    {
        if (this.m_activeBuilding == null) {
            return index;
        }

        if (index < 0 || index >= this.upgradeInfos.Count) {
            return index;
        }
        
        UpgradeInfoObject upgradeInfoObject = upgradeInfos[index];
        if (!upgradeInfoObject) {
            return index;
        }
        
        // The slot is hidden first and shown again only if a line applies, so a skipped line
        // leaves nothing visible.
        NGUITools.SetActive(upgradeInfoObject.CachedGameObject, false);
        // Every check below is made against the level being upgraded to, not the current one.
        int buildingLevel = this.m_activeBuilding.Level +1;
        if (this.m_activeBuilding.buildingType == eBuildingType.MANSION) {
            int amount = BuildingManager.Instance.GetMansionUnlocks(buildingLevel).Count;
            if (amount > 0) {
                index++;
                NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
                if (upgradeInfoObject.PriceLabel) {
                    upgradeInfoObject.PriceLabel.text = Language.Get("STR_BUILD_TROOP", "Info").Replace("@", amount.ToString());
                    upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                    upgradeInfoObject.PriceLabel.fontSize = 64;
                }
                if (upgradeInfoObject.CurrencyIcon) {
                    NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, false);
                }
            }
        } else if (this.m_activeBuilding.buildingType == eBuildingType.BASIC_BARRACKS || this.m_activeBuilding.buildingType == eBuildingType.SHOOTING_RANGE || this.m_activeBuilding.buildingType == eBuildingType.OUTPOST) {
            List<UnitTypes> hirableUnits = BuildingManager.Instance.GetHirableUnitsForBuilding(this.m_activeBuilding.buildingType).ToList();
            List<UnitTypes> unlockedUnits = new List<UnitTypes>();
            foreach (UnitTypes unitType in hirableUnits) {
                // Only units whose unlock level is exactly the next level count, so units unlocked
                // earlier are not shown again.
                if (BuildingManager.Instance.GetLevelRequirementToUnlockUnitType(this.m_activeBuilding.buildingType, unitType) == buildingLevel) {
                    unlockedUnits.Add(unitType);
                }
            }
            if (unlockedUnits.Count > 0) {
                index++;
                NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
                if (upgradeInfoObject.PriceLabel) {
                    upgradeInfoObject.PriceLabel.text = Language.Get("STR_UNLOCK_TROOP", "Info");
                    upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                    upgradeInfoObject.PriceLabel.fontSize = 64;
                }
                if (upgradeInfoObject.CurrencyIcon) {
                    NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, true);
                    // Only the first newly unlocked unit's icon is shown, even if several unlock
                    // at that level.
                    upgradeInfoObject.CurrencyIcon.spriteName = UnitManager.Instance.GetRadialMenuImageName(unlockedUnits[0]);
                    upgradeInfoObject.CurrencyIcon.MakePixelPerfect();
                }
            }
        } else if (this.m_activeBuilding.buildingType == eBuildingType.MAD_ALCHEMIST) {
            List<PowerupType> unlockablePowerups = UnitManager.Instance.GetUnlockablePowerUpTypesForMadAlchemist(buildingLevel);
            if (unlockablePowerups.Count > 0) {
                index++;
                NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
                if (upgradeInfoObject.PriceLabel) {
                    upgradeInfoObject.PriceLabel.text = Language.Get("STR_UNLOCK_POTION", "Info");
                    upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                    upgradeInfoObject.PriceLabel.fontSize = 64;
                }
                if (upgradeInfoObject.CurrencyIcon) {
                    NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, false);
                }
            }
        } else if (this.m_activeBuilding.buildingType == eBuildingType.BLACKSMITH) {
            // The blacksmith gets its unlock line only when upgrading to level 2 or 3.
            if (buildingLevel == 2 || buildingLevel == 3) {
                index++;
                NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
                if (upgradeInfoObject.PriceLabel) {
                    upgradeInfoObject.PriceLabel.text = Language.Get("STR_UNLOCK_UPGRADE", "Info");
                    upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                    upgradeInfoObject.PriceLabel.fontSize = 64;
                }
                if (upgradeInfoObject.CurrencyIcon) {
                    NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, false);
                }
            }
        } else if (this.m_activeBuilding.buildingType == eBuildingType.RAID_CAMP) {
            // Counts the raid missions whose level requirement equals the next level exactly.
            int unlockedMissions = MissionManager.Instance.RaidCampMissions.Where((e) => { return e.LevelRequirement == buildingLevel; }).Count();
            if (unlockedMissions > 0) {
                index++;
                NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
                if (upgradeInfoObject.PriceLabel) {
                    upgradeInfoObject.PriceLabel.text = Language.Get("STR_UNLOCK_MISSION", "Info");
                    upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                    upgradeInfoObject.PriceLabel.fontSize = 64;
                }
                if (upgradeInfoObject.CurrencyIcon) {
                    NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, false);
                }
            }
        } else if (this.m_activeBuilding.buildingType == eBuildingType.LIGHTHOUSE) {
            // The lighthouse line appears only for the upgrade to level 2.
            if (buildingLevel == 2) {
                index++;
                NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
                if (upgradeInfoObject.PriceLabel) {
                    upgradeInfoObject.PriceLabel.text = Language.Get("STR_LIGHTHOUSE_ITEM", "Info");
                    upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                    upgradeInfoObject.PriceLabel.fontSize = 48;
                }
                if (upgradeInfoObject.CurrencyIcon) {
                    NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, false);
                }
            }
        } else if (this.m_activeBuilding.buildingType == eBuildingType.CARPENTER) {
            // A carpenter always gets its line, with no level check.
            index++;
            NGUITools.SetActive(upgradeInfoObject.CachedGameObject, true);
            if (upgradeInfoObject.PriceLabel) {
                upgradeInfoObject.PriceLabel.text = Language.Get("STR_NEW_BUILDINGS", "Info");
                upgradeInfoObject.PriceLabel.color = new Color(243f / 255f, 254f / 255f, 74f / 255f);
                upgradeInfoObject.PriceLabel.fontSize = 48;
            }
            if (upgradeInfoObject.CurrencyIcon) {
                NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, false);
            }
        }
        // The caller uses the returned index to decide which slot is the last filled one.
        return index;
    }
    
    /// <summary>
    /// Sets the upgrade.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="spriteName">Sprite name.</param>
    /// <param name="sizeX">Size x.</param>
    /// <param name="sizeY">Size y.</param>
    /// <param name="type">Type.</param>
    private int SetUpgrade(int index, string spriteName, int sizeX, int sizeY, UpgradeValueType type)
    {
    
        // An index out of range, or a missing slot, returns the index unchanged. When the slots
        // run out, further gains are dropped.
        if (index < 0 || index >= this.upgradeInfos.Count)
            return index;

        UpgradeInfoObject upgradeInfoObject = this.upgradeInfos[index];
        
        if (!upgradeInfoObject)
            return index;
        
        // The label and icon are written even for a zero or negative gain, but the slot is shown,
        // and the index moved on, only when the gain is positive.
        int value = GetUpgradeValue(m_activeBuilding,type);

        if (value > 0)
            ++index;
        
        NGUITools.SetActive(upgradeInfoObject.CachedGameObject, value > 0);
        
        if (upgradeInfoObject.PriceLabel)
        {
            // Gold and rum production both use the per-hour text with @ replaced by the gain.
            // Other gains show a plain plus sign, such as +50.
            if (type == UpgradeValueType.RumProduction || type == UpgradeValueType.GoldProduction)
            {
                upgradeInfoObject.PriceLabel.text = "+" + Language.Get("GOLD_PER_HOUR", "Info").Replace("@", value.ToString());
            }
            else
            {
                upgradeInfoObject.PriceLabel.text = "+" + value;    
            }
            
            upgradeInfoObject.PriceLabel.fontSize = 57;
            upgradeInfoObject.PriceLabel.color = new Color(130f / 255, 251f / 255, 31f / 255);
        }
        
        if (upgradeInfoObject.CurrencyIcon)
        {
            upgradeInfoObject.CurrencyIcon.width = sizeX;
            upgradeInfoObject.CurrencyIcon.height = sizeY;
            upgradeInfoObject.CurrencyIcon.spriteName = spriteName;
            NGUITools.SetActive(upgradeInfoObject.CurrencyIcon.gameObject, true);
        }
        return index;
    }
    
    /// <summary>
    /// Gain of one stat from the current level to the next, read from BuildingManager level data.
    /// It is 0 when the building is null or either level has no data, which is the case when no
    /// next level exists. Hit points of 400 then 450 give 50.
    /// </summary>
    public static int GetUpgradeValue(Building building, UpgradeValueType type) {
        if (building == null) {
            return 0;
        }
        
        // Both lookups use the same building type, one at Level and one at Level + 1.
        BuildingLevel currentLevel = BuildingManager.Instance.GetBuildingLevelDataFor(building.buildingType,building.Level);
        BuildingLevel nextLevel = BuildingManager.Instance.GetBuildingLevelDataFor(building.buildingType,building.Level+1);

        if (currentLevel == null || nextLevel == null) {
            return 0;
        }
        
        switch (type)
        {
            case UpgradeValueType.Damage:
                return nextLevel.damage - currentLevel.damage;
            case UpgradeValueType.GoldProduction:
            case UpgradeValueType.RumProduction:
                // Float stats are subtracted first and then truncated. Range 5.5 to 7.0 gives 1,
                // and production of 10.4 to 11.3 gives 0. Gold and rum production both read
                // productionspeed.
                return (int)(nextLevel.productionspeed - currentLevel.productionspeed);
            case UpgradeValueType.GoldStorageSpace:
                return nextLevel.storage1 - currentLevel.storage1;
            case UpgradeValueType.RumStorageSpace:
                return nextLevel.storage2 - currentLevel.storage2;
            case UpgradeValueType.InternalGoldStorageSpace:
                return nextLevel.itemStorageAmount - currentLevel.itemStorageAmount;
            case UpgradeValueType.InternalRumStorageSpace:
                return nextLevel.itemStorageAmount - currentLevel.itemStorageAmount;
            case UpgradeValueType.Hitpoints:
                return nextLevel.hitpoints - currentLevel.hitpoints;
            case UpgradeValueType.PopulationCap:
                return nextLevel.populationcap - currentLevel.populationcap;
            case UpgradeValueType.QueueSize:
                return nextLevel.queuesize - currentLevel.queuesize;
            case UpgradeValueType.Range:
                return (int)(nextLevel.range - currentLevel.range);
            case UpgradeValueType.DefensivePoints:
                return nextLevel.MaximumDefensePoints - currentLevel.MaximumDefensePoints;
            case UpgradeValueType.Carpenters:
                return 1;
            default:
                return 0;
        }
    }
    
    /// <summary>
    /// Uses the same field mapping as GetUpgradeValue, but returns the current level's value
    /// itself, not the gain.
    /// </summary>
    public static int GetCurrentValue(Building building, UpgradeValueType type) {
        if (building == null) {
            return 0;
        }
        
        BuildingLevel currentLevel = BuildingManager.Instance.GetBuildingLevelDataFor(building.buildingType,building.Level);
        
        if (currentLevel == null) {
            return 0;
        }
        
        switch (type)
        {
            case UpgradeValueType.Damage:
                return currentLevel.damage;
            case UpgradeValueType.GoldProduction:
            case UpgradeValueType.RumProduction:
                return (int)currentLevel.productionspeed;
            case UpgradeValueType.GoldStorageSpace:
                return currentLevel.storage1;
            case UpgradeValueType.RumStorageSpace:
                return currentLevel.storage2;
            case UpgradeValueType.InternalGoldStorageSpace:
                return currentLevel.itemStorageAmount;
            case UpgradeValueType.InternalRumStorageSpace:
                return currentLevel.itemStorageAmount;
            case UpgradeValueType.Hitpoints:
                return currentLevel.hitpoints;
            case UpgradeValueType.PopulationCap:
                return currentLevel.populationcap;
            case UpgradeValueType.QueueSize:
                return currentLevel.queuesize;
            case UpgradeValueType.Range:
                return (int)currentLevel.range;
            case UpgradeValueType.DefensivePoints:
                return (int)currentLevel.MaximumDefensePoints;
            case UpgradeValueType.Carpenters:
                // For Carpenters the value is the level number stored in the level data.
                return currentLevel.level;
            default:
                return 0;
        }
    }
    
    /// <summary>
    /// Sets the construction info which hides the normal ui. this is used when upgrading a building
    /// </summary>
    /// <param name="set">If set to <c>true</c> set.</param>
    internal void SetConstructionInfo(bool set)
    {
        // The cancel button is hidden whether set is true or false.
        if (cancelButton) {
            NGUITools.SetActive(cancelButton, false);
        }

        if (timeTitleLabel != null)
        {
            NGUITools.SetActive(timeTitleLabel.gameObject, set);
            timeTitleLabel.text = Language.Get("STR_CONSTRUCTION_TIME_TITLE", "Info");
        }

        if (bar) {
            NGUITools.SetActive(bar, set);
        }
        
        if (!set)
            return;

        if (barLabel) {
            BuildingLevel level = BuildingManager.Instance.GetBuildingLevelDataFor(m_activeBuilding.buildingType, m_activeBuilding.Level + 1);
            if (level != null) {
                // The next level's buildingtime is truncated to whole seconds before formatting,
                // so 5400.7 becomes 5400.
                var t = new System.TimeSpan(0, 0, (int)level.buildingtime);
                barLabel.text = ToolKit.GetTimeAsString(t);
            }
        }
    }

    /// <summary>
    /// Sets the extra info. this is everything between the research button and the cancel button.
    /// Such as population count or resource info!
    /// </summary>
    void UpdateExtraInfo() {
        
        // Needs both a building and the extra-info area. Outside a stronghold the area is hidden.
        if (m_activeBuilding == null) {
            return;
        }
        
        if (extraInfo == null) {
            return;
        }
        
        if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD)
        {
            NGUITools.SetActive(extraInfo,true);
            // Hiring buildings show the queue count with the queue icon, production buildings show
            // the hourly output with the gold or rum icon, and the area is hidden for all others.
            if (m_activeBuilding.CanHireUnits()) { 
                RefreshQueueLabel();

                if (ExtraIcon) {
                    ExtraIcon.spriteName = "MenuQueueIcon";
                    ExtraIcon.MakePixelPerfect();   
                }
            } else if (m_activeBuilding.HasGoldProduction() || m_activeBuilding.HasRumProduction())
            {
                if (ExtraLabel) {
                    // Hourly output is the level's base speed multiplied by the current gold or
                    // rum offer multiplier, then truncated. A base of 100 with a multiplier of 1.5
                    // shows 150 in buffColor, and 100 with 0.8 shows 80 in nerfColor.
                    float mult = BuildingManager.Instance.GetProductionSpeed(m_activeBuilding.buildingType, m_activeBuilding.Level);
                    float productionBoost = m_activeBuilding.HasGoldProduction() ? GameManager.Instance.GetGoldOfferMultiplier() : GameManager.Instance.GetRumOfferMultiplier();

                    mult *= productionBoost;
                    
                    // The chosen colour code is wrapped around the number with NGUI's
                    // [colour]...[-] markup.
                    string color = productionBoost > 1.0f ? buffColor : productionBoost < 1.0f ? nerfColor : normalColor;

                    string perHour = Language.Get("GOLD_PER_HOUR", "Info").Replace("@", string.Format("[{0}]{1}[-]", color, ((int)mult).ToString()));

                    ExtraLabel.text = perHour;
                }
                
                if (ExtraIcon) {
                    ExtraIcon.spriteName = m_activeBuilding.HasGoldProduction() ? "UIGold" : "UIRorc";
                    ExtraIcon.MakePixelPerfect();   
                }
            } else
            {
                NGUITools.SetActive(extraInfo,false);
            }
        } else
        {
            NGUITools.SetActive(extraInfo,false);
        }
    }

    /// <summary>
    /// Writes the current queue count, the text QUEUE_TROOP and this level's queue size into
    /// ExtraLabel. The size is 0 when there is no level data.
    /// </summary>
    public void RefreshQueueLabel() {
        BuildingLevel buildingLevelData = BuildingManager.Instance.GetBuildingLevelDataFor(m_activeBuilding.buildingType, m_activeBuilding.Level);

        int queueSize = buildingLevelData == null ? 0 : buildingLevelData.queuesize;
        if (ExtraLabel) {
            ExtraLabel.text = m_activeBuilding.Data.GetUnitQueueCount() + "QUEUE_TROOP" + queueSize;
        }
    }

    #region Tweening of Units
    /// <summary>
    /// Starts TweenUnits, which runs over the next several frames.
    /// </summary>
    public void FocusUnits()
    {
        StartCoroutine(TweenUnits());
    }

    /// <summary>
    /// Waits 0.4 s, then plays each unit button's TweenScale forward in turn, 0.2 s apart. A button
    /// without the tween is skipped with no wait, and no wait follows the third button.
    /// </summary>
    public IEnumerator TweenUnits()
    {
        TweenScale scaleTween = null;
        yield return new WaitForSeconds(0.4f);

        if (this.unitButton1)
        {
            scaleTween = unitButton1.GetComponent<TweenScale>();
            if (scaleTween)
            {
                scaleTween.enabled = true;
                scaleTween.PlayForward();

                yield return new WaitForSeconds(0.2f);
            }            
        }
        
        if (this.unitButton2)
        {
            scaleTween = unitButton2.GetComponent<TweenScale>();
            if (scaleTween)
            {
                scaleTween.enabled = true;
                scaleTween.PlayForward();

                yield return new WaitForSeconds(0.2f);
            }            
        }

        if (this.unitButton3)
        {
            scaleTween = unitButton3.GetComponent<TweenScale>();
            if (scaleTween)
            {
                scaleTween.enabled = true;
                scaleTween.PlayForward();
            }            
        }
    }

    #endregion
}
