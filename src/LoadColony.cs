/*
 * Drives a map button that either starts a colony or pirate-camp level or, when the level's asset
 * bundles are not on the device yet, offers to download them first. Start checks bundles only for
 * asset-bundle levels. It keeps an AssetBundleRequest component for each uncached bundle in
 * Bundles and turns the button into a download button. While Bundles is non-empty, OnClick goes
 * through the download dialog, whose close handler calls LoadLevel only after a finished download.
 * LoadLevel runs player checks, picks the level type from colonySceneString, starts loading, and
 * hands the difficulty, server hash and unlock list to the managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadColony : MonoBehaviour
{
	public string colonyID = string.Empty;
    public int colonySceneID = -1;
    public eColonyDifficulty sceneDifficulty;
	public string colonySceneString = string.Empty;
	public string targetName;
    public MapVillageSpawn m_MVS;

    /// <summary>
    /// Uncached bundle requests filled by CheckAssetBundle; any entry here makes OnClick show the
    /// download dialog instead of loading.
    /// </summary>
    List<AssetBundleRequest> Bundles = new List<AssetBundleRequest>();

	void Start()
    {
        if (!BuildScenes.Instance.IsAssetBundleLevel(m_MVS.levelName))
            return;

        CheckAssetBundles();
	}

    /// <summary>
    /// Returns true only when the bundle is already cached; an empty name or an uncached bundle
    /// returns false. The request lives as a component on this object so it can be handed to the
    /// download dialog, and a cached one is destroyed at once so only pending downloads stay
    /// attached.
    /// </summary>
    bool CheckAssetBundle(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
            return false;

        AssetBundleRequest b = gameObject.AddComponent<AssetBundleRequest>();
        b.Initialize(levelName);

        if (!b.IsCached())
        {
            Bundles.Add(b);
            return false;
        }
        else
        {
            Destroy(b);
            return true;
        }
    }
    
    void CheckAssetBundles()
    {
        // Difficulty 1 and 2 each check their own four bundles; any other difficulty checks none,
        // so Bundles stays empty and the button keeps its play look.
        if(m_MVS.Difficulty == 1)
        {
            CheckAssetBundle(StringTable.Get(-1075542677));
            CheckAssetBundle(StringTable.Get(-1075542668));
            CheckAssetBundle(StringTable.Get(-1075542718));
            CheckAssetBundle(StringTable.Get(-1075542609));
        }
        else
        if (m_MVS.Difficulty == 2)
        {
            CheckAssetBundle(StringTable.Get(-1075542603));
            CheckAssetBundle(StringTable.Get(-1075542655));
            CheckAssetBundle(StringTable.Get(-1075542546));
            CheckAssetBundle(StringTable.Get(-1075542540));
        }

        if (Bundles.Count > 0)
            NotCached(true);
    }

    /// <summary>
    /// b true sets the yellow sprite and the DOWNLOAD label, false the green sprite and the PLAY
    /// label; either part is skipped when the child sprite or label is missing.
    /// </summary>
    void NotCached(bool b)
    {
        UISprite sprite = GetComponentInChildren<UISprite>();
        
        if (sprite)
            sprite.spriteName = (!b) ? "btn_green" : "btn_yellow";

        UILabel label = GetComponentInChildren<UILabel>();

        if (label)
            label.text = (!b) ? Language.Get("PLAY", "UI") : Language.Get("DOWNLOAD", "UI");
    }

	void OnClick()
    {
        if (Bundles.Count > 0)
        {
            ShowDownloadDialog();
            return;
        }

        LoadLevel();
    }

    void ShowDownloadDialog()
    {
        DownloadDialog dg = GUIManager.Instance.ShowDownloadDialog();

        if (dg == null)
            return;

        dg.OnClose += OnDownloadDialogClose;

        // Null entries are skipped, including destroyed components, which Unity compares equal to
        // null.
        for (int i = 0; i < Bundles.Count; i++)
        {
            if (Bundles[i] != null)
                dg.AddRequest(Bundles[i]);
        }
    }

    void OnDownloadDialogClose(DownloadDialog dg)
    {
        // Unsubscribes before anything else so this handler runs once per shown dialog, even on
        // the early return below.
        dg.OnClose -= OnDownloadDialogClose;

        // A dialog closed before all downloads finished only logs a warning, and the level is not
        // loaded.
        if (!dg.isDone)
        {
            Debug.LogWarning(StringTable.Get(-1075542502));
            return;
        }

        LoadLevel();
    }
    
	private void LoadLevel()
    {
		string empty = string.Empty;
		RaidManager.Instance._attackType = RaidManager.AttackType.REGULAR_PVP_BATTLE;
		// Reaching the daily limit only shows a message and loading goes on: with a limit of 3 and
		// 3 ships already defeated, the notice appears and the level still starts.
		if (GameManager.Instance.hostileShipsDefeatedTonight.Count >= GameManager.Instance.GetMaxActiveHostileShips)
		{
			empty = "YOUR VILLAGE CAN ONLY BE ATTACKED " + GameManager.Instance.GetMaxActiveHostileShips + " TIMES A DAY!";
			if (empty.Length > 0)
			{
				GUIManager.Instance.ShowImportantMessage(ref empty);
			}
		}
		// With no units the load stops only when there is no leader or the tutorial has not
		// reached PvP; a player with a leader who is past that step can go with zero population.
		if (UnitManager.Instance.GetCurrentPopulation(false) <= 0)
		{
			if (LeaderManager.Instance.Leader == CrewSkills.Books.None || !GameManager.Instance.HasTutorialReachedPVP())
			{
				empty = Language.Get("PVP_MSG_NO_UNITS", "GUI");
				if (empty.Length > 0)
				{
					GUIManager.Instance.ShowImportantMessage(ref empty);
				}
				return;
			}
		}
		GUIManager.Instance.CloseAllPanels(null);
		GUIManager.Instance.HideCurrentPanel();
		GUIManager.Instance.HideCurrentInGamePanel();
		// Any value other than "pve" loads a COLONY level; "pve" loads an EVIL_PIRATE_CAMP and
		// first records the map object's name as the last loaded pirate level, or an empty string
		// when m_MVS is null.
		if (this.colonySceneString != "pve")
		{
			int num = 3;
			int max = 5;
			switch (this.sceneDifficulty)
			{
			case eColonyDifficulty.EASY:
				num = 3;
				max = 3;
				break;
			case eColonyDifficulty.MEDIUM:
				num = 4;
				max = 4;
				break;
			case eColonyDifficulty.HARD:
				num = 5;
				max = 5;
				break;
			}
			UnityEngine.Random.Range(num, max);
			TutorialsManager.Instance.currentPvELevelID = this.colonyID;
			GameManager.Instance.StartLoadingLevel(m_MVS.levelName, LevelType.COLONY, string.Empty, this.targetName);
		}
		else
		{
			PirateEventCreator.LastLoadedEvilPirateLevel((!(this.m_MVS != null)) ? string.Empty : this.m_MVS.name);
			TutorialsManager.Instance.currentPvELevelID = this.colonyID;
			if (this.colonySceneID == -1)
			{
				GameManager.Instance.StartLoadingLevel(m_MVS.levelName, LevelType.EVIL_PIRATE_CAMP, string.Empty, this.targetName);
			}
			else
			{
				GameManager.Instance.StartLoadingLevel(m_MVS.levelName, LevelType.EVIL_PIRATE_CAMP, string.Empty, this.targetName);
			}
		}
		// For both level types, the difficulty and the server hash keyed by colonyID go to the
		// raid manager after loading has been started.
		RaidManager.Instance.m_Difficulty = this.sceneDifficulty;
		RaidManager.Instance.SetServerHash(this.colonyID);
		GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
		if (this.m_MVS != null)
		{
			MapVillageSpawn mapVillageSpawn = null;
			// Collects the level name of each unlock map that carries a MapVillageSpawn and skips
			// those without one, then passes the list to the game manager as the colonies unlocked
			// on conquering this one.
			List<string> list = new List<string>(this.m_MVS.UnlockMaps.Count);
			foreach (GameObject obj in this.m_MVS.UnlockMaps)
			{
				mapVillageSpawn = obj.GetComponent<MapVillageSpawn>();
				if (mapVillageSpawn != null)
				{
					list.Add(mapVillageSpawn.levelName);
				}
			}
			GameManager.Instance.SetColonyUnlocksOnConquer(list);
		}
	}
}
