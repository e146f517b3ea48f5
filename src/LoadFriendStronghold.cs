/*
 * Starts a raid on another player's stronghold from a button through a chain of checks and server
 * callbacks. OnClick rejects repeated clicks, invalid or shielded targets and a paused connection.
 * Objects whose name contains "recompensa" first ask the server whether the ship is busy and then
 * try to lock it. CheckShieldTime warns when the player's own shield has time left, and GoForRaid
 * sends the takeover request whose reply loads the level. The static _loadingLevel flag is shared
 * by every instance; it is set on click and cleared by each failed check or cancelled dialog.
 */
using UnityEngine;
using System;
using LitJson;
using P31;
using SimpleJSON;
using ObscuredType = CodeStage.AntiCheat.ObscuredTypes;
using EventType = EventManager.EventType;

public class LoadFriendStronghold : MonoBehaviour
{
    /// <summary>
    /// Set only on the "recompensa" path; OnReqStatusResponse destroys it when the target is busy,
    /// otherwise OnLockResponse does.
    /// </summary>
    private UIPanel confirmationPanel;
    private string levelScene = "LV_Stronghold_Var_01";
    private string targetId = string.Empty;
    private string targetName = string.Empty;
    private bool BrawlAttack = false;

    /// <summary>
    /// Static, so a pending load on any instance blocks clicks on all of them, and every instance's
    /// Awake resets it to false.
    /// </summary>
    static bool _loadingLevel = false;
    /// <summary>
    /// Holds the id returned by Send_Request in GoForRaid; any value other than -1 makes later
    /// clicks return at once.
    /// </summary>
    private int _requestStatusURLID = -1;

    PirateEventCreator.VisitSource _source;

    void Awake()
    {
        _loadingLevel = false;
    }

    /// <summary>
    /// Omitting level sets levelScene to "Stronghold_Var_01", replacing the field's initial value.
    /// </summary>
    public void SetData(string id, string nameOfPlayer, bool brawlAttack, string level = "Stronghold_Var_01")
    {
        levelScene = level;
        targetId = id;
        targetName = nameOfPlayer;
        BrawlAttack = brawlAttack;
    }

    public void SetName(string nameOfPlayer)
    {
        targetName = nameOfPlayer;
    }

    public void SetSource(PirateEventCreator.VisitSource s)
    {
        _source = s;
    }

