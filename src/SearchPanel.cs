/*
 * Runs the search screen. The player picks gang or player search and enters a name; gang search
 * also takes a minimum glory and a show mode. OnClickSearchButton then sends one server request,
 * and PopulateResults builds at most 20 list rows from the reply. Only one request runs at a time:
 * _pendingRequest holds its handle, blocks new searches, and goes back to -1 when results are
 * listed or the panel is disabled. The last search type, name, threshold and mode live in static
 * fields, so Restore can replay the search on a new instance. CheckFriends sets each player row's
 * friend button and runs again whenever player glory updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SearchPanel : BaseTribePanel
{
	public enum eSearchType	{ NONE = 0, GANG = 1, PLAYER = 2, }
	/// <summary>
	/// In gang search CLANS lists every gang above the glory threshold, while PLAYERS also drops
	/// gangs with no free places.
	/// </summary>
	public enum ShowGangsMode	{ CLANS = 0, PLAYERS = 1 }
	
	/// <summary>
	/// Rows beyond this count are never created, however long the server list is.
	/// </summary>
	const int MAX_NUMBER_RESULTS = 20;
	
	/// <summary>
	/// These are static so they outlive the instance. searchedFor is written by SetSearchType and
	/// the name on each search, but glory and mode are written only when gang results arrive.
	/// </summary>
	private static eSearchType		searchedFor			= eSearchType.NONE;
	private static string			storedSearchName	= string.Empty;
	private static int				storedMinimumGlory	= 0;
	private static ShowGangsMode	storedOp			= ShowGangsMode.CLANS;
	
	public GameObject		_searchBanner;
	public GameObject		_searchInput;
	public GameObject		_typeSelect;
	public GameObject		_gangOptions;
	
	public GameObject		_backButton;
	public GameObject		_gangButton;
	public GameObject		_playerButton;
	public GameObject		_searchButton;
	public GameObject		_showGangsButton;
	public UILabel			_showGangsLabel;
	public GameObject		_minimumGloryButton;
	public UILabel			_minimumGloryLabel;
	public UIInput			_searchNameInput;
	public UILabel			_resultsLabel;
	
	public GameObject		_resultList;
	public UITable			_resultListTable;
	
	public DisplayRudder	_rudder;
	
	List<GameObject>		_results					= new List<GameObject>();
	/// <summary>
	/// -1 means no request is in flight.
	/// </summary>
	int						_pendingRequest				= -1;
	/// <summary>
	/// The mode shown on the toggle; it is copied into storedOp only when gang results are listed.
	/// </summary>
	ShowGangsMode			_cachedOp;
	
	/// <summary>
	/// Reset hides the type selector, so it is turned back on afterwards; the panel therefore opens
	/// on the gang-or-player choice.
	/// </summary>
	void Awake()
	{
		if(_gangButton)			{ UIEventListener.Get(_gangButton).onClick += OnClickButton; }
		if(_playerButton)		{ UIEventListener.Get(_playerButton).onClick += OnClickButton; }
		if(_backButton)			{ UIEventListener.Get(_backButton).onClick += OnClickButton; }
		if(_searchButton)		{ UIEventListener.Get(_searchButton).onClick += OnClickSearchButton; }
		if(_minimumGloryButton)	{ UIEventListener.Get(_minimumGloryButton).onClick += OnClickMinimumGloryButton; }
		if(_showGangsButton)	{ UIEventListener.Get(_showGangsButton).onClick += OnClickShowGangsButton; }
		
		if(GameManager.Instance) { GameManager.PlayerGloryUpdated += CheckFriends; }
		
		if(_rudder)
		{
			_rudder.Init(_rudder.gameObject);
		}
		
		Reset();
		
		NGUITools.SetActive(_typeSelect, true);
	}
	
	void OnDestroy()
	{
		if(_gangButton)			{ UIEventListener.Get(_gangButton).onClick -= OnClickButton; }
		if(_playerButton)		{ UIEventListener.Get(_playerButton).onClick -= OnClickButton; }
		if(_backButton)			{ UIEventListener.Get(_backButton).onClick -= OnClickButton; }
		if(_searchButton)		{ UIEventListener.Get(_searchButton).onClick -= OnClickSearchButton; }
		if(_minimumGloryButton)	{ UIEventListener.Get(_minimumGloryButton).onClick -= OnClickMinimumGloryButton; }
		if(_showGangsButton)	{ UIEventListener.Get(_showGangsButton).onClick -= OnClickShowGangsButton; }
		
		if(NetworkManager.Instance) { NetworkManager.Instance.CancelOfflineRequest(_pendingRequest); }
		
		if(GameManager.Instance) { GameManager.PlayerGloryUpdated -= CheckFriends; }
	}
	
	/// <summary>
	/// Clearing the handle here lets OnClickSearchButton run again when the panel comes back.
	/// </summary>
	void OnDisable()
	{
		if(NetworkManager.Instance)
		{
			NetworkManager.Instance.CancelOfflineRequest(_pendingRequest);
			_pendingRequest = -1;
		}
	}
	
	/// <summary>
	/// Passing null to OnClickMinimumGloryButton sets the label to "--" instead of stepping it.
	/// Every section is left hidden and old rows are destroyed, so callers turn on what they need.
	/// </summary>
	void Reset()
	{
		_searchNameInput.value = string.Empty;
		
		OnClickMinimumGloryButton(null);
		
		ResetOp(ShowGangsMode.CLANS);
		
		NGUITools.SetActive(_typeSelect, false);
		NGUITools.SetActive(_searchBanner, false);
		NGUITools.SetActive(_searchInput, false);
		NGUITools.SetActive(_gangOptions, false);
		
		ClearResults();
	}
	
	/// <summary>
	/// Order matters: SetSearchType calls Reset, which wipes the name, glory and mode, so the
	/// stored values are written back after it and only then is the search rerun. A stored glory of
	/// 0 shows as "--".
	/// </summary>
	public void Restore()
	{
		SetSearchType(searchedFor);
		_searchNameInput.value = storedSearchName;
		_minimumGloryLabel.text = storedMinimumGlory > 0 ? storedMinimumGlory.ToString() : "--";
		ResetOp(storedOp);
		
		OnClickSearchButton(null);
	}
	
	void OnClickButton(GameObject obj)
	{
		if(obj == _gangButton)		{ SetSearchType(eSearchType.GANG); }
		else if(obj == _playerButton){ SetSearchType(eSearchType.PLAYER); }
		else if(obj == _backButton)	{ SetSearchType(eSearchType.NONE); }
	}
	
	/// <summary>
	/// NONE shows only the type selector. Both search types show the banner and the name input, and
	/// GANG also shows the gang options and shifts the input 380 units to the right.
	/// </summary>
	public void SetSearchType(eSearchType searchType)
	{
		Reset();
		
		searchedFor = searchType;
		
		switch(searchType)
		{
			case eSearchType.PLAYER :
				NGUITools.SetActive(_searchBanner, true);
			
				NGUITools.SetActive(_searchInput, true);
			
				if(_searchInput)
				{
					_searchInput.transform.localPosition = Vector3.zero;
				}
			
				_resultsLabel.text = Language.Get("S_LABEL_TOP_CLANS");
				break;
				
			case eSearchType.GANG :
				NGUITools.SetActive(_searchBanner, true);
				
				NGUITools.SetActive(_searchInput, true);
				
				NGUITools.SetActive(_gangOptions, true);
				
				if(_searchInput)
				{
					_searchInput.transform.localPosition = new Vector3(380f, 0f, 0f);
				}
				
				_resultsLabel.text = Language.Get("S_LABEL_TOP_PLAYERS");
				break;
			case eSearchType.NONE :
				NGUITools.SetActive(_typeSelect, true);
				break;
		}
	}
	
	/// <summary>
	/// Each click steps the label through "--", 1000, 2000, 5000, 10000, 100000 and back to "--".
	/// The label text itself is the state, and PopulateResults later parses it with int.TryParse.
	/// Any text not in this list is left unchanged.
	/// </summary>
	void OnClickMinimumGloryButton(GameObject obj)
	{
		if(obj == null)
		{
			_minimumGloryLabel.text = "--";
			return;
		}
		
		switch(_minimumGloryLabel.text)
		{
			case "--":		_minimumGloryLabel.text = "1000";	break;
			case "1000":	_minimumGloryLabel.text = "2000";	break;
			case "2000":	_minimumGloryLabel.text = "5000";	break;
			case "5000":	_minimumGloryLabel.text = "10000";	break;
			case "10000":	_minimumGloryLabel.text = "100000";	break;
			case "100000":	_minimumGloryLabel.text = "--";		break;
		}
	}
	
	void OnClickShowGangsButton(GameObject obj)
	{
		switch(_cachedOp)
		{
			case ShowGangsMode.CLANS		: ResetOp(ShowGangsMode.PLAYERS);	break;
			case ShowGangsMode.PLAYERS	: ResetOp(ShowGangsMode.CLANS);	break;
		}
	}
	
	/// <summary>
	/// Sets the label and _cachedOp together, so the toggle text and the cached mode always agree.
	/// </summary>
	void ResetOp(ShowGangsMode mOp)
	{
		switch(mOp) {
			case ShowGangsMode.PLAYERS:	_showGangsLabel.text = Language.Get("S_LEADERBOARD_SHOW_PLAYERS");	break;
			case ShowGangsMode.CLANS:	_showGangsLabel.text = Language.Get("S_LEADERBOARD_SHOW_CLANS");		break;
		}
		
		_cachedOp = mOp;
	}

	/// <summary>
	/// The name is escaped with EscapeLQUERY before either request and URL-escaped again for gangs.
	/// Player names shorter than 3 characters once spaces are removed are refused, e.g. "a b"
	/// counts 2. While the request runs, old rows are cleared and the banner and gang options are
	/// hidden; with searchedFor NONE no request is sent, but the list is still cleared.
	/// </summary>
	void OnClickSearchButton(GameObject obj)
	{
		// Clicks are ignored while a request is pending.
		if(_pendingRequest != -1) return;

		storedSearchName	= _searchNameInput? _searchNameInput.value : string.Empty;
		storedSearchName	= NetworkManager.EscapeURL(storedSearchName);
		
		switch(searchedFor)
		{
			case eSearchType.GANG:
			{
				_pendingRequest	= NetworkManager.Instance.Send_Request(new PostRequest("Search?name=" + WWW.EscapeURL(storedSearchName), null, OnSearchResults, false));
				break;
			}
			case eSearchType.PLAYER:
			{
				int len			= storedSearchName.Replace(" ", string.Empty).Length;
				if(len < 3)
				{
					string error	= Language.Get("S_MINIMUM_CHARACTER_AMOUNT").Replace("%WORD", "3");
					GUIManager.Instance.ShowImportantMessage(ref error);
					return;
				}
				
				// Player search posts to the local player's profile path with the searched name in
				// the body.
				_pendingRequest	= NetworkManager.Instance.Send_Request(new PostRequest("Profiles/" + GameManager.Instance.GetPlayerId(), new Hashtable()
				{
					{ "name", storedSearchName }
				}, OnSearchPlayerResults, false));
				break;
			}
		}
		
		if(_rudder)
		{
			_rudder.SetActive(true);
		}
		
		NGUITools.SetActive(_searchBanner.gameObject, false);
		NGUITools.SetActive(_gangOptions.gameObject, false);
		
		ClearResults();
	}
	
	void OnSearchResults(string results)
	{
		// this == null is Unity's destroyed-object check, which catches a reply that arrives after
		// the panel is gone.
		if(this == null) { return; }
		
		JSONObject json = new JSONObject(results);
		List<TribeData> tribeResults = new List<TribeData>();
		ParseTribeResults(json, ref tribeResults);
		
		_resultsLabel.text = Language.Get("S_LABEL_SEARCH_RESULTS").Replace("%WORD", storedSearchName);
		
		PopulateResults(tribeResults);
	}
	
	void OnSearchPlayerResults(string results)
	{
		if(this == null) { return; }
		
		JSONObject json = new JSONObject(results);
		List<SearchResult> tribeResults = new List<SearchResult>();
		OnSearchPlayerResults(json, ref tribeResults);
		
		_resultsLabel.text = Language.Get("S_LABEL_SEARCH_RESULTS").Replace("%WORD", storedSearchName);
		
		PopulateResults(tribeResults);
	}
	
	/// <summary>
	/// Entries without a playerId are skipped; a missing name, clanId or glory becomes empty or 0,
	/// and rank is always 0. The player's name fills the clanName slot and the clan name fills
	/// displayTag, so RefreshGamerSlot's ClanNameLabel shows the player name. isHighlighted is true
	/// only when developer is above 1. A reply without a results container only logs, and the empty
	/// list later shows NO_RESULTS.
	/// </summary>
	void OnSearchPlayerResults(JSONObject json, ref List<SearchResult> searchResults)
	{
		int count = 0;
		
		if(json.HasField("results") && json["results"].isContainer)
		{
			count = json["results"].list.Count;
			
			for(int i=0; i<count; i++)
			{
				JSONObject player = json["results"].list[i];
				
				if(player == null || !player.HasField("playerId")) continue;

				searchResults.Add(new SearchResult(
															player["playerId"].str,
															0,
															player["name"]==null? string.Empty : player["name"].str,
															player["clanId"]==null? string.Empty : player["clanId"].str,
															player["glory"]==null? 0 : (int)player["glory"].n,
															player["developer"]!=null && player["developer"].n > 1,
															player["clanName"]==null? string.Empty : player["clanName"].str
															));
			}
		}
		else
		{
			Debug.LogWarning("response fail");
		}
	}
	
	
	/// <summary>
	/// Sorts by notoriety, highest first, then keeps a gang only if its notoriety is strictly above
	/// the threshold and, in PLAYERS mode, it has a free place; e.g. with threshold 1000, a gang at
	/// exactly 1000 is dropped. Glory and mode are committed to the static fields here, so Restore
	/// reuses what was on screen when the results came in.
	/// </summary>
	void PopulateResults(List<TribeData> tribeResults)
	{
		ClearResults();

		GameObject go;
		int add = 0;
		int.TryParse(_minimumGloryLabel.text, out storedMinimumGlory);	// handle "--" which returns 0 as well
		storedOp = _cachedOp;
		
		if(_rudder)
		{
			_rudder.SetActive(false);
		}
		
		if(Resources.Load("Components/TribeListItem") != null && _resultList != null && _resultList.transform != null)
		{
			tribeResults.Sort(SearchPanel.TribeDataSorter);
			
			foreach(TribeData result in tribeResults)
			{
				if(result.notoriety > storedMinimumGlory &&
					(_cachedOp == ShowGangsMode.CLANS || (result.members < result.MembersMax))  )
				{
					go = Instantiate(Resources.Load("Components/TribeListItem")) as GameObject;
					TribeListItem logo = go.GetComponent<TribeListItem>();
					SearchItem		search	= go.GetComponent<SearchItem>();
					NGUITools.SetActive(search._gangObject, true);
					NGUITools.SetActive(search._playerObject, false);
					
					if(go != null)
					{
						add++;
						
						go.transform.parent = _resultList.transform;
						go.transform.localPosition 	= Vector3.zero;
						go.transform.localScale 	= Vector3.one;

						if(logo)
						{
							UpdateTribeItem(result, logo);
							logo.TribeId = result.id;
							logo.parentPanel = this;
						}
						
						_results.Add(go);
					}
					
					if(add >= MAX_NUMBER_RESULTS)
					{
						_resultListTable.Reposition();
						break;
					}
				}
			}

			if(_resultListTable)
			{
				_resultListTable.Reposition();
			}
		}
		
		// This message also shows when the list item prefab or the result list is missing, since
		// no rows are added then.
		if(add == 0)
		{
			_resultsLabel.text = Language.Get("NO_RESULTS").Replace("%WORD", storedSearchName);
		}
		
		NGUITools.SetActive(_searchBanner.gameObject, true);
		NGUITools.SetActive(_gangOptions.gameObject, true);
		
		// Clearing the handle here re-enables the search button.
		_pendingRequest = -1;
	}
	
	/// <summary>
	/// Player results keep the server's order and get no glory filter. Each row switches to its
	/// player half, receives its id and hides its actions for the local player. CheckFriends runs
	/// once all rows exist, so every friend button gets a status. Unlike the gang path, the gang
	/// options stay hidden.
	/// </summary>
	void PopulateResults(List<SearchResult> tribeResults)
	{
		ClearResults();

		GameObject go;
		int add = 0;
		
		if(_rudder)
		{
			_rudder.SetActive(false);
		}
		
		if(Resources.Load("Components/TribeListItem") != null && _resultList != null && _resultList.transform != null)
		{
			foreach(SearchResult result in tribeResults)
			{
				go = Instantiate(Resources.Load("Components/TribeListItem")) as GameObject;
				
				TopListItem topSlot = go.GetComponent<TopListItem>();
				GangLogo	gangLogo = go.GetComponent<GangLogo>();
				SearchItem	search = go.GetComponent<SearchItem>();
				NGUITools.SetActive(search._gangObject, false);
				NGUITools.SetActive(search._playerObject, true);
				search.SetPlayerId(result.playerId);
				
				search.IsSelf(result.playerId == GameManager.Instance.GetPlayerId());
				
				if(go != null)
				{
					add++;
					
					go.transform.parent = _resultList.transform;
					go.transform.localPosition 	= Vector3.zero;
					go.transform.localScale 	= Vector3.one;

					if(topSlot && gangLogo)
					{
						RefreshGamerSlot(result, topSlot, gangLogo);
					}
					
					_results.Add(go);
				}
				
				if(add >= MAX_NUMBER_RESULTS)
				{
					_resultListTable.Reposition();
					break;
				}
			}

			if(_resultListTable)
			{
				_resultListTable.Reposition();
			}
		}
		
		if(add == 0)
		{
			_resultsLabel.text = Language.Get("NO_RESULTS").Replace("%WORD", storedSearchName);
		}
		
		CheckFriends();
		
		NGUITools.SetActive(_searchBanner.gameObject, true);
		
		_pendingRequest = -1;
	}
	
	/// <summary>
	/// Fills the row labels, passes the clan id to the gang logo, and shows the grey background for
	/// other players or the highlight background for the local player. The PlayerId set here is
	/// what CheckFriends keys on.
	/// </summary>
	void RefreshGamerSlot(SearchResult result, TopListItem logo, GangLogo gang)
	{
		if(logo == null) return;
		
		if(logo.ClanNameLabel)			{ logo.ClanNameLabel.text		= result.clanName; }
		if(logo.ClanNotorietyLabel)	{ logo.ClanNotorietyLabel.text	= result.notoriety.ToString(); }
		if(logo.ClanPositionLabel)		{ logo.ClanPositionLabel.text	= result.rank.ToString(); }
		
		logo.PlayerId = result.playerId;
		
		if(gang)	{ gang.SetID(result.clanId); }
		
		bool me = result.playerId == GameManager.Instance.GetPlayerId();
		
		if(logo.BGGrey)	{ NGUITools.SetActive(logo.BGGrey, !me); }
		if(logo.BGMe)		{ NGUITools.SetActive(logo.BGMe, me); }
	}
	
	/// <summary>
	/// A player found in GetLeaderStatistics gets REMOVE, one in friendRequestsSent gets PENDING,
	/// and anyone else gets ADD; the first match wins. Rows lacking a TopListItem or SearchItem, or
	/// with an empty PlayerId, are skipped.
	/// </summary>
	void CheckFriends()
	{
		foreach(GameObject node in _results)
		{
			TopListItem tListItem	= node.GetComponent<TopListItem>();
			SearchItem search		= node.GetComponent<SearchItem>();
			
			if(tListItem && search && !string.IsNullOrEmpty(tListItem.PlayerId))
			{
				if(GameManager.Instance.GetLeaderStatistics().Any(x => x.playerId.Equals(tListItem.PlayerId)))
				{
					search.Status = SearchItem.FriendStatus.REMOVE;
				}
				else if(GameManager.Instance.friendRequestsSent.Any(x=>x.playerId.Equals(tListItem.PlayerId)))
				{
					search.Status = SearchItem.FriendStatus.PENDING;
				}
				else
				{
					search.Status = SearchItem.FriendStatus.ADD;
				}
			}
		}
	}
	
	/// <summary>
	/// DestroyImmediate removes the rows in the same frame, so they are gone before new rows are
	/// parented under the list.
	/// </summary>
	void ClearResults()
	{
		for(int i=0; i<_results.Count; i++)
		{
			DestroyImmediate(_results[i]);
		}
		
		_results.Clear();
	}
	
	/// <summary>
	/// The reversed comparison gives descending order, highest notoriety first.
	/// </summary>
	static int TribeDataSorter(TribeData a, TribeData b)
	{
		return b.notoriety.CompareTo(a.notoriety);
	}
	
	struct SearchResult
	{
		public string	playerId;
		public int		rank;
		public string	clanName;
		public string	clanId;
		public int		notoriety;
		public bool		isHighlighted;
		public string	displayTag;
		
		public SearchResult(string playerId, int rank, string clanName, string clanId, int notoriety, bool isHighlighted, string displayTag)
		{
			this.playerId		= playerId;
			this.rank			= rank;
			this.clanName		= clanName;
			this.clanId			= clanId;
			this.notoriety		= notoriety;
			this.isHighlighted	= isHighlighted;
			this.displayTag		= displayTag;
			
			// displayTag is unescaped unless StringExtensions.IsNumber reports it as a number.
			if(!StringExtensions.IsNumber(this.displayTag))
			{
				this.displayTag = NetworkManager.UnEscapeURL(this.displayTag);
			}
		}
	}
}
