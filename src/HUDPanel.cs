/*
 * Drives the in-game heads-up display. A single MonoBehaviour shows resource counters, player and
 * leader progress, the raid status widgets, the building-move buttons and the prebattle screen for
 * a friend stronghold. Start copies the enemy-stronghold layer's widgets into this panel's fields
 * and then launches two coroutines: one waits for BuildingManager and subscribes to events, and
 * RefreshLoop polls the game managers once a second, writing a label only when its text differs.
 * LateUpdate runs every frame to switch the building buttons and to count the displayed gold, rum
 * and skulls toward their real values. ShowLayer switches the visible layer; for a friend
 * stronghold it also builds the troop grid and sends network requests whose callbacks fill in the
 * loot and tribe details, and layer requests made before Start are held until Start finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Other code reaches the panel through the static instance field set in Awake, and through the
/// public and internal Show, Hide and Queue methods below.
/// </summary>
public class HUDPanel : MonoBehaviour
{
    /// <summary>
    /// Stores the component's transform on first access and returns that stored reference
    /// afterwards. FindChild lookups and the parenting of the instantiated stronghold layer both
    /// use it.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (transformCache == null)
                transformCache = transform;

            return transformCache;
        }
    }

    /// <summary>
    /// Yields one frame at a time until BuildingManager.Instance exists, so these subscriptions can
    /// happen several frames after Start. If the manager already exists, StartCoroutine runs the
    /// whole body at once inside Start. UnregisterEvents, called from OnDestroy, removes the
    /// handlers added here.
    /// </summary>
    IEnumerator RegisterEventsWhenReady()
    {
        while (BuildingManager.Instance == null)
            yield return null;

        if (BuildingManager.Instance)
        {
            BuildingManager.Instance.onBuildingsLoaded += OnBuildingsLoaded;
        }

        // leader_levelUp is dereferenced without a null check here, so it has to be assigned
        // before this coroutine reaches this point.
        UIEventListener.Get(leader_levelUp.gameObject).onClick += OnLeaderLevelUpClick;

        // Looks up the hint by child name directly under this panel's transform. When no such
        // child exists, leaderLoungeHint stays null and no click handler is attached.
        Transform hint = cachedTransform.FindChild(bl.wn(-1075479708));

        leaderLoungeHint = (hint == null) ? null : hint.gameObject;
        if (leaderLoungeHint)
        {
            UIEventListener.Get(leaderLoungeHint).onClick += OnLeaderLoungeHintClick;
        }

        // A language change sets forceRefresh, so RefreshLoop rewrites every localized label on
        // its next pass even when the game cache has not changed. It also reapplies
        // ToolKit.ChangeLanguage.
        LanguagePanel.OnLanguageChange += MarkDirty;
        LanguagePanel.OnLanguageChange += ToolKit.ChangeLanguage;

        // Each of these three GameManager load events recounts the social indicator, because each
        // one can change a part of its total.
        GameManager.onNotificationsLoaded += UpdateSocialIndicator;
        GameManager.onGangInvitationsLoaded += UpdateSocialIndicator;
        GameManager.onMyTribeLoaded += UpdateSocialIndicator;
    }

    /// <summary>
    /// Does nothing once the leaders lounge is built; until then, a click opens a tutorial guide.
    /// </summary>
    void OnLeaderLoungeHintClick(GameObject go)
    {
        if (TutorialsManager.Instance.IsBuildingConstructed(eBuildingType.LEADERS_LOUNGE))
            return;

        TutorialsManager.Instance.ShowTutorialGuide(bl.wn(-1075485580), false, string.Empty);
    }

    /// <summary>
    /// Runs from OnDestroy, so it guards against BuildingManager or the level-up button already
    /// being gone during teardown. In C#, removing a delegate that was never added has no effect,
    /// so this is harmless when RegisterEventsWhenReady never finished.
    /// </summary>
    void UnregisterEvents()
    {
        if (BuildingManager.Instance)
            BuildingManager.Instance.onBuildingsLoaded -= OnBuildingsLoaded;

        if (leader_levelUp != null && leader_levelUp.gameObject != null)
            UIEventListener.Get(leader_levelUp.gameObject).onClick -= OnLeaderLevelUpClick;

        LanguagePanel.OnLanguageChange -= MarkDirty;
        LanguagePanel.OnLanguageChange -= ToolKit.ChangeLanguage;
        GameManager.onNotificationsLoaded -= UpdateSocialIndicator;
        GameManager.onGangInvitationsLoaded -= UpdateSocialIndicator;
        GameManager.onMyTribeLoaded -= UpdateSocialIndicator;
    }

    /// <summary>
    /// The flag stays set until RefreshLoop reads and clears it, so several language changes
    /// between two passes cause a single refresh.
    /// </summary>
    void MarkDirty()
    {
        forceRefresh = true;
    }

    /// <summary>
    /// Cancels the tribe-detail request by its stored id before the event handlers are removed.
    /// </summary>
    void OnDestroy()
    {
        NetworkManager.Instance.CancelOfflineRequest(tribeRequestId);
        UnregisterEvents();
    }

    /// <summary>
    /// Each Awake overwrites the static field, so when more than one panel exists, the one that
    /// woke last is the instance.
    /// </summary>
    void Awake()
    {
        // set the static variable instance
        instance = this;
    }

    void Start()
    {
        // Applies the current language before any label is filled.
        ToolKit.ChangeLanguage();

        // Both base-set building buttons start hidden; from the first frame on, LateUpdate decides
        // their visibility.
        ShowPlaceBuildingButton(false, false);
        ShowDestroyBuildingButton(false, false);

        UpdateSocialIndicator();

        // Walks the configured layers, skipping null entries. Only the enemy-stronghold layer is
        // built here, from a Resources prefab, and only when the inspector left its object empty.
        foreach (PanelLayer layer in layers)
        {
            if (layer == null)
                continue;

            if (layer.layerID == Layer.ENEMY_STRONGHOLD && layer.layerObject == null)
            {
                // The loaded resource is instantiated and cast to GameObject, then parented under
                // this panel with zero local position and unit scale so it lines up with the HUD.
                layer.layerObject = (GameObject)Instantiate(Resources.Load(bl.wn(-1075485626)));
                layer.layerObject.transform.parent = cachedTransform;
                layer.layerObject.transform.localPosition = Vector3.zero;
                layer.layerObject.transform.localScale = Vector3.one;

                // The layer is activated only while its components are read, and is deactivated
                // again at the end of this block, so it stays hidden until ShowLayer shows it.
                NGUITools.SetActiveSelf(layer.layerObject, true);

                // The instantiated prefab has to carry an EnemyStronghold component. Its widget
                // references are copied into this panel's fields, which RefreshLoop and
                // ShowRaidProgress read while the enemy-stronghold layer is current.
                enemyStronghold = layer.layerObject.GetComponent<EnemyStronghold>();
                this.raid_progressLabel = enemyStronghold.raidProgressLabel;
                this.raid_progressBar = enemyStronghold.raidProgressBarFilled;
                this.raid_progressBarEmpty = enemyStronghold.raidProgressBarEmpty;
                this.raid_time = enemyStronghold.raidTime;
                this.progressAward = enemyStronghold.progressAward;

                // The award object stays hidden until RefreshLoop sees a newly earned star.
                if (this.progressAward != null)
                    NGUITools.SetActive(this.progressAward, false);

                this.raidStars = enemyStronghold.raidStars;
                this.attackTargetLabel = enemyStronghold.attackTargetLabel;
                this.leaderHealthbar = enemyStronghold.leaderHealthbar;
                this.lootGoldLabel = enemyStronghold.lootGoldLabel;
                this.lootGoldBar = enemyStronghold.lootGoldBar;
                this.lootGold = enemyStronghold.lootGold;
                this.availableRumLabel = enemyStronghold.lootRumLabel;
                this.lootRumBar = enemyStronghold.lootRumBar;
                this.availableBrawlPointsLabel = enemyStronghold.lootBrawlLabel;
                this.lootBrawlBar = enemyStronghold.lootBrawlBar;
                this.lootNotoriety = enemyStronghold.lootNotoriety;
                this.availableNotorietyLabel = enemyStronghold.lootNotorietyLabel;

                // battleHudAnimation may be null, and every later use checks it first.
                this.battleHudAnimation = layer.layerObject.GetComponent<BattleHudAnimation>();

                NGUITools.SetActiveSelf(layer.layerObject, false);
            }
        }

        // Both indicators start hidden. UpdateNewBuildingsIndicator and ShowMissionIndicator turn
        // them on later.
        if (BuildingIndicator)
            NGUITools.SetActive(BuildingIndicator, false);

        if (NewMissionIndicator)
            NGUITools.SetActive(NewMissionIndicator, false);

        // StartCoroutine runs each coroutine up to its first yield right away, so RefreshLoop's
        // first pass happens inside Start.
        StartCoroutine(RegisterEventsWhenReady());
        StartCoroutine(RefreshLoop());

        // started is set only after all setup, so QueueLayer calls made earlier are stored in
        // pendingLayer and are shown here, once, before the pending value is cleared.
        started = true;
        if (pendingLayer != Layer.NONE)
        {
            ShowLayer(pendingLayer, true);
            pendingLayer = Layer.NONE;
        }
    }

    /// <summary>
    /// An endless coroutine that refreshes the HUD and then waits one second. It ends when Unity
    /// stops it, for example when this GameObject is deactivated or destroyed. Values whose changes
    /// it tracks are kept in locals, so a label is rewritten only when the value behind it changes.
    /// </summary>
    IEnumerator RefreshLoop()
    {
        // The -1 and NONE starting values never equal real readings, so the first pass writes
        // every tracked label.
        int lastRefreshFrame = -1;
        int shownPopulation = -1;
        int shownPopulationCap = -1;
        int shownCarpenterLevel = -1;
        int shownCarpenters = -1;
        UnitTypes shownLeader = UnitTypes.NONE;

        while (true)
        {
            bool refresh = false;
            // A refresh happens when GameManager.CacheUpdateFrame is newer than the frame of the
            // last refresh, or when forced. For example, with the last refresh at frame 100 and
            // the cache updated at frame 130, this pass refreshes and records the current frame,
            // say 160. Later passes skip refresh-gated labels until the cache frame passes 160.
            if ((lastRefreshFrame < GameManager.CacheUpdateFrame) || forceRefresh)
            {
                refresh = true;
                forceRefresh = false;
                lastRefreshFrame = Time.frameCount;
            }
            if (refresh && goldMaxLabel)
            {
                // The localized template's placeholder is replaced with the current maximum gold
                // capacity. The rum label below uses the same template and placeholder.
                goldMaxLabel.text = Language.Get(bl.wn(-1075479740), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), GameManager.Instance.GetMaxGoldCapacity().ToString());
            }
            if (refresh && rumMaxLabel)
            {
                rumMaxLabel.text = Language.Get(bl.wn(-1075479740), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), GameManager.Instance.GetMaxRumCapacity().ToString());
            }
            // Population is checked on every pass, not only on a refresh. The label reads
            // population, separator, cap, and is written only when either number changed since it
            // was last shown.
            if ((popLabel && UnitManager.Instance) && BuildingManager.Instance)
            {
                int population = UnitManager.Instance.GetCurrentPopulation(false);
                int populationCap = BuildingManager.Instance.GetPopulationCap();
                if ((shownPopulation != population) || (shownPopulationCap != populationCap))
                {
                    shownPopulation = population;
                    shownPopulationCap = populationCap;
                    string text = shownPopulation + bl.wn(-1075478393) + shownPopulationCap;
                    if (popLabel.text.CompareTo(text) != 0)
                    {
                        popLabel.text = text;
                    }
                }
            }
            // The player level is put into a localized template with the same placeholder as the
            // capacity labels.
            if (refresh && xpLabel)
            {
                xpLabel.text = Language.Get(bl.wn(-1075472007), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), GameManager.Instance.GetLevel().ToString());
            }
            if ((refresh && xpBar) && (GameManager.Instance.GetNextLevelExperience() > 0))
            {
                // This is progress inside the current level: (current − level start) / (next −
                // level start). For example, with current 150, level start 100 and next 200, the
                // fill is 0.5. The guard above skips the bar while GetNextLevelExperience() is 0 or less.
                float xpProgress = ((float)(GameManager.Instance.GetExperience() - GameManager.Instance.GetCurrentLevelExperience())) / ((float)(GameManager.Instance.GetNextLevelExperience() - GameManager.Instance.GetCurrentLevelExperience()));
                xpBar.fillAmount = xpProgress;
            }
            // Whenever the player level-up button is active, it is deactivated on the next pass,
            // so it never stays visible.
            if (player_levelUp && (player_levelUp.gameObject != null))
            {
                if (NGUITools.GetActive(player_levelUp.gameObject))
                {
                    NGUITools.SetActive(player_levelUp.gameObject, false);
                }
            }

            if (refresh && notorietyLabel)
            {
                notorietyLabel.text = GameManager.Instance.GetNotoriety().ToString();
            }

            // The offers button is visible only when OffersManager exists and reports offers.
            if (refresh && OffersButton)
            {
                NGUITools.SetActive(OffersButton, (OffersManager.Instance != null) && (OffersManager.Instance.HasOffers()));
            }

            if (refresh && OfferAmountLabel && (OffersManager.Instance != null))
            {
                string offerAmount = OffersManager.Instance.GetNumberOfOffers().ToString();
                if (OfferAmountLabel.text.CompareTo(offerAmount) != 0)
                {
                    OfferAmountLabel.text = offerAmount;
                }
            }

            // The timer is shown only for a remaining time from zero up to eight hours inclusive.
            // For example, 9 hours hides it and 2 h 30 m shows it, formatted by ToolKit. This
            // branch reads OffersManager.Instance without a null check, so the manager must exist
            // whenever OfferTimerLabel is assigned.
            if (OfferTimerLabel)
            {
                TimeSpan timespan = OffersManager.Instance.GetTimeUntilNextEnds();

                if (timespan > new TimeSpan(8, 0, 0) || timespan < TimeSpan.Zero)
                {
                    NGUITools.SetActive(OfferTimerLabel.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(OfferTimerLabel.gameObject, true);
                    string formattedTimespan = ToolKit.GetTimeAsShortString(timespan, false);
                    if (OfferTimerLabel.text.CompareTo(formattedTimespan) != 0)
                    {
                        OfferTimerLabel.text = formattedTimespan;
                    }
                }
            }

            if (immunityLabel)
            {
                // Immunity time left is GetShieldEndDate() minus GetServerTime(). At zero or below, the fixed localized
                // text is shown instead of a time.
                TimeSpan timeSpan = GameManager.Instance.GetShieldEndDate() - NetworkManager.GetServerTime();
                string immunityLabelText = Language.Get(bl.wn(-1075479727), bl.wn(-1075460689));

                if (timeSpan > TimeSpan.Zero)
                {
                    immunityLabelText = ToolKit.GetTimeAsShortString(timeSpan, true);
                }

                if (immunityLabel.text.CompareTo(immunityLabelText) != 0)
                {
                    immunityLabel.text = immunityLabelText;
                }
            }
            // Runs on every pass. It also recounts the new-buildings indicator, so that count
            // follows gold and carpenter changes within about a second.
            if ((builderLabel && BuildingManager.Instance))
            {
                UpdateNewBuildingsIndicator();

                // The level stays 0 when the player has no carpenter building. The label then
                // reads available carpenters, separator, level; for example, 2 available at level
                // 3 gives "2", separator, "3".
                int playerCarpenterLevel = 0;
                BuildingData carpenter = BuildingManager.Instance.GetPlayerCarpenter();
                if (carpenter != null)
                {
                    playerCarpenterLevel = carpenter.Level;
                }
                int availableCarpenters = BuildingManager.Instance.GetAvailableCarpenters();
                if ((shownCarpenters != availableCarpenters) || (playerCarpenterLevel != shownCarpenterLevel))
                {
                    shownCarpenters = availableCarpenters;
                    shownCarpenterLevel = playerCarpenterLevel;
                    builderLabel.text = availableCarpenters + bl.wn(-1075478393) + playerCarpenterLevel;
                }
            }

            // The player name is compared on every pass and rewritten only when it differs.
            if (playerName && (playerName.text.CompareTo(GameManager.Instance.GetPlayerName()) != 0))
            {
                playerName.text = GameManager.Instance.GetPlayerName();
            }
            // The leader widgets have two states: a set leader shows level, progress and icon;
            // UnitTypes.NONE shows the grayed placeholder in the else branch.
            if (LeaderManager.Instance.Leader != UnitTypes.NONE)
            {
                if (leader_xpLabel)
                {
                    leader_xpLabel.text = Language.Get(bl.wn(-1075489796), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), LeaderManager.Instance.Leader_XPLevel.ToString());
                }
                // The leader bar is left unchanged while Leader_XPNext is zero or less.
                if ((leader_xpBar && (LeaderManager.Instance.Leader_XPNext > 0)))
                {
                    float filledXP = LeaderManager.Instance.GetCurrentXPProgress(LeaderManager.Instance.Leader);
                    leader_xpBar.fillAmount = filledXP;
                }
                if ((leader_xpIcon && (shownLeader != LeaderManager.Instance.Leader)))
                {
                    // Maps each known leader to its icon sprite. Any other leader gets the same
                    // sprite as Captain Jack Barrel, which is also the sprite for the no-leader
                    // state below. MakePixelPerfect then sizes the sprite, and the white color
                    // undoes the gray tint of the no-leader state.
                    switch (LeaderManager.Instance.Leader)
                    {
                        case UnitTypes.LEADER_WALKER_LE_PLANC:
                            leader_xpIcon.spriteName = bl.wn(-1075479679);
                            break;

                        case UnitTypes.LEADER_CAPTAIN_JACK_BARREL:
                            leader_xpIcon.spriteName = bl.wn(-1075479619);
                            break;

                        case UnitTypes.LEADER_BREWMASTER_BOB:
                            leader_xpIcon.spriteName = bl.wn(-1075479578);
                            break;

                        case UnitTypes.LEADER_MADAME_JUJU:
                            leader_xpIcon.spriteName = bl.wn(-1075479609);
                            break;

                        case UnitTypes.LEADER_MAXWELL:
                            leader_xpIcon.spriteName = bl.wn(-1075485654);
                            break;

                        default:
                            leader_xpIcon.spriteName = bl.wn(-1075479619);
                            break;
                    }

                    leader_xpIcon.MakePixelPerfect();
                    leader_xpIcon.color = Color.white;
                }

                if (leader_levelUp)
                {
                    // Level-up is offered only when the leader has unspent skill points and the
                    // current level is a safe zone, or when the level is unknown. For example, 2
                    // points during an enemy-stronghold battle gives false. While the result is
                    // true, the banner notice is requested again on each pass.
                    bool canLevelUp = LeaderManager.Instance.GetLeaderByUnit(LeaderManager.Instance.Leader).RemainingSkillpoint > 0;
                    if ((GameManager.Instance != null) && (GameManager.Instance.CurrentLevel != null)
                        && (GameManager.Instance.CurrentLevel.LevelType != LevelType.SAFE_ZONE))
                    {
                        canLevelUp = false;
                    }

                    if (canLevelUp)
                    {
                        GUIManager.Instance.ShowBannerNotice(bl.wn(-1075485683));
                    }

                    // Toggles the button only when its state differs from the wanted one.
                    if (NGUITools.GetActive(leader_levelUp.gameObject) != canLevelUp)
                    {
                        NGUITools.SetActive(leader_levelUp.gameObject, canLevelUp);
                    }
                }
            }
            else
            {
                // grayed out border now
                if (leader_xpIcon && (leader_xpIcon.spriteName.CompareTo(bl.wn(-1075479619)) != 0))
                {
                    leader_xpIcon.spriteName = bl.wn(-1075479619);
                    // The 0.7 gray at 0.7 alpha marks that no leader is set. The sprite-name check
                    // above means this styling is applied only once after the leader is cleared,
                    // not on every pass.
                    leader_xpIcon.color = new Color(0.7f, 0.7f, 0.7f, 0.7f);
                    leader_xpIcon.MakePixelPerfect();
                }
                if (leader_xpLabel)
                {
                    string finalText = Language.Get(bl.wn(-1075489910), bl.wn(-1075472992));
                    if (leader_xpLabel.text.CompareTo(finalText) != 0)
                    {
                        leader_xpLabel.text = finalText;
                    }
                }
                // With no leader set, the leader level-up button is always hidden.
                if (leader_levelUp && NGUITools.GetActive(leader_levelUp.gameObject))
                {
                    NGUITools.SetActive(leader_levelUp.gameObject, false);
                }
            }

            // Free defensive points are the maximum minus the used ones; for example, 40 − 34
            // shows "6". This reads BuildingManager.Instance without a check, so the manager must
            // exist once DefensivePointsLabel is assigned.
            if (refresh && (DefensivePointsLabel != null))
            {
                int val = 0;
                val = BuildingManager.Instance.GetMaxDefensivePoints() - BuildingManager.Instance.GetUsedDefensivePoints();
                DefensivePointsLabel.text = val.ToString();
            }

            // The raid widgets update only while ShowLayer has made the enemy stronghold the
            // current layer.
            if (currentLayer == Layer.ENEMY_STRONGHOLD)
            {
                if (raid_progressLabel)
                {
                    // The label is the destruction percentage followed by a fixed suffix string.
                    string progressLabel = RaidManager.Instance.GetDestructionPercentage().ToString() + bl.wn(-1075471980);
                    if (raid_progressLabel.text.CompareTo(progressLabel) != 0)
                    {
                        raid_progressLabel.text = progressLabel;
                    }
                }

                if (raid_progressBar)
                {
                    float filledPerc = RaidManager.Instance.GetDestructionPercentage();
                    // GetDestructionPercentage() is a percentage on a 0–100 scale, and fillAmount wants 0–1. For
                    // example, 45 becomes 0.45.
                    raid_progressBar.fillAmount = filledPerc / 100;
                }

                // The countdown is shown only while the tutorial allows the raid to end; otherwise
                // a fixed string replaces it. Minutes and seconds each pass through the same
                // number format.
                if (raid_time && TutorialsManager.Instance != null)
                {
                    if (TutorialsManager.Instance.AllowRaidToEnd())
                    {
                        TimeSpan remainingTime = RaidManager.Instance.GetTimeLeft();
                        String remaining = String.Format(bl.wn(-1075485588), remainingTime.Minutes.ToString(bl.wn(-1075494064)), remainingTime.Seconds.ToString(bl.wn(-1075494064)));

                        if (raid_time.text.CompareTo(remaining) != 0)
                        {
                            raid_time.text = remaining;
                        }

                        // Fires once per battle, when the Minutes part is 0 or less and seconds
                        // are 30 or less. For example, 0:29 triggers it and 1:10 does not.
                        // OnBuildingsLoaded resets the flag for the next battle.
                        if (timeWarningShown == false && remainingTime.Minutes <= 0 && remainingTime.Seconds <= 30)
                        {
                            timeWarningShown = true;
                            if (battleHudAnimation != null)
                            {
                                battleHudAnimation.PlayTimeWarning();
                            }
                        }
                    }
                    else
                    {
                        if (raid_time.text.CompareTo(bl.wn(-1075485598)) != 0)
                        {
                            raid_time.text = bl.wn(-1075485598);
                        }
                    }
                }
                if (raidStars != null)
                {
                    int stars = RaidManager.Instance.GetStars();

                    // earnedStars only grows within a battle, and OnBuildingsLoaded resets it. The
                    // award and star animation play only for the first or second star, since
                    // earnedStars must still be below 3, and only when the tutorial allows the
                    // raid to end.
                    if (stars > earnedStars)
                    {
                        earnedStars = stars;

                        // show notification/animation to user if he earned new stars
                        if (TutorialsManager.Instance != null &&
                            TutorialsManager.Instance.AllowRaidToEnd() && earnedStars < 3)
                        {
                            if (progressAward != null)
                            {
                                NGUITools.SetActive(progressAward, true);
                            }
                            if (battleHudAnimation != null)
                            {
                                battleHudAnimation.PlayStarAnimation(stars);
                            }
                        }
                    }

                    // Turns on the first N of the three star objects and turns off the rest,
                    // toggling each one only when its state differs. For example, 2 stars turns
                    // [0] and [1] on and [2] off. raidStars needs at least three entries; null
                    // entries are skipped.
                    if (stars >= 3)
                    {
                        if (raidStars[0] != null && !NGUITools.GetActive(raidStars[0]))
                        {
                            NGUITools.SetActive(raidStars[0], true);
                        }
                        if (raidStars[1] != null && !NGUITools.GetActive(raidStars[1]))
                        {
                            NGUITools.SetActive(raidStars[1], true);
                        }
                        if (raidStars[2] != null && !NGUITools.GetActive(raidStars[2]))
                        {
                            NGUITools.SetActive(raidStars[2], true);
                        }
                    }
                    else if (stars >= 2)
                    {
                        if (raidStars[0] != null && !NGUITools.GetActive(raidStars[0]))
                        {
                            NGUITools.SetActive(raidStars[0], true);
                        }
                        if (raidStars[1] != null && !NGUITools.GetActive(raidStars[1]))
                        {
                            NGUITools.SetActive(raidStars[1], true);
                        }
                        if (raidStars[2] != null && NGUITools.GetActive(raidStars[2]))
                        {
                            NGUITools.SetActive(raidStars[2], false);
                        }
                    }
                    else if (stars >= 1)
                    {
                        if (raidStars[0] != null && !NGUITools.GetActive(raidStars[0]))
                        {
                            NGUITools.SetActive(raidStars[0], true);
                        }
                        if (raidStars[1] != null && NGUITools.GetActive(raidStars[1]))
                        {
                            NGUITools.SetActive(raidStars[1], false);
                        }
                        if (raidStars[2] != null && NGUITools.GetActive(raidStars[2]))
                        {
                            NGUITools.SetActive(raidStars[2], false);
                        }
                    }
                    else
                    {
                        if (raidStars[0] != null && NGUITools.GetActive(raidStars[0]))
                        {
                            NGUITools.SetActive(raidStars[0], false);
                        }
                        if (raidStars[1] != null && NGUITools.GetActive(raidStars[1]))
                        {
                            NGUITools.SetActive(raidStars[1], false);
                        }
                        if (raidStars[2] != null && NGUITools.GetActive(raidStars[2]))
                        {
                            NGUITools.SetActive(raidStars[2], false);
                        }
                    }
                }
                // The target label follows the current level's player name and is rewritten only
                // when it differs.
                if ((attackTargetLabel && (attackTargetLabel.text.CompareTo(GameManager.Instance.CurrentLevel.PlayerName) != 0)))
                {
                    attackTargetLabel.text = GameManager.Instance.CurrentLevel.PlayerName;
                }

                // In a regular PvP battle, the rum and gold left to loot are shown, and the
                // brawl-points group is hidden by deactivating the label's parent object.
                if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
                {
                    if (availableRumLabel)
                    {
                        string postRaidRumText = RaidManager.Instance.GetRumLeftToLoot().ToString();
                        if (availableRumLabel.text.CompareTo(postRaidRumText) != 0)
                        {
                            availableRumLabel.text = postRaidRumText;
                        }
                    }

                    if (lootRumBar)
                    {
                        // Each bar fill is the amount left divided by the total. For example, 300
                        // rum left of 1200 gives 0.25.
                        lootRumBar.fillAmount = (float)RaidManager.Instance.GetRumLeftToLoot() / (float)RaidManager.Instance.GetLootRumTotal();
                    }

                    if (availableBrawlPointsLabel)
                    {
                        availableBrawlPointsLabel.transform.parent.gameObject.SetActive(false);
                    }

                    if (lootGoldBar)
                    {
                        lootGoldBar.fillAmount = (float)RaidManager.Instance.GetGoldLeftToLoot() / (float)RaidManager.Instance.GetLootGoldTotal();
                    }

                    if (lootGoldLabel)
                    {
                        string postRaidGoldText = RaidManager.Instance.GetGoldLeftToLoot().ToString();

                        if (lootGoldLabel.text.CompareTo(postRaidGoldText) != 0)
                        {
                            lootGoldLabel.text = postRaidGoldText;
                        }
                    }

                    if (lootGold)
                    {
                        NGUITools.SetActive(lootGold, true);
                    }
                }
                else if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
                {
                    if (availableRumLabel)
                    {
                        availableRumLabel.transform.parent.gameObject.SetActive(false);
                    }

                    if (availableBrawlPointsLabel)
                    {
                        string postRaidBP = RaidManager.Instance.GetBrawlPointsLeft().ToString();
                        if (availableBrawlPointsLabel.text.CompareTo(postRaidBP) != 0)
                        {
                            availableBrawlPointsLabel.text = postRaidBP;
                        }
                    }

                    if (lootBrawlBar)
                    {
                        // The brawl bar is points left divided by total points; for example, 50 of
                        // 200 gives 0.25.
                        lootBrawlBar.fillAmount = (float)RaidManager.Instance.GetBrawlPointsLeft() / (float)RaidManager.Instance.GetBrawlPointsTotal();
                    }

                    if (lootGold)
                    {
                        NGUITools.SetActive(lootGold, false);
                    }
                }

                // The notoriety loot is visible, and its label updated, only when the current
                // level type is ENEMY_STRONGHOLD.
                bool isBattleMatch = GameManager.Instance.CurrentLevel.LevelType == LevelType.ENEMY_STRONGHOLD;
                if (lootNotoriety)
                {
                    NGUITools.SetActive(lootNotoriety, isBattleMatch);
                }

                if (isBattleMatch && availableNotorietyLabel)
                {
                    string postRaidNotoriety = RaidManager.Instance.GetNotorietyWon().ToString();
                    if (availableNotorietyLabel.text.CompareTo(postRaidNotoriety) != 0)
                    {
                        availableNotorietyLabel.text = postRaidNotoriety;
                    }
                }

                if (leaderHealthbar)
                {
                    SquadMemberAI squadLeader = SquadManager.Instance.GetLeader();
                    if (squadLeader)
                    {
                        // The leader's health fraction is current hitpoints over maximum; for
                        // example, 30 of 120 gives 0.25. The bar is left unchanged while
                        // SquadManager has no leader.
                        leaderHealthbar.fillAmount = (float)squadLeader.m_iHitpoints / (float)squadLeader.maxHitpoints;
                    }
                }
                // On every pass in the enemy-stronghold layer, the raid progress widgets are
                // switched on.
                ShowRaidProgress(true);
            }

            // The one-second wait sets the rate for the whole loop, so countdowns and polled
            // counts change at most once a second.
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Runs every frame. The first part decides which building-move buttons show; the second
    /// animates the displayed skull, gold and rum counts toward the real values. In a safe zone the
    /// base button set is used and the moving set is hidden; elsewhere it is the other way round.
    /// </summary>
    void LateUpdate()
    {
        if ((GameManager.Instance.CurrentLevel != null) &&
            (GameManager.Instance.CurrentLevel.LevelType == LevelType.SAFE_ZONE))
        {
            // Hides the moving-set buttons first, so only the base set can be visible in a safe
            // zone.
            ShowDestroyBuildingButton(false, true);
            ShowPlaceBuildingButton(false, true);
            // While a building is being moved, the destroy button is shown unless main tutorials
            // are still left to do.
            if (this.destroyBuildingButton != null && BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null)
            {
                if (TutorialsManager.Instance != null && TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
                    ShowDestroyBuildingButton(false, false);
                else
                    ShowDestroyBuildingButton(true, false);
            }
            else
                ShowDestroyBuildingButton(false, false);

            // The place button is shown only when the moved object has a Building component whose
            // CanPlace and CanMove both return true.
            if (this.placeBuildingButton != null && BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null)
            {
                Building building = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();

                if (building != null)
                {
                    if (building.CanPlace() && building.CanMove())
                    {
                        ShowPlaceBuildingButton(true, false);
                    }
                    else
                    {
                        ShowPlaceBuildingButton(false, false);
                    }
                }
                else
                {
                    ShowPlaceBuildingButton(false, false);
                }
            }
            else
            {
                ShowPlaceBuildingButton(false, false);
            }

            // Every path here hides the rotate button.
            if (rotateBuildingButton != null && BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null)
            {
                if (BuildingManager.Instance)
                {
                    ShowRotateBuildingButton(false);
                }
                else
                {
                    ShowRotateBuildingButton(false);
                }
            }
            else
            {
                ShowRotateBuildingButton(false);
            }
        }
        else
        {
            // Outside a safe zone, the base set and the rotate button are hidden. The same destroy
            // and place rules as above are then applied to the moving set.
            ShowDestroyBuildingButton(false, false);
            ShowPlaceBuildingButton(false, false);
            ShowRotateBuildingButton(false);
            if (this.destroyBuildingButtonMoving != null && BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null)
            {
                if (TutorialsManager.Instance != null && TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
                    ShowDestroyBuildingButton(false, true);
                else
                    ShowDestroyBuildingButton(true, true);
            }
            else
                ShowDestroyBuildingButton(false, true);

            if (this.placeBuildingButtonMoving != null && BuildingManager.Instance != null && BuildingManager.Instance.MovedBuilding != null)
            {
                Building building = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();

                if (building != null)
                {
                    if (building.CanPlace() && building.CanMove())
                    {
                        ShowPlaceBuildingButton(true, true);
                    }
                    else
                    {
                        ShowPlaceBuildingButton(false, true);
                    }
                }
                else
                {
                    ShowPlaceBuildingButton(false, true);
                }
            }
            else
            {
                ShowPlaceBuildingButton(false, true);
            }
        }

        int skulls = GameManager.Instance.GetSkulls();
        int gold;
        int skullDelta;
        int rumDelta;
        int rum;
        int goldDelta;
        int step;
        bool capacityChanged;

        // Skulls always move by at least 1 per frame.
        skullDelta = Mathf.Abs(skulls - shownSkulls);
        if (skullDelta > 0)
        {
            // The step is the remaining gap times deltaTime, truncated, but at least 1, so each
            // frame closes about a deltaTime share of the gap. For example, a gap of 600 at
            // deltaTime 0.0167 steps 10, then a gap of 590 steps 9, and so on.
            step = Mathf.Max((int)(skullDelta * Time.deltaTime), 1);
            if (shownSkulls > skulls)
            {
                // Mathf.Min with the gap keeps the shown value from overshooting the real one.
                shownSkulls -= Mathf.Min(step, skullDelta);
            }

            else if (shownSkulls < skulls)
            {
                shownSkulls += Mathf.Min(step, skullDelta);
            }

            if (skullLabel)
            {
                skullLabel.text = shownSkulls.ToString();
            }
        }

        gold = GameManager.Instance.GetTotalGold();
        goldDelta = Mathf.Abs(gold - shownGold);
        // A change in capacity alone also counts as a change, so the bar's fill ratio is redrawn
        // even when gold is unchanged.
        capacityChanged = GameManager.Instance.GetMaxGoldCapacity() != shownGoldCapacity;

        if (goldDelta > 0 || capacityChanged)
        {
            shownGoldCapacity = GameManager.Instance.GetMaxGoldCapacity();

            // Gold moves at least 10 per frame, but never more than the gap. For example, a gap of
            // 4 moves exactly 4; a gap of 3000 at deltaTime 0.02 moves 60.
            step = Mathf.Max((int)(goldDelta * Time.deltaTime), 10);

            if (shownGold > gold)
            {
                shownGold -= Mathf.Min(step, goldDelta);
            }
            else if (shownGold < gold)
            {
                shownGold += Mathf.Min(step, goldDelta);
            }

            if (goldLabel)
            {
                goldLabel.text = shownGold.ToString();
            }

            if (goldBar)
            {
                // The fill is clamped to the range 0 to 1, so gold above capacity shows a full bar
                // and the -1 starting value shows empty.
                float goldFill = Mathf.Clamp01((float)shownGold / (float)shownGoldCapacity);

                goldBar.fillAmount = goldFill;
            }

        }

        rum = GameManager.Instance.GetTotalRum();
        rumDelta = Mathf.Abs(rum - shownRum);
        capacityChanged = GameManager.Instance.GetMaxRumCapacity() != shownRumCapacity;

        if (rumDelta > 0 || capacityChanged)
        {
            // Rum follows the same rules as gold: a capacity change forces a redraw, and each
            // frame moves at least 10 but not past the real amount.
            shownRumCapacity = GameManager.Instance.GetMaxRumCapacity();

            step = Mathf.Max((int)(rumDelta * Time.deltaTime), 10);

            if (shownRum > rum)
            {
                shownRum -= Mathf.Min(step, rumDelta);
            }
            else if (shownRum < rum)
            {
                shownRum += Mathf.Min(step, rumDelta);
            }

            if (rumLabel)
            {
                rumLabel.text = shownRum.ToString();
            }

            if (rumBar)
            {
                // Unlike gold, the rum fill divides by the live maximum rum capacity rather than
                // the stored one.
                float rumFill = Mathf.Clamp01((float)shownRum / (float)GameManager.Instance.GetMaxRumCapacity());

                rumBar.fillAmount = rumFill;
            }
        }
    }

    /// <summary>
    /// Show or hide the Button for placing a moved building
    /// </summary>
    /// <param name="show">true for showing or false for hiding</param>
    /// <param name="moving">true for the button shown outside the base</param>
    void ShowPlaceBuildingButton(bool show, bool moving)
    {
        if (!moving)
        {
            // Calls SetActive only when the state differs, since LateUpdate calls this every frame
            // for both sets. A button left unassigned is ignored.
            if (placeBuildingButton != null && (placeBuildingButton.gameObject.activeSelf != show))
            {
                NGUITools.SetActive(placeBuildingButton.gameObject, show);
            }
        }
        else
        {
            if (placeBuildingButtonMoving != null && (placeBuildingButtonMoving.gameObject.activeSelf != show))
            {
                NGUITools.SetActive(placeBuildingButtonMoving.gameObject, show);
            }
        }

    }

    /// <summary>
    /// Show or hide the Button for destroying a moved building
    /// </summary>
    /// <param name="show">true for showing or false for hiding</param>
    /// <param name="moving">true for the button shown outside the base</param>
    void ShowDestroyBuildingButton(bool show, bool moving)
    {
        if (!moving)
        {
            // Uses the same change-only toggling as the place button. The moving flag chooses
            // between the base-set and moving-set button fields.
            if (destroyBuildingButton != null && (destroyBuildingButton.gameObject.activeSelf != show))
            {
                NGUITools.SetActive(destroyBuildingButton.gameObject, show);
            }
        }
        else
        {
            if (destroyBuildingButtonMoving != null && (destroyBuildingButtonMoving.gameObject.activeSelf != show))
            {
                NGUITools.SetActive(destroyBuildingButtonMoving.gameObject, show);
            }
        }

    }

    /// <summary>
    /// Toggles the rotate button only when its state differs; an unassigned button is ignored.
    /// </summary>
    void ShowRotateBuildingButton(bool show)
    {
        if (rotateBuildingButton != null && (rotateBuildingButton.gameObject.activeSelf != show))
        {
            NGUITools.SetActive(rotateBuildingButton.gameObject, show);
        }
    }

    /// <summary>
    /// Does nothing unless the label, the filled bar and the empty bar are all assigned. The three
    /// are then switched together, each only when its state differs.
    /// </summary>
    void ShowRaidProgress(bool show)
    {
        if (raid_progressLabel != null && raid_progressBar != null && raid_progressBarEmpty != null)
        {
            if (NGUITools.GetActive(raid_progressLabel.gameObject) != show)
                NGUITools.SetActive(raid_progressLabel.gameObject, show);

            if (NGUITools.GetActive(raid_progressBar.gameObject) != show)
                NGUITools.SetActive(raid_progressBar.gameObject, show);

            if (NGUITools.GetActive(raid_progressBarEmpty.gameObject) != show)
                NGUITools.SetActive(raid_progressBarEmpty.gameObject, show);
        }
    }

    /// <summary>
    /// Activates or deactivates the layer whose id matches, and deactivates every other layer.
    /// currentLayer takes the given id even when show is false, so RefreshLoop's raid section
    /// follows the last layer named here. Every entry of layers is dereferenced, so the array may
    /// not hold nulls.
    /// </summary>
    public void ShowLayer(Layer layerId, bool show)
    {
        foreach (PanelLayer layer in layers)
        {
            if (layer.layerID == layerId)
            {
                NGUITools.SetActiveSelf(layer.layerObject, show);
                currentLayer = layerId;
                // Only the friend-stronghold layer has extra work: showing it loads the prebattle
                // display, and hiding it cancels that display's pending requests.
                if (layerId == Layer.FRIEND_STRONGHOLD)
                {
                    if (true == show)
                    {
                        // Prebattle data is loaded only when the current level really is a friend
                        // stronghold. Both network requests are sent only when IsFriend() is false and
                        // IsValidGUID() is true for that player.
                        if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null
                            && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD)
                        {
                            // Reuses the layer's HudAnimations component or adds one, then sets
                            // and plays its idle animation. HidePrebattle later relies on this
                            // reference.
                            _pbAnimations = layer.layerObject.GetComponent<HudAnimations>()
                                             ?? layer.layerObject.AddComponent<HudAnimations>();
                            _pbAnimations.IdleAnim = bl.wn(-1075485513);
                            _pbAnimations.PlayAnimation(bl.wn(-1075485513));
                            if (_pbPlayerNameLabel != null)
                            {
                                _pbPlayerNameLabel.text = GameManager.Instance.CurrentLevel.PlayerName;
                            }
                            // Rebuilds the troop grid from the current unit and consumable counts
                            // before the network requests are sent.
                            ShowPrebattleTroops();
                            //populate loot from friend raid
                            if (!GameManager.Instance.IsFriend(GameManager.Instance.CurrentLevel.PlayerId)
                                && NetworkManager.IsValidGUID(GameManager.Instance.CurrentLevel.PlayerId))
                            {
                                // Get friends tribe
                                friendTribeRequestId = NetworkManager.Instance.Send_Request(new cv(GameManager.Instance.CurrentLevel.PlayerId, true, OnFriendTribeInfoLoaded));
                                // Get friend level
                                String url = String.Format(bl.wn(-1075485537), GameManager.Instance.GetPlayerId(), GameManager.Instance.CurrentLevel.PlayerId);
                                // Both request ids are stored so that hiding the layer can cancel
                                // them. Each callback sets its id back to -1 when it runs.
                                friendLevelRequestId = NetworkManager.Instance.Send_Request(new bi(url, null, OnFriendLevelLoaded, false));
                            }
                        }
                    }
                    else
                    {
                        // An id of -1 means no request is pending, so only ids still set are
                        // cancelled.
                        if (friendLevelRequestId != -1)
                        {
                            NetworkManager.Instance.CancelOfflineRequest(friendLevelRequestId);
                        }
                        if (friendTribeRequestId != -1)
                        {
                            NetworkManager.Instance.CancelOfflineRequest(friendTribeRequestId);
                        }
                    }
                }
            }
            else
            {
                NGUITools.SetActiveSelf(layer.layerObject, false);
            }
        }
    }

    /// <summary>
    /// Unity's overloaded equality makes this == null true once the component has been destroyed,
    /// so a late response is ignored then. Gold and rum are read only for a regular PvP battle and
    /// stay 0 otherwise; a missing field also gives 0. Notoriety is read for every attack type.
    /// </summary>
    void OnFriendLevelLoaded(string response)
    {
        if (this == null)
        {
            return;
        }

        friendLevelRequestId = -1;
        JSONObject jsonResult = new JSONObject(response);

        int gold = 0;
        int rum = 0;
        if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
        {
            gold = jsonResult.HasField(bl.wn(-1075472077)) ? (int)jsonResult[bl.wn(-1075472077)].n : 0;
            rum = jsonResult.HasField(bl.wn(-1075472109)) ? (int)jsonResult[bl.wn(-1075472109)].n : 0;
        }

        int notority = jsonResult.HasField(bl.wn(-1075471892)) ? (int)jsonResult[bl.wn(-1075471892)].n : 0;

        this.ShowPrebattleLoot(gold, rum, notority);
    }

    /// <summary>
    /// Returns without changes when RaidManager is missing. A regular PvP battle shows the rum
    /// group and hides the brawl group; a brawl match hides gold and rum and shows brawl points,
    /// whose value comes from RaidManager rather than the parameters. The gold and notoriety labels
    /// are written for every attack type.
    /// </summary>
    void ShowPrebattleLoot(int gold, int rum, int notoriety)
    {
        if (RaidManager.Instance == null)
        {
            return;
        }

        if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
        {
            if (_pbLootRum != null)
            {
                _pbLootRum.SetActive(true);
            }

            if (_pbLootBrawlPoints != null)
            {
                _pbLootBrawlPoints.SetActive(false);
            }

            if (_pbLootRumLabel != null)
            {
                _pbLootRumLabel.text = rum.ToString();
            }
        }
        else if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
        {
            if (_pbLootGold != null)
            {
                _pbLootGold.SetActive(false);
            }

            if (_pbLootRum != null)
            {
                _pbLootRum.SetActive(false);
            }

            if (_pbLootBrawlPoints != null)
            {
                _pbLootBrawlPoints.SetActive(true);
            }

            if (_pbLootBrawlPointsLabel != null)
            {
                _pbLootBrawlPointsLabel.text = RaidManager.Instance.GetBrawlPointsWon().ToString();
            }
        }

        if (_pbLootGoldLabel != null)
        {
            _pbLootGoldLabel.text = gold.ToString();
        }

        if (_pbLootNotorietyLabel != null)
        {
            // A positive notoriety gets a fixed prefix string; for example, 25 shows the prefix
            // followed by "25". Zero or negative values show as they are.
            if (notoriety > 0)
                _pbLootNotorietyLabel.text = bl.wn(-1075475976) + notoriety.ToString();
            else
                _pbLootNotorietyLabel.text = notoriety.ToString();
        }

        // The same three loot values are also passed to PirateEventCreator.PossibleLoot.
        PirateEventCreator.PossibleLoot(gold, rum, notoriety);
    }

    /// <summary>
    /// Clears the request id first, so a later hide does not cancel a finished request. A positive
    /// level in the response is appended to the player name through the localized level template. A
    /// non-empty tribe id then starts a second request for the tribe details; otherwise the default
    /// tribe look is shown.
    /// </summary>
    void OnFriendTribeInfoLoaded(string response)
    {
        friendTribeRequestId = -1;
        JSONObject jsonResult = new JSONObject(response);

        int playerLevel = jsonResult.HasField(bl.wn(-1075504981)) ? (int)jsonResult[bl.wn(-1075504981)].n : 0;
        if (playerLevel > 0 && _pbPlayerNameLabel != null)
        {
            _pbPlayerNameLabel.text = GameManager.Instance.CurrentLevel.PlayerName
                                      + bl.wn(-1075468299) + Language.Get(bl.wn(-1075472007), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), playerLevel.ToString());
        }

        var tribeId = GetJsonString(jsonResult, bl.wn(-1075467592));
        if (tribeId != string.Empty)
        {
            tribeRequestId = NetworkManager.Instance.Send_Request(new cw(tribeId, true, OnTribeLoaded));
        }
        else
        {
            // The default tribe look uses a fixed name string, white background and emblem colors,
            // and a hidden symbol. OnTribeLoaded applies the same look to an empty response.
            if (_pbTribeName)
            {
                _pbTribeName.text = bl.wn(-1075485492);
            }

            if (_pbTribeBGRight && _pbTribeBGCenter && _pbTribeIcon)
            {
                _pbTribeIcon.color = _pbTribeBGCenter.color = _pbTribeBGRight.color = Color.white;
            }

            if (_pbTribeEdge && _pbTribeSymbol)
            {
                _pbTribeSymbol.color = _pbTribeEdge.color = Color.white;
            }

            if (_pbTribeSymbol)
            {
                NGUITools.SetActive(_pbTribeSymbol.gameObject, false);
            }
        }
    }

    /// <summary>
    /// An empty response or a null JSON value shows the default tribe look. Otherwise, when
    /// _pbTribe is set, it is activated and the emblem is built from the response. DarkBlue,
    /// LightGreen and symbol 1 are used for any field that is missing.
    /// </summary>
    void OnTribeLoaded(string response)
    {
        tribeRequestId = -1;
        JSONObject jsonResult = new JSONObject(response);

        if (response == string.Empty || jsonResult.IsNull)
        {

            if (_pbTribeName)
            {
                _pbTribeName.text = bl.wn(-1075485492);
            }

            if (_pbTribeBGRight && _pbTribeBGCenter && _pbTribeIcon)
            {
                _pbTribeIcon.color = _pbTribeBGCenter.color = _pbTribeBGRight.color = Color.white;
            }

            if (_pbTribeEdge && _pbTribeSymbol)
            {
                _pbTribeSymbol.color = _pbTribeEdge.color = Color.white;
            }

            if (_pbTribeSymbol)
            {
                NGUITools.SetActive(_pbTribeSymbol.gameObject, false);
            }
        }
        else if (_pbTribe)
        {
            NGUITools.SetActive(_pbTribe, true);

            BaseTribePanel.EmblemColor bgColor = BaseTribePanel.EmblemColor.DarkBlue;
            BaseTribePanel.EmblemColor symbolColor = BaseTribePanel.EmblemColor.LightGreen;
            int symbolIndex = 1;

            if (jsonResult.HasField(bl.wn(-1075478501)))
            {
                // Enum.Parse ignores case here, but it throws an ArgumentException for a name that
                // is not an EmblemColor member.
                bgColor = (BaseTribePanel.EmblemColor)Enum.Parse(typeof(BaseTribePanel.EmblemColor), jsonResult[bl.wn(-1075478501)].str, true);
            }

            if (jsonResult.HasField(bl.wn(-1075478425)))
            {
                symbolColor = (BaseTribePanel.EmblemColor)Enum.Parse(typeof(BaseTribePanel.EmblemColor), jsonResult[bl.wn(-1075478425)].str, true);
            }

            if (jsonResult.HasField(bl.wn(-1075478451)))
            {
                symbolIndex = (int)jsonResult[bl.wn(-1075478451)].n;
            }

            // This branch writes _pbTribeName, the three background sprites and the edge and
            // symbol sprites without null checks, so they must all be assigned whenever _pbTribe
            // is.
            _pbTribeName.text = NetworkManager.PrepareUserName_UNTRIMMED(GetJsonString(jsonResult, bl.wn(-1075478483)));

            _pbTribeIcon.color = _pbTribeBGCenter.color = _pbTribeBGRight.color = BaseTribePanel.EnumToColor(bgColor);
            _pbTribeSymbol.color = _pbTribeEdge.color = BaseTribePanel.EnumToColor(symbolColor);
            NGUITools.SetActive(_pbTribeSymbol.gameObject, true);

            // The symbol sprite name is a fixed prefix followed by the index; for example, index 3
            // gives the prefix followed by "3".
            _pbTribeSymbol.spriteName = bl.wn(-1075452386) + symbolIndex;
        }
    }

    /// <summary>
    /// Returns an empty string when the key is absent, so callers can compare with string.Empty
    /// instead of checking for null.
    /// </summary>
    string GetJsonString(JSONObject json, string key)
    {
        return json[key] == null ? string.Empty : json[key].str;
    }

    /// <summary>
    /// Destroys the displays from the last call, then lays out the leader and every troop and
    /// consumable with a count above zero, in the fixed order of the code below. Slots fill six per
    /// column: slot / 6 picks the column and slot % 6 picks the row. x is −80 plus −180 per column
    /// and y is −180 plus −140 per row. For example, slot 7 is column 1, row 1, at (−260, −320).
    /// </summary>
    void ShowPrebattleTroops()
    {
        foreach (GameObject oldDisplay in prebattleDisplays)
        {
            if (oldDisplay != null)
                Destroy(oldDisplay);
        }
        prebattleDisplays.Clear();
        int scallywags = UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG);
        int clubbers = UnitManager.Instance.GetUnitCountByType(UnitTypes.CLUBBER);
        int zeppelins = UnitManager.Instance.GetUnitCountByType(UnitTypes.ZEPPELIN);
        int scoundrels = UnitManager.Instance.GetUnitCountByType(UnitTypes.SCOUNDRELL);
        int crazyCannoneers = UnitManager.Instance.GetUnitCountByType(UnitTypes.CRAZY_CANNONEER);
        int cannons = UnitManager.Instance.GetUnitCountByType(UnitTypes.CANNON_UNIT);
        int sappers = UnitManager.Instance.GetUnitCountByType(UnitTypes.SAPPER);
        int firstMaids = UnitManager.Instance.GetUnitCountByType(UnitTypes.FIRST_MAID);
        int calicoKongs = UnitManager.Instance.GetUnitCountByType(UnitTypes.CALICO_KONG);

        int slot = 0;

        // Every unit count uses UnitManager.Instance and the leader uses LeaderManager.Instance,
        // so both managers must exist before this runs.
        UnitTypes leader = LeaderManager.Instance.Leader;

        // Whether the leader slot is shown depends on IsLeaderReady(). It takes slot 0 only when a leader is
        // set.
        _pbLeader.SetActive(GameManager.Instance.IsLeaderReady());

        CombatTroopDisplay leaderDisplay = _pbLeader.GetComponent<CombatTroopDisplay>();
        if (leaderDisplay && leader != UnitTypes.NONE)
        {
            leaderDisplay._icon.spriteName = UnitManager.Instance.GetUnitIconByType(leader);
            slot++;
        }

        // These four values and perColumn set the whole grid geometry; changing one of them moves
        // every display after the leader.
        float startY = -180;
        float startX = -80;
        float rowStep = -140;
        float columnStep = -180;
        int perColumn = 6;
        if (scallywags > 0)
        {
            // Each troop type with a count above zero takes the next slot and a fixed icon sprite
            // name.
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), scallywags, bl.wn(-1075485502));
            slot++;
        }
        if (scoundrels > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), scoundrels, bl.wn(-1075485400));
            slot++;
        }
        if (clubbers > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), clubbers, bl.wn(-1075485386));
            slot++;
        }
        if (crazyCannoneers > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), crazyCannoneers, bl.wn(-1075485438));
            slot++;
        }
        if (cannons > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), cannons, bl.wn(-1075485336));
            slot++;
        }
        if (zeppelins > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), zeppelins, bl.wn(-1075485323));
            slot++;
        }
        if (sappers > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), sappers, bl.wn(-1075485376));
            slot++;
        }
        if (firstMaids > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), firstMaids, bl.wn(-1075485267));
            slot++;
        }
        if (calicoKongs > 0)
        {
            AddTroopDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), calicoKongs, bl.wn(-1075485252));
            slot++;
        }

        int grenades = UnitManager.Instance.GetConsumableAmount(PowerupType.GrenadeBomb);
        int shipSupports = UnitManager.Instance.GetConsumableAmount(PowerupType.ShipSupport);
        int controlBombs = UnitManager.Instance.GetConsumableAmount(PowerupType.ControlBomb);
        int grogs = UnitManager.Instance.GetConsumableAmount(PowerupType.BottleOfGrog);
        int foofPowders = UnitManager.Instance.GetConsumableAmount(PowerupType.FoofPowder);
        int enragePotions = UnitManager.Instance.GetConsumableAmount(PowerupType.EnragePotion);

        int gangGrogs = UnitManager.Instance.GetConsumableAmount(PowerupType.GangBottleOfGrog);
        int gangBombardments = UnitManager.Instance.GetConsumableAmount(PowerupType.GangBombardment);
        int gangClusterBombs = UnitManager.Instance.GetConsumableAmount(PowerupType.GangClusterBomb);

        // Consumables continue in the slots after the troops. The six regular types use fixed
        // sprite names, and the three gang types ask UnitManager for their sprite.
        if (grenades > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), grenades, bl.wn(-1075467761));
            slot++;
        }
        if (grogs > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), grogs, bl.wn(-1075467743));
            slot++;
        }
        if (shipSupports > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), shipSupports, bl.wn(-1075458162));
            slot++;
        }
        if (foofPowders > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), foofPowders, bl.wn(-1075458205));
            slot++;
        }
        if (controlBombs > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), controlBombs, bl.wn(-1075458234));
            slot++;
        }
        if (enragePotions > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), enragePotions, bl.wn(-1075458070));
            slot++;
        }

        if (gangGrogs > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), gangGrogs, UnitManager.Instance.GetConsumableSprite(PowerupType.GangBottleOfGrog));
            slot++;
        }
        if (gangBombardments > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), gangBombardments, UnitManager.Instance.GetConsumableSprite(PowerupType.GangBombardment));
            slot++;
        }
        if (gangClusterBombs > 0)
        {
            AddConsumableDisplay(startX + (columnStep * (slot / perColumn)), startY + (rowStep * (slot % perColumn)), gangClusterBombs, UnitManager.Instance.GetConsumableSprite(PowerupType.GangClusterBomb));
            slot++;
        }
    }

    /// <summary>
    /// Every instance is recorded in prebattleDisplays, so the next ShowPrebattleTroops destroys
    /// it. It is parented under _troops with unit scale at the given local position. The count and
    /// icon are set only when the prefab has a CombatTroopDisplay.
    /// </summary>
    void AddTroopDisplay(float x, float y, int count, string sprite)
    {
        GameObject display = Instantiate(_troopDisplayPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        prebattleDisplays.Add(display);
        display.transform.parent = _troops.transform;

        display.transform.localScale = Vector3.one;
        display.transform.localPosition = new Vector3(x, y, 0f);
        var troopDisplay = display.GetComponent<CombatTroopDisplay>();
        if (troopDisplay)
        {
            troopDisplay._label.text = count.ToString();
            troopDisplay._icon.spriteName = sprite;
        }
    }

    /// <summary>
    /// Works like AddTroopDisplay, using the consumable prefab. Its instances go into the same
    /// list, so they are removed together with the troop displays.
    /// </summary>
    void AddConsumableDisplay(float x, float y, int count, string sprite)
    {
        GameObject display = Instantiate(_consumableDisplayPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        prebattleDisplays.Add(display);
        display.transform.parent = _troops.transform;

        display.transform.localScale = Vector3.one;
        display.transform.localPosition = new Vector3(x, y, 0f);
        var troopDisplay = display.GetComponent<CombatTroopDisplay>();
        if (troopDisplay)
        {
            troopDisplay._label.text = count.ToString();
            troopDisplay._icon.spriteName = sprite;
        }
    }

    /// <summary>
    /// Does nothing when no alpha background is assigned.
    /// </summary>
    public void ShowBackground(bool show)
    {
        if (this.alphaBackground)
        {
            NGUITools.SetActive(this.alphaBackground, show);
        }
    }

    /// <summary>
    /// earnedStars is reset on every call, even when ignore is true; everything after the early
    /// return runs only when ignore is false. It snaps the shown skull, gold, rum and capacity
    /// values to the real ones and writes them at once, so LateUpdate does not count up from the -1
    /// starting values or from the previous base.
    /// </summary>
    void OnBuildingsLoaded(bool ignore)
    {
        earnedStars = 0;
        if (ignore == true)
        {
            return;
        }
        timeWarningShown = false;
        UpdateNewBuildingsIndicator();

        shownSkulls = GameManager.Instance.GetSkulls();
        shownGold = GameManager.Instance.GetTotalGold();
        shownRum = GameManager.Instance.GetTotalRum();
        shownGoldCapacity = GameManager.Instance.GetMaxGoldCapacity();
        shownRumCapacity = GameManager.Instance.GetMaxRumCapacity();

        if (skullLabel)
        {
            skullLabel.text = shownSkulls.ToString();
        }

        if (goldLabel)
        {
            goldLabel.text = shownGold.ToString();
        }

        if (goldBar)
        {
            float goldFill = Mathf.Clamp01((float)shownGold / (float)GameManager.Instance.GetMaxGoldCapacity());

            goldBar.fillAmount = goldFill;
        }

        if (rumLabel)
        {
            rumLabel.text = shownRum.ToString();
        }

        if (rumBar)
        {
            float rumFill = Mathf.Clamp01((float)shownRum / (float)GameManager.Instance.GetMaxRumCapacity());

            rumBar.fillAmount = rumFill;
        }
    }

    /// <summary>
    /// Counts the building types the player could start right now. It requires at least one free
    /// carpenter, and then skips faction, decoration and pearl-shop categories, walls and decoy
    /// towers. A type also needs defensive points within the free amount, a level-1 price no higher
    /// than the player's gold, and CanBuild(type, 0) true. For example, a type needing 3 points
    /// when 2 are free is skipped. A positive count shows the indicator with that number; zero
    /// hides it and leaves the label text unchanged.
    /// </summary>
    void UpdateNewBuildingsIndicator()
    {
        BuildingBaseData building;
        int index;
        int count = 0;
        List<BuildingBaseData> buildings = BuildingManager.Instance.GetAllBuildings();
        int availableDP = BuildingManager.Instance.GetMaxDefensivePoints() - BuildingManager.Instance.GetUsedDefensivePoints();
        if (BuildingManager.Instance.GetAvailableCarpenters() > 0)
        {
            int playerGold = GameManager.Instance.GetTotalGold();

            for (index = 0; index < buildings.Count; index++)
            {
                building = buildings[index];
                if (building == null)
                    continue;
                if (building.BuildingCategory == eBuildingCategory.FACTION)
                    continue;
                if (building.BuildingCategory == eBuildingCategory.DECORATION)
                    continue;
                if (building.BuildingCategory == eBuildingCategory.PEARLSHOP)
                    continue;
                if ((building.BuildingType == eBuildingType.WALL) ||
                    (building.BuildingType == eBuildingType.WALL_CORNER))
                    continue;
                if ((building.BuildingType == eBuildingType.DECOY_ARCHER_TOWER) ||
                    (building.BuildingType == eBuildingType.DECOY_ANTI_AIR_TOWER) ||
                    (building.BuildingType == eBuildingType.DECOY_CANNON_TOWER) ||
                    (building.BuildingType == eBuildingType.DECOY_VOODOO_TOWER))
                    continue;
                if (building.DefensivePoints > availableDP)
                    continue;

                int cost = BuildingManager.Instance.GetPriceForLevel(building.BuildingType, 1);

                if (cost > playerGold)
                    continue;

                if (!BuildingManager.Instance.CanBuild(building.BuildingType, 0))
                    continue;

                count++;
            }
        }

        if (count > 0)
        {
            if (this.BuildingIndicator != null)
            {
                NGUITools.SetActive(this.BuildingIndicator, true);
            }

            if (this.BuildingIndicatorLabel)
            {
                this.BuildingIndicatorLabel.text = count.ToString();
            }
        }
        else
        {
            if (this.BuildingIndicator != null)
            {
                NGUITools.SetActive(this.BuildingIndicator, false);
            }
        }
    }

    /// <summary>
    /// Hides the indicator until the next UpdateNewBuildingsIndicator call, which RefreshLoop makes
    /// about once a second while builderLabel and BuildingManager exist.
    /// </summary>
    public void HideNewBuildingsIndicator()
    {
        if (this.BuildingIndicator != null)
        {
            NGUITools.SetActive(this.BuildingIndicator, false);
        }
    }

    /// <summary>
    /// The indicator is active only when count is above zero. Its TweenScale is added if missing,
    /// then set up each call to ping-pong from scale 1 to 1.5 over one second with a bounce and
    /// restarted, even when the indicator is being hidden. The label is written only for a positive
    /// count.
    /// </summary>
    public void ShowMissionIndicator(int count)
    {
        bool showMissionInd = count > 0;

        if (NewMissionIndicator)
        {
            NGUITools.SetActive(NewMissionIndicator, showMissionInd);

            TweenScale scaleTween = null;
            scaleTween = NewMissionIndicator.GetComponent<TweenScale>();
            if (scaleTween == null)
            {
                scaleTween = NewMissionIndicator.AddComponent<TweenScale>();
            }

            if (scaleTween != null)
            {
                scaleTween.from = Vector3.one;
                scaleTween.to = new Vector3(1.5f, 1.5f, 1.5f);
                scaleTween.duration = 1f;
                scaleTween.style = UITweener.Style.PingPong;
                scaleTween.method = UITweener.Method.BounceOut;
                scaleTween.ResetToBeginning();
                scaleTween.enabled = true;
            }
        }

        if (showMissionInd && NewMissionIndicatorLabel)
        {
            NewMissionIndicatorLabel.text = count.ToString();
        }
    }

    /// <summary>
    /// Hides the mission indicator and leaves its tween and label unchanged.
    /// </summary>
    public void HideMissionIndicator()
    {
        if (NewMissionIndicator)
        {
            NGUITools.SetActive(NewMissionIndicator, false);
        }
    }

    /// <summary>
    /// Does nothing unless the indicator, its label and GameManager all exist. The total starts
    /// from the incoming friend requests.
    /// </summary>
    public void UpdateSocialIndicator()
    {
        if (SocialIndicator && SocialIndicatorLabel && GameManager.Instance)
        {
            var count = GameManager.Instance.incomingFriendRequests.Count;
            // When GetTribeId() is null or empty, the entries from GetGangInvitations() are added. Otherwise requests
            // from GetGangJoinRequestCount() are added only for a tribe officer or leader.
            if (string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
            {
                count += GameManager.Instance.GetGangInvitations().Count;
            }
            else
            {
                var tribeInfo = GameManager.Instance.GetMyTribe();

                // GetMyTribe's result is read for its role, so it must be non-null whenever
                // GetTribeId returns a non-empty id.
                if (tribeInfo.role == BaseTribePanel.TribeRole.OFFICER || GameManager.Instance.GetMyTribe().role == BaseTribePanel.TribeRole.LEADER)
                {
                    count += GameManager.Instance.GetGangJoinRequestCount();
                }
            }

            // For example, 2 friend requests plus 3 join requests seen by an officer gives 5. A
            // positive total shows the indicator with the number and restarts the same 1 to 1.5
            // ping-pong pulse that the mission indicator uses; zero hides it.
            if (count > 0)
            {
                SocialIndicatorLabel.text = count.ToString();
                NGUITools.SetActive(SocialIndicator, true);

                TweenScale tween = null;
                tween = SocialIndicator.GetComponent<TweenScale>();
                if (tween == null)
                {
                    tween = SocialIndicator.AddComponent<TweenScale>();
                }

                if (tween != null)
                {
                    tween.from = Vector3.one;
                    tween.to = new Vector3(1.5f, 1.5f, 1.5f);
                    tween.duration = 1f;
                    tween.style = UITweener.Style.PingPong;
                    tween.method = UITweener.Method.BounceOut;
                    tween.ResetToBeginning();
                    tween.enabled = true;
                }
            }
            else
            {
                NGUITools.SetActive(SocialIndicator, false);
            }
        }
    }

    /// <summary>
    /// Opens the leaders lounge building window, returning early when no such building exists.
    /// </summary>
    void OnLeaderLevelUpClick(GameObject go)
    {
        Building lounge = Building.GetBuilding(eBuildingType.LEADERS_LOUNGE);
        if (!lounge)
        {
            return;
        }

        BuildingPanel panel = lounge.OpenBuildingWindow();
        if (!panel)
        {
            return;
        }
    }

    /// <summary>
    /// Plays the battle HUD open animation when the enemy-stronghold layer supplied a
    /// BattleHudAnimation.
    /// </summary>
    internal void ShowBattleHud()
    {
        if (battleHudAnimation)
        {
            battleHudAnimation.PlayOpenAnimation();
        }
    }

    /// <summary>
    /// Finds the child by name directly under this panel. A TweenScale already on that child marks
    /// a pulse that is still running, because PulseObject destroys its tween after 0.8 seconds, so
    /// a repeated call within that time is ignored.
    /// </summary>
    internal void HighlightPrimaryButton()
    {
        Transform child = cachedTransform.FindChild(bl.wn(-1075485297));
        if (child == null)
        {
            return;
        }

        if (child.GetComponent<TweenScale>() != null)
        {
            return;
        }

        StartCoroutine(PulseObject(child.gameObject));
    }

    /// <summary>
    /// Works like HighlightPrimaryButton for a second child name, with the same guard against a
    /// pulse that is still running.
    /// </summary>
    internal void HighlightSecondaryButton()
    {
        Transform child = cachedTransform.FindChild(bl.wn(-1075485211));
        if (child == null)
        {
            return;
        }

        if (child.GetComponent<TweenScale>() != null)
        {
            return;
        }

        StartCoroutine(PulseObject(child.gameObject));
    }

    IEnumerator PulseObject(GameObject target)
    {
        // Scales the target to 1.8 over 0.4 seconds in ping-pong style, so one grow and shrink
        // takes 0.8 seconds. The tween is then destroyed, which also clears the guard in the
        // highlight methods.
        TweenScale tween = TweenScale.Begin(target, 0.4f, new Vector3(1.8f, 1.8f, 1.8f));
        if (tween)
        {
            tween.style = UITweener.Style.PingPong;
            Destroy(tween, 0.8f);
        }

        yield return new WaitForSeconds(0.8f);

        // Resets the scale to exactly 1 after the tween is gone, so the button does not stay at
        // whatever scale the tween reached last.
        target.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Forwards to the battle HUD's close handler when one exists; with no BattleHudAnimation it
    /// does nothing.
    /// </summary>
    internal void HideBattleHud()
    {
        if (battleHudAnimation)
        {
            battleHudAnimation.OnShowCloseClick();
        }
    }

    internal void PlayBattleHudAnimation(string animationName)
    {
        if (battleHudAnimation)
        {
            battleHudAnimation.PlayAnimation(animationName);
        }
    }

    /// <summary>
    /// Before Start has finished, the layer is only stored and Start shows it. After that, it is
    /// shown at once and the pending value is cleared. Passing Layer.NONE only clears any pending
    /// layer.
    /// </summary>
    internal void QueueLayer(Layer layerId)
    {
        pendingLayer = layerId;
        if (started && pendingLayer != Layer.NONE)
        {
            ShowLayer(pendingLayer, true);
            pendingLayer = Layer.NONE;
        }
    }

    /// <summary>
    /// Works only after a friend-stronghold ShowLayer has set _pbAnimations, or after the inspector
    /// assigned it; otherwise it returns.
    /// </summary>
    public void HidePrebattle()
    {
        if (!_pbAnimations)
        {
            return;
        }

        _pbAnimations.PlayAnimation(bl.wn(-1075485247));
    }

    /// <summary>
    /// NONE is never a layer id in layers; pendingLayer uses it to mean no queued layer.
    /// </summary>
    public enum Layer
    {
        STRONGHOLD,
        ENEMY_STRONGHOLD,
        SEA,
        FRIEND_STRONGHOLD,
        REPLAY,
        NONE
    }

    /// <summary>
    /// Set in Awake; other code reaches the panel through it.
    /// </summary>
    public static HUDPanel instance;
    private Transform transformCache;
    /// <summary>
    /// Each entry pairs a Layer id with its GameObject, and ShowLayer matches on that id. An
    /// enemy-stronghold entry without an object is filled in by Start.
    /// </summary>
    public PanelLayer[] layers;
    /// <summary>
    /// The plain fields are the base set, used in a safe zone; the fields ending in Moving are used
    /// everywhere else. LateUpdate picks between them each frame.
    /// </summary>
    public UIButton placeBuildingButton;
    public UIButton destroyBuildingButton;
    public UIButton placeBuildingButtonMoving;
    public UIButton destroyBuildingButtonMoving;
    public UIButton rotateBuildingButton;
    public UILabel goldLabel;
    public UILabel goldMaxLabel;
    public UISprite goldBar;
    public UILabel rumLabel;
    public UILabel rumMaxLabel;
    public UISprite rumBar;
    public UILabel skullLabel;
    public UILabel xpLabel;
    public UISprite xpBar;
    public UILabel popLabel;
    public UILabel immunityLabel;
    public GameObject immunity;
    public UILabel playerName;
    public UIButton player_levelUp;
    public UILabel notorietyLabel;
    public UILabel builderLabel;
    public UILabel leader_xpLabel;
    public UISprite leader_xpBar;
    public UISprite leader_xpBarEmpty;
    public UISprite leader_xpIcon;
    public UIButton leader_levelUp;
    public UILabel raid_progressLabel;
    public UISprite raid_progressBar;
    public UISprite raid_progressBarEmpty;
    public UILabel raid_time;
    public GameObject alphaBackground;
    public GameObject BuildingIndicator;
    public UILabel BuildingIndicatorLabel;
    public GameObject NewMissionIndicator;
    public UILabel NewMissionIndicatorLabel;
    public GameObject SocialIndicator;
    public UILabel SocialIndicatorLabel;
    public UILabel DefensivePointsLabel;
    /// <summary>
    /// These raid widgets are private and have no inspector value; Start copies them from the
    /// instantiated EnemyStronghold.
    /// </summary>
    private GameObject[] raidStars;
    private GameObject lootNotoriety;
    private UISprite leaderHealthbar;
    private UISprite lootGoldBar;
    private UISprite lootRumBar;
    private UISprite lootBrawlBar;
    private UILabel attackTargetLabel;
    private UILabel lootGoldLabel;
    private GameObject lootGold;
    public UILabel availableRumLabel;
    public UILabel availableBrawlPointsLabel;
    public UILabel availableNotorietyLabel;
    public GameObject ConstructionButton;
    public GameObject OffersButton;
    public UILabel OfferTimerLabel;
    public UILabel OfferAmountLabel;
    private GameObject progressAward;
    private GameObject leaderLoungeHint;
    /// <summary>
    /// Starts as STRONGHOLD, the enum's first value, until ShowLayer sets it.
    /// </summary>
    private Layer currentLayer;
    /// <summary>
    /// Holds a layer queued by QueueLayer until Start has run.
    /// </summary>
    private Layer pendingLayer = Layer.NONE;
    private PowerupType[] consumableOrder = new PowerupType[]
    {
        PowerupType.GrenadeBomb,
        PowerupType.BottleOfGrog,
        PowerupType.ShipSupport,
        PowerupType.FoofPowder,
        PowerupType.EnragePotion,
        PowerupType.ControlBomb,

        PowerupType.GangBottleOfGrog,
        PowerupType.GangBombardment,
        PowerupType.GangClusterBomb
    };
    private bool isVisible = true;
    /// <summary>
    /// The shown values start at -1, so the first LateUpdate or OnBuildingsLoaded call counts them
    /// as changed and writes them.
    /// </summary>
    private int shownSkulls = -1;
    private int shownGold = -1;
    private int shownRum = -1;
    private int shownRumCapacity = -1;
    private int shownGoldCapacity = -1;
    /// <summary>
    /// The highest star count seen in the current battle; RefreshLoop raises it and
    /// OnBuildingsLoaded resets it to 0.
    /// </summary>
    private int earnedStars;
    /// <summary>
    /// Limits the raid time warning to once per battle.
    /// </summary>
    private bool timeWarningShown;
    /// <summary>
    /// Id of the tribe-detail request sent from OnFriendTribeInfoLoaded. OnTribeLoaded sets it to
    /// -1, and OnDestroy cancels whatever id it holds.
    /// </summary>
    private int tribeRequestId;
    /// <summary>
    /// Becomes true at the end of Start; QueueLayer shows a layer at once only after that.
    /// </summary>
    private bool started;
    /// <summary>
    /// -1 means no friend-level or friend-tribe request is pending.
    /// </summary>
    private int friendLevelRequestId = -1;
    private int friendTribeRequestId = -1;
    private BattleHudAnimation battleHudAnimation;
    private EnemyStronghold enemyStronghold;
    /// <summary>
    /// The _pb widgets belong to the prebattle display of the friend-stronghold layer, and
    /// ShowLayer and the network callbacks fill them.
    /// </summary>
    public UILabel _pbPlayerNameLabel;
    public GameObject _pbTribe;
    public UILabel _pbTribeName;
    public UISprite _pbTribeBGRight;
    public UISprite _pbTribeBGCenter;
    public UISprite _pbTribeIcon;
    public UISprite _pbTribeEdge;
    public UISprite _pbTribeSymbol;
    public UILabel _pbLootGoldLabel;
    public UILabel _pbLootRumLabel;
    public UILabel _pbLootNotorietyLabel;
    public UILabel _pbLootBrawlPointsLabel;
    public GameObject _pbLootGold;
    public GameObject _pbLootRum;
    public GameObject _pbLootNotoriety;
    public GameObject _pbLootBrawlPoints;
    public GameObject _pbLeader;
    public GameObject _troops;
    public GameObject _troopDisplayPrefab;
    public GameObject _consumableDisplayPrefab;
    /// <summary>
    /// Every troop and consumable display created for the prebattle grid; ShowPrebattleTroops
    /// destroys them and clears the list before adding new ones.
    /// </summary>
    private List<GameObject> prebattleDisplays = new List<GameObject>();
    public HudAnimations _pbAnimations;
    /// <summary>
    /// Set by MarkDirty and cleared by RefreshLoop; it forces one refresh of the refresh-gated
    /// labels.
    /// </summary>
    private bool forceRefresh;
}