    void OnClick()
    {
        if (_requestStatusURLID != -1)
            return;

        if (_loadingLevel)
            return;

        _loadingLevel = true;
        
        if (!NetworkManager.IsValidGUID(targetId))
        {
            Debug.LogError(name + ": invalid target (" + targetId + ")");
            _loadingLevel = false;
            return;
        }

        // check if this player is shielded
        if (GameManager.Instance.IsShielded(targetId))
        {
            Debug.LogError(name + ": We're shielded so we cannot raid anyone");
            _loadingLevel = false;
            return;
        }

        if (NetworkManager.IsConnectionPaused)
        {
            Debug.LogError(name + ": Network Is Paused, Client Needs To Reconnect.");
            GUIManager.Instance.ShowOkNetworkMessageBox(true);
            _loadingLevel = false;
            return;
        }

        // Only objects whose lowercased name contains "recompensa" go through the server status
        // and lock checks; all others go straight to the shield check.
        if (name.ToLower().Contains("recompensa"))
        {
            confirmationPanel = GUIManager.Instance.ShowPurchaseConnectingDialog();
            NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidTakeOverShip + targetId, null, OnReqStatusResponse, false));
            return;
        }

        CheckShieldTime();
    }

    /// <summary>
    /// OK on the shield warning continues the raid.
    /// </summary>
    void OnRaidRewardsResponse(OkDialog v)
    {
        Debug.Log("OnRaidRewardsResponse1");
        GoForRaid();
    }

    /// <summary>
    /// Shared cancel and close callback of every dialog here; clearing the static flag lets the
    /// button be clicked again.
    /// </summary>
    void OnRaidRewardsResponse2(OkDialog v)
    {
        Debug.Log("OnTryAgainPressed");
        _loadingLevel = false;
    }

    void GoForRaid()
    {
        // The stored request id blocks further clicks, and the source is recorded for the pirate
        // event code as how the player reached this level.
        _requestStatusURLID = NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidTakeOverShip + targetId, null, LoadLevelFriendStrongholdJson, false));
        PirateEventCreator.HowPlayerEndedHere = _source;
    }

    void OnReqStatusResponse(string v)
    {
        JSONObject json = new JSONObject(v, -2, false, false);
        // When the response carries this key set to true, the target counts as busy, the
        // connecting dialog is removed, and a dialog ends the attempt.
        if (json.HasField(StringTable.Get(-1075543482)) && json[StringTable.Get(-1075543482)].b)
        {
            Destroy(confirmationPanel.gameObject);
            string title = Language.Get(StringTable.Get(-1075543467), "UI");
            string msg = Language.Get(StringTable.Get(-1075474967), "GUI");
            string button = Language.Get(StringTable.Get(-1075543362), "UI");
            GUIManager.Instance.ShowOkDialog(title, msg, button, OnRaidRewardsResponse2, OnRaidRewardsResponse2, 4);
        }
        else
        {
            // If the target is not busy, the ship lock is requested and OnLockResponse continues
            // the chain.
            NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidTakeOverShipLock + targetId, null, OnLockResponse, false));
        }
    }

    void OnLockResponse(string v)
    {
        // The connecting dialog is removed before the reply is parsed, whatever the result.
        Destroy(confirmationPanel.gameObject);
        JSONObject json = new JSONObject(v, -2, false, false);
        if (json.HasField(StringTable.Get(-1075543482)) && json[StringTable.Get(-1075543482)].b)
        {
            string title = Language.Get(StringTable.Get(-1075543396), "UI");
            string msg = Language.Get(StringTable.Get(-1075474950), "GUI");
            string button = Language.Get(StringTable.Get(-1075543362), "UI");
            GUIManager.Instance.ShowOkDialog(title, msg, button, OnRaidRewardsResponse2, OnRaidRewardsResponse2, 4);
        }
        else
        {
            CheckShieldTime();
        }
    }

    /// <summary>
    /// Hides the in-game panel, then subtracts server time from the player's shield end. If the
    /// shield ends at 12:30 and server time is 12:00, the 30 minutes left open a warning whose OK
    /// continues to GoForRaid and whose other button cancels. Zero or negative time goes straight
    /// to the raid.
    /// </summary>
    void CheckShieldTime()
    {
        GUIManager.Instance.HideCurrentInGamePanelImmediate();
        TimeSpan remaining = GameManager.Instance.GetShieldEndDate() - NetworkManager.GetServerTime();
        if (remaining > TimeSpan.Zero)
        {
            string title = Language.Get(StringTable.Get(-1075543396), "UI");
            string msg = Language.Get(StringTable.Get(-1075543325), "UI");
            string button = Language.Get(StringTable.Get(-1075543362), "UI");
            GUIManager.Instance.ShowOkDialog(title, msg, button, OnRaidRewardsResponse, OnRaidRewardsResponse2, 4);
        }
        else
        {
            GoForRaid();
        }
    }

    /// <summary>
    /// The response body is ignored; any reply to the takeover request loads the level.
    /// </summary>
    void LoadLevelFriendStrongholdJson(string v)
    {
        LoadLevelFriendStronghold();
    }

    void LoadLevelFriendStronghold()
    {
        GUIManager.Instance.CloseAllPanels(null);
        GUIManager.Instance.HideCurrentPanel();
        GUIManager.Instance.HideCurrentInGamePanel();

        // The BrawlAttack value given to SetData selects the brawl attack type; otherwise the
        // attack is a regular PvP battle.
        if (BrawlAttack)
            RaidManager.Instance._attackType = RaidManager.AttackType.BRAWL_MATCH;
        else
            RaidManager.Instance._attackType = RaidManager.AttackType.REGULAR_PVP_BATTLE;

        GameManager.Instance.StartLoadingLevel(levelScene, LevelType.FRIEND_STRONGHOLD, targetId, targetName);

        // The visit is counted once loading has been started.
        MissionManager.Instance.IncStat(MissionManager.StatsTypes.PLAYERS_VISITED, 1);
        
        GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
    }
}
