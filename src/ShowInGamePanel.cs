/*
 * Opens the in-game panel chosen by panelID when clicked, after checks shared by all panels and
 * gates specific to some. Most ids end at the ShowInGamePanel call at the bottom; ranked battle
 * and league panels instead send a matchmaking request and open only in BrawlCallback when the
 * server reports availability, and the special shop opens its own way. _reqID ties a click to its
 * pending request, so clicks while one is in flight send nothing new.
 */
using System;
using UnityEngine;
using ValterenGames;

public class ShowInGamePanel : MonoBehaviour
{
    public PanelContainer.ContainerID panelID;
    /// <summary>
    /// -1 means no matchmaking request is pending; BrawlCallback resets it to -1 in both outcomes.
    /// </summary>
    public int _reqID = -1;

    // Methods
    private void OnClick()
    {
        // No panel opens while the loading screen is on or a building is being moved; the tooltip
        // is closed only once these checks pass.
        if (TouchManager.Instance.loadingSreenIsOn)
        {
            return;
        }
        if (BuildingManager.Instance.MovedBuilding != null)
        {
            return;
        }
        if (HUDElementTooltip.tooltipInstance)
        {
            HUDElementTooltip.tooltipInstance.Deactivate();
        }
        // The dollar shop id never opens from this button.
        if (this.panelID == PanelContainer.ContainerID.DOLLAR_SHOP)
        {
            return;
        }
        if (this.panelID == PanelContainer.ContainerID.CHAT_WINDOW)
        {
            // When the game server is enabled but GetSkuFromGameServer returns false, the friends
            // menu opens instead of chat.
            if (NetworkManager.IsGameServerEnabled && !NetworkManager.Instance.GetSkuFromGameServer())
            {
                GUIManager.Instance.ShowFriendsMenu(false);
                return;
            }
            if (!NetworkManager.IsChatEnabled)
            {
                string pmsg = Language.Get("S_FEATURE_NOT_ENABLED");
                GUIManager.Instance.ShowImportantMessage(ref pmsg);
                return;
            }
        }
        else if (this.panelID == PanelContainer.ContainerID.BATTLE_MENU)
        {
            // During main tutorials the battle menu is blocked, except while the first evil pirate
            // camp raid tutorial is running.
            if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo() && TutorialsManager.Instance.GetCurrentRunningTutorial() != TutorialsManager.Tutorial.FirstEvilPirateCampRaid)
            {
                string str2 = Language.Get("S_TUTORIAL_BLOCK_RAID");
                GUIManager.Instance.ShowImportantMessage(ref str2);
                return;
            }
        }
        else if (this.panelID == PanelContainer.ContainerID.RANDOM_PVP_BATTLE)
        {
            // Without a lighthouse the click is ignored without a message.
            if (!BuildingManager.Instance.HasLighthouse())
            {
                return;
            }
            if (!NetworkManager.IsBrawlEnabled)
            {
                string str3 = Language.Get("S_FEATURE_NOT_ENABLED");
                GUIManager.Instance.ShowImportantMessage(ref str3);
                return;
            }
            // The attack type is set before falling through to the generic open at the end.
            RaidManager.Instance._attackType = RaidManager.AttackType.REGULAR_PVP_BATTLE;
        }
        else if (this.panelID != PanelContainer.ContainerID.CONSTRUCTION_MENU)
        {
            if (this.panelID == PanelContainer.ContainerID.RANDOM_RANKED_BATTLE)
            {
                if (!BuildingManager.Instance.HasLighthouse())
                {
                    return;
                }
                if (!NetworkManager.IsBrawlEnabled || !NetworkManager.IsLeagueEnabled)
                {
                    string str4 = Language.Get("S_FEATURE_NOT_ENABLED");
                    GUIManager.Instance.ShowImportantMessage(ref str4);
                    return;
                }
                RaidManager.Instance._attackType = RaidManager.AttackType.BRAWL_MATCH;
                // A second click while the request is pending sends nothing; the panel opens in
                // BrawlCallback.
                if (this._reqID == -1)
                {
                    this._reqID = NetworkManager.Instance.Send_Request(new HTTPRequest("/matchmaking/available", new Action<string>(this.BrawlCallback), false));
                }
                return;
            }
            if (this.panelID == PanelContainer.ContainerID.LEAGUE_MENU)
            {
                // When the key exists, HideBrawl runs after 0.5 seconds and the key is deleted, so
                // this happens once per stored key.
                if (LocalDB.HasKey(BIRDS.DV))
                {
                    base.Invoke("HideBrawl", 0.5f);
                    LocalDB.DeleteKey(BIRDS.DV);
                }
                // Locked or disabled cases show a message and an enabled league sends the request;
                // every case returns without opening the panel here.
                if (TutorialsManager.Instance.AnyMainTutorialsLeftToDo() || !BuildingManager.Instance.HasLighthouse())
                {
                    string str5 = Language.Get("S_FEATURE_NOT_UNLOCKED");
                    GUIManager.Instance.ShowImportantMessage(ref str5);
                }
                else if (NetworkManager.IsLeagueEnabled)
                {
                    if (this._reqID == -1)
                    {
                        this._reqID = NetworkManager.Instance.Send_Request(new HTTPRequest("/matchmaking/available", new Action<string>(this.LeagueCallback), false));
                    }
                }
                else
                {
                    string str6 = Language.Get("S_FEATURE_NOT_ENABLED");
                    GUIManager.Instance.ShowImportantMessage(ref str6);
                }
                return;
            }
            if (this.panelID == PanelContainer.ContainerID.SPECIAL_SHOP)
            {
                // The flag is written once and kept.
                if (!LocalDB.HasKey("SHOW_SPECIAL_PACK"))
                {
                    LocalDB.SaveString("SHOW_SPECIAL_PACK", "YES");
                }
                GameManager.Instance.UpdateSpecialShopIndicator = true;
                GUIManager.Instance.HideSpecialIndicator();
                // An event end time before server time shows the expired-shop dialog and opens
                // nothing.
                if (GameManager.Instance.GetEventEndTime() < NetworkManager.GetServerTime())
                {
                    string title = Language.Get("S_SHOP_TIMER_DIALOG_TITLE");
                    string message = Language.Get("S_SHOP_TIMER_DIALOG_DESCRIPTION");
                    string dismissText = Language.Get("S_DISMISS");
                    GUIManager.Instance.ShowOkDialog(title, message, dismissText, null, null, 4);
                    return;
                }
                else
                {
                    // ShowInfo is called on the shop window only when the radial menu is not the
                    // current panel.
                    if (GUIManager.Instance.CurrentInGamePanelID != PanelContainer.ContainerID.RADIAL_MENU)
                    {
                        UIPanel panel = GUIManager.Instance.ShowInGamePanel(this.panelID, true);
                        if (panel)
                        {
                            SpecialShopWindow component = panel.GetComponent<SpecialShopWindow>();
                            if (component)
                            {
                                component.ShowInfo();
                            }
                        }
                    }
                    else
                    {
                        GUIManager.Instance.ShowInGamePanel(this.panelID, true);
                    }
                    return;
                }
            }
        }
        // Generic path for every id that passed its gates, including chat, battle menu, random PvP
        // and construction menu.
        GUIManager.Instance.ShowInGamePanel(this.panelID, true);
    }

    /// <summary>
    /// LeagueCallback and the one-argument BrawlCallback adapt the response callback to the shared
    /// handler with their panel id.
    /// </summary>
    private void LeagueCallback(string res)
    {
        this.BrawlCallback(res, PanelContainer.ContainerID.LEAGUE_MENU);
    }

    private void BrawlCallback(string res)
    {
        this.BrawlCallback(res, PanelContainer.ContainerID.RANDOM_RANKED_BATTLE);
    }

    private void BrawlCallback(string res, PanelContainer.ContainerID panelId)
    {
        // Opens the panel only when the JSON has an available field that is true; a missing field
        // counts as unavailable. BrawlCheck stores the outcome.
        JSONObject obj2 = new JSONObject(res, -2, false, false);
        if (obj2.HasField("available") && obj2["available"].b)
        {
            GameManager.Instance.BrawlCheck = true;
            GUIManager.Instance.ShowInGamePanel(panelId, true);
        }
        else
        {
            GameManager.Instance.BrawlCheck = false;
            GUIManager.Instance.ShowOkDialog(Language.Get("UI_LOCKED_TITLE").ToUpper(), Language.Get("UI_LOCKED_DESCRIPTION"), Language.Get("S_DISMISS"), null, null, 4);
        }
        // Reset so the next click may send a new request.
        this._reqID = -1;
    }

    private void HideBrawl()
    {
        GUIManager.Instance.HideBrawlIndicator();
    }
}
