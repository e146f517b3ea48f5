/*
 * Builds a horizontal list of event store offers. FillScrollList reads the easter store entries,
 * sorts them by priority, and creates one shop item per shown entry under the grid, spaced by
 * _stepsX from _startX. Each item gets a name, icon, description, pricing fields and a buy button,
 * and the button's currency, sound and duration display depend on the entry's currency and yield
 * type. Created objects are kept in _listItems, so OnDestroy can destroy them and RefreshItems can
 * recolour prices against the current gems.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialStoreTab : MonoBehaviour
{
    public GameObject _buildingListPanel;

    public UIDraggablePanel _buildingScrollPanel;

    public UIGrid _buildingGrid;

    public GameObject _shopItemPrefab;

    /// <summary>
    /// Holds every instantiated item, for recolouring and destruction.
    /// </summary>
    private List<GameObject> _listItems = new List<GameObject>();

    public int _startX = -550;

    public int _stepsX = 525;

    /// <summary>
    /// Panel position saved at start. It is restored before and after filling, so a refill starts
    /// at the same scroll place.
    /// </summary>
    private Vector3 _scrollPosition = Vector3.zero;

    private void Start()
    {
        _scrollPosition = _buildingScrollPanel.transform.localPosition;

        FillScrollList();
    }

    private void OnDestroy()
    {
        DeleteScrollList();
    }

    private void DeleteScrollList()
    {
        if (_listItems == null)
        {
            return;
        }

        foreach (GameObject current in _listItems)
        {
            UnityEngine.Object.Destroy(current);
        }

        _listItems.Clear();
    }

    internal void FillScrollList()
    {
        _buildingScrollPanel.MoveToCR(_scrollPosition);

        List<StoreData> easterDatas = GameManager.Instance.GetStoreData(StoreCategory.EVENT_EASTER);

        // Ascending order: the smaller priority comes first, for example 1 before 5.
        easterDatas.Sort(delegate (StoreData a, StoreData b) { return a.priority - b.priority; });

        // Counts hidden entries so shown items close up. An entry skipped by the money check does
        // not raise this count, so its slot stays empty.
        int offset = 0;
        for (int i = 0; i < easterDatas.Count; i++)
        {
            // Real-money entries with a negative price are only logged and get no item.
            if (easterDatas[i].currency == StoreCurrency.MONEY && easterDatas[i].price < 0)
            {
                Debug.Log("[HACK] We have to skip a skull only iap for: " + easterDatas[i].productId + " and price of " + easterDatas[i].price);
            }
            else
            {
                if (!easterDatas[i].showInStore)
                {
                    offset++;
                }
                else
                {
                    GameObject obj = (GameObject)UnityEngine.Object.Instantiate(_shopItemPrefab);
                    // Parented to the grid. Scale is reset afterwards because setting the parent
                    // keeps the prefab's world scale.
                    obj.transform.parent = _buildingGrid.transform;
                    obj.transform.localScale = Vector3.one;
                    // For example, with entry 1 hidden, entry 2 uses i-offset = 1, so x = -550 +
                    // 525 = -25 with the default values.
                    obj.transform.localPosition = new Vector3((float)(_startX + _stepsX * (i - offset)), 0f, 0f);

                    ShopItem shopItem = obj.GetComponent<ShopItem>();

                    if (obj != null && shopItem != null)
                    {
                        shopItem.Name = Language.Get(easterDatas[i].localizationKey);
                    }

                    // The icon sprite is set only when the icon carries KeepSpriteAspectRatio, and
                    // Init is called after the sprite changes.
                    if (obj != null && shopItem != null && shopItem._icon.gameObject.GetComponent<KeepSpriteAspectRatio>() != null)
                    {
                        shopItem._icon.spriteName = GetSprite(easterDatas[i].localizationKey);
                        shopItem._icon.gameObject.GetComponent<KeepSpriteAspectRatio>().Init();
                    }

                    if (obj != null && shopItem != null)
                    {
                        shopItem.Info = Language.Get(easterDatas[i].localizationKey + "_DESCRIPTION");
                    }

                    // Hides building-related fields of the shop item that this list leaves unused.
                    NGUITools.SetActive(shopItem._constructionTimeLabel.gameObject, false);
                    NGUITools.SetActive(shopItem._amount.gameObject, false);
                    NGUITools.SetActive(shopItem._defensivePointIcon, false);
                    NGUITools.SetActive(shopItem._disabled.gameObject, false);
                    NGUITools.SetActive(shopItem._stupidRequirementLabel.gameObject, false);

                    if (shopItem)
                    {
                        shopItem.category = StoreCategory.EVENT_EASTER;
                        shopItem.yield = easterDatas[i].yield;
                        shopItem.currency = easterDatas[i].currency;
                        shopItem.yieldtype = easterDatas[i].yieldType;
                        shopItem.price = easterDatas[i].price;
                        shopItem.formattedPrice = easterDatas[i].formattedPrice;
                        shopItem.localizationKey = easterDatas[i].localizationKey;
                        shopItem.productId = easterDatas[i].productId;
                    }

                    if (obj != null && shopItem != null && shopItem._buildButton != null)
                    {
                        // A SPECIAL item grants a percentage boost. While the matching gold or rum
                        // bonus is still running by server time, the remaining time replaces the
                        // buy button.
                        if (shopItem.currency == StoreCurrency.SPECIAL)
                        {
                            if (shopItem.yieldtype == InGameCurrency.GOLD && GameManager.Instance.GetGoldBuildingEndDate() > NetworkManager.GetServerTime())
                            {
                                NGUITools.SetActive(shopItem._durationContainer, true);
                                NGUITools.SetActive(shopItem._buildButton, false);
                                // The remaining time is the end date minus server time. It is
                                // positive because the condition above required the end to be
                                // later than server time.
                                TimeSpan duration = GameManager.Instance.GetGoldBuildingEndDate().Subtract(NetworkManager.GetServerTime());
                                shopItem._durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(duration);
                            }
                            else if (shopItem.yieldtype == InGameCurrency.RUM && GameManager.Instance.GetRumBuildingEndDate() > NetworkManager.GetServerTime())
                            {
                                NGUITools.SetActive(shopItem._durationContainer, true);
                                NGUITools.SetActive(shopItem._buildButton, false);
                                TimeSpan duration = GameManager.Instance.GetRumBuildingEndDate().Subtract(NetworkManager.GetServerTime());
                                shopItem._durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(duration);
                            }
                            else
                            {
                                NGUITools.SetActive(shopItem._durationContainer, false);
                                NGUITools.SetActive(shopItem._buildButton, true);

                                // AddComponent attaches a new BuyPremiumButton to this item's
                                // button, using the entry's own currency.
                                BuyPremiumButton button = shopItem._buildButton.AddComponent<BuyPremiumButton>();

                                if (button)
                                {
                                    button.currency = easterDatas[i].currency;
                                }

                                UIPlaySound playSound = shopItem._buildButton.GetComponent<UIPlaySound>();
                                if (playSound)
                                {
                                    string newSound = String.Empty;
                                    if (shopItem.yieldtype == InGameCurrency.GOLD)
                                    {
                                        newSound = "GUI_SFX_BUY_GAS_BUTTON";
                                    }
                                    else if (shopItem.yieldtype == InGameCurrency.RUM)
                                    {
                                        newSound = "GUI_SFX_BUY_RUM_BUTTON";
                                    }

                                    // Only gold and rum yields get a new sound; other yields keep
                                    // the prefab's clip.
                                    if (newSound != string.Empty)
                                    {
                                        playSound.audioClip = Resources.Load(newSound) as AudioClip;
                                    }
                                }
                            }

                            NGUITools.SetActive(shopItem._blackMarketAmount.gameObject, true);
                            // The yield is shown as a percentage; for example, 20 gives +20%.
                            shopItem._blackMarketAmount.text = "+" + shopItem.yield.ToString() + "%";
                        }
                        else
                        {
                            // Other currencies show the plain yield and set the button's currency
                            // to SKULLS, whatever the entry's currency is.
                            NGUITools.SetActive(shopItem._durationContainer, false);
                            NGUITools.SetActive(shopItem._buildButton, true);

                            NGUITools.SetActive(shopItem._blackMarketAmount.gameObject, true);
                            shopItem._blackMarketAmount.text = shopItem.yield.ToString();

                            BuyPremiumButton button = shopItem._buildButton.AddComponent<BuyPremiumButton>();

                            if (button)
                            {
                                button.currency = StoreCurrency.SKULLS;
                            }

                            UIPlaySound playSound = shopItem._buildButton.GetComponent<UIPlaySound>();
                            if (playSound)
                            {
                                playSound.audioClip = Resources.Load("GUI_SFX_BUY_SKULL_BUTTON") as AudioClip;
                            }
                        }
                    }

                    // MONEY and SPECIAL prices are both compared with the gem count and turn red
                    // when above it; only the currency icon differs.
                    if (shopItem.currency == StoreCurrency.MONEY)
                    {
                        if (shopItem.Price)
                        {
                            shopItem._currencyIcon.spriteName = "icon_skull_new";
                            shopItem._buttonBG.spriteName = ResourceManager.BuildingCategoryButton;
                            shopItem.Price.text = shopItem.price.ToString();

                            if ((float)shopItem.price > GameManager.Instance.GetGems())
                            {
                                shopItem.Price.color = Color.red;
                            }
                            else
                            {
                                shopItem.Price.color = Color.white;
                            }
                        }
                    }
                    else if (shopItem.currency == StoreCurrency.SPECIAL)
                    {
                        if (shopItem.Price)
                        {
                            shopItem._currencyIcon.spriteName = "icon_pearl";
                            shopItem._buttonBG.spriteName = ResourceManager.BuildingCategoryButton;
                            shopItem.Price.text = shopItem.price.ToString();

                            if ((float)shopItem.price > GameManager.Instance.GetGems())
                            {
                                shopItem.Price.color = Color.red;
                            }
                            else
                            {
                                shopItem.Price.color = Color.white;
                            }
                        }
                    }

                    // Tracked so that RefreshItems and DeleteScrollList can reach it.
                    _listItems.Add(obj);
                }
            }
        }

        // The grid lays out its children again after the manual positions set above.
        _buildingGrid.Reposition();

        _buildingScrollPanel.MoveToCR(_scrollPosition);
    }

    /// <summary>
    /// Maps a localisation key to an icon sprite name. A null or unknown key gets the default
    /// sprite.
    /// </summary>
    public static string GetSprite(string key)
    {
        if (key != null)
        {
            if (key == "EVENT_EASTER_INFO_SPECIALSALE_ITEM_SPECIAL_TITLE")
            {
                return "eggs1";
            }
            else if (key == "EVENT_EASTER_INFO_SPECIALSALE_ITEM_REAVING_TITLE")
            {
                return "eggs3";
            }
            else if (key == "EVENT_EASTER_INFO_SPECIALSALE_ITEM_BRAVING_TITLE")
            {
                return "eggs2";
            }
            else if (key == "EVENT_EASTER_INFO_SPECIALSALE_ITEM_RUM_TITLE")
            {
                return "eggs5";
            }
            else if (key == "EVENT_EASTER_INFO_SPECIALSALE_ITEM_GOLD_TITLE")
            {
                return "eggs4";
            }
        }

        return "easter_egg1";
    }

    /// <summary>
    /// Only SPECIAL items are recoloured; MONEY items keep the colour set in FillScrollList until
    /// the list is refilled.
    /// </summary>
    public void RefreshItems()
    {
        ShopItem shopItem = null;
        foreach (GameObject current in _listItems)
        {
            shopItem = current.GetComponent<ShopItem>();
            if (shopItem)
            {
                if (shopItem.currency == StoreCurrency.SPECIAL)
                {
                    if (shopItem.Price)
                    {
                        if ((float)shopItem.price > GameManager.Instance.GetGems())
                        {
                            shopItem.Price.color = Color.red;
                        }
                        else
                        {
                            shopItem.Price.color = Color.white;
                        }
                    }
                }
            }

            shopItem = null;
        }
    }
}
