/*
 * Drives the end-of-battle result panel. Start fills in lost-unit tiles, the leader portrait and
 * XP, the star rating, the damage percentage and the skull count from RaidManager, LeaderManager
 * and GameManager, and saves mission and leader data. Two seconds later it swaps the text block
 * for the loot grid and reveals the close button. Outside code passes in the rest of the result
 * through SetTitle, SetCurrencyLabels, the notoriety and goldflow setters, and winstate. The
 * victory flag set by winstate is shared by the leader pose chosen in Start, the fireworks and
 * CloseMe, which hands it to RaidManager to move on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelConquered : MonoBehaviour { 
	public UILabel labelTitle;
	public UILabel _goldLabel;
	public UILabel _rumLabel;
	public UILabel _brawlPointsLabel;
	public UILabel _skullLabel;
    public UILabel _noLeaderLabel;
    public UISprite _rum;
    public UISprite _skull;
    public UISprite _brawlPoints;
    public GameObject _notorietyContainer;
    public GameObject _notorietyInfo;
    public UILabel _notorietyLabel;

    public GameObject goldflowContainer;
    public UILabel goldflowLabel;

    public GameObject textContainer;
	public GameObject lootContainer;
	public GameObject button;
	public GameObject leaderInfo;
    public GameObject leaderLevel;
    public GameObject showLeaderInfo;

    public GameObject[] fireworks;

	public GameObject leaderContainer;
	/// <summary>
	/// Filled in Start either from a generator already in the scene or from a spawned prefab; stays
	/// null if neither is found.
	/// </summary>
	private GameObjectImageGenerator imageGenerator = null;

    public UITexture leader3DImage;
    public UISprite leaderImage;

    public UISlider xpSlider;
    public UILabel xpLabel;
    public UILabel xpLevel;

	UIGrid grid;

	/// <summary>
	/// Written only by winstate and read by Start, FireworkEffect and CloseMe.
	/// </summary>
	bool victory = false;

    /// <summary>
    /// Loaded in Start; the skull sprite switches between these two atlases depending on arena
    /// mode.
    /// </summary>
    private UIAtlas defaultAtlas;
    private UIAtlas cutinAtlas;
    /// <summary>
    /// Hides the loot grid and the close button first, so only the text block shows until
    /// LateOpenInfo swaps them.
    /// </summary>
    void Start()
    {
        if (lootContainer)
        {
            NGUITools.SetActive(lootContainer, false);
        }
        if (textContainer)
        {
            NGUITools.SetActive(textContainer, true);
        }
        if (button)
        {
            NGUITools.SetActive(button, false);
            UIEventListener.Get(button).onClick += CloseMe;

        }
        if (showLeaderInfo)
        {
            UIEventListener.Get(showLeaderInfo).onClick += LeaderInfo;
        }
        if (leaderInfo != null)
        {
            NGUITools.SetActive(leaderInfo, false);
        }
        DailyMissionManager.Instance.SaveData();
        // Fixed order of tiles in the loot grid; every listed type gets a tile even when none of
        // it was lost.
        UnitTypes[] myUnitTypes = new UnitTypes[] {
            							UnitTypes.SCALLYWAG,
            							UnitTypes.SCOUNDRELL,
            							UnitTypes.CLUBBER,
            							UnitTypes.CRAZY_CANNONEER,
            							UnitTypes.CANNON_UNIT,
            							UnitTypes.ZEPPELIN,
            							UnitTypes.SAPPER,
            							UnitTypes.FIRST_MAID,
            							UnitTypes.CALICO_KONG
        							};
        FindObjectsOfType(typeof(SquadMemberAI));
        Dictionary<UnitTypes, int> lostloot = RaidManager.Instance.GetLostUnits();
        GameObject loot = null;
        Object lootprefab = Resources.Load("Prefabs/GUI/PanelLostLootUnit");

        Transform trans = base.transform.FindChild("Panel_Loot_Grid");

        grid = (trans != null) ? trans.GetComponent<UIGrid>() : null;
        // Without the tile prefab or the Panel_Loot_Grid child, no tiles are built and the rest of
        // Start carries on.
        if (lootprefab && grid)
        {
            foreach (UnitTypes myUnitType in myUnitTypes)
            {
                if ((myUnitType == LeaderManager.Instance.Leader) && LeaderManager.Instance.Leader == UnitTypes.NONE)
                    continue;

                loot = Instantiate(lootprefab, grid.transform.position, Quaternion.identity) as GameObject;
                // Resetting local position and scale after parenting stops the tile from keeping
                // its world offset and scale.
                loot.transform.parent = grid.transform;
                loot.transform.localPosition = Vector3.zero;
                loot.transform.localScale = Vector3.one;

                int count = 0;
                bool contains = false;
                if (myUnitType == LeaderManager.Instance.Leader && GameManager.Instance.CanYouSeeALeaderInSquad())
                {
                    count = 1;
                    contains = true;
                }
                // The tile's count and look come from the lost-units dictionary. With {CLUBBER:
                // 3}, the CLUBBER tile reads x3 in white at full alpha, and every other tile reads
                // x0 in gray at half alpha.
                contains = lostloot.ContainsKey(myUnitType);
                count = contains ? lostloot[myUnitType] : 0;

                UILabel amount = ((UILabel)loot.transform.FindChild("Label_Count").GetComponent<UILabel>());
                if (amount != null) {
                    amount.text = "x" + count;
                }

                UISprite img = loot.GetComponent<UISprite>();
                if (img != null)
                {
                    img.spriteName = UnitManager.Instance.GetLootImageName(myUnitType);
                    img.color = contains ? Color.white : Color.gray;
                    img.alpha = contains ? 1f : (1f * 0.5f);
                }
            }
        }

        if (leaderContainer)
        {
            // With a leader, the 3D render, the XP level, label and bar are shown, and the static
            // sprite, the no-leader label and the info button are hidden.
            if (LeaderManager.Instance.Leader != UnitTypes.NONE)
            {
                NGUITools.SetActive(leaderContainer, true);

                imageGenerator = FindObjectOfType<GameObjectImageGenerator>();
                if (imageGenerator)
                {
                    imageGenerator.BackgroundColor = new Color(74.0f / 255.0f, 77.0f / 255.0f, 74.0f / 255.0f, 0.0f);
                    // victory is read here, so the Cutin pose appears only if winstate was called
                    // before Start ran; a later call changes only the fireworks and CloseMe.
                    if (victory)
                        imageGenerator.SetUnit(LeaderManager.Instance.Leader, "Cutin");
                    else
                        imageGenerator.SetUnit(LeaderManager.Instance.Leader, "UnitXP");
                }
                else
                {
                    Object prefab = Resources.Load("Prefabs/LeaderScene/RenderToTexture_Leader");
                    if (prefab)
                    {
                        // Placed far from the origin, away from the rest of the scene's content.
                        GameObject leaderTemp = (GameObject)Instantiate(prefab, new Vector3(10000, 10000, 10000), Quaternion.identity);
                        imageGenerator = leaderTemp.GetComponent<GameObjectImageGenerator>();
                        if (imageGenerator)
                        {
                            imageGenerator.BackgroundColor = new Color(74.0f / 255.0f, 77.0f / 255.0f, 74.0f / 255.0f, 0.0f);
                            if (victory)
                                imageGenerator.SetUnit(LeaderManager.Instance.Leader, "Cutin");
                            else
                                imageGenerator.SetUnit(LeaderManager.Instance.Leader, "UnitXP");
                        }
                    }
                    else
                    {
                        Debug.LogError("PanelConquered - start. Couldn't find prefab to spawn Leader 3d image to texture system");
                    }
                }

                if (leader3DImage)
                {
                    NGUITools.SetActive(leader3DImage.gameObject, true);
                    // The portrait stays full color when a leader is in the squad and is dimmed to
                    // dark and half-transparent otherwise.
                    if (GameManager.Instance.CanYouSeeALeaderInSquad())
                    {
                        leader3DImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    }
                    else
                    {
                        leader3DImage.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
                    }
                }

                if (xpLevel)
                {
                    NGUITools.SetActive(xpLevel.gameObject, true);
                    xpLevel.text = LeaderManager.Instance.Leader_XPLevel.ToString();
                }

                if (xpLabel)
                {
                    NGUITools.SetActive(xpLabel.gameObject, true);
                    xpLabel.text = LeaderManager.Instance.Leader_XP + "/" + LeaderManager.Instance.Leader_XPNext;
                }

                if (xpSlider)
                {
                    NGUITools.SetActive(xpSlider.gameObject, true);
                    // The slider object must carry a BattleEndXPBar, because the result is used
                    // without a check; the bar gets this panel's transform before Fill.
                    BattleEndXPBar battleEndXP = xpSlider.GetComponent<BattleEndXPBar>();
                    battleEndXP.master = transform;
                    battleEndXP.Fill();
                }

                if (_noLeaderLabel && _noLeaderLabel.gameObject)
                {
                    NGUITools.SetActive(_noLeaderLabel.gameObject, false);
                }

                if (showLeaderInfo)
                {
                    NGUITools.SetActive(showLeaderInfo, false);
                }

                if (leaderImage)
                {
                    NGUITools.SetActive(leaderImage.gameObject, false);
                }

                if (leaderLevel)
                {
                    NGUITools.SetActive(leaderLevel, true);
                }
            }
            else
            {
                // With no leader, the static sprite is shown grayed in place of the render, and
                // the info button lets LeaderInfo toggle an explanation.
                if (leaderImage)
                {
                    leaderImage.spriteName = "Button_leader_none";

                    leaderImage.color = new Color(0.20784314f, 0.20784314f, 0.20784314f);
                    leaderImage.alpha = (1.0f * 0.5f);
                }

                if (_noLeaderLabel)
                {
                    if (_noLeaderLabel.gameObject)
                    {
                        NGUITools.SetActive(_noLeaderLabel.gameObject, true);
                    }

                    _noLeaderLabel.text = Language.Get("LEADER_NOT_FOUND_IN_MISSION", "fan_pages").ToUpper();
                }

                if (showLeaderInfo)
                {
                    NGUITools.SetActive(showLeaderInfo, true);
                }
                if (xpSlider)
                {
                    NGUITools.SetActive(xpSlider.gameObject, false);
                }
                if (xpLevel)
                {
                    NGUITools.SetActive(xpLevel.gameObject, false);
                }
                if (leader3DImage)
                {
                    NGUITools.SetActive(leader3DImage.gameObject, false);
                }

                if (leaderLevel)
                {
                    NGUITools.SetActive(leaderLevel, false);
                }
            }
        }

        // ConqueredTop and its Star1 to Star3 children must exist, since these lookups are
        // dereferenced directly.
        GameObject goldFlowInfo = base.transform.FindChild("ConqueredTop").gameObject;

        int estrellitas = RaidManager.Instance.fillerlevel;
        if (goldFlowInfo != null)
        {
            trans = goldFlowInfo.transform.FindChild("Star1");
            UISprite starUI1 = (trans != null) ? trans.GetComponent<UISprite>() : null;
            NGUITools.SetActive(starUI1.gameObject, false);

            trans = goldFlowInfo.transform.FindChild("Star2");
            UISprite starUI2 = (trans != null) ? trans.GetComponent<UISprite>() : null;
            NGUITools.SetActive(starUI2.gameObject, false);

            trans = goldFlowInfo.transform.FindChild("Star3");
            UISprite starUI3 = (trans != null) ? trans.GetComponent<UISprite>() : null;
            NGUITools.SetActive(starUI3.gameObject, false);

            // Stars add up: a level of 2 shows Star1 and Star2 and leaves Star3 hidden, and 0 or
            // less shows none.
            if (estrellitas >= 1)
            {
                NGUITools.SetActive(starUI1.gameObject, true);
            }
            if (estrellitas >= 2)
            {
                NGUITools.SetActive(starUI2.gameObject, true);
            }
            if (estrellitas >= 3)
            {
                NGUITools.SetActive(starUI3.gameObject, true);
            }

            trans = goldFlowInfo.transform.Find("Goldflow_Score_Stars");
            UILabel ScoreStars = (trans != null) ? trans.GetComponent<UILabel>() : null;

            if(ScoreStars) {
                // Damage at or above 100 is capped in the display, so 130 reads 100% while 75
                // reads 75%.
                if (RaidManager.Instance.percentagedamage >= 100)
                {
                    ScoreStars.text = "100%";
                }
                else
                {
                    ScoreStars.text = RaidManager.Instance.percentagedamage + "%";
                }
            }
        }

        GameObject atlasObject = Resources.Load ("Prefabs/GUI/NewIconsAtlas") as GameObject;
        if (atlasObject != null)
        {
            defaultAtlas = atlasObject.GetComponent<UIAtlas>();
        }
        atlasObject = Resources.Load ("Prefabs/GUI/NewMenuAtlas") as GameObject;
        if (atlasObject != null)
        {
            cutinAtlas = atlasObject.GetComponent<UIAtlas>();
        }

        string skullCountText = string.Empty;
        string skullSpriteText = string.Empty;
        // Arena mode after the main tutorials shows skulls won with the icon atlas. Otherwise,
        // including arena during tutorials or network tutorial mode, it shows the end wave count
        // with the menu atlas sprite.
        if (GameManager.Instance.arenaMode && !TutorialsManager.Instance.AnyMainTutorialsLeftToDo() && !NetworkManager.tutorialMode)
        {
            skullCountText = "x" + RaidManager.Instance.GetSkullsWon();
            skullSpriteText = "currency_loot_skullcurrency";

            if (_skull != null && defaultAtlas != null)
            {
                _skull.atlas = defaultAtlas;
            }
        }
        else
        {
            skullCountText = "x" + RaidManager.Instance.endWaveCounter;
            skullSpriteText = "x_skull";

            if (_skull != null && cutinAtlas != null)
            {
                _skull.atlas = cutinAtlas;
            }
        }

        if (_skullLabel)
            _skullLabel.text = skullCountText;

        if (_skull)
            _skull.spriteName = skullSpriteText;

        LeaderManager.Instance.SaveLeaderData();			//save our leader experience immediately

        // Started last, so the two-second delay counts from the end of setup.
        StartCoroutine(LateOpenInfo());
    }


    // FUNCTION ###################################################
    private void LeaderInfo(GameObject go)
    {
        // open is the state before toggling. The no-leader label gets that old value, so the label
        // and the info object always show opposite states.
        bool open = NGUITools.GetActive(leaderInfo);

        if (leaderInfo != null)
        {
            NGUITools.SetActive(leaderInfo, !open);

            UILabel td = leaderInfo.GetComponent<UILabel>();
            if (td)
            {
                td.text = Language.Get("##leader_success_info", "fan_pages");
            }
        }

        if (_noLeaderLabel)
        {
            NGUITools.SetActive(_noLeaderLabel.gameObject, open);
        }
    }
    // FUNCTION ##################################################
    private void CloseMe(GameObject go)
    {
        // Hands the stored win flag to RaidManager, which picks what comes next.
        RaidManager.Instance.NextRaidBasedOnVictory(victory);
    }

    private IEnumerator LateOpenInfo()
    {
        // WaitForSeconds runs on scaled time, so the swap takes longer if the game is slowed and
        // does not happen while the time scale is zero.
        yield return new WaitForSeconds(2);

        if (lootContainer)
        {
            NGUITools.SetActive(lootContainer, true);
        }
        if (textContainer)
        {
            NGUITools.SetActive(textContainer, false);
        }
        if (button)
        {
            NGUITools.SetActive(button, true);
        }
    }

    /// <summary>
    /// Does nothing when no title label is assigned.
    /// </summary>
    public void SetTitle(string s, Color color)
    {
        if(!labelTitle) return;
        labelTitle.text = s;
        labelTitle.color = color;
    }

    IEnumerator FireworkEffect()
    {
        if (fireworks != null)
        {

            float boundingBoxWidth = 974;
            float boundingBoxHeight = 718;

            // Twenty bursts spaced 0.3 to 0.6 seconds apart, so the show lasts roughly 6 to 12
            // seconds.
            for (int i = 0; i < 20; i++)
            {
                GameObject prefab = fireworks[Random.Range(0, fireworks.Length)];
                if (prefab != null)
                {
                    GameObject go = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);


                    if (go)
                    {
                        // The sign of the sine of a random angle picks a side at random. yval
                        // becomes the local x, from 0 to 974 either way, and zval the local y,
                        // from 500 to 718 either way, so bursts land above or below the center
                        // band.
                        float yval = Mathf.Sign(Mathf.Sin(Random.Range(0.0f, Mathf.PI * 2.0f))) * Random.Range(0.0f, (boundingBoxWidth));
                        float zval = Mathf.Sign(Mathf.Sin(Random.Range(0.0f, Mathf.PI * 2.0f))) * Random.Range(500, (boundingBoxHeight));

                        go.transform.parent = transform;
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = new Vector3(yval, zval, 0.0f);

                        // Each burst removes itself after two seconds.
                        Destroy(go, 2.0f);
                    }
                }

                yield return new WaitForSeconds(Random.Range(0.3f, 0.6f));
            }
        }
    }

    /// <summary>
    /// Gold is always written, and the attack type chooses between rum and brawl points; for any
    /// other attack type, only gold changes.
    /// </summary>
    internal void SetCurrencyLabels(int gold, int rum)
    {
        if (_goldLabel)
        {
            _goldLabel.text = gold.ToString();
        }

        if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
        {
            if (_rumLabel)
            {
                _rumLabel.text = rum.ToString();
            }
            if (_brawlPointsLabel)
            {
                _brawlPointsLabel.gameObject.SetActive(false);
            }
            if (_brawlPoints)
            {
                _brawlPoints.gameObject.SetActive(false);
            }
        }
        else if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
        {
            if (_rumLabel)
            {
                _rumLabel.gameObject.SetActive(false);
            }
            if (_rum)
            {
                _rum.gameObject.SetActive(false);
            }
            if (_brawlPointsLabel)
            {
                // Shows the points left from RaidManager, not a value passed in.
                _brawlPointsLabel.text = RaidManager.Instance.GetBrawlPointsLeft().ToString();
            }
        }
    }

    internal void SetNotorietyAmount(int amount)
    {
        if (_notorietyContainer != null)
        {
            NGUITools.SetActive(_notorietyContainer, true);
            NGUITools.SetActive(_notorietyInfo, false);
        }
        // Only positive amounts get a plus sign: 12 shows +12, and -5 shows -5 from its own minus.
        string sign = amount <= 0 ? "" : "+";
        if (_notorietyLabel != null)
        {
            _notorietyLabel.text = sign + amount;
            // Zero counts as a gain for the color, so 0 shows in green.
            if (amount >= 0)
                _notorietyLabel.color = Color.green;
            else
                _notorietyLabel.color = Color.red;

        }
    }

    /// <summary>
    /// The opposite of SetNotorietyAmount: grays the blocked background and shows the info object
    /// instead of the amount. _notorietyInfo must be assigned, since it is used before any check.
    /// </summary>
    internal void SetNoNotoriety()
    {
        Transform trans;
        UISprite SpriteBG = null;
        trans = _notorietyInfo.transform.FindChild("ConqueredBottom_Notoriety_BG_Blocked");
        SpriteBG = (trans != null) ? trans.GetComponent<UISprite>() : null;
        if (SpriteBG != null)
        {
            SpriteBG.color = new Color(0.20784314f, 0.20784314f, 0.20784314f);//gray 0.207843, 0.207843, 0.207843 alpha 0.5f
            SpriteBG.alpha = 0.5f;
        }
        if (_notorietyContainer != null)
        {
            NGUITools.SetActive(_notorietyContainer, false);
            NGUITools.SetActive(_notorietyInfo, true);
        }
    }

    /// <summary>
    /// Shows the container and writes the value as a percentage, so 40 becomes 40%.
    /// </summary>
    internal void SetGoldFlowAmount(int amount)
    {
        if (goldflowContainer)
        {
            NGUITools.SetActive(goldflowContainer, true);
        }

        if (goldflowLabel)
        {
            goldflowLabel.text = amount + "%";
        }
    }

    internal void HideGoldflow()
    {
        if (goldflowContainer)
        {
            NGUITools.SetActive(goldflowContainer, false);
        }
    }

    /// <summary>
    /// Stores the result. Fireworks and the rating listener's BattleWon fire only on a win, and the
    /// listener only when its instance exists.
    /// </summary>
    internal void winstate(bool state)
    {
        victory = state;
        if (state)
        {
            StartCoroutine(FireworkEffect());
        }
        if(state && UniRateListener.instance != null)
        {
            UniRateListener.instance.BattleWon();
        }
    }
}
