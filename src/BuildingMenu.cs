/*
 * Drives a build menu that shows category buttons, then a horizontal row of shop entries for the
 * chosen category. Start hides the other HUD panels and computes which categories are locked and
 * how many entries each can afford. Other code sets _expectedCategory, and Update forwards a
 * change to SelectCategory. SelectCategory refreshes locks, clears the old row, and fills it
 * either from BuildingManager building data or from GameManager store data. Every spawned entry is
 * tracked in activeObjects, so a category switch or OnDestroy can remove the whole row, and
 * OnDestroy shows again each hidden panel that is unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using GameEnums;

public class BuildingMenu : MonoBehaviour
{

#region UIVariables
    /// <summary>
    /// Full-size category buttons shown on the main menu page, plus the back button shown while a
    /// category is open. init and storeIndicatorAmount give each one the same lock state and badge
    /// count as its small twin on the next line, except that premium's badge is zeroed in both.
    /// </summary>
    public BuildMenuCategory _economy, _military, _support, _defensive, _premium, _goldRum, _immunity, _skulls, _backButton;
    /// <summary>
    /// Compact category tabs shown while a category is open, except on small screens (see
    /// showMainItems). Their _highlight marks the open category and their Selected flag is read by
    /// ActiveCategory.
    /// </summary>
    public BuildMenuCategory _economySmall, _militarySmall, _supportSmall, _defensiveSmall, _premiumSmall, _goldRumSmall, _immunitySmall, _skullsSmall;
    public GameObject _buildingListPanel;
    public UIDraggablePanel _buildingScrollPanel;
    public GameObject _shopItemPrefab;
    public UILabel _title;
    public UIAtlas _blackMarketAtlas;
#endregion
#region VariablesInOriginalState
    /// <summary>
    /// Category whose items are currently spawned; set by SelectCategory only after the lock check
    /// passes.
    /// </summary>
    public eBuildingCategory _currentCategory;
    /// <summary>
    /// Category requested by other code. Update compares it with _currentCategory each frame, so a
    /// locked request is retried every frame until it unlocks or the request changes.
    /// </summary>
    public eBuildingCategory _expectedCategory;
    /// <summary>
    /// Money store entry last turned into a free promo button in createStoreItems; refreshUI turns
    /// it back into a priced button once a special offer is active.
    /// </summary>
    protected ShopItem SF;
    /// <summary>
    /// Static event raised elsewhere when language data loads. Each live menu subscribes refreshUI
    /// in Start and unsubscribes in OnDestroy so the static delegate does not keep a destroyed menu
    /// reachable.
    /// </summary>
    internal static System.Action OnLanguageLoad;
    /// <summary>
    /// Every entry spawned for the open category, so deleteItems can destroy the whole row in one
    /// pass.
    /// </summary>
    List<GameObject> activeObjects = new List<GameObject>();
    /// <summary>
    /// X of the first entry slot; each later slot is _stepsX further right. Example: slot 2 sits at
    /// -550 + 525 * 2 = 500.
    /// </summary>
    public int _startX = -550;
    public int _stepsX = 525;
    /// <summary>
    /// Scroll panel position saved in Start; SelectCategory scrolls back to it so a new category
    /// opens at its first entry.
    /// </summary>
    private Vector3 _startMenuPosition = Vector3.zero;
#endregion

    /// <summary>
    /// Hides ten HUD panels while the menu is open; OnDestroy checks the same ten when restoring
    /// them.
    /// </summary>
    void Start()
    {
        HUDElement.HideElement(eHUDElement.BLACK_MARKET);
        HUDElement.HideElement(eHUDElement.CONSTRUCTION);
        HUDElement.HideElement(eHUDElement.TOPLIST);
        HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
        HUDElement.HideElement(eHUDElement.MAP);

        HUDElement.HideElement(eHUDElement.BATTLE_LOG);
        HUDElement.HideElement(eHUDElement.BATTLE_MENU);
        HUDElement.HideElement(eHUDElement.SETTINGS);
        HUDElement.HideElement(eHUDElement.CHAT);
        HUDElement.HideElement(eHUDElement.PEARL_SHOP);

        // Locks and badge counts are computed before the scroll position is saved or the language
        // callback is hooked.
        init();

        _startMenuPosition = _buildingScrollPanel.transform.localPosition;

        OnLanguageLoad += refreshUI;
    }

    void Update()
    {
        // When the request differs from what is open, SelectCategory runs. If the request is
        // locked, SelectCategory returns early without updating _currentCategory, so this fires
        // again next frame.
        if (_currentCategory != _expectedCategory)
            SelectCategory(_expectedCategory);
    }

    void OnDestroy()
    {
        OnLanguageLoad -= refreshUI;
        // A panel is shown again only if it is unlocked, so panels the player has not reached yet
        // stay hidden after the menu closes.
        if (HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
            HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
        if (HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
            HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
        if (HUDElement.IsUnlocked(eHUDElement.TOPLIST))
            HUDElement.ShowElement(eHUDElement.TOPLIST);
        if (HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
            HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
        if (HUDElement.IsUnlocked(eHUDElement.MAP))
            HUDElement.ShowElement(eHUDElement.MAP);

        if (HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
            HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
        if (HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
            HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
        if (HUDElement.IsUnlocked(eHUDElement.SETTINGS))
            HUDElement.ShowElement(eHUDElement.SETTINGS);
        if (HUDElement.IsUnlocked(eHUDElement.CHAT))
            HUDElement.ShowElement(eHUDElement.CHAT);
        if (HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
            HUDElement.ShowElement(eHUDElement.PEARL_SHOP);

        // Spawned entries are children of the menu's panel, but they are destroyed explicitly and
        // the list is cleared as well.
        deleteItems();
    }

    /// <summary>
    /// Recomputes lock state for each category pair. Economy and defensive open at mansion level 1,
    /// military once the distillery reaches level 1, immunity once a lighthouse exists, support
    /// once no main tutorial remains, and gold/rum and skulls follow the black market HUD unlock.
    /// Premium is set unlocked unconditionally.
    /// </summary>
    void init()
    {
        if (BuildingManager.Instance.GetMansionLevel() >= 1)
        {
            _economy.Locked = false;
            _economySmall.Locked = false;
        }
        else
        {
            _economy.Locked = true;
            _economySmall.Locked = true;
        }
        if (BuildingManager.Instance.GetBuildingLevel(eBuildingType.DISTILLERY) >= 1)
        {
            _military.Locked = false;
            _militarySmall.Locked = false;
        }
        else
        {
            _military.Locked = true;
            _militarySmall.Locked = true;
        }
        if (BuildingManager.Instance.GetMansionLevel() >= 1)
        {
            _defensive.Locked = false;
            _defensiveSmall.Locked = false;
        }
        else
        {
            _defensive.Locked = true;
            _defensiveSmall.Locked = true;
        }
        _premium.Locked = false;
        _premiumSmall.Locked = false;

        if (BuildingManager.Instance.HasLighthouse())
        {
            _immunity.Locked = false;
            _immunitySmall.Locked = false;
        }
        else
        {
            _immunity.Locked = true;
            _immunitySmall.Locked = true;
        }

        _support.Locked = TutorialsManager.Instance.AnyMainTutorialsLeftToDo();
        _goldRum.Locked = !HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET);
        _skulls.Locked = !HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET);
        
        _supportSmall.Locked = TutorialsManager.Instance.AnyMainTutorialsLeftToDo();
        _goldRumSmall.Locked = !HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET);
        _skullsSmall.Locked = !HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET);

        // Badge counts are refreshed on every init, so each SelectCategory call also recounts
        // them.
        storeIndicatorAmount();
    }

    /// <summary>
    /// Counts, per category, the building entries the player could start right now and writes them
    /// to both button sizes. An entry counts when its price is within the gold total, CanBuild is
    /// true and a carpenter is free; economy, military and support also need fewer built than the
    /// maximum. Premium, gold/rum, immunity and skulls badges are set to zero.
    /// </summary>
    public void storeIndicatorAmount()
    {
        int cntEco = 0;
        int cntMili = 0;
        int cntSuppr = 0;
        int cntDef = 0;

        // Defensive points still free. Example: max 20 and used 15 leaves 5, so a defensive
        // building needing 6 points is not counted.
        int defensePoints = (BuildingManager.Instance.GetMaxDefensivePoints() - BuildingManager.Instance.GetUsedDefensivePoints());

        var buildings = BuildingManager.Instance.GetAllBuildings();
        for (int i = 0; i < buildings.Count; i++)
        {
            var building = buildings[i];
            // Null slots in the building list are skipped without counting.
            if (building == null) continue;
            var cost = BuildingManager.Instance.GetPriceForLevel(building.BuildingType);

            var count = BuildingManager.Instance.GetAmountOfBuilding(building.BuildingType);
            var max = BuildingManager.Instance.GetMaxAmountOfBuilding(building.BuildingType);
            var can = BuildingManager.Instance.CanBuild(building.BuildingType);
            // Price is compared with gold only, whatever currency the building uses.
            if (cost <= GameManager.Instance.GetTotalGold())
            {
                if (can && BuildingManager.Instance.GetAvailableCarpenters() > 0)
                {
                    if (building.BuildingCategory == eBuildingCategory.ECONOMY && count < max)
                        cntEco++;

                    if (building.BuildingCategory == eBuildingCategory.MILITARY && count < max)
                        cntMili++;

                    if (building.BuildingCategory == eBuildingCategory.SUPPORT && count < max)
                        cntSuppr++;

                    // Defensive entries are limited by free points instead of by count versus
                    // maximum. Walls, wall corners and the four decoy towers are excluded from the
                    // badge.
                    if (building.BuildingCategory == eBuildingCategory.DEFENSIVE && building.DefensivePoints <= defensePoints && building.BuildingType != eBuildingType.WALL && building.BuildingType != eBuildingType.WALL_CORNER && building.BuildingType != eBuildingType.DECOY_ARCHER_TOWER && building.BuildingType != eBuildingType.DECOY_ANTI_AIR_TOWER && building.BuildingType != eBuildingType.DECOY_CANNON_TOWER && building.BuildingType != eBuildingType.DECOY_VOODOO_TOWER)
                        cntDef++;
                }
            }
        }

        _economy.Amount = cntEco;
        _military.Amount = cntMili;
        _support.Amount = cntSuppr;
        _defensive.Amount = cntDef;
        _premium.Amount = 0;
        _goldRum.Amount = 0;
        _immunity.Amount = 0;
        _skulls.Amount = 0;

        _economySmall.Amount = cntEco;
        _militarySmall.Amount = cntMili;
        _supportSmall.Amount = cntSuppr;
        _defensiveSmall.Amount = cntDef;
        _premiumSmall.Amount = 0;
        _goldRumSmall.Amount = 0;
        _immunitySmall.Amount = 0;
        _skullsSmall.Amount = 0;
    }

    /// <summary>
    /// Opens a category. Locks are refreshed first so IsLocked sees current state. A locked
    /// category changes nothing: no tracking, no scroll, no deletion. NONE is never locked
    /// (IsLocked's default) and returns to the main button page with no row spawned.
    /// </summary>
    public void SelectCategory(eBuildingCategory cat)
    {
        init();

        if (IsLocked(cat))
            return;

        // Timing for the previously open category is stopped on every successful switch, but a new
        // timing starts only for skulls, decoration and gold/rum.
        PirateEventCreator.StopTimetrack(_currentCategory); 
            if (cat == eBuildingCategory.SKULLS)
                PirateEventCreator.StartTimetrack("SKULLS");
            else if (cat == eBuildingCategory.DECORATION)
                PirateEventCreator.StartTimetrack("DECORATION");//Building Menu Group
            else if (cat == eBuildingCategory.GOLD_RUM)
                PirateEventCreator.StartTimetrack("GOLD_AND_RUM");

        // Scroll position is reset and old entries removed before _currentCategory changes, so the
        // new row starts empty at the first slot.
        _buildingScrollPanel.MoveToCR(_startMenuPosition);
        deleteItems();

        _currentCategory = cat;

        if (cat == eBuildingCategory.NONE)
        {
            if (_title != null)
                _title.text = Language.Get("BuildingMenuTitle");
            showMainItems(true);

            return;
        }
        else
        {
            highlightCategories(cat);
            if (_title != null)
                _title.text = Language.Get(cat.ToString());
            showMainItems(false);
        }
        // Gold/rum, immunity and skulls come from store data; every other category comes from
        // building data.
        if(cat != eBuildingCategory.GOLD_RUM && cat != eBuildingCategory.IMMUNITY && cat != eBuildingCategory.SKULLS)
            createBuildingItems(cat);
        else
            createStoreItems(cat);
    }

#region StoreItems

    /// <summary>
    /// Builds the store row for gold/rum, immunity or skulls. Entries are sorted by priority,
    /// hidden ones are skipped, and each visible entry gets a prefab instance filled with name,
    /// icon, info text, purchase fields and price styling. Skull packs also get a bonus badge
    /// measured against the cheapest pack's rate.
    /// </summary>
    void createStoreItems(eBuildingCategory cat)
    {
        // This starting value is replaced by the switch for each of the three categories
        // SelectCategory sends here.
        StoreCategory storeCategory = StoreCategory.PREMIUM_CURRENCY;
        switch (cat)
        {
            case eBuildingCategory.GOLD_RUM:
                storeCategory = StoreCategory.SOFT_CURRENCY;
                break;
            case eBuildingCategory.SKULLS:
                storeCategory = StoreCategory.PREMIUM_CURRENCY;
                break;
            case eBuildingCategory.IMMUNITY:
                storeCategory = StoreCategory.SHIELD;
                break;
        }
        
        var datas = GameManager.Instance.StoreDatas[storeCategory];

        // The list taken from StoreDatas is a reference, so this sorts the stored list itself by
        // ascending priority.
        datas.Sort(compareIndex);

        var _maxPriceForStupidMethodId = -1f;

        // Returns yield per price unit of the cheapest visible pack with a positive yield; used
        // below for the skull bonus badge.
        var bonusYield = calculateAverage(datas, ref _maxPriceForStupidMethodId);

        GameObject go;
        ShopItem newItem;
        int skippedItems = 0;
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].currency == StoreCurrency.MONEY && datas[i].price < 0f)
            {
                Debug.Log("STORE ITEM: " + datas[i].productId + "WAS NOT LOADED FROM INAPP STORE BECAUSE MONEY AMOUNT WAS " + datas[i].price);
                continue;
            }
            // Items hidden from the store bump skippedItems so the next visible item takes the
            // freed slot.
            if (datas[i].showInStore == false)
            {
                skippedItems++;
                continue;
            }

            go = (GameObject)Instantiate(_shopItemPrefab);
            go.transform.parent = _buildingListPanel.transform;
            go.transform.localScale = Vector3.one;
            // Slot index is the loop index minus skipped items. Example: i = 4 with one hidden
            // item before it gives slot 3 at -550 + 525 * 3 = 1025.
            go.transform.localPosition = new Vector3(_startX + (_stepsX * (i - skippedItems)), 0, 0);
            //set info to the element
            newItem = go.GetComponent<ShopItem>();

            if ((go != null) && (newItem != null))
            {
                NGUITools.SetActive(newItem._durationContainer, false);
                NGUITools.SetActive(newItem._buildButton, true);
            }

            if ((go != null) && (newItem != null))
            {
                newItem.Name = Language.Get(datas[i].localizationKey);
            }

            if ((go != null) && (newItem != null))
            {
                newItem._icon.atlas = _blackMarketAtlas;
                // Store icons come from the black market atlas, with sprite names mapped from the
                // localization key by the static GetSprite.
                newItem._icon.spriteName = GetSprite(datas[i].localizationKey);
                newItem._icon.gameObject.GetComponent<KeepSpriteAspectRatio>().Init();
            }

            if ((go != null) && (newItem != null))
            {
                // Info text uses the item's localization key with V2 appended.
                newItem.Info = Language.Get(datas[i].localizationKey + "V2");
                if (storeCategory == StoreCategory.SHIELD)
                {
                    // Shield info replaces its [AMOUNT] placeholder with yield times 24. Example:
                    // yield 2 shows 48.
                    newItem.Info = newItem.Info.Replace("[AMOUNT]", (datas[i].yield * 24).ToString());
                }
            }
            // Building-only parts of the prefab (build time, count, defense icon, disabled
            // overlay, requirement, free label) are turned off for store entries.
            newItem._constructionTimeLabel.gameObject.SetActive(false);
            newItem._amount.gameObject.SetActive(false);
            newItem._defensivePointIcon.SetActive(false);
            newItem._disabled.gameObject.SetActive(false);
            newItem._stupidRequirementLabel.gameObject.SetActive(false);
            NGUITools.SetActive(newItem.Free.gameObject, false);

            if (newItem)
            {
                // Purchase data is copied onto the entry so its buy button and calculated
                // price/yield can read it.
                newItem.category = storeCategory;
                newItem.yield = datas[i].yield;
                newItem.currency = datas[i].currency;
                newItem.yieldtype = datas[i].yieldType;
                newItem.price = datas[i].price;
                newItem.formattedPrice = datas[i].formattedPrice;
                newItem.localizationKey = datas[i].localizationKey;
                newItem.productId = datas[i].productId;
                if (cat == eBuildingCategory.SKULLS)
                {
                    newItem._bonus.SetActive(true);
                    // Expected yield at the cheapest pack's rate. Example: cheapest pack costs 1
                    // for 100 skulls, so bonusYield is 100. A pack costing 10 for 1400 expects
                    // 1000, beats it by 400, and shows 40%. A pack costing 5 for 600 is 20% over
                    // and hides the badge, since only more than 25 is shown.
                    var average = (newItem.price * bonusYield);//average
                    var diffrence = newItem.yield - average;
                    var percent = Mathf.RoundToInt(((float)diffrence / (float)average) * 100f);
                    if (percent > 25)
                    {
                        newItem._bonusLabel.text = percent + "%";
                    }
                    else
                    {
                        newItem._bonus.SetActive(false);
                    }
                }
            }

            newItem._blackMarketAmount.gameObject.SetActive(true);

            // Shields show yield with a time-unit suffix; other categories show CalculatedYield.
            if (storeCategory == StoreCategory.SHIELD)
                newItem._blackMarketAmount.text = newItem.yield + Language.Get("SHIELD_TIME_UNIT");
            else
                newItem._blackMarketAmount.text = newItem.CalculatedYield.ToString();

            if (newItem.currency == StoreCurrency.RUM)
            {
                // Rum-priced entries show the integer part of CalculatedPrice on the gold-style
                // button.
                if (newItem.Price)
                {
                    newItem._currencyIcon.spriteName = "rum_icon";
                    newItem._buttonBG.spriteName = "gold_button";

                    var price = (int)newItem.CalculatedPrice;
                    newItem.Price.text = price.ToString();
                }
            }
            else if (newItem.currency == StoreCurrency.MONEY)
            {
                if (newItem.Price)
                {
                    // Money entries show the store's formatted price string, and the currency icon
                    // is hidden below.
                    newItem.Price.text = newItem.formattedPrice;
                    Debug.Log("ShopItem "+newItem+ " Erro 999 + "+ newItem.price + " sprice: "+ GameManager.Instance.StandardDollarPrice + " spdollarprice: "+ GameManager.Instance.StandardPrice + " available: "+ PurchaseManager.AreStoreDataAvailable() + " offer: "+ GameManager.Instance.IsSpecialOfferActive());
                    // The free promo applies only for one store type, with store data loaded and
                    // no special offer active. The item's dollar price must also lie between
                    // StandardDollarPrice and StandardPrice, both ends included.
                    if (PurchaseManager.Instance != null && PurchaseManager.KindOfStore() == StoreType.Samsung_Store &&
                       PurchaseManager.AreStoreDataAvailable() &&
                       GameManager.Instance.IsSpecialOfferActive() == false)
                    {
                        //Samsung special offer
                        if (datas[i].dollarPrice >= GameManager.Instance.StandardDollarPrice &&
                            datas[i].dollarPrice <= GameManager.Instance.StandardPrice &&
                            go != null && newItem != null)
                        {
                            newItem.Free.text = Language.Get("PROMOTEXT_STRING"); //REPURPOSED AS FREE 
                            newItem.Free.color = Color.white;
                            NGUITools.SetActive(newItem.Free.gameObject, true);
                            NGUITools.SetActive(newItem.Price.gameObject, false);
                            NGUITools.SetActive(newItem._currencyIcon.gameObject, false);
                            newItem._buttonBG.spriteName = "fever_button";
                            SF = newItem;
                        }
                    }else if (!PurchaseManager.AreStoreDataAvailable())
                    {
                        // Without store data the money entry's object is removed; Unity's Destroy
                        // takes effect at the end of the frame, so the code below still runs on
                        // it.
                        Destroy(newItem.gameObject);
                    }
                    newItem._currencyIcon.gameObject.SetActive(false);
                }
            }

            if (go != null && newItem != null && newItem._buildButton != null)
            {
                // The buy button gets a BuyPremiumButton component; the component itself is not
                // configured here.
                var premiumBuyButton = newItem._buildButton.AddComponent<BuyPremiumButton>();
            }

            // Immunity entries show a level badge: small and medium keys set their sprites, the
            // big shield key hides it, and any other key leaves the prefab's sprite as is.
            if(cat == eBuildingCategory.IMMUNITY)
            {
                newItem._immunityLevel.gameObject.SetActive(true);
                switch (datas[i].localizationKey)
                {
                    case "SHIELD_SMALL":
                        newItem._immunityLevel.spriteName = "immunity_small";
                        break;
                    case "SHIELD_BIG":
                        newItem._immunityLevel.gameObject.SetActive(false);
                        break;
                    case "SHIELD_MEDIUM":
                        newItem._immunityLevel.spriteName = "immunity_medium";
                        break;
                }
            }


            // Tracked so deleteItems can destroy it on the next switch or on close.
            activeObjects.Add(go);
        }
    }
    /// <summary>
    /// Runs through OnLanguageLoad. Price and amount texts are rewritten only while gold/rum is
    /// open. The remembered promo entry, if still showing its free label, goes back to a priced
    /// button once a special offer is active.
    /// </summary>
    void refreshUI()
    {
        for (int i = 0; i < activeObjects.Count; i++)
        {
            ShopItem si = activeObjects[i].GetComponent<ShopItem>();
            if (si && _currentCategory == eBuildingCategory.GOLD_RUM)
            {
                si._price.text = si.CalculatedPrice.ToString();
                si._blackMarketAmount.text = si.CalculatedYield.ToString();
            }
        }
        // The free label must still be active, so the revert runs at most once per promo entry.
        if (SF != null && SF.Free.gameObject != null && SF.Free.gameObject.activeSelf && GameManager.Instance.IsSpecialOfferActive())
        {
            SF._buttonBG.spriteName = "gold_button";
            NGUITools.SetActive(SF.Free.gameObject, false);
            NGUITools.SetActive(SF.Price.gameObject, true); ;
            SF.Price.SetDirty();
        }
    }
#endregion

#region BuildingItems
    /// <summary>
    /// Builds the building row for one category. Entries are sorted with buildable ones first,
    /// excluded types are skipped, and each entry gets its name, icon, info, count, lock reason,
    /// build time, price, and a build or upgrade button component. The carpenter is offered as an
    /// upgrade to its next level rather than as a new building.
    /// </summary>
    void createBuildingItems(eBuildingCategory inCategory)
    {
        List<BuildingBaseData> data = new List<BuildingBaseData>();
        BuildingManager.Instance.GetBuildingsByCategory(ref data, inCategory);

        data.Sort(compareIndex);

        GameObject go;
        ShopItem newItem;
        int skippedItems = 0;
        for (int i = 0; i < data.Count; i++)
        {
            // The lighthouse, mansion, wall corner (the wall's entry builds one) and decoy towers
            // are never offered here. Each skip shifts the later items left by one slot.
            if (data[i].BuildingType == eBuildingType.LIGHTHOUSE || data[i].BuildingType == eBuildingType.WALL_CORNER) // skip lighthouse and wall corner
            {
                skippedItems += 1;
                continue;
            }
            if (data[i].BuildingType == eBuildingType.MANSION)
            {
                skippedItems += 1;
                continue;
            }
            if (data[i].BuildingType == eBuildingType.DECOY_ANTI_AIR_TOWER)
            {
                skippedItems += 1;
                continue;
            }
            if (data[i].BuildingType == eBuildingType.DECOY_ARCHER_TOWER)
            {
                skippedItems += 1;
                continue;
            }
            if (data[i].BuildingType == eBuildingType.DECOY_CANNON_TOWER)
            {
                skippedItems += 1;
                continue;
            }
            if (data[i].BuildingType == eBuildingType.DECOY_VOODOO_TOWER)
            {
                skippedItems += 1;
                continue;
            }

            // Event buildings are left out when their event type equals the current event.
            if (data[i].BuildingClass == eBuildingClass.EVENT && GameManager.Instance.CurrentEvent == data[i].EventType)
            {
                skippedItems += 1;
                continue;
            }

            go = (GameObject)Instantiate(_shopItemPrefab);
            go.transform.parent = _buildingListPanel.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(_startX + (_stepsX * (i - skippedItems)), 0, 0);
            //set info to the element
            newItem = go.GetComponent<ShopItem>();

            if ((go != null) && (newItem != null))
            {
                NGUITools.SetActive(newItem._durationContainer, false);
                NGUITools.SetActive(newItem._buildButton, true);
            }

            if ((go != null) && (newItem != null))
            {
                // Name is the localized building type text in upper case.
                newItem.Name = (GetName(data[i]).ToUpperInvariant());
            }

            if ((go != null) && (newItem != null))
            {
                // Icon sprite is the lower-case type name plus _icon, e.g. CARPENTER becomes
                // carpenter_icon.
                newItem._icon.spriteName = GetSprite((data[i]).BuildingType);
            }

            if ((go != null) && (newItem != null))
            {
                // Info key is the type name with INFO appended, e.g. CARPENTERINFO.
                newItem.Info = Language.Get(data[i].BuildingType + "INFO");
            }

            if(newItem._defensivePointIcon)
                NGUITools.SetActive(newItem._defensivePointIcon,data[i].BuildingCategory == eBuildingCategory.DEFENSIVE);

            if ((go != null) && (newItem != null))
            {
                // Defensive entries show the points the type needs, in red when that exceeds the
                // free points. The carpenter shows nothing, and others show built over maximum,
                // e.g. 2/5.
                if (data[i].BuildingCategory == eBuildingCategory.DEFENSIVE)
                {
                    int used = BuildingManager.Instance.GetBuildingTypeDefensivePoints(data[i].BuildingType);
                    newItem.Amount = used.ToString();
                    if (used > (BuildingManager.Instance.GetMaxDefensivePoints() - BuildingManager.Instance.GetUsedDefensivePoints()))
                    {
                        newItem._amount.color = Color.red;
                    }
                    else
                    {
                        newItem._amount.color = Color.white;
                    }
                }
                else if (data[i].BuildingType == eBuildingType.CARPENTER)
                {
                    newItem.Amount = string.Empty;
                }
                else
                {
                    int current = BuildingManager.Instance.GetAmountOfBuilding(data[i].BuildingType);
                    int max = BuildingManager.Instance.GetMaxAmountOfBuilding(data[i].BuildingType);
                    newItem.Amount = current + "/" + max;
                }
            }
            if ((go != null) && (newItem != null))
            {
                bool enabled = false;
                string errorText = string.Empty;
                if (data[i].BuildingType == eBuildingType.CARPENTER)
                {
                    // The carpenter is enabled when it can reach the level after its current one;
                    // the fallback text is used when no translation exists.
                    enabled = BuildingManager.Instance.CanUpgradeToLevel(eBuildingType.CARPENTER, BuildingManager.Instance.GetCarpenterLevel() + 1);
                    if (!enabled)
                        errorText = Language.Get("Role_maxed_message", "Can't upgrade");
                }
                else
                {
                    enabled = BuildingManager.Instance.CanBuild(data[i].BuildingType);
                    errorText = BuildingManager.Instance.GetDisabledReason(data[i].BuildingType);
                }

                // The disabled overlay and requirement text appear only when the entry is not
                // buildable and a reason text exists; an empty reason leaves the entry looking
                // enabled.
                if (enabled || errorText == string.Empty)
                {
                    NGUITools.SetActive(newItem._stupidRequirementLabel.gameObject, false);
                    newItem._disabled.gameObject.SetActive(false);
                }
                else
                {
                    NGUITools.SetActive(newItem._stupidRequirementLabel.gameObject, true);
                    newItem.Requirement = errorText;
                    newItem._disabled.gameObject.SetActive(true);
                }

            }

            if ((go != null) && (newItem != null))
            {
                BuildingLevel tmpLevel = BuildingManager.Instance.GetBuildingLevelDataFor(data[i].BuildingType, 1);
                if (tmpLevel != null)
                {
                    // buildingtime is truncated to an int and divided by 60. Example: 30 gives 0.5
                    // and a label of 30 seconds; 90 gives 1.5 and a label of 1.5 minutes.
                    float seconds = ((int)tmpLevel.buildingtime * 1f / 60f);
                    if (seconds < 1f)
                    {
                        newItem.ConstructionTimeLabel = Language.Get("BUILD_TIME") + ": " + (int)(seconds * 60f) + " " + Language.Get("Base_SECONDS");
                    }
                    else
                    {
                        newItem.ConstructionTimeLabel = Language.Get("BUILD_TIME") + ": " + seconds + " " + Language.Get("Base_MINUTES");
                    }
                }
            }

            int tmpPrice = 0;

            if (data[i].BuildingType == eBuildingType.CARPENTER)
            {
                // The carpenter is priced at its next level; other buildings use the
                // single-argument price lookup.
                tmpPrice = BuildingManager.Instance.GetPriceForLevel(data[i].BuildingType, BuildingManager.Instance.GetCarpenterLevel() + 1);
            }
            else
            {
                tmpPrice = BuildingManager.Instance.GetPriceForLevel(data[i].BuildingType);
            }

            // A price of zero or less shows the free label instead of a price.
            if (tmpPrice > 0)
            {
                bool haveEnough = false;

                InGameCurrency type = BuildingManager.Instance.TypeToCurrency(data[i].BuildingType);
                // The currency picks the balance to compare and the icon/button sprites. A
                // currency outside these four leaves haveEnough false, so the price turns red.
                switch (type)
                {
                    case InGameCurrency.GOLD:
                        haveEnough = (tmpPrice <= GameManager.Instance.GetTotalGold()) ? true : false;
                        newItem._currencyIcon.spriteName = "gold_icon";
                        newItem._buttonBG.spriteName = "gold_button";
                        break;
                    case InGameCurrency.RUM:
                        haveEnough = (tmpPrice <= GameManager.Instance.GetTotalRum()) ? true : false;
                        newItem._currencyIcon.spriteName = "rum_icon";
                        newItem._buttonBG.spriteName = "gold_button";
                        break;
                    case InGameCurrency.SPECIAL:
                        haveEnough = (tmpPrice <= GameManager.Instance.Shamrock) ? true : false;
                        newItem._currencyIcon.spriteName = "eventpoints_icon";
                        newItem._buttonBG.spriteName = "gold_button";
                        break;
                    case InGameCurrency.SKULLS:
                        haveEnough = (tmpPrice <= GameManager.Instance.Skulls) ? true : false;
                        // Skull prices use the gold icon sprite with the skull button background.
                        newItem._currencyIcon.spriteName = "gold_icon";
                        newItem._buttonBG.spriteName = "skull_button";
                        break;
                }

                if ((go != null) && (newItem != null))
                {
                    NGUITools.SetActive(newItem.Free.gameObject, false);
                    NGUITools.SetActive(newItem.Price.gameObject, true);
                    newItem.Price.text = tmpPrice.ToString();
                    if (!haveEnough)
                    {
                        newItem.Price.color = Color.red;
                    }
                    else
                    {
                        newItem.Price.color = Color.white;
                    }
                }
            }
            else if ((go != null) && (newItem != null))
            {
                newItem.Free.text = Language.Get("PROMOTEXT_STRING"); //REPURPOSED AS FREE 
                newItem.Free.color = Color.white;
                NGUITools.SetActive(newItem.Free.gameObject, true);
                NGUITools.SetActive(newItem.Price.gameObject, false);
                NGUITools.SetActive(newItem._currencyIcon.gameObject, false);
                newItem._buttonBG.spriteName = "gold_button";
            }

            if (go != null && newItem != null && newItem._buildButton != null)
            {
                if (data[i].BuildingType == eBuildingType.CARPENTER)
                {
                    // The upgrade button gets the carpenter's current level; the price above used
                    // that level plus one.
                    var upgradeBuildingComponent = newItem._buildButton.AddComponent<UpgradeBuildingButton>();
                    if (upgradeBuildingComponent)
                    {
                        upgradeBuildingComponent.buildingType = data[i].BuildingType;
                        upgradeBuildingComponent.level = BuildingManager.Instance.GetCarpenterLevel();
                    }
                    // Any tutorial element on the button is pointed at this building type so
                    // tutorial steps can target it.
                    var tutComp = newItem._buildButton.GetComponent<TutorialElement>();
                    if (tutComp)
                        tutComp.descriptor.buildingType = data[i].BuildingType;
                }
                else
                {
                    var buildComponent = newItem._buildButton.AddComponent<BuildBuildingButton>();
                    if (buildComponent)
                    {
                        buildComponent.buildingType = data[i].BuildingType;
                    }
                    var tutComp = newItem._buildButton.GetComponent<TutorialElement>();
                    if (tutComp)
                        tutComp.descriptor.buildingType = data[i].BuildingType;
                }
            }

            activeObjects.Add(go);
        }
    }
#endregion

#region Calculations
    /// <summary>
    /// Finds, among visible packs with positive price and yield, the one with the lowest price, and
    /// returns its yield divided by its price. The ref argument must start below zero so the first
    /// eligible pack is accepted; the lowest price is written back through it. With equal prices
    /// the first in sorted order wins.
    /// </summary>
    float calculateAverage(List<StoreData> store, ref float _maxPriceID)
    {
        float max = 0;

        foreach (StoreData store_item in store)
        {
            // Money packs priced zero or below are ignored here as well as in the row.
            if (store_item.currency == StoreCurrency.MONEY && store_item.price <= 0f)
            {
                Debug.Log("STORE ITEM: " + store_item.productId + "WAS NOT LOADED FROM INAPP STORE BECAUSE MONEY AMOUNT WAS " + store_item.price);
                continue;
            }
            if (store_item.showInStore == false)
            {
                
                continue;
            }
            if ((_maxPriceID < 0f || store_item.price < _maxPriceID) && store_item.yield>0)
            {
                _maxPriceID = store_item.price;
                max = store_item.yield;
            }
        }
        // Example: cheapest eligible pack costs 2 for 250 gives 125 per price unit.
        return max / _maxPriceID;
        
    }
#endregion

#region HelpMethods
    /// <summary>
    /// Localized text keyed by the building type name.
    /// </summary>
    public string GetName(BuildingBaseData inData)
    {
        return (Language.Get(inData.BuildingType.ToString()));
    }
    public string GetSprite(eBuildingType type)
    {
        string ext = type.ToString().ToLower();

        ext += "_icon";

        return ext;
    }

    /// <summary>
    /// Maps a store localization key to its black market sprite. All three skull sizes share one
    /// sprite, and unknown keys fall back to the small immunity sprite.
    /// </summary>
    public static string GetSprite(string key)
    {
        switch (key)
        {
            case "HOURGLASS_SMALL":
                return "immunity_small";
            case "HOURGLASS_MEDIUM":
                return "immunity_medium";
            case "HOURGLASS_BIG":
                return "immunity_big";
            case "SHIELD_SMALL":
                return "immunity_small";
            case "SHIELD_BIG":
                return "immunity_big";
            case "SHIELD_MEDIUM":
                return "immunity_medium";
            case "GOLD_SMALL":
                return "gold_small_pack";
            case "GOLD_MEDIUM":
                return "gold_medium_pack";
            case "GOLD_BIG":
                return "gold_big_pack";
            case "RUM_SMALL":
                return "rum_small_pack";
            case "RUM_MEDIUM":
                return "rum_medium_pack";
            case "RUM_BIG":
                return "rum_big_pack";
            case "SKULLS_SMALL":
            case "SKULLS_MEDIUM":
            case "SKULLS_BIG":
                return "skull_pack";
            default:
                return "immunity_small";
        }

    }
    /// <summary>
    /// Reads lock state from the full-size buttons. Decoration maps to the premium button. NONE and
    /// any unlisted category are never locked.
    /// </summary>
    bool IsLocked(eBuildingCategory inCategory)
    {
        switch (inCategory)
        {
            default:
                return false;
            case eBuildingCategory.ECONOMY:
                return _economy.Locked;
            case eBuildingCategory.MILITARY:
                return _military.Locked;
            case eBuildingCategory.SUPPORT:
                return _support.Locked;
            case eBuildingCategory.DEFENSIVE:
                return _defensive.Locked;
            case eBuildingCategory.DECORATION:
                return _premium.Locked;
            case eBuildingCategory.GOLD_RUM:
                return _goldRum.Locked;
            case eBuildingCategory.IMMUNITY:
                return _immunity.Locked;
            case eBuildingCategory.SKULLS:
                return _skulls.Locked;
        }
    }
    /// <summary>
    /// Clears all eight tab highlights, then lights the one for the open category. NONE lights
    /// none, but SelectCategory never sends it here.
    /// </summary>
    void highlightCategories(eBuildingCategory inCat)
    {
        _economySmall._highlight.SetActive(false);
        _militarySmall._highlight.SetActive(false);
        _defensiveSmall._highlight.SetActive(false);
        _supportSmall._highlight.SetActive(false);
        _premiumSmall._highlight.SetActive(false);
        _goldRumSmall._highlight.SetActive(false);
        _immunitySmall._highlight.SetActive(false);
        _skullsSmall._highlight.SetActive(false);

        switch (inCat)
        {
            case eBuildingCategory.ECONOMY:
                _economySmall._highlight.SetActive(true);
                break;
            case eBuildingCategory.MILITARY:
                _militarySmall._highlight.SetActive(true);
                break;
            case eBuildingCategory.DEFENSIVE:
                _defensiveSmall._highlight.SetActive(true);
                break;
            case eBuildingCategory.SUPPORT:
                _supportSmall._highlight.SetActive(true);
                break;
            case eBuildingCategory.DECORATION:
                _premiumSmall._highlight.SetActive(true);
                break;
            case eBuildingCategory.GOLD_RUM:
                _goldRumSmall._highlight.SetActive(true);
                break;

            case eBuildingCategory.IMMUNITY:
                _immunitySmall._highlight.SetActive(true);
                break;
            case eBuildingCategory.SKULLS:
                _skullsSmall._highlight.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// Full-size buttons follow show and the back button the opposite. Small tabs normally appear
    /// only inside a category, but on small screens show is forced true first, so they stay hidden
    /// there too.
    /// </summary>
    void showMainItems(bool show)
    {
        _economy.gameObject.SetActive(show);
        _military.gameObject.SetActive(show);
        _support.gameObject.SetActive(show);
        _defensive.gameObject.SetActive(show);
        _premium.gameObject.SetActive(show);
        _goldRum.gameObject.SetActive(show);
        _immunity.gameObject.SetActive(show);
        _skulls.gameObject.SetActive(show);
        _backButton.gameObject.SetActive(!show);

        if (QualitySetter.Instance.GetDeviceScreenSize() == QualitySetter.DeviceScreenSize.SMALL)
            show = true;

        _economySmall.gameObject.SetActive(!show);
        _militarySmall.gameObject.SetActive(!show);
        _supportSmall.gameObject.SetActive(!show);
        _defensiveSmall.gameObject.SetActive(!show);
        _premiumSmall.gameObject.SetActive(!show);
        _goldRumSmall.gameObject.SetActive(!show);
        _immunitySmall.gameObject.SetActive(!show);
        _skullsSmall.gameObject.SetActive(!show);
    }
    void deleteItems()
    {
        // The list is created with the menu, so this guards only against it being unset.
        if (activeObjects == null)
            return;

        foreach (GameObject activeObject in activeObjects)
        {
            Destroy(activeObject);
        }
        activeObjects.Clear();
    }
    #endregion
    #region Sorting
    /// <summary>
    /// Buildable types sort before unbuildable ones; within each group lower Priority comes first.
    /// Example: a buildable type with priority 9 precedes an unbuildable one with priority 1.
    /// </summary>
    int compareIndex(BuildingBaseData a, BuildingBaseData b)
    {
        bool a_available = BuildingManager.Instance.CanBuild(a.BuildingType);
        bool b_available = BuildingManager.Instance.CanBuild(b.BuildingType);

        if (a_available == b_available)
            return a.Priority - b.Priority;
        return a_available ? -1 : 1;
        
    }
    /// <summary>
    /// Store entries sort by ascending priority.
    /// </summary>
    int compareIndex(StoreData a, StoreData b)
    {
        return a.priority - b.priority;
    }
#endregion

    /// <summary>
    /// Reports whether a category's small tab is marked selected. NONE and unlisted categories
    /// return false.
    /// </summary>
    public bool ActiveCategory(eBuildingCategory inCategory)
    {
        switch (inCategory)
        {

            default:
                return false;
            case eBuildingCategory.ECONOMY:
                return _economySmall.Selected;
            case eBuildingCategory.MILITARY:
                return _militarySmall.Selected;
            case eBuildingCategory.SUPPORT:
                return _supportSmall.Selected;
            case eBuildingCategory.DEFENSIVE:
                return _defensiveSmall.Selected;
            case eBuildingCategory.DECORATION:
                return _premiumSmall.Selected;
            case eBuildingCategory.GOLD_RUM:
                return _goldRumSmall.Selected;
            case eBuildingCategory.IMMUNITY:
                return _immunitySmall.Selected;
            case eBuildingCategory.SKULLS:
                return _skullsSmall.Selected;
        }
    }
}
