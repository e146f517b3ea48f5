/*
 * Sets up the brawl league window: on Start it hides ten HUD elements, wires both tabs to the tab
 * group, fills the title and tab labels, and shows either last season's result view or the tabbed
 * brawl view. OnDestroy shows the same ten elements again, but only those that are unlocked, so an
 * element added to one list must be added to the other.
 */
using UnityEngine;
using ValterenGames;

public class ShowLeaguePanel : MonoBehaviour
{
	// Fields
    public UITabGroup TabGroup;
    public UITab Tab1;
    public UITab Tab2;
    public UILabel TitleLabel;
    public UILabel Tab1Label;
    public UILabel Tab2Label;
    public GameObject brawlEndResult;
    public GameObject myBrawl;
    public GameObject divisions;
    public GameObject tabs;
    public GameObject close;
	
	// Methods
    private void Start()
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
        if (this.Tab1)
        {
            this.Tab1.TabGroup = this.TabGroup;
            NGUITools.SetActive(this.Tab1.gameObject, true);
        }
        if (this.Tab2)
        {
            this.Tab2.TabGroup = this.TabGroup;
            NGUITools.SetActive(this.Tab2.gameObject, true);
        }
        if (this.TitleLabel)
        {
            this.TitleLabel.text = Language.Get("S_BRAWL_TITLE");
        }
        if (this.Tab1Label)
        {
            this.Tab1Label.text = Language.Get("S_MY_BRAWL");
        }
        if (this.Tab2Label)
        {
            this.Tab2Label.text = Language.Get("S_DIVISIONS");
        }
        // A top tier above 0 from last season shows the end result first; otherwise the tabbed
        // view opens.
        if (GameManager.Instance.lastSeasonStatsTopTier > 0)
        {
            this.ShowResult();
        }
        else
        {
            this.ShowBrawl();
        }
    }

    private void OnDestroy()
    {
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
    /// Hides the tab strip and both tab contents so only the end result view is visible; ShowResult
    /// and ShowBrawl expect these objects to be assigned.
    /// </summary>
    public void ShowResult()
    {
        this.tabs.SetActive(false);
        this.myBrawl.SetActive(false);
        this.divisions.SetActive(false);
        this.brawlEndResult.SetActive(true);
    }

    /// <summary>
    /// Restores the tab strip, hides the result view and selects Tab2, whose label Start sets from
    /// the S_DIVISIONS key; it does not set myBrawl or divisions active itself.
    /// </summary>
    public void ShowBrawl()
    {
        this.tabs.SetActive(true);
        this.brawlEndResult.SetActive(false);
        this.TabGroup.Select(this.Tab2);
    }
}
