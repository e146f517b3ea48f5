/*
 * Event shop window that hides a fixed set of HUD elements while it exists. On destroy it shows
 * each of them again, but only if that element is unlocked. Awake links the three tabs to the tab
 * group, opens the second tab, and fills the title from the current event's name and the gem
 * count. Refresh updates that count, and ShowInfo switches to the first tab.
 */
using System;
using UnityEngine;

public class SpecialShopWindow : MonoBehaviour {

    public UITabGroup TabGroup;
    public UITab Tab1;
    public UITab Tab2;
    public UITab Tab3;

    public UILabel Tab1Label;
    public UILabel Tab2Label;
    public UILabel Tab3Label;

    public UILabel titleLabel;
    public UILabel currencyAmountLabel;

    // Use this for initialization
    void Awake ()
    {
        HUDElement.HideElement(eHUDElement.BLACK_MARKET);
        HUDElement.HideElement(eHUDElement.CONSTRUCTION);
        HUDElement.HideElement(eHUDElement.TOPLIST);
        HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
        HUDElement.HideElement(eHUDElement.FRIENDS);
        HUDElement.HideElement(eHUDElement.BATTLE_MENU);
        HUDElement.HideElement(eHUDElement.BATTLE_LOG);
        HUDElement.HideElement(eHUDElement.SETTINGS);
        HUDElement.HideElement(eHUDElement.CHAT);
        HUDElement.HideElement(eHUDElement.PEARL_SHOP);

        // Each tab is optional: any tab that is present is joined to the group and made active
        // before a tab is selected.
        if (Tab1)
        {
            Tab1.TabGroup = TabGroup;
            NGUITools.SetActive(Tab1.gameObject, true);
        }

        if (Tab2)
        {
            Tab2.TabGroup = TabGroup;
            NGUITools.SetActive(Tab2.gameObject, true);
        }

        if (Tab3)
        {
            Tab3.TabGroup = TabGroup;
            NGUITools.SetActive(Tab3.gameObject, true);
        }

        TabGroup.Select(Tab2);

        // The title key is built from the event enum in upper case; for example, VALENTINE gives
        // VALENTINE_STORE_TITLE.
        titleLabel.text = Language.Get(GameManager.Instance.currentEvent.ToString().ToUpper() + "_STORE_TITLE");
        currencyAmountLabel.text = GameManager.Instance.GetGems().ToString();
    }
    
    void OnDestroy()
    {
        // Restores the same ten elements hidden in Awake, skipping any that are still locked so
        // they stay hidden.
        if (HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
        {
            HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
        }

        if (HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
        {
            HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
        }

        if (HUDElement.IsUnlocked(eHUDElement.TOPLIST))
        {
            HUDElement.ShowElement(eHUDElement.TOPLIST);
        }

        if (HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
        {
            HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
        }

        if (HUDElement.IsUnlocked(eHUDElement.FRIENDS))
        {
            HUDElement.ShowElement(eHUDElement.FRIENDS);
        }

        if (HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
        {
            HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
        }

        if (HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
        {
            HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
        }

        if (HUDElement.IsUnlocked(eHUDElement.SETTINGS))
        {
            HUDElement.ShowElement(eHUDElement.SETTINGS);
        }

        if (HUDElement.IsUnlocked(eHUDElement.CHAT))
        {
            HUDElement.ShowElement(eHUDElement.CHAT);
        }

        if (HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
        {
            HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
        }
    }

    /// <summary>
    /// Call this after the gem balance changes; otherwise the label is set only in Awake.
    /// </summary>
    public void Refresh()
    {
        currencyAmountLabel.text = GameManager.Instance.GetGems().ToString();
    }

    public void ShowInfo()
    {
        TabGroup.Select(Tab1);
    }
}
