using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Screen with three rankings: global players, national players and tribes. On the player lists,
/// paging around the player's own rank costs rum on every page.
/// </summary>
public class TopLists : BaseTribePanel
{
	public enum TopListType
	{
		GLOBAL,
		NATIONAL,
		TRIBES
	}

	public TopListType SelectedCategory { get { return mCurrentType; } }
	public GameObject list;
	public UILabel notAvailableLabel;
	public UITable grid;
	public UIDraggablePanel dragPanel;
	public List<TopListSelection> CategoryButtons = new List<TopListSelection>();
	public DisplayRudder _rudder;

	private TopListType mCurrentType;

	// RequestHandle is transformed to int, and -1 corresponds to non valid id.
	private int mRequestHandle = -1;
	private int mRequestHandle2 = -1;

	// Pagination values
	private bool mHasFBSession = false;
	private int mCurrentPageStart;
	private int mCurrentPageEnd;

	private List<GameObject> mTopListElements = new List<GameObject>();

	/// <summary>
	/// One row of a player ranking. The playerIds "To be added" and "Space" are row markers, not
	/// real players, and ShowList turns them into separator prefabs.
	/// </summary>
	private struct sPlayer
	{
		public string playerId;
		public int position; // starts with index 1
		public string clanName;
		public string clanIcon;
		public int notoriety;
		public bool hasClan;
		public string mmr;

		public sPlayer(string playerId, int pos, string clanname, string icon, int notor, bool hasclan, string mmr)
		{
			this.playerId = playerId;
			position = pos;
			clanName = clanname;
			clanIcon = icon;
			notoriety = notor;
			hasClan = hasclan;
			this.mmr = mmr;

			// A non-numeric mmr is replaced by the network manager's fixed display string. Numeric
			// values are kept as they are.
			if(!this.mmr.IsNumber())
				this.mmr = NetworkManager.GetFixedPlayerMmrString(this.mmr);
		}
	}

	private List<sPlayer> playerList;
	private List<sPlayer> subList;
	private List<sPlayer> nationList;
	private List<BaseTribePanel.TribeData> tribeList;

	private int entryPoint = -1;

	private bool isInit = false;

	// Use this for initialization
	void Awake()
	{
		playerList = new List<sPlayer>();
		subList = new List<sPlayer>();
		nationList = new List<sPlayer>();
		tribeList = new List<BaseTribePanel.TribeData>();
		
		if(notAvailableLabel)
		{
			notAvailableLabel.text = Language.Get("LIGHTHOUSE_TOP_1");
			NGUITools.SetActive(notAvailableLabel.gameObject, !BuildingManager.Instance.HasLighthouse());
		}
		
		NGUITools.SetActive(list, true);
	}

	void Start()
	{
		HUDElement.HideElement(eHUDElement.BLACK_MARKET);
		HUDElement.HideElement(eHUDElement.CONSTRUCTION);
		HUDElement.HideElement(eHUDElement.TOPLIST);
		HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
		HUDElement.HideElement(eHUDElement.BATTLE_MENU);
		HUDElement.HideElement(eHUDElement.MAP);
		HUDElement.HideElement(eHUDElement.BATTLE_LOG);
		HUDElement.HideElement(eHUDElement.SETTINGS);
		HUDElement.HideElement(eHUDElement.CHAT);
		HUDElement.HideElement(eHUDElement.PEARL_SHOP);

		if(_rudder)
		{
			_rudder.Init(_rudder.gameObject);
		}
	}
	
