/*
 * Drives the social hub chat panel, which switches between a channel list and one open
 * conversation. Awake wires the buttons and shows the channel list; picking a channel calls
 * SetChat, which swaps in a fresh chat handler component and points chatGrid and chatScroll at the
 * matching table. Parsed messages come back through MessagesParsed, are built into row objects,
 * and LateReposition lays them out two frames later. The last channel is kept in static fields so
 * OpenPrevious can return to it. A one-second coroutine keeps the donation request button's
 * countdown and colour current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SocialHubChat : MonoBehaviour
{
	public enum ChatType
	{
		GlobalChat = 0,
		TribeChat = 1,
		PlayerChat = 2
	}
	
	private const string LanguageSheet = "SocialHub";
	
	public GameObject playerOptions;
	public GameObject giftButton;
	public GameObject playerProfileButton;
	public LoadFriendStronghold visitButton;
	public GameObject tribeOptions;
	public GameObject requestDonationButton;
	public GameObject chatFilterButton;
	public GameObject viewGangInfoButton;
	public UILabel RequestButtonLabel;
	public UISprite RequestButtonSprite;
	public UILabel chatFilterLabel;
	public UITable globalChatGrid;
	public UITable tribeChatGrid;
	public GameObject sendButton;
	public UIInput input;
	public DisplayRudder rudderScript;
	public GameObject rudderPosition;
	public GameObject channelButton;
	public GameObject chatContent;
	public GameObject selectionContent;
	public UITable selectionGrid;
	public UILabel chatName;
	public GameObject SearchFriendsButton;
	public UIInput SearchInput;
	public UIScrollView selectionScroll;
	public ChannelSelectionItem globalChatSelection;
	public ChannelSelectionItem tribeChatSelection;
	public UIScrollView tribeChatScroll;
	public UIScrollView globalChatScroll;
	public TweenPosition tween;
	
	private List<ChannelSelectionItem> _friendChannels = new List<ChannelSelectionItem>();
	private UITable chatGrid;
	private UIScrollView chatScroll;
	private TribeChatListItem currentlyOpenItem;
	private bool _newItemOpened;
	private bool rudderVisible;
	private static GameObject channelSelectionItem = null;
	private static GameObject chatItemObject = null;
	private static GameObject donationItemObject = null;
	private ChatHandler chatHandler;
	/// <summary>
	/// Each new chat row is named from this counter, which counts down, so the first row is
	/// "32768", the next "32767", and so on.
	/// </summary>
	private int messageIdx = 32768;
	/// <summary>
	/// When true, the next LateReposition resets the chat scroll view even if it was not asked to
	/// move to the bottom; it is cleared after one use.
	/// </summary>
	private bool _resetChatScroll = true;
	/// <summary>
	/// Built in Awake with a count of 20; every row created in CreateDonationItem or
	/// CreateDefaultItem is enqueued here.
	/// </summary>
	private ChatMessageQueue messages;
	private string DefaultSearchText {
		get {
			return Language.Get("S_SEARCH_FRIENDS", LanguageSheet);
		}
	}
	public bool FreezeCamera {
		get;
		private set;
	}
	/// <summary>
	/// Id of the pending player-name lookup from SetChatName, or -1 when none is held; HideChat
	/// passes it back to NetworkManager and resets it.
	/// </summary>
	private int _nameRequestId = -1;
	
	/// <summary>
	/// Static, so the last channel outlives this panel and OpenPrevious can reopen it on a new
	/// instance; it starts as tribe chat.
	/// </summary>
	private static ChatType previousType = ChatType.TribeChat;
	private static string previousPlayer = string.Empty;
	
	public void SetChat(ChatType type)
	{
		ShowChat();
		SetChatHandler(type, string.Empty);
		previousType = type;
		previousPlayer = string.Empty;
	}
	
	/// <summary>
	/// Opens a channel tied to a player id, which is also remembered as previousPlayer for the
	/// profile and gift buttons and handed to the visit button.
	/// </summary>
	public void SetChat(ChatType type, string id)
	{
		ShowChat();
		SetChatHandler(type, id);
		previousType = type;
		previousPlayer = id;
		visitButton.SetData(id, string.Empty, false, "Visit_Button");
	}
	
	/// <summary>
	/// Returns to the last channel, unless it was tribe chat and the player now has no gang id, in
	/// which case the channel list is shown instead.
	/// </summary>
	public void OpenPrevious()
	{
		if (previousType == ChatType.TribeChat && string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
		{
			HideChat();
			InitChannelSelection();
			return;
		}
		
		ShowChat();
		SetChatHandler(previousType, previousPlayer);
	}
	
	/// <summary>
	/// Registers every listener that OnDestroy later removes and hides the HUD chat element that
	/// OnDestroy shows again. The three row prefabs are loaded only once into static fields, so
	/// later instances reuse them. The channel list and donation coroutine start only while the
	/// network is not shut down.
	/// </summary>
	private void Awake()
	{
		if (SearchInput) 
		{
			SearchInput.defaultText = DefaultSearchText;
			EventDelegate.Add(SearchInput.onChange, Search);
			UIEventListener.Get(SearchInput.gameObject).onClick += ClearText;
		}
		
		if (SearchFriendsButton)
		{
			UIEventListener.Get(SearchFriendsButton).onClick += SearchFriends;
		}
		
		FreezeCamera = true;
		HUDElement.HideElement(eHUDElement.CHAT);
		messages = new ChatMessageQueue(20);
		if(channelSelectionItem == null)
		{
			channelSelectionItem = (GameObject)Resources.Load("panel_social_hub_chat_Item");
		}
		
		if(chatItemObject == null)
		{
			chatItemObject = (GameObject)Resources.Load("panel_social_hub_chat_Item_Message");
		}
		
		if(donationItemObject == null)
		{
			donationItemObject = (GameObject)Resources.Load("panel_social_hub_chat_donationRQ");
		}
		
		if (sendButton)
		{
			UIEventListener.Get(sendButton).onClick += OnSendClicked;
		}
		if (channelButton)
		{
			UIEventListener.Get(channelButton).onClick += OnChannelSelectionClicked;
		}
		
		if (requestDonationButton)
		{
			UIEventListener.Get(requestDonationButton).onClick += OnRequestDonationClicked; 
		}
		if (viewGangInfoButton)
		{
			UIEventListener.Get(viewGangInfoButton).onClick += OnViewGangClicked;
		}
		
		if (input) 
		{
			EventDelegate.Add(input.onChange, NetworkManager.CensureInput);
			// Caps typed input at the client message length so SubmitMessage never receives longer
			// text from this field.
			input.characterLimit = NetworkManager.m_MaxPacketSize;
		}
		
		if (rudderScript)
		{
			if (rudderPosition)
			{
				rudderScript.Init(rudderPosition);
			}
			else
			{
				rudderScript.Init(this.gameObject);
			}
			// The rudder starts hidden; ShowChat and OnSubmit show it, and MessagesParsed hides it
			// again when messages arrive.
			rudderScript.SetActive(false, 20);
			rudderVisible = false;
		}
		
		if (!NetworkManager.Shutdown)
		{
			bool hasTribe = GameManager.Instance.GetTribeId() != string.Empty;
			if (hasTribe)
			{
				// The returned handler is not used here; the calls appear to be made for their
				// side effect of loading unread counts and timestamps before SortMessages reads
				// them.
				GameManager.Instance.GetChatMessageCountHandler();
				
				ChatTimestampHandler.GetAllTimestamps();
			}
			
			HideChat();
			InitChannelSelection();
			StartCoroutine(UpdateCoroutine());
		}
		
		if (playerProfileButton)
		{
			UIEventListener.Get(playerProfileButton).onClick += OpenPlayerProfile;
		}
		
		if (giftButton)
		{
			UIEventListener.Get(giftButton).onClick += OpenGiveGift;
		}
		
		if (chatFilterButton)
		{
			UIEventListener.Get(chatFilterButton).onClick += OnFilterClicked;
		}
		
		if (chatFilterLabel)
		{
			chatFilterLabel.text = Language.Get("S_FILTER", LanguageSheet);
		}
	}
	
	private void OnDestroy()
	{
		HUDElement.ShowElement(eHUDElement.CHAT);
		if (requestDonationButton)
		{
			UIEventListener.Get(requestDonationButton).onClick -= OnRequestDonationClicked; 
		}
		if (viewGangInfoButton)
		{
			UIEventListener.Get(viewGangInfoButton).onClick -= OnViewGangClicked;
		}
		if (sendButton)
		{
			UIEventListener.Get(sendButton).onClick -= OnSendClicked;
		}
		if (channelButton)
		{
			UIEventListener.Get(channelButton).onClick -= OnChannelSelectionClicked;
		}
		
		if (chatHandler)
		{
			chatHandler.OnMessagesParsed -= MessagesParsed;
		}
		
		if (SearchInput)
		{
			EventDelegate.Remove(SearchInput.onChange, Search);
			UIEventListener.Get(SearchInput.gameObject).onClick -= ClearText;
		}
		
		if (SearchFriendsButton)
		{
			UIEventListener.Get(SearchFriendsButton).onClick -= SearchFriends;
		}
		
		if (playerProfileButton)
		{
			UIEventListener.Get(playerProfileButton).onClick -= OpenPlayerProfile;
		}
		
		if (giftButton)
		{
			UIEventListener.Get(giftButton).onClick -= OpenGiveGift;
		}
		
		if (chatFilterButton)
		{
			UIEventListener.Get(chatFilterButton).onClick -= OnFilterClicked;
		}
	}
	
	/// <summary>
	/// Plays the opening tween backwards and returns how long it runs, so the caller can wait that
	/// long; it returns 0 when there is no tween.
	/// </summary>
	public float Close()
	{
		if (tween)
		{
			tween.PlayReverse();
			return tween.duration;
		}

		return 0f;
	}
	
	/// <summary>
	/// Does nothing without a gang. The request is sent only when CanRequestConsumable reports
	/// success. The sprite turns grey at once, and UpdateCoroutine resets its colour within a
	/// second.
	/// </summary>
	private void OnRequestDonationClicked(GameObject go)
	{
		if(string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
			return;
		
		JSONObject donation = new JSONObject(JSONObject.Type.OBJECT);
		donation.AddField("gangId", GameManager.Instance.GetTribeId());

		UnitManager.Instance.CanRequestConsumable(true, (bool success) => 
		{
			if (success)
			{
				RequestHandler.Request(this.chatHandler.GetDonationRequestCommand(), donation.ToBytes());
				GameManager.Instance.SetLastConsumableRequest(NetworkManager.GetServerTime());
				if (RequestButtonSprite != null)
					RequestButtonSprite.color = Color.grey;
			}
		});
	}
	
	/// <summary>
	/// The grid is emptied before the handler's filter is toggled, so rows from the old filter are
	/// not mixed with the new ones. The label flips by comparing its current text with the
	/// localized "all" filter text: if they match it shows the hide-system text, otherwise it goes
	/// back to the "all" text.
	/// </summary>
	private void OnFilterClicked(GameObject go)
	{
		EmptyGrid();
		chatHandler.ToggleFilter();
		if (chatFilterLabel)
		{
			var isOnAllFilter = Language.Get("S_FILTER", LanguageSheet);
			if(isOnAllFilter == chatFilterLabel.text)
			{
				chatFilterLabel.text = Language.Get("S_FILTER_HIDE_SYSTEM", LanguageSheet);
			}
			else
			{
				chatFilterLabel.text = isOnAllFilter;
			}
		}
	}
	
	private void OnViewGangClicked(GameObject go)
	{
		if (string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
			return;
		
		GUIManager.Instance.OpenProfile(GameManager.Instance.GetTribeId(), PanelContainer.ContainerID.GANGPROFILE);
	}
	
	/// <summary>
	/// Sets the chat handler.
	/// </summary>
	/// <param name="chatType">Chat type.</param>
	/// <param name="otherPlayerId">Other player identifier.</param>
	private void SetChatHandler(ChatType chatType, string otherPlayerId)
	{
		if (chatHandler)
		{
			chatHandler.OnMessagesParsed -= MessagesParsed;
			UnityEngine.Object.Destroy(chatHandler);
		}
		
		switch (chatType)
		{
			case ChatType.GlobalChat:
			{
				chatHandler = this.gameObject.AddComponent<GlobalChatHandler>();
				chatGrid = globalChatGrid;
				chatScroll = globalChatScroll;
				NGUITools.SetActive(globalChatScroll.gameObject, true);
				NGUITools.SetActive(tribeChatScroll.gameObject, false);
				NGUITools.SetActive(playerOptions, false);
				NGUITools.SetActive(tribeOptions, false);
			}
			break;
			
			case ChatType.TribeChat:
			{
				chatHandler = this.gameObject.AddComponent<TribeChatHandler>();
				chatGrid = tribeChatGrid;
				chatScroll = tribeChatScroll;
				NGUITools.SetActive(globalChatScroll.gameObject, false);
				NGUITools.SetActive(playerOptions, false);
				NGUITools.SetActive(tribeChatScroll.gameObject, true);
				NGUITools.SetActive(tribeOptions, true);
			}
			break;
			
			case ChatType.PlayerChat:
			{
				chatHandler = this.gameObject.AddComponent<PlayerChatHandler>();
				var pch = chatHandler as PlayerChatHandler;
				// OtherPlayer is set right after AddComponent, so it is in place before any later
				// call that reads it.
				pch.OtherPlayer = otherPlayerId;
				chatGrid = tribeChatGrid;
				chatScroll = tribeChatScroll;
				NGUITools.SetActive(globalChatScroll.gameObject, false);
				NGUITools.SetActive(tribeOptions, false);
				NGUITools.SetActive(tribeChatScroll.gameObject, true);
				 NGUITools.SetActive(playerOptions, true);
			}
			break;
			
			default:
			return;
		}
		
		chatHandler.OnMessagesParsed += MessagesParsed;
		
		SetChatName(chatType, otherPlayerId);
	}
	
	private void OpenPlayerProfile(GameObject go)
	{
		if (GUIManager.Instance)
		{
			GUIManager.Instance.OpenProfile(previousPlayer, PanelContainer.ContainerID.PLAYERPROFILE);
		}
	}
	
	private void OpenGiveGift(GameObject go)
	{
		if (GUIManager.Instance)
		{
			GUIManager.Instance.ShowSendGiftDialog(previousPlayer);
		}
	}

	/// <summary>
	/// Global and tribe names are set at once from the language sheet. A player's name arrives
	/// later through a GangInfoRequest callback, and its tracking id is stored so HideChat can
	/// release it.
	/// </summary>
	private void SetChatName(ChatType chatType, string otherPlayer)
	{
		if (!chatName)
			return;
		
		switch (chatType)
		{
			case ChatType.GlobalChat:
				chatName.text = Language.Get("S_GLOBAL_CHAT", LanguageSheet);
			break;
			
			case ChatType.TribeChat:
				chatName.text = Language.Get("S_TRIBE_CHAT", LanguageSheet);
			break;
			
			case ChatType.PlayerChat:
			{
				var cmd = new GangInfoRequest(otherPlayer, true, (string playerRecord) =>
				{
					string playerName = string.Empty;
					new JSONObject(playerRecord).GetField(ref playerName, GlobalSettings.PlayerProfileNameKey);
					chatName.text = playerName;
				});
				
				this._nameRequestId =  NetworkManager.Instance.Send_Request(cmd);
			}
			break;
		}
	}
	
	/// <summary>
	/// Switches to the channel list and destroys its old entries. Destroy is deferred, so
	/// repositionNow asks the table to lay out again once they are gone.
	/// </summary>
	private void HideChat()
	{
		NGUITools.SetActive(chatContent, false);
		NGUITools.SetActive(selectionContent, true);
		
		if (selectionGrid)
		{
			foreach (Transform child in selectionGrid.transform)
			{
				Destroy(child.gameObject);
			}
			
			selectionGrid.repositionNow = true;
		}
		
		if(this._nameRequestId != -1)
		{
			NetworkManager.Instance.CancelOfflineRequest(this._nameRequestId);
			this._nameRequestId = -1;
		}

		if (selectionScroll)
			selectionScroll.ResetPosition();
	}
	
	/// <summary>
	/// The grid is emptied before the new handler fills it, and _resetChatScroll makes the first
	/// layout start at the default scroll position.
	/// </summary>
	private void ShowChat()
	{
		NGUITools.SetActive(channelButton, true);
		NGUITools.SetActive(chatContent, true);
		NGUITools.SetActive(selectionContent, false);
		EmptyGrid();

		if (rudderScript)
		{
			rudderScript.SetActive(true);
			rudderVisible = true;
		}
		_resetChatScroll = true;
	}
	
	private void EmptyGrid()
	{
		if (chatGrid)
		{
			foreach (Transform child in chatGrid.transform)
			{
				Destroy(child.gameObject);
			}
			
			chatGrid.repositionNow = true;
		}
	}
	
	private void SearchFriends(GameObject go)
	{
		if (GUIManager.Instance)
		{
			GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SOCIAL_HUB, true);
			if (SocialHubMenu.Instance)
			{
				SocialHubMenu.Instance.SearchPlayer(go);
			}
		}
	}
	
	private void OnSendClicked(GameObject go)
	{
		OnSubmit();
	}
	
	/// <summary>
	/// addMark becomes true only if at least one row was built and the left button is not held. It
	/// is passed to LateReposition as moveToBottom, so new messages move the view unless the player
	/// is dragging.
	/// </summary>
	private void MessagesParsed(List<ChatItem> chatItems)
	{
		if (rudderVisible)
		{
			rudderScript.SetActive(false);
			rudderVisible = false;
		}

		bool addMark = false;
		
		for (int i = 0; i < chatItems.Count; i++)
		{
			var chatItem = chatItems[i];
			if (chatItem.donationRequest)
			{
				CreateDonationItem(chatItem);
			}
			else
			{
				CreateDefaultItem(chatItem);
			}
			
			addMark = true;
		}

		addMark = addMark && Input.GetMouseButton(0) == false;
		StartCoroutine(LateReposition(addMark));
	}
	
	/// <summary>
	/// A row is enqueued and named only if the prefab was added. The handler is cast to
	/// TribeChatHandler, so donation rows require the tribe handler to be active.
	/// </summary>
	private void CreateDonationItem(ChatItem chatItem)
	{
		var chatGo = NGUITools.AddChild(chatGrid.gameObject, donationItemObject);
		if (chatGo == null)
			return;
		
		messages.Enqueue(chatItem);
		
		chatGo.name = (messageIdx--).ToString();
		chatItem.gameObject = chatGo;

		var donationItem = chatGo.GetComponentInChildren<TribeChatDonation>();
		if(!donationItem)
			return;

		donationItem.Init(chatItem.senderId, GameManager.Instance.GetTribeId(), chatItem.donationId, (TribeChatHandler)chatHandler);
		donationItem.parentPanel = this;
		donationItem.Refresh(chatGo, chatItem);
	}
	
	/// <summary>
	/// The row type depends on the message: system messages get a message item, tribe chat gets a
	/// tribe item with the gang id, and any other chat gets a player item with its logo. The logo
	/// is hidden first and shown again only by InitLogo in the player branch.
	/// </summary>
	private void CreateDefaultItem(ChatItem chatItem)
	{
		var chatGo = NGUITools.AddChild(chatGrid.gameObject, chatItemObject);
		if (chatGo == null)
			return;
			
		messages.Enqueue(chatItem);
		
		chatGo.name = (messageIdx--).ToString();
		chatItem.gameObject = chatGo;
		
		var chatListItem = chatGo.GetComponentInChildren<TribeChatListItem>();
		if(!chatListItem)
			return;
		
		if(chatListItem.Logo)
		{
			chatListItem.Logo.SetActive(false);
		}

		if(chatItem.systemMessage)
		{
			chatListItem.SetMessageItem(chatItem.senderId, chatHandler.GetChatType());
		}
		else if(chatHandler.GetChatType() == ChatType.TribeChat)
		{
			chatListItem.SetTribeItem(chatItem.senderId, GameManager.Instance.GetTribeId(), (TribeChatHandler)chatHandler);
		}
		else
		{
			chatListItem.SetPlayerItem(chatItem.senderId, chatHandler.GetChatType());
			chatListItem.InitLogo(chatItem);
		}
		chatListItem.parentPanel = this;
		chatListItem.Refresh(chatGo, chatItem);
	}
	
	/// <summary>
	/// Restarts the role lookup on every chat and donation row currently in the grid, for example
	/// after tribe roles change.
	/// </summary>
	public void RefreshTribeRoles()
	{
		if(chatGrid)
		{
			var listItems = chatGrid.GetComponentsInChildren<TribeChatListItem>();
			foreach(var item in listItems)
			{
				if(item)
				{
					StartCoroutine(item.SetRole(true));
				}
			}

			var donationItems = chatGrid.GetComponentsInChildren<TribeChatDonation>();
			foreach(var item in donationItems)
			{
				if(item)
				{
					StartCoroutine(item.SetRole(true));
				}
			}
		}
	}
	
	/// <summary>
	/// Nothing is sent without an input field, a running network or a handler. After sending, the
	/// field is cleared, the rudder is shown, and the next layout resets the scroll.
	/// </summary>
	private void OnSubmit()
	{
		if (!input)
			return;
		
		if (NetworkManager.Shutdown)
		{
			return;
		}
		
		if (!chatHandler)
		{
			return;
		}
		
		chatHandler.SubmitMessage(input.value);
		input.value = string.Empty;
		
		if (rudderScript)
		{
			rudderScript.SetActive(true, 20);
			rudderVisible = true;
		}
		
		_resetChatScroll = true;
	}
	
	private void OnChannelSelectionClicked(GameObject go)
	{
		HideChat();
		InitChannelSelection();
	}
	
	/// <summary>
	/// Setting the search field to its default text and submitting it makes Search show every
	/// friend. With no friends, the search field is replaced by the find-friends button. Friend
	/// entries are added in SortMessages order.
	/// </summary>
	private void InitChannelSelection()
	{
		_friendChannels.Clear();
		
		if (SearchInput)
		{
			SearchInput.value = DefaultSearchText;
			SearchInput.Submit();
		}

		NGUITools.SetActive(tribeOptions, false);
		NGUITools.SetActive(playerOptions, false);
		NGUITools.SetActive(channelButton, false);
		
		if (chatName)
		{
			chatName.text = Language.Get("S_SELECT_CHANNEL", LanguageSheet);
		}
		
		if (!selectionGrid)
			return;
		
		if (globalChatSelection)
		{
			globalChatSelection.InitGlobalItem(this);
		}
		
		if (tribeChatSelection)
		{
			tribeChatSelection.InitTribeItem(this, GameManager.Instance.GetMyTribe().name, GameManager.Instance.GetTribeId(), GameManager.Instance.GetChatMessageCountHandler());
		}
		
		var ids = GameManager.Instance.GetFriendIds();
		ids.Sort(SortMessages);
		
		if (ids.Count > 0)
		{
			NGUITools.SetActive(SearchFriendsButton, false);
			NGUITools.SetActive(SearchInput.gameObject, true);
			
			for (int i = 0; i < ids.Count; i++)
			{
				AddFriendChatSelection(ids[i]);
			}
		}
		else
		{
			NGUITools.SetActive(SearchFriendsButton, true);
			NGUITools.SetActive(SearchInput.gameObject, false);
		}
		
		StartCoroutine(LateReposition(true));
	}
	
	/// <summary>
	/// Sorts with unread first, then recent activity, then name. The unread rule applies only when
	/// exactly one side has unread messages: a=3, b=0 gives 0.CompareTo(3) = -1, so a comes first.
	/// When both have unread messages (say 2 and 5), or neither does, the counts are ignored and
	/// the larger timestamp ticks (newer) come first. Ties fall back to names compared in upper
	/// case.
	/// </summary>
	private int SortMessages(PlayerInfo a, PlayerInfo b)
	{
		if (!GameManager.Instance)
			return 0;
			
		var handler = GameManager.Instance.GetChatMessageCountHandler();
		
		var aUnRead = 0;
		var bUnRead = 0;
		var aStamp = 0L;
		var bStamp = 0L;
		
		if (handler != null)
		{
			aUnRead = handler.GetUnread(a.id);
			bUnRead = handler.GetUnread(b.id);
		}
		
		if (ChatTimestampHandler.Instance != null)
		{
			var atime = ChatTimestampHandler.Instance.GetTimestamp(a.id);
			var btime = ChatTimestampHandler.Instance.GetTimestamp(b.id);
			
			aStamp = atime.Ticks;
			bStamp = btime.Ticks;
		}
		
		if ((aUnRead == 0 || bUnRead == 0) && (aUnRead + bUnRead) > 0)
		{
			return bUnRead.CompareTo(aUnRead);
		}
		
		if (aStamp != bStamp)
		{
			return bStamp.CompareTo(aStamp);
		}
		
		return string.Compare(a.name.ToUpper(), b.name.ToUpper());
	}
	
	/// <summary>
	/// The created object is named after the player, and the item is kept in _friendChannels so
	/// Search can show or hide it.
	/// </summary>
	private void AddFriendChatSelection(PlayerInfo player)
	{
		var itemObject = NGUITools.AddChild(selectionGrid.gameObject, channelSelectionItem);
		
		if (!itemObject)
			return;
		
		itemObject.name = player.name;
		
		ChannelSelectionItem item = itemObject.GetComponent<ChannelSelectionItem>();
		
		if (item)
		{
			item.InitFriendItem(this, player.name, player.id, GameManager.Instance.GetChatMessageCountHandler());
			_friendChannels.Add(item);
		}
	}
	
	/// <summary>
	/// Works like an accordion: opening a row collapses the one already open. Clicking the open row
	/// again only closes it, and moves to the bottom only when the content is too short to scroll.
	/// A newly opened row sets _newItemOpened so LateReposition scrolls it into view.
	/// </summary>
	internal void ItemClicked(TribeChatListItem item)
	{
		if(currentlyOpenItem != null)
		{
			currentlyOpenItem.Collapse();
			
			if (currentlyOpenItem == item)
			{
				StartCoroutine(LateReposition(!chatScroll.CanDrag));
				currentlyOpenItem = null;
				return;
			}
		}
		
		currentlyOpenItem = item;
		_newItemOpened = true;
		StartCoroutine(LateReposition(false));
	}
	
	private IEnumerator LateReposition(bool moveToBottom)
	{
		// Wait until NGUI responds to added widgets
		yield return null;
		yield return null;

		// Bring the opened item into view
		if (_newItemOpened)
		{
			// CalculateConstrainOffset gives the shift that brings the row's bounds inside the
			// panel's clip area, and MoveRelative applies that shift.
			if (chatScroll && currentlyOpenItem)
			{
				UIPanel panel = chatScroll.panel;
				var sprite = currentlyOpenItem.GetComponent<UISprite>();
				
				if (sprite && panel)
				{
					var bounds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, sprite.transform);
					var pos = panel.CalculateConstrainOffset(bounds.min, bounds.max);
					
					chatScroll.MoveRelative(pos);
				}
			}
			
			_newItemOpened = false;
		}
		
		if (chatGrid)
		{
			chatGrid.Reposition();
		}
		
		if (chatScroll) 
		{
			if (_resetChatScroll || moveToBottom)
			{
				_resetChatScroll = false;
				chatScroll.ResetPosition();
			}
		}
		
		if (selectionGrid)
		{
			selectionGrid.Reposition();
		}
		
		if (selectionScroll && moveToBottom)
		{
			selectionScroll.ResetPosition();
		}
	}
	
	/// <summary>
	/// FreezeCamera changes only on the frames where the left button goes down or up. It is true
	/// when UICamera reports a hovered object at that moment, and it keeps its last value in
	/// between.
	/// </summary>
	private void Update()
	{
		// freeze the camera while the pointer is over a UI element
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			FreezeCamera = false;
			if (UICamera.hoveredObject)
			{
				FreezeCamera = true;
			}
		}
	}
	
	/// <summary>
	/// Runs once a second until the donation button is gone. When the wait is above zero, the label
	/// shows it in hours and minutes; otherwise it shows the requestable text. The sprite is white
	/// or grey depending on CanRequestConsumable, called here with false.
	/// </summary>
	private IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			if (!requestDonationButton)
			{
				yield break;
			}
			
			var ts = UnitManager.Instance.GetTimeUntilNextRequest();
			
			if (RequestButtonLabel)
			{
				if (ts > TimeSpan.Zero)
				{
					RequestButtonLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(ts);
				}
				else
				{
					RequestButtonLabel.text = Language.Get("L_DONATIONID_IS_REQUESTABLE", LanguageSheet);
				}
			}
			
			if (RequestButtonSprite)
			{
				UnitManager.Instance.CanRequestConsumable(false, (bool success) =>
				{
					RequestButtonSprite.color = success ? Color.white : Color.grey;
				});
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Clicking the search field clears both its label and its value. Submitting the empty value
	/// makes Search match every friend, since an empty string is contained in any name.
	/// </summary>
	private void ClearText(GameObject go)
	{
		if (SearchInput.label)
		{
			SearchInput.label.text = string.Empty;
		}
		
		SearchInput.value = string.Empty;
		SearchInput.Submit();
	}
	
	/// <summary>
	/// Shows a friend entry when the field still holds the default text or the name contains the
	/// query in lower case, for example "ann" matches "Joanna". The list is then laid out again and
	/// scrolled back to the start.
	/// </summary>
	private void Search()
	{
		foreach (var channel in _friendChannels)
		{
			channel.gameObject.SetActive(SearchInput.value == DefaultSearchText || channel.Name.ToLower().Contains(SearchInput.value.ToLower()));
		}
	
		selectionGrid.Reposition();
		selectionScroll.ResetPosition();
	}
	
	private sealed partial class ChatMessageQueue : Queue<ChatItem>
	{
		/// <summary>
		/// Optional limit passed to SetMaxCount; the parameterless constructor passes null.
		/// </summary>
		private int? maxCount;
		
		public ChatMessageQueue()
		{
			SetMaxCount(default(int?));
		}
		
		public ChatMessageQueue(int count)
		{
			SetMaxCount(count);
		}
	}
}
