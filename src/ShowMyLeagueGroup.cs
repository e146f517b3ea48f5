/*
 * Shows the player's league group as a ranked list of rows, with a countdown to the league's end.
 * Enabling the object sets the header, shows the rudder display in place of the rows, starts the
 * timer coroutine and requests the group list. OnPlayerListReturn parses the reply into rewards,
 * BrawlPlayerData entries and prefab rows, then hides the rudder. If the reply fails while the
 * in-game area is below zero, one area visit is requested, and CheckBrawlRewards stores its skull
 * values and asks for the list again. The rewards button opens a dialog filled from the rewards
 * parsed from the last valid reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShowMyLeagueGroup : MonoBehaviour
{
    public UILabel header;
    public GameObject _leaguePlayerDisplayPrefab;
    public GameObject _scrollPanel;
    /// <summary>
    /// Row objects indexed by rank. InstantiateScoreBoard only ever adds to this list and nothing
    /// removes from it, so rows are reused across replies.
    /// </summary>
    public List<GameObject> _myBrawlPlayersDisplay;
    /// <summary>
    /// Rebuilt from each valid reply in the server's order, and that order is the ranking shown on
    /// screen.
    /// </summary>
    public List<BrawlPlayerData> _myBrawlPlayersData;
    public UISprite[] _leftBrawlIcon;
    public UILabel _brawlName;
    public UILabel _brawlTimer;
    public GameObject rewardsButton;

    public DisplayRudder _rudderDisplay;
    /// <summary>
    /// Skull counts per reward slot, indexed by each entry's "i" value. The array stays null until
    /// a valid reply arrives, so clicking the button before then does nothing.
    /// </summary>
    private int[] rewards;
    /// <summary>
    /// Id of a pending area visit request, or -1 when there is none. It stops repeated failures
    /// from sending more than one visit, and only a valid list reply sets it back to -1.
    /// </summary>
    private int rewardsNetworkActionId = -1;

    // Use this for initialization
    void Start()
    {
        _myBrawlPlayersDisplay = new List<GameObject>();
        _myBrawlPlayersData = new List<BrawlPlayerData>();

        // Brawl Attacks
        RaidManager.Instance._attackType = RaidManager.AttackType.BRAWL_MATCH;

        // Plaque title keys start at 1, so area 0 gives key 1, and any area below zero, such as
        // -1, is also clamped to 1.
        int brawlIconIndex = GameManager.Instance.GetInGameArea() + 1;
        if (brawlIconIndex < 1)
            brawlIconIndex = 1;

        _brawlName.text = Language.Get("L_BRAWL_RANK_PLAQUE_NAME_" + brawlIconIndex + "_TITLE", "M_FEATURES");
        // Only the icon whose index equals the area stays active, so with an area below zero every
        // icon is hidden.
        for (int a = 0; a < _leftBrawlIcon.Length; a++)
            NGUITools.SetActive(_leftBrawlIcon[a].gameObject, GameManager.Instance.GetInGameArea() == a);
    }

    void OnEnable()
    {
        header.text = Language.Get("UI_LEAGUE_PLAQUE_TITLE_MY_LEAGUE", "M_FEATURES");
        // The reply arrives later through OnPlayerListReturn. SelectSourceDisplay runs straight
        // after sending so that the rudder covers the rows until the reply comes.
        NetworkManager.Instance.Send_Request(new LeagueGroupAction(GameManager.Instance.GetInGameArea(), GameManager.Instance.GetInGameAreaLevel(), OnPlayerListReturn, null, false));
        SelectSourceDisplay();
        // The coroutine runs on this object, so disabling the object stops it and the next enable
        // starts a new one.
        StartCoroutine(UpdateBrawlTimer());
    }

    public void RewardsButtonClick()
    {
        if (rewards != null)
        {
            // The dialog reads slots 1 to 3, so at least four entries are needed, and slot 0 is
            // never shown.
            if (rewards.Length < 4)
            {
                Debug.LogWarning("Brawl player rewards (list) has invalid length.");
                return;
            }
            UIPanel panel = GUIManager.Instance.ShowLeagueRewardsDialog();

            Debug.Log(rewards.Length);
            if (panel != null)
            {
                LeagueSkullRewardsDialog dialog = panel.GetComponent<LeagueSkullRewardsDialog>();
                if (dialog != null)
                {
                    if (dialog.skullsLabel1 != null)
                    {
                        dialog.skullsLabel1.text = "x" + rewards[1];
                    }
                    if (dialog.skullsLabel2 != null)
                    {
                        dialog.skullsLabel2.text = "x" + rewards[2];
                    }
                    if (dialog.skullsLabel3 != null)
                    {
                        dialog.skullsLabel3.text = "x" + rewards[3];
                    }
                }
            }
            
        }
    }

    public void OnPlayerListReturn(string result)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // reply that arrives after the panel is gone is dropped.
        if (this == null)
        {
            return;
        }

        // Network fail
        if (string.IsNullOrEmpty(result) || result == NetworkManager.FAILED_RESULT)
        {
            // If logged in area might not already be up-to-date (due to logged out) send a new area visit request
            if (GameManager.Instance.GetInGameArea() < 0 && rewardsNetworkActionId == -1)
            {
                // This request is sent only when the area is unknown and no visit is pending.
                // CheckBrawlRewards then requests the list again, so the retry comes back through
                // this method.
                rewardsNetworkActionId = NetworkManager.Instance.Send_Request(new AreaVisitAction(GameManager.Instance.GetPlayerId(), CheckBrawlRewards, null, false));
            }
            return;
        }

        // Extract data
        JSONObject retObj = new JSONObject(result);
        // A reply that parses but has no "data" field gets the same recovery as a network failure.
        if (retObj == null || retObj.IsNull || !retObj.HasField("data"))
        {
            // If logged in area might not already be up-to-date (due to logged out) send a new area visit request
            if (GameManager.Instance.GetInGameArea() < 0 && rewardsNetworkActionId == -1)
            {
                rewardsNetworkActionId = NetworkManager.Instance.Send_Request(new AreaVisitAction(GameManager.Instance.GetPlayerId(), CheckBrawlRewards, null, false));
            }
            return;
        }
        // A valid reply clears any pending visit id, so a later failure can send a new visit.
        rewardsNetworkActionId = -1;

        if(_rudderDisplay != null)
        {
            // The list is valid, so the placeholder display is hidden and the rows activated below
            // show instead.
            _rudderDisplay.SetActive(false);
        }

        int userIndex = 0;
        int upLeagueCount = 0, downLeagueCount = 0;
        JSONObject[] data = null;
        JSONObject[] rewardsJson = null;

        if (!retObj.IsNull)
        {
            if (retObj.HasField("area"))
            {
                JSONObject tempObj = retObj.GetField("area");
                // The up-arrow count is read from the "user_index" field and the down-arrow count
                // from the "area" field, both inside the "area" object.
                tempObj.GetField(ref upLeagueCount, "user_index");
                tempObj.GetField(ref downLeagueCount, "area");
            }
            else
            {
                // Any missing section closes the panel and clears the active building instead of
                // showing a partial list.
                Debug.LogError("No area info in brawl: ");
                GUIManager.Instance.HideCurrentInGamePanel();
                BuildingManager.Instance.activeBuilding = null;
                return;
            }

            if (retObj.HasField("data"))
            {
                JSONObject tempObj = retObj.GetField("data");
                if (tempObj.HasField("data"))
                {
                    // The player entries sit one level deeper, under a second "data" field.
                    data = tempObj["data"].list.ToArray();
                }
            }
            else
            {
                Debug.LogError("No data info in brawl: ");
                GUIManager.Instance.HideCurrentInGamePanel();
                BuildingManager.Instance.activeBuilding = null;
                return;
            }

            if (retObj.HasField("rewards"))
            {
                rewardsJson = retObj["rewards"].list.ToArray();
            }
            else
            {
                Debug.LogError("No rewards info in brawl: ");
                GUIManager.Instance.HideCurrentInGamePanel();
                BuildingManager.Instance.activeBuilding = null;
                return;
            }

            // Copy rewards information
            this.rewards = new int[rewardsJson.Length];
            // The button appears only when there are more than three reward entries, which matches
            // the four-entry minimum that RewardsButtonClick checks.
            if (rewardsJson.Length > 3 && rewardsButton != null)
            {
                NGUITools.SetActive(rewardsButton, true);
            }
           
            int rewardsIndex = 0;
            int rewardsValue = 0;
            foreach (JSONObject jo in rewardsJson)
            {
                if (jo.HasField("i") && jo.HasField("skulls"))
                {
                    jo.GetField(ref rewardsIndex, "i");
                    jo.GetField(ref rewardsValue, "skulls");

                    // Each entry names its own slot, so entries may arrive in any order, and a
                    // slot that no entry names stays 0.
                    rewards[rewardsIndex] = rewardsValue;
                }
                else
                {
                    // One malformed entry stops the whole update, leaving the slots filled so far
                    // in place and the rows unchanged.
                    Debug.LogError("Incorrect rewards for brawl: ");
                    GUIManager.Instance.HideCurrentInGamePanel();
                    BuildingManager.Instance.activeBuilding = null;
                    return;
                }
            }

            // Create display objects for the players that have none yet
            if (data.Length > _myBrawlPlayersDisplay.Count)
            {
                // Rows are created only for ranks past the current row count; existing rows are
                // reused.
                InstantiateScoreBoard(data.Length);
            }

            if (_myBrawlPlayersData == null)
            {
                _myBrawlPlayersData = new List<BrawlPlayerData>();
            }

            _myBrawlPlayersData.Clear();
            for (userIndex = 0; userIndex < data.Length; userIndex++)
            {
                BrawlPlayerData brawlData = new BrawlPlayerData();

                // Load data into structure
                if (data[userIndex] != null && !data[userIndex].IsNull)
                {
                    data[userIndex].GetField(ref brawlData.playerID, NetworkProfile.USER_ID, null);
                    data[userIndex].GetField(ref brawlData.playerName, NetworkProfile.NAME, null);
                    data[userIndex].GetField(ref brawlData.brawlPoints, NetworkProfile.BRAWL_POINTS);
                }

                // Store player data
                _myBrawlPlayersData.Add(brawlData);
            }

            // Display data
            for (userIndex = 0; userIndex < _myBrawlPlayersData.Count; userIndex++)
            {
                // Row i shows rank i + 1, and the first three ranks also turn on a place marker.
                LeaguePlayerDisplay display = _myBrawlPlayersDisplay[userIndex].GetComponent<LeaguePlayerDisplay>();
                switch(userIndex)
                {
                    case 0 :
                        display._firstPlace.gameObject.SetActive(true);
                        break;
                    case 1:
                        display._secondPlace.gameObject.SetActive(true);
                        break;
                    case 2:
                        display._thirdPlace.gameObject.SetActive(true);
                        break;
                }
                // Activating the row here undoes the hiding done by SelectSourceDisplay.
                display.gameObject.SetActive(true);

                display._playerName.text = _myBrawlPlayersData[userIndex].playerName;
                display._rankNumber.text = "" + (userIndex + 1);
                display._brawlPoints.text = _myBrawlPlayersData[userIndex].brawlPoints.ToString();

                // Attack User
                if (!_myBrawlPlayersData[userIndex].playerID.Equals(GameManager.Instance.GetPlayerId()))
                {
                    display._fightPlayer.SetData(_myBrawlPlayersData[userIndex].playerID, _myBrawlPlayersData[userIndex].playerName, true, "BRAWL_LEAGUE");
                    display._fightPlayer.SetSource(PirateEventCreator.VisitSource.TournamentMyGroup);
                    NGUITools.SetActive(display._fightPlayer.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(display._fightPlayer.gameObject, false);
                }

                // Check if the user is a friend
                if (GameManager.Instance.IsUserIDFriendOwner(_myBrawlPlayersData[userIndex].playerID))
                {
                    // Friends get the "Banner-plain" background; other rows get the prefab's
                    // background back.
                    display._background.spriteName = "Banner-plain";
                }
                else
                {
                    display._background.spriteName = _leaguePlayerDisplayPrefab.GetComponent<LeaguePlayerDisplay>()._background.spriteName;
                }

                // Check if the user is going upwards or downwards in the league
                if (userIndex < upLeagueCount)
                {
                    // Up is tested first, so a rank that falls in both zones shows only the up
                    // arrow. For example, with 10 players, an up count of 3 and a down count of 2,
                    // ranks 1 to 3 go up, ranks 9 and 10 go down, and ranks 4 to 8 show no arrow.
                    NGUITools.SetActive(display._upArrow.gameObject, true);
                    NGUITools.SetActive(display._downArrow.gameObject, false);
                }
                else
                    if (userIndex >= data.Length - downLeagueCount)
                    {
                        NGUITools.SetActive(display._upArrow.gameObject, false);
                        NGUITools.SetActive(display._downArrow.gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(display._upArrow.gameObject, false);
                        NGUITools.SetActive(display._downArrow.gameObject, false);
                    }
            }

            return;
        }
        else
        {
            Debug.LogError("No data info in brawl: ");
            GUIManager.Instance.HideCurrentInGamePanel();
            BuildingManager.Instance.activeBuilding = null;
            return;
        }
    }

    // Create displayable objects for the player
    private void InstantiateScoreBoard(int objectCount)
    {
        int objectIndex;

        // Setup the carousel
        for (objectIndex = _myBrawlPlayersDisplay.Count; objectIndex < objectCount; objectIndex++)
        {
            // Rows stack downwards in the scroll panel, 115 units apart starting at y = 800, so
            // index 0 sits at 800 and index 2 at 570. Scale is reset to one after parenting.
            GameObject tempPlayer = GameObject.Instantiate(_leaguePlayerDisplayPrefab) as GameObject;
            tempPlayer.transform.parent = _scrollPanel.transform;
            Vector3 pos = Vector3.zero;
            pos.y = (800 - 115 * objectIndex);
            tempPlayer.transform.localPosition = pos;
            tempPlayer.transform.localScale = Vector3.one;

            // Put Player Object into List 
            _myBrawlPlayersDisplay.Add(tempPlayer);
        }
    }

    // Count down timer, doesn't update server
    private IEnumerator UpdateBrawlTimer()
    {
        // Remaining time is the league end in UTC minus the server time. It is recomputed each
        // second rather than counted down, so it follows any change to either value, and at zero
        // or below the label is cleared.
        TimeSpan remaining = GameManager.Instance.GetLeagueTime().ToUniversalTime() - NetworkManager.GetServerTime();
        while (remaining > TimeSpan.Zero)
        {    
            _brawlTimer.text = Language.Get("L_BRAWL_END_TIME", "M_FEATURES").Replace(Language.TIME_STRING_CODE, ToolKit.GetTimeAsString(remaining));
            yield return new WaitForSeconds(1f);
            remaining = GameManager.Instance.GetLeagueTime().ToUniversalTime() - NetworkManager.GetServerTime();
        }

        _brawlTimer.text = string.Empty;
        yield break;
    }

    private void SelectSourceDisplay()
    {
        // Without a rudder display nothing is hidden, and the rows show as soon as the list
        // arrives.
        if (_rudderDisplay == null)
        {
            return;
        }

        if(rewardsButton != null)
        {
            NGUITools.SetActive(rewardsButton, false);
        }

        // Hide the conventional 3D displays
        _rudderDisplay.Init(gameObject, new Vector3(900f, 450f, 0), new Vector3(2, 2, 2));
        // Rows from an earlier enable stay hidden until the next valid reply activates them one by
        // one.
        for (int index = 0; index < _myBrawlPlayersDisplay.Count; index++)
        {
            NGUITools.SetActive(_myBrawlPlayersDisplay[index], false);
        }

        //Show new display
        _rudderDisplay.SetActive(true);
    }

    // Process rewards if any and get an updated brawl list
    private void CheckBrawlRewards(string result)
    {
        JSONObject retObj = new JSONObject(result);
        // Each skull value is stored only when its field is present, but the rewards-to-show flag
        // below is set whatever the reply holds.
        if (retObj.HasField("skulls"))
        {
            GameManager.Instance.SetSkullsEarned((int)retObj["skulls"].n);
        }
        if (retObj.HasField("skull_points"))
        {
            GameManager.Instance.SetSkullPointsEarned((int)retObj["skull_points"].n);
        }
        // Set the flag for brawl attack rewards not having been shown yet
        GameManager.Instance.SetLeagueRewardsToShow(true);

        // Request player list from server
        NetworkManager.Instance.Send_Request(new LeagueGroupAction(GameManager.Instance.GetInGameArea(), GameManager.Instance.GetInGameAreaLevel(), OnPlayerListReturn, null, false));
    }
}