	/// <summary>
	/// Cancel any queued request so its callback cannot run against this destroyed panel.
	/// </summary>
	void OnDestroy()
	{
		if(mRequestHandle != -1)
		{
			NetworkManager.Instance.CancelOfflineRequest(mRequestHandle);
			mRequestHandle = -1;
		}
		if(mRequestHandle2 != -1)
		{
			NetworkManager.Instance.CancelOfflineRequest(mRequestHandle2);
			mRequestHandle2 = -1;
		}

		// Start hid these HUD elements. Show each one again only if it is unlocked, so closing the
		// panel never reveals a locked feature.
		if(HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
			HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
		if(HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
		if(HUDElement.IsUnlocked(eHUDElement.TOPLIST))
			HUDElement.ShowElement(eHUDElement.TOPLIST);
		if(HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
			HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
			HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
		if(HUDElement.IsUnlocked(eHUDElement.MAP))
			HUDElement.ShowElement(eHUDElement.MAP);
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
			HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
		if(HUDElement.IsUnlocked(eHUDElement.SETTINGS))
			HUDElement.ShowElement(eHUDElement.SETTINGS);
		if(HUDElement.IsUnlocked(eHUDElement.CHAT))
			HUDElement.ShowElement(eHUDElement.CHAT);
		if(HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
			HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
	}
	
	/// <summary>
	/// Builds one prefab per playerList entry, in list order, under the grid. Every instance goes
	/// into mTopListElements so the next rebuild can destroy it.
	/// </summary>
	private void ShowList()
	{
		if(playerList != null && grid != null && grid.transform != null)
		{
			Object itemToRepeat1 = Resources.Load("UI/GUI/TopListSections/Prefabs/TopListRepeatablePrefab");
			Object itemToRepeat2 = Resources.Load("UI/GUI/TopListSections/Prefabs/TopListRepeatablePrefabMe");
			Object itemToRepeat3 = Resources.Load("UI/GUI/TopListSections/Prefabs/TopListRepeatableSeparator");

			foreach(sPlayer player in playerList)
			{
				// Marker row for a gap in the ranks between the top section and the page around
				// the player.
				if(player.playerId == "To be added")
				{
					if(itemToRepeat3!=null)
					{
						GameObject go  = Instantiate(itemToRepeat3) as GameObject;
						
						if(go!=null)
						{
							go.name = "TopListSeparatorImage";
							go.transform.parent = grid.transform;
							go.transform.localPosition = Vector3.zero;
							go.transform.localScale = Vector3.one;
							mTopListElements.Add(go);
							ToplistBrowse hold = go.GetComponent<ToplistBrowse>();
							if(hold)
							{
								hold.parentPanel = this;
							}
						}
					}
				}
				else if(player.playerId == "Space")
				{
					if(itemToRepeat2!=null)
					{
						GameObject go  = Instantiate(itemToRepeat2) as GameObject;
						
						if(go!=null)
						{
							go.name = "TopListSeparatorImage";
							go.transform.parent = grid.transform;
							go.transform.localPosition = Vector3.zero;
							go.transform.localScale = Vector3.one;
							mTopListElements.Add(go);
							ToplistBrowse hold = go.GetComponent<ToplistBrowse>();
							if(hold)
							{
								hold.parentPanel = this;
							}
						}
					}
				}
				else
				{
					if(itemToRepeat1 != null)
					{
						GameObject go = Instantiate(itemToRepeat1) as GameObject;
						if(go != null && go.transform != null)
						{
							go.transform.parent = grid.transform;
							go.transform.localPosition = Vector3.zero;
							go.transform.localScale = Vector3.one;
							// The clan icon and name come back asynchronously. The row may be
							// destroyed by a rebuild before the reply arrives, hence the null
							// check on go.
							if(player.clanIcon != string.Empty)
							{
								NetworkManager.Instance.Send_Request(new GetClan2(player.clanIcon, true, (response) =>
				                {
									if(go != null)
									{
										TopListItem hold = go.GetComponent<TopListItem>();
										if(hold)
										{
											hold.SetClanIcon(response);
											hold.SetClanDescription(Language.Get(response,Wanted.clanCache.ReadClanName(response)));
										}
									}
				                }));
							}
							else
							{
								TopListItem hold = go.GetComponent<TopListItem>();
								if(hold)
								{
									hold.ClanNameLabel.text = Language.Get("TRIBE_NONE", "Rafter");
									UISprite holdSprite = hold.ClanIcon;
									hold.ClanSymbol.alpha = hold.ClanEdge.alpha = holdSprite.alpha = 0.2f;
								}
							}
							
							mTopListElements.Add(go);
							
							TopListItem item = go.GetComponent<TopListItem>();
							if(item)
							{
								item.PlayerId = player.playerId;
								item.parentPanel = this;

								// Tribe lists pass -1, so their rows get no player rank.
								if(mCurrentType == TopListType.GLOBAL || mCurrentType == TopListType.NATIONAL)
									item.SetToplistData(player.hasClan,player.clanName,player.position);
								else
									item.SetToplistData(player.hasClan,player.clanName,-1);
									
								UpdatePlayerItem(player, item);
							}
						}
					}
				}
			}
		
			if(grid)
			{
				grid.Reposition();
			}
		}
	}
	
	void UpdatePlayerItem(sPlayer player, TopListItem item)
	{
		if(item == null)
			return;

		if(item.ClanNameLabel)
		{
			item.ClanNameLabel.text = player.clanName;
		}
		if(item.ClanNotorietyLabel)
		{
			item.ClanNotorietyLabel.text = player.notoriety.ToString();
		}
		if(item.ClanPositionLabel)
		{
			item.ClanPositionLabel.text = player.position.ToString();
		}
		
		bool isMe = player.playerId == GameManager.Instance.GetPlayerId();
		if(item.BGGrey)
		{
			NGUITools.SetActive(item.BGGrey, !isMe);
		}
		if(item.BGMe)
		{
			NGUITools.SetActive(item.BGMe, isMe);
		}
	}
	
	/// <summary>
	/// This is the core of the panel, it loads everything necessary for the toplist to be
	/// ready on display.
	/// </summary>
	/// <param name="a_tlType"> 
	/// This argument selects which toplist to show.
	/// 0 - Global toplist, 1 - Nacional toplist, 2 - Tribe ladder.
	/// </param>
	public void LoadData(TopListType a_tlType)
	{
		if(!isInit)
		{
			if(_rudder)
			{
				_rudder.Init(_rudder.gameObject);
				isInit = true;
			}
		}

		if(_rudder)
		{
			_rudder.SetActive(true,-10);
		}
		// Lighthouse not build? turn on the alert as well.
		if(notAvailableLabel)
			NGUITools.SetActive(notAvailableLabel.gameObject, !BuildingManager.Instance.HasLighthouse());

		mCurrentType = a_tlType;

		foreach(TopListSelection tlelement in CategoryButtons)
		{
			if(tlelement!=null)
				tlelement.Selected = tlelement.type == a_tlType;
		}
		
		// We need to start populating the Top List data.
		
		string myRequestString = "toplist-globaltop-player-id";
		switch(a_tlType)
		{
		case TopListType.GLOBAL:
			myRequestString = "toplist-globaltop-player-id";
			break;
		case TopListType.NATIONAL:
			myRequestString = "toplist-globaltop-player-id";
			break;
		default:
			break;
		}

		if(mRequestHandle2 != -1)
		{
				NetworkManager.Instance.CancelOfflineRequest(mRequestHandle2);
		}

		if(a_tlType == TopListType.TRIBES)
		{
			mRequestHandle2 = NetworkManager.Instance.Send_Request(new GetTopRequest("toplist-clans", 120, (response) => HandleTribes(response)));
		}
		else
		{
			// Asks for the top list from position 0 plus 20 entries near the player. "lat" tells
			// the server whether a lighthouse is built.
			mRequestHandle2 = NetworkManager.Instance.Send_Request(new GetTopRequest(myRequestString, GameManager.Instance.GetPlayerId(), 120,
                                                                              new System.Collections.Hashtable {
				                                                              {"top-pos", 0},
				                                                              {"near-before-pos", 20},
				                                                              {"lat", (BuildingManager.Instance.HasLighthouse()?"1":"0")}
                                   }, (response) => HandleBrowseGlobalResponse(response)));
		}
	}

	private void HandleBrowseGlobalResponse(string response)
	{
		// Unity's overloaded == returns true once the panel is destroyed, so a late callback stops
		// here.
		if(this == null)
			return;
		// Drop responses that are not for the request this panel is waiting on. In performance
		// boost mode the check is skipped.
		if(mRequestHandle2 != -1 && NetworkManager.Instance.m_LastRequestID != mRequestHandle2 && !NetworkManager.isPerformanceBoost)
		{
			return;
		}
		// If the value is the error message, do nothing
		if(response == NetworkManager.FAILED_RESULT)
		{
			return;
		}
		
		// First, clear it all
		playerList.Clear();
		subList.Clear();
		nationList.Clear();
		
		for(int i = 0; i<mTopListElements.Count; i++)
		{
			DestroyImmediate(mTopListElements[i]);
		}
		mTopListElements.Clear();
		
		JSONObject j1 = new JSONObject(response);
		
		if(j1.HasField("toplist"))
		{
			if(j1["toplist"].isContainer)
			{
				for(int i = 0; i < j1["toplist"].list.Count; i++)
				{
					JSONObject player = j1["toplist"].list[i];
					if(player != null && player.HasField("id"))
					{
						// Add the strings to the top list.
						sPlayer temp = new sPlayer(player["id"].str, i + 1, (player["clan-name"]==null)?string.Empty:player["clan-name"].str, (player["clan"]==null)?string.Empty:player["clan"].str, (player["notoriety"]==null)?0:(int)player["notoriety"].n, (player["has-clan"]!=null)&&(player["has-clan"].n > 1)?true:false, (player["mmr"]==null)?string.Empty:player["mmr"].str);
						nationList.Add(temp);
					}
				}
			}
		}
				
		int mainPlayerPos = -1;
		
		if(j1.HasField("near-before"))
		{
			// entryPoint is the player's absolute rank. It stays -1 or keeps its last value when
			// the field is absent.
			entryPoint = (int)j1["near-before"].n;
		}
		else
		{
			mainPlayerPos = -1;
		}
		
		if(j1.HasField("near"))
		{
			if(j1["near"].isContainer)
			{
				for(int i = 0; i < j1["near"].list.Count; i++)
				{
					JSONObject player = j1["near"].list[i];
					if(player != null && player.HasField("id"))
					{
						if(player["id"].str == GameManager.Instance.GetPlayerId())
						{
							mainPlayerPos = i;
						}

						// Add the strings to the nearby list.
						sPlayer temp = new sPlayer(player["id"].str, i + 1, (player["clan-name"]==null)?string.Empty:player["clan-name"].str, (player["clan"]==null)?string.Empty:player["clan"].str, (player["notoriety"]==null)?0:(int)player["notoriety"].n, (player["has-clan"]!=null)&&(player["has-clan"].n > 1)?true:false, (player["mmr"]==null)?string.Empty:player["mmr"].str);
						subList.Add(temp);
					}
				}
			}
		}

		if(_rudder)
		{
			_rudder.SetActive(false);
		}

		// Without a rank near the player, or in performance boost mode, only the top section is
		// shown and paging bounds are left unchanged.
		if(NetworkManager.isPerformanceBoost|| entryPoint == -1)
		{
			// If we are on performance boost (Wifi+3G or 3G connection)
			// Then we will only show the top positions.
			
			// Copy the selected elements and add them to the list
			foreach(sPlayer player in nationList)
			{
				this.playerList.Add(player);
			}
			ShowList();
			return;
		}
		else
		{
			// First we calculate the elements that came after the main player
			int amountAfter = subList.Count - (mainPlayerPos + 1);
			// Then we fix the positions of the nearby players relative to the main player
			for(int i = 0; i < subList.Count; ++i)
			{
				sPlayer holder = subList[i];
				holder.position = entryPoint + (i - mainPlayerPos);
				subList[i] = holder;
			}
			// If there are less than 5 elements after the player, we need to compensate
			if(amountAfter < 5)
			{
				// As such, The limit to which we can browse down is...
				mCurrentPageEnd = Mathf.Max(entryPoint + Mathf.Min(amountAfter, 2) , nationList.Count);
				// And our starting point would then be calculated from that end going backwards.
				mCurrentPageStart = Mathf.Max(0, mCurrentPageEnd - 4);
			}
			else
			{
				// We are at the limit top limit when browsing up
				mCurrentPageStart = Mathf.Max(0, entryPoint - 2);
				// and since we can view a lot browsing down, we calculate that from the
				// declared start.
				mCurrentPageEnd = Mathf.Max(mCurrentPageStart + 4, nationList.Count); 
			}

			// Cleared before FillMissingSpots, which otherwise returns early unless this is the
			// current request.
			mRequestHandle2 = -1;

			if(nationList.Count > 0)
			{
				FillMissingSpots();
			}
		}
	
		if(dragPanel != null)
		{
			dragPanel.ResetPosition();
		}
	}

	private void GetNationTopInPlace(string response, bool b)
	{
		mHasFBSession = false;
		
		mHasFBSession = FacebookCombo.isSessionValid();
		
		JSONObject j1 = new JSONObject(response);
		
		int onPacketCount =0 ;
		if(j1.HasField("nations") && j1["nations"].isContainer)
		{
			onPacketCount = j1["nations"].list.Count;
			for(int i = 0; i < onPacketCount; i++)
			{
				JSONObject player = j1["nations"].list[i];
				if(player != null && player.HasField("id"))
				{
					// Add the strings to the nearby list.
					sPlayer temp = new sPlayer(player["id"].str, 0, (player["clan-name"]==null)?string.Empty:player["clan-name"].str,(player["clan"]==null)?string.Empty:player["clan"].str, (player["notoriety"]==null)?0:(int)player["notoriety"].n, (player["has-clan"]!=null)&&(player["has-clan"].n > 1)?true:false, (player["mmr"]==null)?string.Empty:player["mmr"].str);
					subList.Add(temp);
				}
			}
		}
		else
		{
			Debug.LogWarning("Cannot find the nations list!");
		}
	}
	
	void FillMissingSpots()
	{
		if(mRequestHandle2 != -1 && NetworkManager.Instance.m_LastRequestID != mRequestHandle2)
		{
			return;
		}
		
		// First we copy the top players
		for(int i = 0; i < nationList.Count; ++i)
		{
			playerList.Add(nationList[i]);
		}
		
		// First near-list index considered. For example, 20 top entries and a page start of 15
		// give 6.
		int lowest = Mathf.Max(0, nationList.Count + 1 - mCurrentPageStart);

		for(int i = lowest; i < subList.Count; ++i)
		{
			// Only add a player if he is within the current page boundaries.
			// (Current page is all the players between mCurrentPageStart and mCurrentPageEnd)
			// UNLESS the player happens to be in the first rank list, in which case we have
			// already added it and we should not duplicate.
			sPlayer holderPlayer = subList[i];

			// Keep only ranks inside [start, end] that are not already in the top section, so no
			// player appears twice.
			if(holderPlayer.position > (mCurrentPageStart-1) && 
			   holderPlayer.position < (mCurrentPageEnd+1) && 
			   holderPlayer.position > nationList.Count)
			{
				playerList.Add(holderPlayer);
			}
		}
		
		// Add space between sections of toplist
		if(nationList.Count > 1 && playerList.Count > 1 && playerList.Count > nationList.Count)
		{
			sPlayer holder = playerList[nationList.Count];
			if(holder.position > (playerList[nationList.Count - 1].position + 1))
			{
				playerList.Insert(nationList.Count, new sPlayer("To be added", -1, string.Empty, string.Empty, -1, false, string.Empty));
			}
		}
		if(subList.Count > 0)
		{
			playerList.Add(new sPlayer("Space", -1, string.Empty, string.Empty, -1, false, string.Empty));
		}
		
		ShowList();
		// Close the request.
		mRequestHandle2 = -1;
	}
	
	/// <summary>
	/// Deducts the browse cost as soon as the player can pay it. When short of rum, shows the
	/// shortfall dialog and charges nothing.
	/// </summary>
	bool HasEnoughRum()
	{
		if(GameManager.Instance.GetTotalRum() < GameManager.Instance.ResourceCostBrowseToplist)
		{
			GUIManager.Instance.ShowNotEnoughRumDialog(GameManager.Instance.ResourceCostBrowseToplist - GameManager.Instance.GetTotalRum());
			return false;
		}
		else
		{
			GameManager.Instance.SpendRum(GameManager.Instance.ResourceCostBrowseToplist);
		}
		
		return true;
	}
	
	public void BrowseUpNearbyPlayers()
	{
		if(!HasEnoughRum())
			return;
		
		mRequestHandle2 = NetworkManager.Instance.Send_Request(new ShowRequest(string.Format("toplist-globaltop-player-id/{0}?before-pos={1}", GameManager.Instance.GetPlayerId() ,mCurrentPageStart), null, (response) => BrowseTop(response), false, 60));
	}
	
	/// <summary>
	/// Paging up: the new page ends just above the old start. For example, a start of 54 with 5
	/// results gives 49..53.
	/// </summary>
	void BrowseTop(string response)
	{
		if(this == null)
			return;
		if(mRequestHandle2 != -1 && NetworkManager.Instance.m_LastRequestID != mRequestHandle2)
		{
			return;
		}
		
		playerList.Clear();
		subList.Clear();
		
		for(int i = 0; i<mTopListElements.Count; i++)
		{
			DestroyImmediate(mTopListElements[i]);
		}
		mTopListElements.Clear();
		
		GetNationTopInPlace(response, false);
		
		if(subList.Count > 0)
		{
			// We are browsing/viewing this from the bottom up, so the start is the actual end
			// and then we go back
			mCurrentPageEnd = Mathf.Max(mCurrentPageStart - 1, nationList.Count);
			mCurrentPageStart = Mathf.Max(0, mCurrentPageEnd - (subList.Count - 1));
		}

		// The top end of the data we get from this is the only value that will matter
		// we need to then fix the positions of all the sub list items
		sPlayer holderPlayer;
		for(int i = 0; i<subList.Count; ++i)
		{
			holderPlayer = subList[i];
			holderPlayer.position = mCurrentPageStart + i;
			subList[i] = holderPlayer;
		}
		
		// Now all positions are correctly placed. We can repeat what we did in FillMissingSpots again
		mRequestHandle2 = -1;
		
		FillMissingSpots();
	}

	public void BrowseDownNearbyPlayers()
	{
		if(!HasEnoughRum())
			return;


		mRequestHandle2 = NetworkManager.Instance.Send_Request(new ShowRequest(string.Format("toplist-globaltop/{0}?after-pos={1}", GameManager.Instance.GetPlayerId() ,mCurrentPageEnd), null, (response) => BrowseDown(response), false, 60));
	}
	
	/// <summary>
	/// Paging down: the new page starts right after the old end. For example, an end of 58 with 5
	/// results gives 59..63.
	/// </summary>
	void BrowseDown(string response)
	{
		if(this == null)
			return;
		if(mRequestHandle2 != -1 && NetworkManager.Instance.m_LastRequestID != mRequestHandle2)
		{
			return;
		}
		
		subList.Clear();
		
		for(int i = 0; i<mTopListElements.Count; i++)
		{
			DestroyImmediate(mTopListElements[i]);
		}
		mTopListElements.Clear();
		
		GetNationTopInPlace(response, false);
		
		if(subList.Count > 0)
		{
			mCurrentPageStart = mCurrentPageEnd + 1;
			mCurrentPageEnd = mCurrentPageStart + subList.Count - 1;
			playerList.Clear();
		}
		else
		{
			// We seem to have reached the bottom here, so we should just restore our list and
			// move on.
			if( playerList[playerList.Count-1].position == -1)
			{
				playerList.RemoveAt(playerList.Count-1);
			}
			mRequestHandle2 = -1;
			ShowList();
			return;
		}
		
		// The top end of the data we get from this is the only value that will matter
		// we need to then fix the positions of all the sub list items
		sPlayer holderPlayer;
		for(int i = 0; i < subList.Count; ++i)
		{
			holderPlayer = subList[i];
			holderPlayer.position = mCurrentPageStart + i;
			subList[i] = holderPlayer;
		}
		
		// Now all positions are correctly placed. We can repeat what we did in FillMissingSpots again
		mRequestHandle2 = -1;
		
		FillMissingSpots();
	}

	internal override void OpenPlayerProfile(string playerId)
	{
		GUIManager.Instance.OpenProfile(playerId, PanelContainer.ContainerID.PLAYERPROFILE);
	}

	void HandleTribes(string response)
	{
		if(this == null)
			return;
		if(mRequestHandle2 != -1 && NetworkManager.Instance.m_LastRequestID != mRequestHandle2 && !NetworkManager.isPerformanceBoost)
		{
			return;
		}
		
		if(_rudder)
		{
			_rudder.SetActive(false);
		}

		tribeList.Clear();
		
		for(int i = 0; i<mTopListElements.Count; i++)
		{
			DestroyImmediate(mTopListElements[i]);
		}
		mTopListElements.Clear();
		
		JSONObject j1 = new JSONObject(response);

		ParseTribeResults(j1, ref tribeList);

		// Rank is assigned by descending notoriety, with 1 as the highest.
		tribeList.Sort((a,b) => b.notoriety.CompareTo(a.notoriety));
		for(int i = 0; i < tribeList.Count; ++i)
		{
			BaseTribePanel.TribeData item = tribeList[i];
			item.rank = i+1;
			tribeList[i] = item;
		}

		// Players without a clan have an empty ClanId and skip the extra lookup.
		if(GameManager.Instance.GetTribeId() != string.Empty)
		{
			NetworkManager.Instance.Send_Request(new GetClanRequest("clans/" + GameManager.Instance.GetTribeId(), null, (response2) => 
			                                                 { 
				JSONObject j2 = new JSONObject(response2);
				int position = j2["position"]==null?-1:(int)j2["position"].n;
				TribeData? playerClan = ParseTribe(j2["clan"], position);					
				HandlePlayerTribe(playerClan);
				
			}, false));
		}
		else
		{
			HandlePlayerTribe(null);
		}

		mRequestHandle2 = -1;
	}
	
	/// <summary>
	/// Shows at most the top 20 tribes. The player's own tribe is appended only when it ranks below
	/// 20, since otherwise it is already listed.
	/// </summary>
	void HandlePlayerTribe(TribeData? playerClan)
	{
		Object itemToRepeat = Resources.Load("UI/GUI/TopListSections/Prefabs/TopTribeListItem");
		if(itemToRepeat != null && playerList != null && grid != null && grid.transform != null)
		{
			int itemCount = 0;
			foreach(TribeData player in tribeList)
			{
				AddTribeItem(itemToRepeat, player);
				itemCount++;
				if(itemCount == 20)
				{
					break;
				}
			}
			
			if(playerClan != null && ((TribeData)playerClan).rank > 20)
			{
				AddTribeItem(itemToRepeat,((TribeData)playerClan));
			}
			
			if(grid)
			{
				grid.Reposition();
			}
		}
	}
	
	void AddTribeItem(Object itemToRepeat, TribeData player)
	{
		GameObject go  = (GameObject)Instantiate(itemToRepeat);
		if(go != null && grid != null)
		{
			go.transform.parent = grid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			TribeListItem item = go.GetComponent<TribeListItem>();
			if(item)
			{
				UpdateTribeItem(player, item);
				item.TribeId = player.id;
				item.parentPanel = this;
			}
			
			mTopListElements.Add(go);
			
			item.Init(player.rank);
		}
	}
}
