/*
 * Runs the clan screen. It has three views (search results, clan info and player info) that share
 * one panel and switch with NGUITools.SetActive. Most steps send a network request, and a callback
 * turns the JSON reply into list rows, labels and emblem colours. Callbacks start with a `this ==
 * null` check, so a reply that arrives after the panel is destroyed does nothing. Two request-id
 * fields use -1 to mean nothing is pending. Clan-info refreshes and the InitSearchNotification
 * coroutine poll these ids. The ids also let the panel cancel a pending request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GangSearch : BaseTribePanel
{
	public GameObject memberList;

	public GameObject resultList;

	public GameObject tribeInfo;

	public GameObject playerInfo;

	public GameObject search;

	public GameObject playerBackButton;

	public GameObject tribeBackButton;

	public GameObject infoJoinButton;

	public UISprite infoJoinButtonSprite;

	public UILabel infoJoinButtonLabel;

	public UIButton infoJoinButtonBtn;

	public DisplayRudder rudderScript;

	public GameObject rudderPosition;

	public GameObject showSearchButton;

	public GameObject searchButton;

	public UIInput searchInput;

	public UILabel searchLabel;

	public UILabel SearchResultsLabel;

	public UILabel clanName;

	public UILabel clanDescription;

	public UISprite clanBGLeft;

	public UISprite clanBGRight;

	public UISprite clanBGCenter;

	public UISprite clanIcon;

	public UISprite clanEdge;

	public UISprite clanSymbol;

	public UILabel memberLabel;

	public UILabel notorietyAmountLabel;

	public UILabel notorietyRequirementLabel;

	public UILabel requestTypeLabel;

	public GameObject approveButton;

	public GameObject declineButton;

	public GameObject visitButton;

	public GameObject playerTribe;

	public UILabel playerClanName;

	public UILabel playerRankLabel;

	public UISprite playerClanBGLeft;

	public UISprite playerClanBGRight;

	public UISprite playerClanBGCenter;

	public UISprite playerClanIcon;

	public UISprite playerClanEdge;

	public UISprite playerClanSymbol;

	public UILabel playerText;

	public UILabel playerLevel;

	public UILabel playerNotoriety;

	public UILabel leaderText;

	public UISprite leaderIcon;

	/// <summary>
	/// The most result rows RepopulateResults builds for one reply. Any further clans in the reply
	/// are dropped.
	/// </summary>
	private int _resultsCount = 20;

	private string _lastQueriedName = string.Empty;

	/// <summary>
	/// Id of the pending approve request, or -1. The back button and OnDestroy cancel it, and
	/// OnRequestRemoveMemberDone resets it to -1.
	/// </summary>
	private int _lastQueriedTribeRequestId = -1;

	/// <summary>
	/// Id of the pending GangInfoRequest for the local player, or -1. SQ_GetMyGangId_Callback
	/// resets it, and InitSearchNotification waits until it is -1.
	/// </summary>
	private int _lastQueriedPlayerInfoRequestId = -1;

	private UITable m_memberTable;

	private UITable m_searchTable;

	private GameObject m_notificationRef;

	/// <summary>
	/// Cached once so the coroutine's 0.2 s polling loop does not create a new wait object on every
	/// pass.
	/// </summary>
	private WaitForSeconds m_waitInterval = new WaitForSeconds(0.2f);

	private UILabel m_notificationCountLabel;

	private string _selectedGang = string.Empty;

	private string _selectedPlayer = string.Empty;

	private List<GameObject> m_resultObjList = new List<GameObject>();

	private List<GameObject> m_memberObjList = new List<GameObject>();

	private int _matchImgIndex = 1;

	/// <summary>
	/// Member count of the clan last loaded by OnClanProfileDone. Applicant rows and the join
	/// button check it against the 50-member cap.
	/// </summary>
	private int _generatedMemberCount;

	/// <summary>
	/// Notoriety the shown clan asks for. It is reset to 0 on every clan load, and
	/// InitSearchNotification compares it with the player's own notoriety.
	/// </summary>
	private int _requiredNotoriety;

	/// <summary>
	/// True while the rudder spinner is shown. Whichever reply arrives first hides it and clears
	/// the flag, so it is never hidden twice.
	/// </summary>
	private bool m_ShowRudder;

	private BaseTribePanel.EmblemColor _bgColor = BaseTribePanel.EmblemColor.DarkBlue;

	private BaseTribePanel.EmblemColor _borderColor = BaseTribePanel.EmblemColor.LightGreen;

	private List<BaseTribePanel.TribeData> _results;

	/// <summary>
	/// Stops OnEnable from sending a second pending-applications request while one is in flight.
	/// OnDisable clears it, and so does a reply that holds a list container.
	/// </summary>
	private bool m_freshOnEnable;

	/// <summary>
	/// Makes sure only one InitSearchNotification coroutine runs at a time. The coroutine clears it
	/// when it ends.
	/// </summary>
	private bool m_lastPendingHasOnOpenBeenCalled;

	/// <summary>
	/// Builds the results list, wires every button, and sets the search input limit to 24
	/// characters. It then opens the search view, which also sends the first search. Last, it asks
	/// the server for the player's clan id so GameManager's copy matches the server.
	/// </summary>
	private void Awake()
	{
		_results = new List<BaseTribePanel.TribeData>();
		// Every reference is checked because any inspector slot may be empty. OnDestroy removes
		// the same handlers under the same checks.
		if ((bool)tribeBackButton)
		{
			UIEventListener.Get(tribeBackButton).onClick += OnTribeBackButtonClicked;
		}
		if ((bool)playerBackButton)
		{
			UIEventListener.Get(playerBackButton).onClick += OnPlayerBackButtonClicked;
		}
		if ((bool)memberList)
		{
			m_memberTable = memberList.GetComponent<UITable>();
		}
		if ((bool)resultList)
		{
			m_searchTable = resultList.GetComponent<UITable>();
		}
		if ((bool)infoJoinButton)
		{
			UIEventListener.Get(infoJoinButton).onClick += OnInfoJoinButtonClicked;
			NGUITools.SetActive(infoJoinButton, false);
		}
		if ((bool)showSearchButton)
		{
			UIEventListener.Get(showSearchButton).onClick += OnPanelOpenCb;
		}
		if ((bool)searchButton)
		{
			UIEventListener.Get(searchButton).onClick += OnSearchButton;
		}
		if ((bool)searchInput)
		{
			searchInput.characterLimit = 24;
			EventDelegate.Add(searchInput.onChange, NetworkManager.RemoveSpecialCharacters);
		}
		if ((bool)rudderScript)
		{
			// The spinner attaches to rudderPosition when one is set, and to this panel's own
			// object otherwise.
			if ((bool)rudderPosition)
			{
				rudderScript.Init(rudderPosition);
			}
			else
			{
				rudderScript.Init(base.gameObject);
			}
		}
		OnPanelOpenCb();
		_lastQueriedPlayerInfoRequestId = NetworkManager.Instance.Send_Request(new GangInfoRequest(GameManager.Instance.GetPlayerId(), false, SQ_GetMyGangId_Callback));
	}

	/// <summary>
	/// Finds the notification label inside the current in-game window by a looked-up child name,
	/// then sets its first text. After that it subscribes to clan-id changes, and OnDestroy removes
	/// that subscription.
	/// </summary>
	private void Start()
	{
		Transform transform = GUIManager.Instance.GetCurrentInGameWindow().transform;
		if ((bool)transform)
		{
			Transform transform2 = transform.FindChild(StringTable.LookupString(-1075490365));
			if (transform2 != null)
			{
				m_notificationRef = transform2.gameObject;
			}
			// Stays null when the child is missing. UpdateNotificationLabel then does nothing.
			m_notificationCountLabel = ((!(transform2 != null)) ? null : transform2.GetComponent<UILabel>());
			if ((bool)m_notificationCountLabel)
			{
				m_notificationCountLabel.text = Language.Get(StringTable.LookupString(-1075490242), StringTable.LookupString(-1075474334));
			}
		}
		GameManager.onMyTribeLoaded += OnGangIdChanged;
	}

	/// <summary>
	/// Acts only when the clan id really differs from the last one seen. It then calls OnEnable to
	/// refresh pending applications, which sends nothing while m_freshOnEnable is still set.
	/// </summary>
	private void OnGangIdChanged()
	{
		if (GameManager.Instance != null && _lastQueriedName != GameManager.Instance.GetTribeId())
		{
			_lastQueriedName = GameManager.Instance.GetTribeId();
			OnEnable();
		}
	}

	/// <summary>
	/// Asks the server for pending clan applications once for each time the panel is enabled.
	/// OnGetPendingDone stores the result in BaseTribePanel.PendingApprovalGangID.
	/// </summary>
	private void OnEnable()
	{
		if (!m_freshOnEnable)
		{
			m_freshOnEnable = true;
			Debug.Log(StringTable.LookupString(-1075490296));
			NetworkManager.Instance.Send_Request(new PostRequest(StringTable.LookupString(-1075452535), null, OnGetPendingDone, false));
		}
	}

	private void OnDisable()
	{
		m_freshOnEnable = false;
	}

	/// <summary>
	/// Clears PendingApprovalGangID, then walks the reply's list of clans. If a clan's applicant
	/// list contains the local player's id, that clan's id is stored. If several match, the last
	/// one wins.
	/// </summary>
	private void OnGetPendingDone(string obj)
	{
		if (!(this == null))
		{
			Debug.Log(StringTable.LookupString(-1075490196));
			BaseTribePanel.PendingApprovalGangID = string.Empty;
			JSONObject jSONObject = new JSONObject(obj);
			JSONObject field = jSONObject.GetField(StringTable.LookupString(-1075478352));
			// With a missing or non-container list this returns early. m_freshOnEnable then stays
			// set until OnDisable.
			if (field == null || !field.isContainer)
			{
				return;
			}
			JSONObject jSONObject2 = null;
			JSONObject jSONObject3 = null;
			// Entries with no applicant container or no string id are skipped, not treated as
			// errors.
			for (int i = 0; i < field.list.Count; i++)
			{
				jSONObject2 = field.list[i];
				if (jSONObject2 == null)
				{
					continue;
				}
				jSONObject3 = jSONObject2.GetField(StringTable.LookupString(-1075499618));
				if (jSONObject3 == null || !jSONObject3.isContainer)
				{
					continue;
				}
				JSONObject field2 = jSONObject2.GetField(StringTable.LookupString(-1075472192));
				if (field2 == null || !field2.IsString)
				{
					continue;
				}
				foreach (JSONObject item in jSONObject3.list)
				{
					if (item == null)
					{
						continue;
					}
					JSONObject field3 = item.GetField(StringTable.LookupString(-1075474902));
					if (field3 != null && field3.IsString && field3.str == GameManager.Instance.GetPlayerId())
					{
						Debug.Log(StringTable.LookupString(-1075490186));
						BaseTribePanel.PendingApprovalGangID = field2.str;
					}
				}
			}
			m_freshOnEnable = false;
		}
	}

	/// <summary>
	/// Unhooks the clan-id event and the button listeners, and cancels any pending approve request
	/// so its callback never runs for this panel.
	/// </summary>
	private void OnDestroy()
	{
		GameManager.onMyTribeLoaded -= OnGangIdChanged;
		if (_lastQueriedTribeRequestId != -1)
		{
			NetworkManager.Instance.CancelOfflineRequest(_lastQueriedTribeRequestId);
			_lastQueriedTribeRequestId = -1;
		}
		if ((bool)tribeBackButton)
		{
			UIEventListener.Get(tribeBackButton).onClick -= OnTribeBackButtonClicked;
		}
		if ((bool)playerBackButton)
		{
			UIEventListener.Get(playerBackButton).onClick -= OnPlayerBackButtonClicked;
		}
		if ((bool)infoJoinButton)
		{
			UIEventListener.Get(infoJoinButton).onClick -= OnInfoJoinButtonClicked;
		}
		if ((bool)showSearchButton)
		{
			UIEventListener.Get(showSearchButton).onClick -= OnPanelOpenCb;
		}
		if ((bool)searchButton)
		{
			UIEventListener.Get(searchButton).onClick -= OnSearchButton;
		}
	}

	/// <summary>
	/// Picks between two localized texts depending on whether the player belongs to a clan. A
	/// missing label is ignored.
	/// </summary>
	private void UpdateNotificationLabel()
	{
		if ((bool)m_notificationCountLabel)
		{
			if (GameManager.Instance.GetTribeId() != string.Empty)
			{
				m_notificationCountLabel.text = Language.Get(StringTable.LookupString(-1075490144), StringTable.LookupString(-1075472992));
			}
			else
			{
				m_notificationCountLabel.text = Language.Get(StringTable.LookupString(-1075490128), StringTable.LookupString(-1075472992));
			}
		}
	}

	/// <summary>
	/// The info join button only works once a clan is selected. ApplyToTribe then decides whether
	/// the click means apply or leave.
	/// </summary>
	private void OnInfoJoinButtonClicked(GameObject obj)
	{
		if (!string.IsNullOrEmpty(_selectedGang))
		{
			ApplyToTribe(_selectedGang);
		}
	}

	/// <summary>
	/// If the player is already in a clan, this leaves that clan only when gangId is the same one.
	/// For any other clan it records the event and stops. A player with no clan sends an apply
	/// action, a JSON object with the action and the player id. OnApplyDone then opens the clan it
	/// reports.
	/// </summary>
	internal override void ApplyToTribe(string gangId)
	{
		if (GameManager.Instance.GetTribeId() != string.Empty)
		{
			if (gangId != GameManager.Instance.GetTribeId())
			{
				EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));
				return;
			}
			EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));
			GameManager.Instance.LeaveGang(gangId);
			UpdateNotificationLabel();
		}
		else
		{
			EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Apply));
			JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
			jSONObject.AddField(StringTable.LookupString(-1075478329), StringTable.LookupString(-1075490716));
			jSONObject.AddField(StringTable.LookupString(-1075478232), GameManager.Instance.GetPlayerId());
			// The action JSON goes into the request's form table as one printed string under a
			// single looked-up key. The other action methods here build their requests the same
			// way.
			NetworkManager.Instance.Send_Request(new GangActionRequest(gangId, new Hashtable
			{
				{
					StringTable.LookupString(-1075474340),
					jSONObject.Print()
				}
			}, OnApplyDone, false));
		}
	}

	/// <summary>
	/// Switches to the clan-info view for gangId and starts the spinner. It refreshes the player's
	/// own clan id so join and leave checks in OnClanProfileDone are current. Then it loads the
	/// clan profile, and OnClanProfileDone fills the view and hides the spinner.
	/// </summary>
	internal override void ShowTribeInfo(string gangId, bool showBackButton)
	{
		_selectedGang = gangId;
		_lastQueriedPlayerInfoRequestId = NetworkManager.Instance.Send_Request(new GangInfoRequest(GameManager.Instance.GetPlayerId(), false, SQ_GetMyGangId_Callback));
		if ((bool)tribeInfo)
		{
			NGUITools.SetActive(tribeInfo, true);
		}
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)search)
		{
			NGUITools.SetActive(search, false);
		}
		if ((bool)tribeBackButton)
		{
			NGUITools.SetActive(tribeBackButton, showBackButton);
		}
		if ((bool)rudderScript)
		{
			rudderScript.SetActive(true, 20);
			m_ShowRudder = true;
		}
		NetworkManager.Instance.Send_Request(new GetTribeRequest(gangId, false, OnClanProfileDone));
	}

	/// <summary>
	/// Rebuilds the member table from memberResults in the order given. Applicant rows and member
	/// rows come from different prefabs. DestroyImmediate removes the old rows at once, so the
	/// final Reposition lays out only the new ones.
	/// </summary>
	private void RepopulateConnections(ref List<MemberEntry> memberResults)
	{
		for (int i = 0; i < m_memberObjList.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(m_memberObjList[i]);
		}
		m_memberObjList.Clear();
		// Only member rows are numbered, starting at 1. Applicants sorted in front do not shift
		// the numbers, so the member with the most glory always shows 1.
		int num = 1;
		foreach (MemberEntry memberResult in memberResults)
		{
			GameObject gameObject = null;
			if (memberResult.isApplicant)
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(StringTable.LookupString(-1075490564)));
			}
			else
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(StringTable.LookupString(-1075490599)));
			}
			// A prefab that fails to instantiate is skipped, and no row is recorded for it.
			if (!(gameObject != null))
			{
				continue;
			}
			Transform transform = gameObject.transform;
			transform.parent = memberList.transform;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			if (memberResult.isApplicant)
			{
				TribeApplicationPanel component = gameObject.GetComponent<TribeApplicationPanel>();
				if ((bool)component)
				{
					component.PlayerId = memberResult.playerId;
					component.requestId = memberResult.playerId;
					component.ParentPanel = this;
					component.NameLabel.text = memberResult.memberName;
					component.GloryLabel.text = memberResult.glory.ToString();
					component.LevelLabel.text = Language.Get(StringTable.LookupString(-1075466712), StringTable.LookupString(-1075474334)).Replace(StringTable.LookupString(-1075472929), memberResult.level.ToString());
					// The player's own application gets a preview row. For other applicants,
					// approve is allowed only while the clan has 50 or fewer members. With 50
					// members it is allowed; with 51 it is not.
					if (memberResult.playerId == GameManager.Instance.GetPlayerId())
					{
						component.SetPlayerInfoModeEnabled();
					}
					else
					{
						component.SetOtherInfoModeEnabled(_generatedMemberCount <= 50);
					}
				}
			}
			else
			{
				TribeMemberPanel component2 = gameObject.GetComponent<TribeMemberPanel>();
				if ((bool)component2)
				{
					component2.PlayerId = memberResult.playerId;
					component2.ParentPanel = this;
					component2.NameLabel.text = memberResult.memberName;
					component2.PositionLabel.text = num.ToString();
					num++;
					component2.RankLabel.text = Language.Get(memberResult.rankKey, StringTable.LookupString(-1075472992));
					component2.NotorietyLabel.text = memberResult.glory.ToString();
					component2.LevelLabel.text = Language.Get(StringTable.LookupString(-1075466712), StringTable.LookupString(-1075474334)).Replace(StringTable.LookupString(-1075472929), memberResult.level.ToString());
				}
			}
			m_memberObjList.Add(gameObject);
		}
		// Reposition lays out the table once, after all rows are added, rather than once per row.
		m_memberTable.Reposition();
	}

	/// <summary>
	/// Cancels any pending approve request, goes back to the search view and clears the selection.
	/// The search table is then repositioned because it was inactive while the clan view was open.
	/// </summary>
	private void OnTribeBackButtonClicked(GameObject obj)
	{
		if (_lastQueriedTribeRequestId != -1)
		{
			NetworkManager.Instance.CancelOfflineRequest(_lastQueriedTribeRequestId);
			_lastQueriedTribeRequestId = -1;
		}
		if ((bool)tribeInfo)
		{
			NGUITools.SetActive(tribeInfo, false);
		}
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)search)
		{
			NGUITools.SetActive(search, true);
		}
		_selectedGang = string.Empty;
		m_searchTable.Reposition();
	}

	/// <summary>
	/// Sends a join action for playerId to the selected clan. A list row is removed at once;
	/// without a row, the player's profile is reopened.
	/// </summary>
	private void JoinPlayerAsFriend(string playerId, GameObject scrollListObj)
	{
		EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Join));
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField(StringTable.LookupString(-1075478329), StringTable.LookupString(-1075490371));
		jSONObject.AddField(StringTable.LookupString(-1075478232), playerId);
		NetworkManager.Instance.Send_Request(new GangActionRequest(_selectedGang, new Hashtable
		{
			{
				StringTable.LookupString(-1075474340),
				jSONObject.Print()
			}
		}, null, false));
		if (scrollListObj != null)
		{
			m_memberObjList.Remove(scrollListObj);
			UnityEngine.Object.DestroyImmediate(scrollListObj);
			m_memberTable.Reposition();
		}
		else
		{
			OpenPlayerProfile(_selectedPlayer);
		}
	}

	/// <summary>
	/// Packs the tribe id, the button and this panel into an ApplyContext so its callback has them
	/// when the clan-detail request returns. The request URL ends with the given tribe id.
	/// </summary>
	internal override void LoadTribeDetail(string tribeId, GameObject actionButton)
	{
		ApplyContext applyContext = new ApplyContext();
		applyContext.tribeId = tribeId;
		applyContext.actionButton = actionButton;
		applyContext.owner = this;
		NetworkManager.Instance.Send_Request(new PostRequest(StringTable.LookupString(-1075490474) + tribeId, null, applyContext.OnTribeDetailLoaded, false));
	}

	/// <summary>
	/// Builds a three-string localized OK dialog and shows it through GUIManager.
	/// </summary>
	private void ShowRemoveFriendDialog()
	{
		string text = Language.Get(StringTable.LookupString(-1075490420), StringTable.LookupString(-1075472992));
		string text2 = Language.Get(StringTable.LookupString(-1075490791), StringTable.LookupString(-1075472992));
		string titleKey = Language.Get(StringTable.LookupString(-1075490404), StringTable.LookupString(-1075472841));
		GUIManager.Instance.ShowOkDialog(text, text2, titleKey, null, null, 4);
	}

	/// <summary>
	/// Opening a profile is handed to GUIManager's player-profile container, which owns that panel.
	/// </summary>
	internal override void OpenPlayerProfile(string playerId)
	{
		GUIManager.Instance.OpenProfile(playerId, PanelContainer.ContainerID.PLAYERPROFILE);
	}

	/// <summary>
	/// Sends the decline action for playerId. Called from a list row, it removes the row at once
	/// and reloads the player's own clan when the server answers. Called without a row, it sends
	/// the request and reopens the selected player's profile.
	/// </summary>
	internal override void DeclineMember(string playerId, GameObject scrollListObj)
	{
		EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField(StringTable.LookupString(-1075478329), StringTable.LookupString(-1075490489));
		jSONObject.AddField(StringTable.LookupString(-1075478232), playerId);
		if (scrollListObj != null)
		{
			m_memberObjList.Remove(scrollListObj);
			UnityEngine.Object.DestroyImmediate(scrollListObj);
			m_memberTable.Reposition();
			NetworkManager.Instance.Send_Request(new GangActionRequest(_selectedGang, new Hashtable
			{
				{
					StringTable.LookupString(-1075474340),
					jSONObject.Print()
				}
			}, OnRemoveMemberDone, false));
		}
		else
		{
			NetworkManager.Instance.Send_Request(new GangActionRequest(_selectedGang, new Hashtable
			{
				{
					StringTable.LookupString(-1075474340),
					jSONObject.Print()
				}
			}, null, false));
			OpenPlayerProfile(_selectedPlayer);
		}
	}

	/// <summary>
	/// Withdraws the player's application to the selected clan (his own applicant row's cancel).
	/// </summary>
	internal override void OnCancelJoinRequest(string playerId, GameObject scrollListObj)
	{
		CancelApplication(playerId, _selectedGang, scrollListObj);
	}

	/// <summary>
	/// Reloads the local player's own clan, not _selectedGang, and keeps the back button visible.
	/// </summary>
	private void OnRemoveMemberDone(string response)
	{
		if (!(this == null))
		{
			ShowTribeInfo(GameManager.Instance.GetTribeId(), true);
		}
	}

	/// <summary>
	/// Goes back from the player view to the clan view, which still holds the last clan loaded.
	/// </summary>
	private void OnPlayerBackButtonClicked(GameObject obj)
	{
		if ((bool)tribeInfo)
		{
			NGUITools.SetActive(tribeInfo, true);
		}
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)search)
		{
			NGUITools.SetActive(search, false);
		}
	}

	/// <summary>
	/// Sends the applicant action for playerId. With a list row, the row is removed at once and the
	/// request id is kept so the back button or OnDestroy can cancel it. Without a row, no reply is
	/// handled.
	/// </summary>
	internal override void ApproveApplicant(string playerId, GameObject scrollListObj)
	{
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		jSONObject.AddField(StringTable.LookupString(-1075478329), StringTable.LookupString(-1075490489));
		jSONObject.AddField(StringTable.LookupString(-1075478232), playerId);
		if (scrollListObj != null)
		{
			m_memberObjList.Remove(scrollListObj);
			UnityEngine.Object.DestroyImmediate(scrollListObj);
			m_memberTable.Reposition();
			_lastQueriedTribeRequestId = NetworkManager.Instance.Send_Request(new GangActionRequest(_selectedGang, new Hashtable
			{
				{
					StringTable.LookupString(-1075474340),
					jSONObject.Print()
				}
			}, OnRequestRemoveMemberDone, false));
		}
		else
		{
			NetworkManager.Instance.Send_Request(new GangActionRequest(_selectedGang, new Hashtable
			{
				{
					StringTable.LookupString(-1075474340),
					jSONObject.Print()
				}
			}, null, false));
		}
	}

	/// <summary>
	/// Clears the stored id. The clan is reloaded only if the clan view is still open, so a reply
	/// that arrives after the user has left does not switch views.
	/// </summary>
	private void OnRequestRemoveMemberDone(string response)
	{
		if (!(this == null))
		{
			_lastQueriedTribeRequestId = -1;
			if (tribeInfo.activeSelf)
			{
				ShowTribeInfo(_selectedGang, true);
			}
		}
	}

	/// <summary>
	/// Resets to the search view and shows the spinner. Whatever text is in the search label is
	/// sent as a search, so an empty label still loads a list. Awake calls this, and so does the
	/// show-search button.
	/// </summary>
	private void OnPanelOpenCb(GameObject obj = null)
	{
		if ((bool)tribeInfo)
		{
			NGUITools.SetActive(tribeInfo, false);
		}
		if ((bool)playerInfo)
		{
			NGUITools.SetActive(playerInfo, false);
		}
		if ((bool)rudderScript)
		{
			rudderScript.SetActive(true, 20);
			m_ShowRudder = true;
		}
		if ((bool)search)
		{
			NGUITools.SetActive(search, true);
			string text = ((!searchLabel) ? string.Empty : searchLabel.text);
			// The text is sanitized before it is URL-escaped, so the escaping covers the final
			// string that is sent.
			NetworkManager.Instance.Send_Request(new PostRequest(StringTable.LookupString(-1075490173) + WWW.EscapeURL(NetworkManager.ModifyString(text)), null, OnGetNewTribesDone, false));
		}
		SearchResultsLabel.text = string.Empty;
	}

	/// <summary>
	/// Sends the same search as opening the panel but leaves the views and the results label alone.
	/// It only shows the spinner until the results arrive.
	/// </summary>
	private void OnSearchButton(GameObject obj)
	{
		string text = ((!searchLabel) ? string.Empty : searchLabel.text);
		if ((bool)rudderScript)
		{
			rudderScript.SetActive(true, 20);
			m_ShowRudder = true;
		}
		NetworkManager.Instance.Send_Request(new PostRequest(StringTable.LookupString(-1075490173) + WWW.EscapeURL(NetworkManager.ModifyString(text)), null, OnGetNewTribesDone, false));
	}

	/// <summary>
	/// Destroys the old result rows, hides the spinner, and makes a row for each clan in data until
	/// _resultsCount rows exist. For example, 35 clans give rows for the first 20. Each row gets
	/// the clan id and this panel, so clicking it can call back in.
	/// </summary>
	private void RepopulateResults(List<BaseTribePanel.TribeData> data)
	{
		for (int i = 0; i < m_resultObjList.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(m_resultObjList[i]);
		}
		m_resultObjList.Clear();
		int num = 0;
		if (m_ShowRudder)
		{
			rudderScript.SetActive(false);
			m_ShowRudder = false;
		}
		UnityEngine.Object original = Resources.Load(StringTable.LookupString(-1075490071));
		if (original != null && _results != null && resultList != null && resultList.transform != null)
		{
			foreach (BaseTribePanel.TribeData datum in data)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
				if (!(gameObject != null))
				{
					continue;
				}
				num++;
				gameObject.transform.parent = resultList.transform;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
				TribeListItem component = gameObject.GetComponent<TribeListItem>();
				if ((bool)component)
				{
					UpdateTribeItem(datum, component);
					component.TribeId = datum.id;
					component.parentPanel = this;
				}
				m_resultObjList.Add(gameObject);
				if (num >= _resultsCount)
				{
					m_searchTable.Reposition();
					return;
				}
			}
			if ((bool)m_searchTable)
			{
				m_searchTable.Reposition();
			}
		}
	}

	/// <summary>
	/// Reads the clan id from the apply reply and opens that clan. A reply without the field
	/// changes nothing.
	/// </summary>
	private void OnApplyDone(string results)
	{
		if (!(this == null))
		{
			JSONObject jSONObject = new JSONObject(results);
			if (jSONObject[StringTable.LookupString(-1075467592)] != null)
			{
				string gangId = jSONObject[StringTable.LookupString(-1075467592)].str;
				ShowTribeInfo(gangId, true);
			}
		}
	}

	/// <summary>
	/// Parses the search reply through the base class's ParseTribeResults, shows the sanitized
	/// query inside a localized results message, and rebuilds the list.
	/// </summary>
	private void OnGetNewTribesDone(string results)
	{
		if (!(this == null))
		{
			JSONObject raw = new JSONObject(results);
			List<BaseTribePanel.TribeData> outtribeResults = new List<BaseTribePanel.TribeData>();
			ParseTribeResults(raw, ref outtribeResults);
			string text = ((!searchLabel) ? string.Empty : searchLabel.text);
			text = NetworkManager.ModifyString(text);
			if ((bool)searchLabel && (bool)searchLabel.gameObject)
			{
				NGUITools.SetActive(searchLabel.gameObject, true);
			}
			SearchResultsLabel.text = Language.Get(StringTable.LookupString(-1075489969), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), text);
			RepopulateResults(outtribeResults);
		}
	}

	/// <summary>
	/// Marks the clan-id query as finished, which releases InitSearchNotification. A reply without
	/// the field means no clan, so the id becomes empty. GameManager is told only when the id
	/// really changes, which then raises OnGangIdChanged.
	/// </summary>
	private void SQ_GetMyGangId_Callback(string results)
	{
		_lastQueriedPlayerInfoRequestId = -1;
		JSONObject jSONObject = new JSONObject(results);
		string opponentGangId = ((!jSONObject.HasField(StringTable.LookupString(-1075467592))) ? string.Empty : jSONObject[StringTable.LookupString(-1075467592)].str);
		if (GameManager.Instance.GetTribeId() != opponentGangId)
		{
			GameManager.Instance.RefreshGangId(opponentGangId);
		}
	}

	/// <summary>
	/// Fills the player view from a profile reply. If the player has a clan, a second request loads
	/// it and OnTribeProfileDone draws the emblem. If not, the emblem turns plain white and approve
	/// and decline are hidden. Then it sets name, level and notoriety, the visit button and the
	/// hero icon, and hides the spinner.
	/// </summary>
	private void OnPlayerInfoDone(string results)
	{
		if (!(this == null))
		{
			JSONObject jSONObject = new JSONObject(results);
			string text = GetString(jSONObject, StringTable.LookupString(-1075467592));
			if (text != string.Empty)
			{
				NetworkManager.Instance.Send_Request(new GetTribeRequest(text, false, OnTribeProfileDone));
			}
			else
			{
				if ((bool)approveButton)
				{
					NGUITools.SetActive(approveButton, false);
				}
				if ((bool)declineButton)
				{
					NGUITools.SetActive(declineButton, false);
				}
				if ((bool)playerTribe)
				{
					NGUITools.SetActive(playerTribe, false);
				}
				playerClanName.text = Language.Get(StringTable.LookupString(-1075489958), StringTable.LookupString(-1075472992));
				playerClanBGCenter.color = (playerClanBGLeft.color = (playerClanBGRight.color = (playerClanIcon.color = (playerClanEdge.color = (playerClanSymbol.color = Color.white)))));
				playerClanSymbol.spriteName = StringTable.LookupString(-1075489860);
			}
			string @string = GetString(jSONObject, StringTable.LookupString(-1075478483));
			playerText.text = @string;
			playerLevel.text = Language.Get(StringTable.LookupString(-1075472007), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), GetInt(jSONObject, StringTable.LookupString(-1075504981)).ToString());
			playerNotoriety.text = GetInt(jSONObject, StringTable.LookupString(-1075471892)).ToString();
			// The visit button works only when this number is above 1 and the player passes the
			// IsConsumerPlayer check. Otherwise it is disabled but still visible.
			bool flag = GetInt(jSONObject, StringTable.LookupString(-1075502835)) > 1;
			if ((bool)visitButton)
			{
				UIButton component = visitButton.GetComponent<UIButton>();
				if (flag && !GameManager.Instance.IsItMe(_selectedPlayer))
				{
					if ((bool)component)
					{
						component.isEnabled = true;
					}
					LoadFriendStronghold component2 = visitButton.GetComponent<LoadFriendStronghold>();
					if ((bool)component2)
					{
						component2.SetData(_selectedPlayer, @string, false, StringTable.LookupString(-1075475420));
						component2.SetSource(PirateEventCreator.VisitSource.PlayerInfo);
					}
				}
				else if ((bool)component)
				{
					component.isEnabled = false;
				}
			}
			if ((bool)leaderIcon)
			{
				string rankField = StringTable.LookupString(-1075501437);
				// A missing or empty hero field shows a localized default text with the icon at
				// half grey and half alpha. Each known leader unit type picks its own sprite. Any
				// other value uses a fallback sprite. Every branch shows the same level text,
				// filled from the same integer field.
				if (!jSONObject.HasField(rankField) || jSONObject[rankField].str == string.Empty)
				{
					NGUITools.SetActive(leaderIcon.gameObject, true);
					leaderText.text = Language.Get(StringTable.LookupString(-1075489910), StringTable.LookupString(-1075472992));
					leaderIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				}
				else if (jSONObject[rankField].str == UnitTypes.LEADER_CAPTAIN_JACK_BARREL.ToString())
				{
					NGUITools.SetActive(leaderIcon.gameObject, true);
					leaderIcon.spriteName = StringTable.LookupString(-1075489897);
					leaderText.text = Language.Get(StringTable.LookupString(-1075489796), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), GetInt(jSONObject, StringTable.LookupString(-1075501338)).ToString());
				}
				else if (jSONObject[rankField].str == UnitTypes.LEADER_BREWMASTER_BOB.ToString())
				{
					NGUITools.SetActive(leaderIcon.gameObject, true);
					leaderIcon.spriteName = StringTable.LookupString(-1075489806);
					leaderText.text = Language.Get(StringTable.LookupString(-1075489796), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), GetInt(jSONObject, StringTable.LookupString(-1075501338)).ToString());
				}
				else if (jSONObject[rankField].str == UnitTypes.LEADER_MADAME_JUJU.ToString())
				{
					NGUITools.SetActive(leaderIcon.gameObject, true);
					leaderIcon.spriteName = StringTable.LookupString(-1075489836);
					leaderText.text = Language.Get(StringTable.LookupString(-1075489796), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), GetInt(jSONObject, StringTable.LookupString(-1075501338)).ToString());
				}
				else if (jSONObject[rankField].str == UnitTypes.LEADER_MAXWELL.ToString())
				{
					NGUITools.SetActive(leaderIcon.gameObject, true);
					leaderIcon.spriteName = StringTable.LookupString(-1075487684);
					leaderText.text = Language.Get(StringTable.LookupString(-1075489796), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), GetInt(jSONObject, StringTable.LookupString(-1075501338)).ToString());
				}
				else
				{
					NGUITools.SetActive(leaderIcon.gameObject, true);
					leaderIcon.spriteName = StringTable.LookupString(-1075487736);
					leaderText.text = Language.Get(StringTable.LookupString(-1075489796), StringTable.LookupString(-1075472992)).Replace(StringTable.LookupString(-1075472929), GetInt(jSONObject, StringTable.LookupString(-1075501338)).ToString());
				}
			}
			if (m_ShowRudder)
			{
				rudderScript.SetActive(false);
				m_ShowRudder = false;
			}
		}
	}

	/// <summary>
	/// Draws the clan emblem and name of the shown player's clan and finds the player's rank there.
	/// If the local player is in that same clan, this also decides whether approve and decline
	/// appear.
	/// </summary>
	private void OnTribeProfileDone(string results)
	{
		if (!(this == null))
		{
			playerRankLabel.text = string.Empty;
			JSONObject raw = new JSONObject(results);
			EmblemColor emblem = EmblemColor.DarkBlue;
			EmblemColor emblem2 = EmblemColor.LightGreen;
			int num = 1;
			if (raw.HasField(StringTable.LookupString(-1075478501)))
			{
				// Enum.Parse ignores case and throws for a string that names no EmblemColor
				// member. Without the field, the defaults DarkBlue and LightGreen stay.
				emblem = (EmblemColor)Enum.Parse(typeof(EmblemColor), raw[StringTable.LookupString(-1075478501)].str, true);
			}
			if (raw.HasField(StringTable.LookupString(-1075478425)))
			{
				emblem2 = (EmblemColor)Enum.Parse(typeof(EmblemColor), raw[StringTable.LookupString(-1075478425)].str, true);
			}
			if (raw.HasField(StringTable.LookupString(-1075478451)))
			{
				num = (int)raw[StringTable.LookupString(-1075478451)].n;
			}
			playerClanName.text = GetString(raw, StringTable.LookupString(-1075478483));
			playerClanBGCenter.color = (playerClanBGLeft.color = (playerClanBGRight.color = (playerClanIcon.color = BaseTribePanel.EnumToColor(emblem))));
			playerClanEdge.color = (playerClanSymbol.color = BaseTribePanel.EnumToColor(emblem2));
			// The symbol sprite name is a prefix plus the emblem number, so number 3 gives the
			// prefix followed by "3". With no number, 1 is used.
			playerClanSymbol.spriteName = StringTable.LookupString(-1075452386) + num;
			string @string = GetString(raw, StringTable.LookupString(-1075472192));
			OpenTribeInfo openTribeInfo = null;
			if ((bool)playerTribe)
			{
				NGUITools.SetActive(playerTribe, true);
				openTribeInfo = playerTribe.GetComponent<OpenTribeInfo>();
				if (openTribeInfo != null)
				{
					openTribeInfo.ParentPanel = this;
					openTribeInfo.TribeId = @string;
				}
			}
			bool canManage = false;
			TribeRole tribeRole = TribeRole.UNKNOWN;
			string key = string.Empty;
			int num2 = 0;
			string membersField = StringTable.LookupString(-1075478464);
			if (raw[membersField] != null && raw[membersField].isContainer)
			{
				num2 = raw[membersField].list.Count;
				// One pass over the members finds two things: the local player's role, and whether
				// it allows managing (leader, officer or veteran), and the selected player's
				// localized rank text. An empty rank gives an empty label.
				foreach (JSONObject item in raw[membersField].list)
				{
					string string2 = GetString(item, StringTable.LookupString(-1075474902));
					if (string2 == GameManager.Instance.GetPlayerId())
					{
						tribeRole = (TribeRole)Enum.Parse(typeof(TribeRole), GetString(item, StringTable.LookupString(-1075490558)), true);
						canManage = tribeRole == TribeRole.LEADER || tribeRole == TribeRole.OFFICER || tribeRole == TribeRole.VETERAN;
					}
					if (string2 == _selectedPlayer)
					{
						string text = GetString(item, StringTable.LookupString(-1075490558));
						key = ((!(text != string.Empty)) ? string.Empty : Language.Get(text, StringTable.LookupString(-1075472992)));
					}
				}
			}
			playerRankLabel.text = key;
			if (@string == GameManager.Instance.GetTribeId())
			{
				bool flag = false;
				bool num3 = _selectedPlayer == GameManager.Instance.GetPlayerId();
				string applicantsField = StringTable.LookupString(-1075499618);
				if (!num3 && raw[applicantsField] != null && raw[applicantsField].isContainer)
				{
					foreach (JSONObject item2 in raw[applicantsField].list)
					{
						string string3 = GetString(item2, StringTable.LookupString(-1075474902));
						if (string3 == _selectedPlayer)
						{
							flag = true;
							break;
						}
					}
				}
				// Both buttons need a selected player who is not the local player, who is still an
				// applicant, and a manager viewing them. Approve also needs 50 or fewer members.
				// With 51 members only decline shows.
				bool flag2 = !num3 && flag && canManage;
				if ((bool)approveButton)
				{
					NGUITools.SetActive(approveButton, flag2 && num2 <= 50);
				}
				if ((bool)declineButton)
				{
					NGUITools.SetActive(declineButton, flag2);
				}
			}
			else
			{
				if ((bool)approveButton)
				{
					NGUITools.SetActive(approveButton, false);
				}
				if ((bool)declineButton)
				{
					NGUITools.SetActive(declineButton, false);
				}
			}
		}
	}

	/// <summary>
	/// Returns an empty string when the field is missing, so callers can compare with string.Empty
	/// instead of checking for null.
	/// </summary>
	private string GetString(JSONObject data, string field)
	{
		return (data[field] != null) ? data[field].str : string.Empty;
	}

	/// <summary>
	/// Compares in reverse so List.Sort puts the highest glory first. With glory 300 and 120, the
	/// result for (300, 120) is 120.CompareTo(300), which is negative, so 300 comes first.
	/// </summary>
	private static int CompareApps(MemberEntry item, MemberEntry other)
	{
		return other.glory.CompareTo(item.glory);
	}

	/// <summary>
	/// Polls every 0.2 s until the clan-id query returns, so the join decision uses the server's
	/// answer. The join button then shows only for a player with no clan whose notoriety reaches
	/// the clan's requirement. For example, 500 against a requirement of 400 shows Join. The flag
	/// is cleared so the next clan load can start the coroutine again.
	/// </summary>
	private IEnumerator InitSearchNotification()
	{
		while (_lastQueriedPlayerInfoRequestId != -1)
		{
			yield return m_waitInterval;
		}
		if (GameManager.Instance.GetTribeId() == string.Empty && GameManager.Instance.GetNotoriety() >= _requiredNotoriety)
		{
			SetInfoJoinButtonState(JoinButtonState.Join);
		}
		else
		{
			SetInfoJoinButtonState(JoinButtonState.Hide);
		}
		m_lastPendingHasOnOpenBeenCalled = false;
	}

	/// <summary>
	/// All four join-button references must be set; if any is missing, a warning is logged and
	/// nothing changes. Join and Leave set the button's sprite and localized label. Every other
	/// state hides it. Active state only changes when it differs, so the button is not toggled
	/// again for nothing.
	/// </summary>
	private void SetInfoJoinButtonState(JoinButtonState state)
	{
		if (infoJoinButton == null || infoJoinButtonLabel == null || infoJoinButtonSprite == null || infoJoinButtonBtn == null)
		{
			Debug.LogWarning(StringTable.LookupString(-1075490087));
			return;
		}
		switch (state)
		{
		case JoinButtonState.Join:
			if (!infoJoinButton.activeSelf)
			{
				NGUITools.SetActive(infoJoinButton, true);
			}
			infoJoinButtonSprite.spriteName = StringTable.LookupString(-1075460462);
			infoJoinButtonLabel.text = Language.Get(StringTable.LookupString(-1075490497), StringTable.LookupString(-1075472992));
			break;
		case JoinButtonState.Leave:
			if (!infoJoinButton.activeSelf)
			{
				NGUITools.SetActive(infoJoinButton, true);
			}
			infoJoinButtonSprite.spriteName = StringTable.LookupString(-1075447274);
			infoJoinButtonLabel.text = Language.Get(StringTable.LookupString(-1075490547), StringTable.LookupString(-1075472992));
			break;
		case JoinButtonState.Hide:
		case JoinButtonState.OtherTribe:
		default:
			if (infoJoinButton.activeSelf)
			{
				NGUITools.SetActive(infoJoinButton, false);
			}
			break;
		}
	}

	/// <summary>
	/// Fills the clan view: emblem, name, description, total notoriety, requirement, request type
	/// and member list. Members are sorted by glory, with applicants placed first where the viewer
	/// may see them. The join button state is then chosen, the spinner hidden, and the table
	/// rebuilt.
	/// </summary>
	private void OnClanProfileDone(string results)
	{
		if (this == null)
		{
			return;
		}
		JSONObject jSONObject = new JSONObject(results);
		// The join button is hidden first, so it stays hidden unless a later branch shows it.
		if ((bool)infoJoinButton && infoJoinButton.activeSelf)
		{
			NGUITools.SetActive(infoJoinButton, false);
		}
		string @string = GetString(jSONObject, StringTable.LookupString(-1075472192));
		EmblemColor emblem = EmblemColor.DarkBlue;
		EmblemColor emblem2 = EmblemColor.LightGreen;
		int num = 1;
		int num2 = 0;
		_requiredNotoriety = 0;
		if (jSONObject.HasField(StringTable.LookupString(-1075478501)))
		{
			emblem = (EmblemColor)Enum.Parse(typeof(EmblemColor), jSONObject[StringTable.LookupString(-1075478501)].str, true);
		}
		if (jSONObject.HasField(StringTable.LookupString(-1075478425)))
		{
			emblem2 = (EmblemColor)Enum.Parse(typeof(EmblemColor), jSONObject[StringTable.LookupString(-1075478425)].str, true);
		}
		if (jSONObject.HasField(StringTable.LookupString(-1075478451)))
		{
			num = (int)jSONObject[StringTable.LookupString(-1075478451)].n;
		}
		if (jSONObject.HasField(StringTable.LookupString(-1075478442)))
		{
			num2 = (int)jSONObject[StringTable.LookupString(-1075478442)].n;
		}
		if (jSONObject.HasField(StringTable.LookupString(-1075452506)))
		{
			_requiredNotoriety = (int)jSONObject[StringTable.LookupString(-1075452506)].n;
		}
		clanName.text = NetworkManager.UnEscapeURL(GetString(jSONObject, StringTable.LookupString(-1075478483)));
		// The description is read through the network manager's value helper, then a looked-up
		// delimiter is stripped before the text is shown.
		string text2 = NetworkManager.Base64Decode(GetString(jSONObject, StringTable.LookupString(-1075478362)));
		text2 = NetworkManager.StripStringDelimitor(text2, StringTable.LookupString(-1075452445));
		clanDescription.text = text2;
		Color color2 = (clanIcon.color = EnumToColor(emblem));
		Color color4 = (clanBGCenter.color = color2);
		Color color6 = (clanBGRight.color = color4);
		Color color8 = (clanBGLeft.color = color6);
		Color color10 = (clanSymbol.color = EnumToColor(emblem2));
		clanEdge.color = color10;
		clanSymbol.spriteName = StringTable.LookupString(-1075452386) + num;
		int num3 = 0;
		TribeRole tribeRole = TribeRole.UNKNOWN;
		List<MemberEntry> list2 = new List<MemberEntry>();
		string membersField = StringTable.LookupString(-1075478464);
		if (jSONObject[membersField] != null && jSONObject[membersField].isContainer)
		{
			foreach (JSONObject item2 in jSONObject[membersField].list)
			{
				// The count is set from the members array inside the loop. It is only updated when
				// the clan has at least one member.
				_generatedMemberCount = jSONObject[membersField].list.Count;
				MemberEntry memberEntry = default(MemberEntry);
				memberEntry.memberName = GetString(item2, StringTable.LookupString(-1075478483));
				string string2 = GetString(item2, StringTable.LookupString(-1075474902));
				memberEntry.playerId = string2;
				string rankKey = GetString(item2, StringTable.LookupString(-1075490558));
				if (string2 == GameManager.Instance.GetPlayerId())
				{
					tribeRole = (TribeRole)Enum.Parse(typeof(TribeRole), rankKey, true);
				}
				memberEntry.rankKey = rankKey;
				memberEntry.isApplicant = false;
				int int2 = GetInt(item2, StringTable.LookupString(-1075471892));
				memberEntry.glory = int2;
				// Notoriety is summed across members. Members with 100, 250 and 50 give 400.
				num3 += int2;
				item2.GetField(ref memberEntry.level, StringTable.LookupString(-1075504981));
				list2.Add(memberEntry);
			}
		}
		// The member label is built from a localized word, a looked-up separator, the member
		// count, and a looked-up ending.
		memberLabel.text = Language.Get(StringTable.LookupString(-1075490100), StringTable.LookupString(-1075460689)) + StringTable.LookupString(-1075472943) + _generatedMemberCount + StringTable.LookupString(-1075490537);
		notorietyAmountLabel.text = num3.ToString();
		notorietyRequirementLabel.text = _requiredNotoriety.ToString();
		// A request type of 1 picks one localized text. Every other value, 0 included, picks the
		// other.
		switch (num2)
		{
		case 1:
			requestTypeLabel.text = Language.Get(StringTable.LookupString(-1075452364), StringTable.LookupString(-1075472992));
			break;
		default:
			requestTypeLabel.text = Language.Get(StringTable.LookupString(-1075452375), StringTable.LookupString(-1075472992));
			break;
		}
		// Members are sorted by glory before applicants are added, so the applicants that follow
		// stay in front of the sorted members.
		list2.Sort(CompareApps);
		bool flag = false;
		string applicantsField = StringTable.LookupString(-1075499618);
		if (jSONObject[applicantsField] != null && jSONObject[applicantsField].isContainer)
		{
			foreach (JSONObject item3 in jSONObject[applicantsField].list)
			{
				MemberEntry memberEntry2 = default(MemberEntry);
				string string3 = GetString(item3, StringTable.LookupString(-1075474902));
				// A clan-less player who has applied here sees only their own application, placed
				// first. The flag then blocks the full applicant list and the join button.
				if (string3 == GameManager.Instance.GetPlayerId() && GameManager.Instance.GetTribeId() == string.Empty)
				{
					flag = true;
					memberEntry2.playerId = string3;
					memberEntry2.memberName = GetString(item3, StringTable.LookupString(-1075478483));
					memberEntry2.glory = GetInt(item3, StringTable.LookupString(-1075471892));
					item3.GetField(ref memberEntry2.level, StringTable.LookupString(-1075504981));
					memberEntry2.isApplicant = true;
					list2.Insert(0, memberEntry2);
					break;
				}
			}
		}
		// The whole applicant list is added only for a viewer in this clan whose role is neither
		// MEMBER nor the enum's zero value. Each one goes in at index 0, so applicants A, B and C
		// end up as C, B, A in front of the members.
		if (!flag && @string != string.Empty && @string == GameManager.Instance.GetTribeId() && tribeRole != TribeRole.MEMBER && tribeRole != 0 && jSONObject[applicantsField] != null && jSONObject[applicantsField].isContainer)
		{
			foreach (JSONObject item4 in jSONObject[applicantsField].list)
			{
				MemberEntry item = default(MemberEntry);
				string string4 = GetString(item4, StringTable.LookupString(-1075474902));
				item.playerId = string4;
				item.memberName = GetString(item4, StringTable.LookupString(-1075478483));
				item.glory = GetInt(item4, StringTable.LookupString(-1075471892));
				item4.GetField(ref item.level, StringTable.LookupString(-1075504981));
				item.isApplicant = true;
				if (@string != string.Empty && @string == GameManager.Instance.GetTribeId())
				{
					list2.Insert(0, item);
				}
			}
		}
		// In a clan, the button shows Leave for that clan and is hidden for others. Join is
		// offered only when all of these hold: the clan has 1 to 50 members, the player has not
		// applied here, there are no pending clan relationships, the lighthouse is above level 1,
		// and the request type is not 1. Even then, the notoriety check in the coroutine has the
		// final say.
		if (GameManager.Instance.GetTribeId() != string.Empty)
		{
			if (@string == GameManager.Instance.GetTribeId())
			{
				SetInfoJoinButtonState(JoinButtonState.Leave);
			}
			else
			{
				SetInfoJoinButtonState(JoinButtonState.OtherTribe);
			}
		}
		else if (_generatedMemberCount > 0 && _generatedMemberCount <= 50 && !flag && GameManager.Instance.GetGangInvitations().Count == 0 && BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) > 1 && num2 != 1)
		{
			// A fresh clan-id query is sent only if none is pending, and the coroutine then waits
			// for it.
			if (_lastQueriedPlayerInfoRequestId == -1)
			{
				_lastQueriedPlayerInfoRequestId = NetworkManager.Instance.Send_Request(new GangInfoRequest(GameManager.Instance.GetPlayerId(), false, SQ_GetMyGangId_Callback));
			}
			if (!m_lastPendingHasOnOpenBeenCalled)
			{
				m_lastPendingHasOnOpenBeenCalled = true;
				StartCoroutine(InitSearchNotification());
			}
		}
		else
		{
			SetInfoJoinButtonState(JoinButtonState.Hide);
		}
		if ((bool)rudderScript)
		{
			rudderScript.SetActive(false);
			m_ShowRudder = false;
		}
		RepopulateConnections(ref list2);
	}

	private sealed partial class ApplyContext
	{
		internal string tribeId;

		internal GameObject actionButton;

		internal GangSearch owner;
	}

	/// <summary>
	/// One row of the member table. isApplicant picks the prefab and the fields filled. For
	/// applicants, glory fills the glory label; for members, it is the notoriety shown.
	/// </summary>
	private struct MemberEntry
	{
		public string memberName;

		public int glory;

		public int level;

		public string rankKey;

		public bool isApplicant;

		/// <summary>
		/// Compared with the local player's id to find their own role and their own application.
		/// </summary>
		public string playerId;

		public MemberEntry(string memberName, int glory, int level, string rankKey, bool isApplicant, string playerId)
		{
			this.memberName = memberName;
			this.glory = glory;
			this.level = level;
			this.rankKey = rankKey;
			this.isApplicant = isApplicant;
			this.playerId = playerId;
		}
	}
}
