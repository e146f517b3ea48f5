/*
 * Shows one player's profile panel and works out which friend, clan and messaging actions the
 * viewer may take from it. PanelInit clears three load flags, shows the rudder, hides the content
 * and asks the server for the player's info. HandlePlayerInfoReply then either requests the
 * player's clan (HandleClanIconLoadResponse) or shows the no-clan look and checks the viewer's own
 * clan (SetToLocalPlayerInfo, HandleTribeInfoReply), and it may also request the viewer's clan
 * through HandleCanMessageHandler. The replies set playerLoaded, clanInfoLoaded and localCheckDone
 * and call FinalCheck, which reveals the content only once all three are true. Roles, member
 * counts and thresholds that these replies store in fields later decide what GetCanMessagePlayer
 * and the click handlers do.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using FuseMisc;

public class PlayerProfile : BaseTribePanel{
	/// <summary>
	/// Id of the profile being shown. It stays empty until PanelInit sets it, and HandleRefresh
	/// checks for empty to skip reloading a panel that never loaded.
	/// </summary>
	internal string playerID = string.Empty;
	
	/// <summary>
	/// Value holder for one player's summary; the constructor copies each argument into the field
	/// of the same name.
	/// </summary>
	public struct PlayerData {
		public string name;
		public int notoriety;
		public string rank;
		public int level;
		public bool applicant;
		public string id;

		public PlayerData(string name, int notoriety, string rank, int level, bool applicant, string id) {
			this.name = name;
			this.notoriety = notoriety;
			this.rank = rank;
			this.level = level;
			this.applicant = applicant;
			this.id = id;
		}
	}

	/// <summary>
	/// Viewer's own clan name, filled by HandleCanMessageHandler and put into the clan invite text.
	/// </summary>
	private string myTribeName = string.Empty;
	/// <summary>
	/// Clan id taken from the viewed player's info reply. It is empty when that player has no clan,
	/// and HandleCanMessageHandler requires it to be empty before it marks the viewer as able to
	/// invite.
	/// </summary>
	private string playerTribeID = string.Empty;
	
	/// <summary>
	/// playerLoaded, clanInfoLoaded and localCheckDone are the three gates FinalCheck waits on.
	/// PanelInit and HandleRefresh clear them before each load.
	/// </summary>
	private bool playerLoaded = false;
	private bool clanInfoLoaded = false;
	
	public DisplayRudder mainRudderScript = null;
	public GameObject mainRudderPosition = null;
	private bool rudderOn = false; //so we can access the state of the rudder
	/// <summary>
	/// Makes mainRudderScript.Init run only once per component, on the first PanelInit.
	/// </summary>
	private bool rudderSet = false;
	
	public InviteFriend inviteFriendScript;
	public RemoveFriend removeFriendScript;
	
	public GameObject pendingFriendRequest;
	public GameObject hidableObjectsGroup = null;
	
	public GameObject playerBackButton = null;
	
	public GameObject playerInviteButton = null;
	
	public GameObject hiddableGroup = null;
	
	private bool isAdmin = false;
	/// <summary>
	/// Set by HandleCanMessageHandler when the viewer is LEADER or OFFICER of a clan with at most
	/// 50 members and the viewed player has no clan. It is only assigned when the viewer is found
	/// in the member list, so otherwise it keeps its earlier value.
	/// </summary>
	private bool tribeISAdmin = false;
	/// <summary>
	/// canMessage and canPromote are filled by HandlePlayerInfoReply and decide which texts
	/// HandleInviteMessage puts on the invite.
	/// </summary>
	private bool canMessage = false;
	private bool canPromote = false;
	
	/// <summary>
	/// Size of the viewed player's clan, written while HandleClanIconLoadResponse walks that clan's
	/// member list.
	/// </summary>
	private int memberCount = 0;
	
	//promote/demote info
	private int promoteThreshhold = 0;
	/// <summary>
	/// Viewer's clan size from HandleCanMessageHandler. GetCanMessagePlayer skips the rate-limit
	/// request when it is above 50, and it is 0 until that reply arrives.
	/// </summary>
	private int myMemberCount = 0;
	/// <summary>
	/// Clan notoriety shown in notorietyAmountLabel: the clan's own value when the reply has one,
	/// otherwise the sum over its members.
	/// </summary>
	private int memberNotoriety = 0;
	private bool localCheckDone = false;
	/// <summary>
	/// Holds the viewed player's name from HandlePlayerInfoReply, and fills the name placeholder in
	/// the invite texts.
	/// </summary>
	private string myName = "";
	
	/// <summary>
	/// myRole is the viewer's role and playerRole is the viewed player's. Both start as UNKNOWN and
	/// are filled from member lists in the tribe replies.
	/// </summary>
	private BaseTribePanel.TribeRole myRole = TribeRole.UNKNOWN; 
	private BaseTribePanel.TribeRole playerRole = TribeRole.UNKNOWN;
	public GameObject promoteButton;
	public PromoteMember promoteScript;
	
	
	public GameObject demoteButton;
	public DemoteMember demoteScript;
	
	public GameObject kickButton;
	public KickMember kickScript;
	
	public GameObject enterButton;
	
	public GameObject _facebookObject;
	public UITexture _facebookImage;
	
	
	public GameObject playerTribe;
	public UILabel playerRankLabel;
	public UILabel playerClanName;
	public UISprite playerClanBGLeft;
	public UISprite playerClanBGRight;
	public UISprite playerClanBGCenter;
	public UISprite playerClanIcon;
	public GameObject ClanIconDummyLocation;
	public UISprite playerClanEdge;
	public UISprite playerClanSymbol;
	
	public UILabel playerText;
	public UILabel playerLevel;
	public UILabel playerNotoriety;
	public UILabel leaderText;
	public UISprite leaderIcon;
	public UILabel memberCountLabel;
	public UILabel notorietyAmountLabel;
	public UILabel XPLabel;
	public GameObject XPContainer;
	public UISprite XPBar;
	
	public GameObject hidableLeftButtons = null;
	
	public GameObject MSGButton = null;
	public UISprite MSGButtonBack = null;
	public UISprite MSGButtonIcon = null;
	/// <summary>
	/// True only after SetButtonEnabled(true), which happens when the viewed player is a friend.
	/// HandleMessageClicked opens the messages panel only in that case.
	/// </summary>
	private bool canMessageTarget = false;

	public GameObject GiftButton = null;
	
	public GameObject _changePlayerName = null;
    
    /// <summary>
    /// Every subscription here is undone in OnDisable. The GameManager events are static, so a
    /// subscription left behind would keep calling into this component after it is disabled.
    /// </summary>
    private void OnEnable() {
        if (promoteScript) {
            // Promote, demote and kick requests all lead to HandleRefresh, which reloads the
            // profile so that the changed role shows.
            promoteScript.OnPromoteRequestMade += HandleRefresh;
        }

        if (demoteScript) {
            demoteScript.callback += HandleRefresh;
        }

        if (kickScript) {
            kickScript.OnKickRequestMade += HandleRefresh;
        }

        if (inviteFriendScript) {    
            inviteFriendScript.clickAction += HandleInviteSent;
        }

        if (removeFriendScript) {
            removeFriendScript.RefreshCallback += HandleFriendRemoved;
        }
        
        if(GiftButton != null) {
            UIEventListener.Get(GiftButton).onClick += HandleGiftClicked;
        }
		
		if(playerInviteButton != null) {
            UIEventListener.Get(playerInviteButton).onClick += HandleInviteMessage;
        }
		
		if(MSGButton != null) {
			UIEventListener.Get(MSGButton).onClick += HandleMessageClicked;
		}

        // Loading the friend list or notifications can change friendship or pending-request state,
        // so the friend buttons are recomputed.
        GameManager.onFriendsListLoaded += RefreshFriendButtons;
        GameManager.onNotificationsLoaded += RefreshFriendButtons;
    }

    private void OnDisable() {
        if (promoteScript) {
            promoteScript.OnPromoteRequestMade -= HandleRefresh;
        }

        if (demoteScript) {
            demoteScript.callback -= HandleRefresh;
        }

        if (kickScript) {
            kickScript.OnKickRequestMade -= HandleRefresh;
        }

        if (inviteFriendScript) {
            inviteFriendScript.clickAction -= HandleInviteSent;
        }

        if (removeFriendScript) {
            removeFriendScript.RefreshCallback -= HandleFriendRemoved;
        }
        
        if(GiftButton != null) {
            UIEventListener.Get(GiftButton).onClick -= HandleGiftClicked;
        }
		
		if(playerInviteButton != null) {
            UIEventListener.Get(playerInviteButton).onClick -= HandleInviteMessage;
        }
		
		if(MSGButton != null) {
			UIEventListener.Get(MSGButton).onClick -= HandleMessageClicked;
		}

        GameManager.onFriendsListLoaded -= RefreshFriendButtons;
        GameManager.onNotificationsLoaded -= RefreshFriendButtons;

        // Show all HUD buttons if we have previously disabled them.
        HUDElement.ShowAllHudButtons();
    }
	
	/// <summary>
	/// Shows the rudder again. If a profile was loaded before, it clears the three load flags and
	/// reruns PanelInit for the same playerID; with an empty playerID the rudder simply stays up.
	/// </summary>
	private void HandleRefresh() {
		SetRudder(true);

		bool isValidPlayer = (playerID != string.Empty);
		if (isValidPlayer) {
			playerLoaded = false;
			clanInfoLoaded = false;
			localCheckDone = false;
			PanelInit(playerID);
		}
	}
	
	/// <summary>
	/// Each time the panel is shown, this re-evaluates whether the clan invite button may appear.
	/// </summary>
	internal override void OnShow (GameObject infoPopup) {
		GetCanMessagePlayer();
	}
	
	/// <summary>
	/// Hides the invite button first; only GetCanMessagePlayerReply brings it back. The check ends
	/// at once, and marks clan info as loaded, when the viewer has no clan, is neither LEADER nor
	/// OFFICER, or has more than 50 members. Example: an OFFICER with myMemberCount 50 sends the
	/// request, but with 51 it does not.
	/// </summary>
	private void GetCanMessagePlayer() {
		NGUITools.SetActive(playerInviteButton, false);

		if(!GameManager.Instance || !NetworkManager.Instance || string.IsNullOrEmpty(GameManager.Instance.GetTribeId())) {
			clanInfoLoaded = true;
			FinalCheck();
			return;
		}
		else if((myRole != TribeRole.LEADER && myRole != TribeRole.OFFICER) || myMemberCount > 50) {
			clanInfoLoaded = true;
			FinalCheck();
			return;
		}
		
		// Asks the server about clan messaging limits for this recipient in the viewer's clan; the
		// reply is handled by GetCanMessagePlayerReply.
		NetworkManager.Instance.Send_Request(new RequestHandlerGangMessagingLimit(NetworkManager.m_BuildVersion 
			                                                           	+ "/gangs/" 
			                                                           	+ GameManager.Instance.GetTribeId() 
			                                                           	+ "/messages/recipients?player_id=" 
			                                                           	+ playerID, null, GetCanMessagePlayerReply, false));
	}
	
	/// <summary>
	/// Shows the invite button unless the clan has reached the rate limit for sending messages.
	/// </summary>
	/// <param name="responseString">Can message response.</param>
	private void GetCanMessagePlayerReply(string responseString) {
		// Unity makes a destroyed component compare equal to null, so a reply that arrives after
		// the panel is gone is dropped here.
		if (this == null) {
			return;
		}

		clanInfoLoaded = true;
		FinalCheck();
		JSONObject response = new JSONObject(responseString);
		// A missing field counts as no limit, so the button shows unless the reply explicitly says
		// the limit is reached.
		bool rateLimitReached = (response.HasField (GlobalSettings.RateLimitReachedKey) && response [GlobalSettings.RateLimitReachedKey].b == true);
		NGUITools.SetActive(playerInviteButton, !rateLimitReached);
	}
	
	/// <summary>
	/// Runs from the static GameManager events as well as from HandlePlayerInfoReply, which is why
	/// it repeats the destroyed-object check.
	/// </summary>
	private void RefreshFriendButtons() {
		if (this == null) {
			return;
		}

		// A friend gets the remove button and an enabled message button. For anyone else, the
		// pending marker and the invite button show in place of each other, and messaging is
		// greyed out.
		if(GameManager.Instance != null && GameManager.Instance.IsFriend(playerID)) {
			NGUITools.SetActive(pendingFriendRequest, false);
			if(inviteFriendScript != null) {
				NGUITools.SetActive(inviteFriendScript.gameObject, false);
			}
			if(removeFriendScript != null) {
				NGUITools.SetActive(removeFriendScript.gameObject, true);
			}
			SetButtonEnabled(true);
		} else {
			bool requestPending = false;
			if(GameManager.Instance != null) {
				requestPending = GameManager.Instance.HasPendingFriendRequest(playerID);
			}

			NGUITools.SetActive(pendingFriendRequest, requestPending);
			if(inviteFriendScript != null) {
				NGUITools.SetActive(inviteFriendScript.gameObject, !requestPending);
			}
			if(removeFriendScript != null) {
				NGUITools.SetActive(removeFriendScript.gameObject, false);
			}

			SetButtonEnabled(false);
		}
	}
	
	/// <summary>
	/// Starts a fresh load of profile id. In offline mode it only logs an error and returns,
	/// leaving the panel as it was. Otherwise it resets the flags, hides the content and clan
	/// widgets, and fills either the XP display or the friend data. It then sets the friend
	/// buttons, requests the player's info and hides the HUD buttons, which OnDisable shows again.
	/// </summary>
	internal override void PanelInit (string id) {
		if (NetworkManager.m_OfflineMode) {
			Debug.LogError("GOT A SHOW WITH NO NETWORK!!!");
			return;
		}
		
		// localCheckDone is cleared here and in HandleRefresh, and HandlePlayerInfoReply
		// sets it again.
		playerLoaded = false;
		clanInfoLoaded = false;
		localCheckDone = false;
		playerID = id;
		if(hidableObjectsGroup != null) {
			NGUITools.SetActive(hidableObjectsGroup, false);
		}
		
		// Init runs only the first time. It anchors the rudder at mainRudderPosition, or at this
		// panel when no position is set.
		if(mainRudderScript && !rudderSet) {
			if(mainRudderPosition) {
				mainRudderScript.Init(mainRudderPosition);
			} else {
				mainRudderScript.Init(gameObject);
			}

			rudderSet = true;
		}

		SetRudder(true);
		
		if(hiddableGroup) {
			NGUITools.SetActive(hiddableGroup, false);
		}
		
		if(playerTribe) {
			NGUITools.SetActive(playerTribe, false);
		}
		
		if(playerClanName) {
			playerClanName.text = string.Empty;
		}
		
		if(_changePlayerName) {
			NGUITools.SetActive(_changePlayerName, false);
		}

        // On one's own profile the XP bar shows and the left-hand action buttons are hidden; on
        // another player's profile it is the reverse.
        bool isOwnPlayerProfile = false;
        if (GameManager.Instance != null) {
            isOwnPlayerProfile = (playerID == GameManager.Instance.GetPlayerId());
        }
		
		if(XPContainer != null) {
			NGUITools.SetActive(XPContainer, isOwnPlayerProfile);
		}
		
		if(hidableLeftButtons != null) {
			NGUITools.SetActive(hidableLeftButtons, !isOwnPlayerProfile);	
		}
	
		if (GameManager.Instance != null && isOwnPlayerProfile != false) {
			// XP is counted from the start of the current level. Example: total 1500, current
			// level starting at 1200 and next level at 1800 give currentXP 300 and xpForNextLevel
			// 600, so the label reads "300/600" and the bar is half filled.
			int currentXP = GameManager.Instance.GetExperience() - GameManager.Instance.GetCurrentLevelExperience();
			int xpForNextLevel = GameManager.Instance.GetNextLevelExperience() - GameManager.Instance.GetCurrentLevelExperience();

			if (XPLabel != null) {
				XPLabel.text = currentXP + "/" + xpForNextLevel;
			}
			
			if(XPBar) {
				XPBar.fillAmount = (float)currentXP / (float)xpForNextLevel;
			}
			
			if(_changePlayerName) {
				NGUITools.SetActive(_changePlayerName, false);
			}
		} else {
			if(inviteFriendScript != null) {
				inviteFriendScript.SetFacebookName(id);
			}
			
			if(removeFriendScript != null) {
				removeFriendScript.UpdateFriendData (id);
			}
		}
		
		if(playerInviteButton) {
			NGUITools.SetActive(playerInviteButton, false);
		}

        // Same friend-button logic as RefreshFriendButtons, applied before the player info
        // arrives.
        if (GameManager.Instance != null && GameManager.Instance.IsFriend(playerID)) {
			NGUITools.SetActive(pendingFriendRequest, false);
			
			if(inviteFriendScript != null) {
				NGUITools.SetActive(inviteFriendScript.gameObject, false);
			}
			
			if(removeFriendScript != null) {
				NGUITools.SetActive(removeFriendScript.gameObject, true);
			}
			
			SetButtonEnabled(true);
		} else {
			bool requestPending = false;
			if(GameManager.Instance != null) {
				requestPending = GameManager.Instance.HasPendingFriendRequest(playerID);
			}

			NGUITools.SetActive(pendingFriendRequest, requestPending);
			
			if(inviteFriendScript != null) {
				NGUITools.SetActive(inviteFriendScript.gameObject, !requestPending);
			}
			
			if(removeFriendScript != null) {
				NGUITools.SetActive(removeFriendScript.gameObject, false);
			}
			
			SetButtonEnabled(false);
		}

        // Show leader info if it's us.
        if(GameManager.Instance.GetPlayerId() == id) {
            SetLeaderIcon(LeaderManager.Instance.Leader, LeaderManager.Instance.Leader_XPLevel);
        } else {
            // For other players, NONE takes SetLeaderIcon's fallback branch until
            // HandlePlayerInfoReply supplies the real leader.
            SetLeaderIcon(UnitTypes.NONE, 0);
        }
		
		// The reply to this request drives the rest of the load through HandlePlayerInfoReply.
		NetworkManager.Instance.Send_Request(new RequestHandlerPlayerInfo(id, true, this.HandlePlayerInfoReply));
		
		if(removeFriendScript) {
			if(GameManager.Instance) {
                // Only IN_GAME friends keep the remove button; FACEBOOK, GAME_CENTER and UNKNOWN
                // hide it, overriding the friend check above. Any other type leaves the earlier
                // setting unchanged.
                FriendType friendType = GameManager.Instance.GetFriendById(id).friendType;

                switch(friendType) {
                    case FriendType.UNKNOWN:
                    case FriendType.FACEBOOK:
                    case FriendType.GAME_CENTER:
                        NGUITools.SetActive(removeFriendScript.gameObject, false);
                        break;
                    
                    case FriendType.IN_GAME:
                        NGUITools.SetActive(removeFriendScript.gameObject, true);
                        break;
                }
			} else {
				NGUITools.SetActive(removeFriendScript.gameObject, false);
			}
		}

        // Hide all HUD buttons.
        HUDElement.HideAllHudButtons();
	}
	
	/// <summary>
	/// Records whether messaging is allowed, and tints the message button white when it is and grey
	/// when it is not.
	/// </summary>
	private void SetButtonEnabled(bool enabled) {
		canMessageTarget = enabled;
		
		Color colorToSet;
		if(enabled) {
			colorToSet = Color.white;
		} else {
			colorToSet = Color.gray;
		}
		
		if(MSGButtonIcon != null) {
			MSGButtonIcon.color = colorToSet;
		}
		
		if(MSGButtonBack != null) {
			MSGButtonBack.color = colorToSet;
		}
	}

	/// <summary>
	/// shows the player without a clan and loads our own tribe info
	/// </summary>
	private void SetToLocalPlayerInfo() {
		// Moves the clan icon to the placeholder spot and turns all clan sprites white with the
		// no-clan symbol, because the viewed player has no clan colours to show.
		if(playerClanIcon != null && ClanIconDummyLocation != null) {
			playerClanIcon.transform.position = ClanIconDummyLocation.transform.position;
		}
		
		if (playerClanName != null) {
			playerClanName.text = Language.Get(GlobalSettings.NoPlayerClanKey, Constants.NamespaceMain);
		}
		
		if(playerClanBGCenter != null && playerClanBGLeft != null && playerClanBGRight != null && playerClanIcon != null && playerClanEdge != null && playerClanSymbol != null) {
			playerClanBGCenter.color =  Color.white;
			playerClanBGRight.color =  Color.white;
			playerClanBGLeft.color =  Color.white;
			
			playerClanIcon.color = Color.white;
			playerClanEdge.color = Color.white;
			playerClanSymbol.color = Color.white;
		}
		
		if(playerClanSymbol != null) {
			playerClanSymbol.spriteName = GlobalSettings.NoPlayerClanSymbol;
		}
		
		// A viewer without a clan needs no role check, so clan info counts as loaded. Otherwise
		// the viewer's own clan is requested, and HandleTribeInfoReply finishes this step.
		if(string.IsNullOrEmpty(GameManager.Instance.GetTribeId())) {
			clanInfoLoaded = true;
		} else {
			NetworkManager.Instance.Send_Request(new RequestHandlerTribeInfo(GameManager.Instance.GetTribeId(), false, this.HandleTribeInfoReply));
		}
		
		FinalCheck();
	
	}
	
	/// <summary>
	/// handles reply for local player's info
	/// </summary>
	private void HandleTribeInfoReply(string responseString) {
		// Go through list of members, find local user, get role
        JSONObject gangData = new JSONObject(responseString);


		// Looks up the viewer in the member list by id. When a role is found, GetCanMessagePlayer
		// runs and sets clanInfoLoaded itself; when there is no matching member or no role,
		// clanInfoLoaded is set here.
		if(gangData && gangData.HasField(AccountManagementService.Keys.members)) {
			List<JSONObject> members = gangData[AccountManagementService.Keys.members].list;

			JSONObject member = members
				.FirstOrDefault(x => {
					return x.HasField(AccountManagementService.Keys.id_key) 
						&& x[AccountManagementService.Keys.id_key].str == GameManager.Instance.GetPlayerId();
				});

			if(member && member.HasField(AccountManagementService.Keys.role_key)) {
				// Enum.Parse ignores case here and throws if the string names no TribeRole.
				myRole = (TribeRole)System.Enum.Parse(typeof(TribeRole), member[AccountManagementService.Keys.role_key].str, true);
				GetCanMessagePlayer();
			} else {
				clanInfoLoaded = true;
			}
		}
		
		FinalCheck();
	}
	
	/// <summary>
	/// Handles the HTTP response for the player's info
	/// </summary>
	/// <param name="responseString">Response.</param>
	private void HandlePlayerInfoReply(string responseString) {
		// Dropped if the panel was destroyed while the request was in flight.
		if(this == null) {
			return;
		}

		// On failure nothing sets playerLoaded, so FinalCheck never reveals the content and the
		// rudder stays up.
		if(responseString == NetworkManager.FAILED_RESULT) {
			Debug.LogWarning("Player Info JSON NOT LOADED!");
			return;
		}
        JSONObject playerInfo = new JSONObject(responseString);
		
		//get profile info
		string tribeID = getResponseString(playerInfo, GlobalSettings.PlayerProfileTribeIDKey);
		//load the player profile tribe from the server
		playerTribeID = tribeID;
		// A clan id leads to HandleClanIconLoadResponse for that clan. With no clan, the panel
		// shows the no-clan look and checks the viewer's own clan instead.
		if(tribeID != string.Empty) {
				NetworkManager.Instance.Send_Request(new RequestHandlerTribeInfo(tribeID, false, this.HandleClanIconLoadResponse));
		} else {
			SetToLocalPlayerInfo();
		}
		
		//get name
		string responseName = getResponseString(playerInfo, GlobalSettings.PlayerProfileNameKey);
		myName = responseName;
		if(playerText != null) {
			playerText.text = responseName;
		}
		
		//get level
		if(playerLevel != null) {
			// Replaces the level placeholder in the localized template with the player's
			// experience level.
			playerLevel.text = Language.Get(GlobalSettings.PlayerLevelKey, Constants.NamespaceMain).Replace(Constants.Level, GetInt(playerInfo, GlobalSettings.PlayerProfileExpLevelKey).ToString());
		}
		
		//get notoriety
		if(playerNotoriety != null) {
			playerNotoriety.text = GetInt(playerInfo, GlobalSettings.PlayerProfileNotorityKey).ToString();
		}
		
		int strongholdLevel = GetInt(playerInfo, GlobalSettings.PlayerProfileStrongholdLevelKey);
		// Visiting needs a stronghold level of at least 2. Example: level 1 disables the enter
		// button, while level 2 enables it for anyone except the viewer.
		bool VISITING_STRONGHOLDS_ENABLED = strongholdLevel > 1;

		if(enterButton) {
			UIButton buttonScript = enterButton.GetComponent<UIButton>();

			if(VISITING_STRONGHOLDS_ENABLED && !GameManager.Instance.IsItMe(playerID)) {

                if (buttonScript) {
					buttonScript.isEnabled = true;
                }
	
				LoadFriendStronghold stronghold_script = enterButton.GetComponent<LoadFriendStronghold>();
				if(stronghold_script) {
                    // Points the enter button's loader at this player's stronghold scene and tags
                    // the visit as coming from the player profile.
                    stronghold_script.SetData(playerID, responseName, false, Constants.GetStrongholdScene);
					stronghold_script.SetSource(PirateEventCreator.VisitSource.PlayerInfo);
				}	
			} else {
				if (buttonScript) {
                    buttonScript.isEnabled = false;
                }
			}	
		}

		// Another player's leader comes from this reply, whereas the viewer's own leader was set
		// from LeaderManager in PanelInit. A missing or non-string leader field, or one that fails
		// to parse, leaves the fallback icon in place.
		if(playerID != GameManager.Instance.GetPlayerId()) {
			
			//get leader if available
			JSONObject jsonObj = playerInfo.GetField(AccountManagementService.Keys.leader);
			if (jsonObj && jsonObj.IsString) {
				UnitTypes leader = UnitTypes.NONE;
				if (ToolKit.TryParseEnum(ref leader, jsonObj.str)) {
					int xpLevel = 0;
					playerInfo.GetField(ref xpLevel, AccountManagementService.Keys.leader_exp_level);
					SetLeaderIcon(leader, xpLevel);
				}
			}
		}
		
		// Save off variables about our state so we can decide if we can show button afterwards.
		int notoriety = GetInt(playerInfo, GlobalSettings.PlayerProfileNotorityKey);
		string facebookID = getResponseString(playerInfo, GlobalSettings.PlayerProfileFacebookIDKey);
		
		// promoteThreshhold starts at 0 and is written only by HandleCanMessageHandler. canMessage
		// repeats the stronghold-level test. Example: a threshold of 500 and notoriety of 420 give
		// canPromote false.
		bool canPromote = notoriety >= promoteThreshhold;
		bool canMessage = VISITING_STRONGHOLDS_ENABLED != false;
		
		// Get Facebook data and player data.
		bool facebookImageExists = false;

		// The Facebook object is hidden when there is no Facebook id, no target texture, or the
		// picture load reports failure.
		if(_facebookImage != null && !string.IsNullOrEmpty(facebookID)) {
			facebookImageExists = FacebookHandler.LoadFacebookPicture(facebookID, _facebookImage);
		}
		
		if(facebookImageExists == false) {
			NGUITools.SetActive(_facebookObject, false);
		}
		
		this.canPromote = canPromote;
		this.canMessage = canMessage;
		
		// The viewer's own clan is checked only when viewing someone else and both players have a
		// clan; in every other case the local check is done at once.
		if (GameManager.Instance != null && NetworkManager.Instance != null
			&& playerID != GameManager.Instance.GetPlayerId() && tribeID != string.Empty 
			&& GameManager.Instance.GetTribeId() != string.Empty) {
			NetworkManager.Instance.Send_Request(new RequestHandlerTribeInfo(GameManager.Instance.GetTribeId(), true, this.HandleCanMessageHandler));
		} else {
			localCheckDone = true;
		}
		
		// playerLoaded is set last, so FinalCheck sees it together with whatever flags the
		// branches above have already set.
		RefreshFriendButtons();
		playerLoaded = true;
		FinalCheck();
	}
	
	/// <summary>
	/// Known leaders get their profile sprite, a white tint and a level label. Anything else,
	/// including NONE, gets a half-transparent grey icon and the unknown-leader text.
	/// </summary>
	private void SetLeaderIcon(UnitTypes leader, int level) {
		if(null == leaderIcon || null == leaderText) {
            return;
        }

		if (leader == UnitTypes.LEADER_CAPTAIN_JACK_BARREL) {
			NGUITools.SetActive(leaderIcon.cachedGameObject, true);
			leaderIcon.spriteName = Constants.Leader_CaptainJackBarrel_ForPlayerProfile;
		} else if (leader == UnitTypes.LEADER_BREWMASTER_BOB) {
			NGUITools.SetActive(leaderIcon.cachedGameObject, true);
			leaderIcon.spriteName = Constants.Leader_BrewmasterBob_ForPlayerProfile;
		} else if (leader == UnitTypes.LEADER_MADAME_JUJU) {
			NGUITools.SetActive(leaderIcon.cachedGameObject, true);
			leaderIcon.spriteName = Constants.Leader_MadameJuju_ForPlayerProfile;
		} else if (leader == UnitTypes.LEADER_MAXWELL) {
			NGUITools.SetActive(leaderIcon.cachedGameObject, true);
			leaderIcon.spriteName = Constants.Leader_Maxwell_ForPlayerProfile;
		} else if (leader == UnitTypes.LEADER_WALKER_LE_PLANC) {
			NGUITools.SetActive(leaderIcon.cachedGameObject, true);
			leaderIcon.spriteName = Constants.Leader_WalkerLePlanc_ForPlayerProfile;
		} else { // NOT an active leader. NOT SUPPOSED to happen in current game settings, but need to be ready for future changes. This will result in the disabled, gift icon.
			NGUITools.SetActive(leaderIcon.gameObject, true);
			leaderIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			leaderText.text = Language.Get(Constants.Leader_Unknown, Constants.NamespaceMain);		// Unknown leader.
			return;
		}
		
		leaderIcon.color = Color.white;
		// Example: level 7 replaces the level placeholder in the Leader_Level template with "7".
		leaderText.text = Language.Get(Constants.Leader_Level, Constants.NamespaceMain).Replace(Constants.Level, level.ToString());
	}
	
	/// <summary>
	/// Handles the clan icon load response.
	/// </summary>
	/// <param name="responseText">Response.</param>
	private void HandleClanIconLoadResponse(string responseText) {
		if(this == null) {
			return;
		}

		if(playerRankLabel != null) {
			playerRankLabel.text = string.Empty;
		}
		
		// Shown before the failure check; a failed reply then returns without setting
		// clanInfoLoaded.
		NGUITools.SetActive(hiddableGroup, true);
		if(responseText == NetworkManager.FAILED_RESULT) {
			return;
		}

        JSONObject groupInfo = new JSONObject(responseText);
        	
		// Defaults used when the reply lacks a field: DarkBlue for the clan colour, LightGreen for
		// the emblem colour, and emblem 1.
		EmblemColor tribeColor = EmblemColor.DarkBlue;
		EmblemColor emblemColor = EmblemColor.LightGreen;
		int emblemIndex = 1;
		
		// Get our Tribe Color and Emblem pieces. 
		if(groupInfo.HasField(AccountManagementService.Keys.tribe_color_key)) {
			
			tribeColor = (EmblemColor)System.Enum.Parse(typeof(EmblemColor), groupInfo[AccountManagementService.Keys.tribe_color_key].str, true);
		}
		
		if(groupInfo.HasField(AccountManagementService.Keys.emblem_color_key)) {
			emblemColor = (EmblemColor)System.Enum.Parse(typeof(EmblemColor), groupInfo[AccountManagementService.Keys.emblem_color_key].str, true);
		}
		
		if(groupInfo.HasField(AccountManagementService.Keys.emblem_key)) {
			emblemIndex = (int)groupInfo[AccountManagementService.Keys.emblem_key].n;
		}
		
		if (playerClanName != null) {
			playerClanName.text = getResponseString(groupInfo, GlobalSettings.PlayerProfileNameKey);
		}
		
		if(playerClanBGCenter != null && playerClanBGLeft != null && playerClanBGRight != null && playerClanIcon != null) {
			playerClanBGCenter.color = playerClanBGLeft.color = playerClanBGRight.color = playerClanIcon.color = EnumToColor(tribeColor);
		}
		
		if(playerClanEdge != null && playerClanSymbol != null) {
			playerClanEdge.color = playerClanSymbol.color = EnumToColor(emblemColor);
			// Emblem sprites are named by index; for example, emblem 4 selects "SB_emblem_4".
			playerClanSymbol.spriteName = "SB_emblem_" + emblemIndex;
		}
		
		string clanID = getResponseString(groupInfo, AccountManagementService.Keys.tribe_id_key);

		OpenTribeInfo tribeScript = null;
		
		// The clan widget's OpenTribeInfo is handed this panel and the clan id.
		if(playerTribe) {
			NGUITools.SetActive(playerTribe, true);
			tribeScript = playerTribe.GetComponent<OpenTribeInfo>();
			
			if(tribeScript != null) {
				tribeScript.ParentPanel = this;
				tribeScript.TribeId = clanID;
			}
		}
		
		// Uses the clan's own notoriety when the reply has it; otherwise sums the members' values.
		// Example: members with 100, 250 and 0 give 350.
		bool calculateNotoriety = true;
		memberNotoriety = 0;
		if(groupInfo.HasField(GlobalSettings.PlayerProfileNotorityKey)) {
			memberNotoriety = GetInt(groupInfo, GlobalSettings.PlayerProfileNotorityKey);
			calculateNotoriety = false;
		}
		
		if(groupInfo[AccountManagementService.Keys.members] != null && groupInfo[AccountManagementService.Keys.members].isContainer) {
			
			foreach(JSONObject member in groupInfo[AccountManagementService.Keys.members].list) {
				// memberCount is written inside the loop, so an empty list leaves the value from
				// an earlier load (0 on a fresh panel).
				memberCount = groupInfo[AccountManagementService.Keys.members].list.Count;
				
				string tempMemberID = getResponseString(member, AccountManagementService.Keys.id_key);
				// The same walk records both the viewer's role and the viewed player's role.
				if(GameManager.Instance != null && tempMemberID == GameManager.Instance.GetPlayerId()) {
					myRole = (TribeRole)System.Enum.Parse(typeof(TribeRole), getResponseString(member, AccountManagementService.Keys.role_key), true);					
				}

				if(tempMemberID == playerID) {
					playerRole = (TribeRole)System.Enum.Parse(typeof(TribeRole), getResponseString(member, AccountManagementService.Keys.role_key), true);
				}
				
				if(calculateNotoriety) {
					int notoriety = GetInt(member, GlobalSettings.PlayerProfileNotorityKey);
					
					this.memberNotoriety += notoriety;
				}
			}
		}
		
		// The label is the count with the MaxTribeSizeKey string appended as it is.
		memberCountLabel.text = memberCount + GlobalSettings.MaxTribeSizeKey;
		notorietyAmountLabel.text = memberNotoriety.ToString();
		
		// The rank shown is the localized text keyed by playerRole's enum name.
		playerRankLabel.text = Language.Get(playerRole.ToString(), Constants.NamespaceMain);
		
		if(playerInviteButton) {
			NGUITools.SetActive(playerInviteButton, false);
		}
		
		bool isLocalPlayer = false;
		if(GameManager.Instance != null) {
			isLocalPlayer = (playerID == GameManager.Instance.GetPlayerId());
		}
		// Role buttons appear only when the viewed player is in the viewer's clan and is not the
		// viewer. Each button shows only if its check passes for the two roles.
		if (GameManager.Instance != null && clanID == GameManager.Instance.GetTribeId() && !isLocalPlayer) {
			
			if(promoteButton) {
				bool canPromote = CanPromote(myRole, playerRole);
				NGUITools.SetActive(promoteButton, canPromote);
				if(canPromote && promoteScript) {
					promoteScript.ParentPanel = this;
					promoteScript.tribePlayerID = playerID;
					promoteScript.tribetribeID = clanID;
					// The new role is the TribeRole one above in underlying value; demote below
					// uses the one below, converted to its name.
					promoteScript.newTribeRole = playerRole + 1;
				}
			}
			
			if(demoteButton) {
				bool canDemote = CanApprove(myRole, playerRole);
				NGUITools.SetActive(demoteButton, canDemote);
				if(canDemote && demoteScript) {
					demoteScript.ParentPanel = this;
					demoteScript.UID = playerID;
					demoteScript.deckId = clanID;
					demoteScript.newTribeRoleString = ((TribeRole)(playerRole -1)).ToString();
				}
			}
			
			if(kickButton) {
				bool canKick = CanBoot(myRole, playerRole);
				NGUITools.SetActive(kickButton, canKick);
				if(canKick && kickScript) {
					kickScript.ParentPanel = this;
					kickScript.kickPlayerID = playerID;
					kickScript.kickTribeID = clanID;
				}
			}
		}
		
		// A different clan, or the viewer's own profile, hides all three role buttons.
		if(clanID != GameManager.Instance.GetTribeId() || isLocalPlayer) {
			
			if(promoteButton) {
				NGUITools.SetActive(promoteButton, false);
			}
			
			if(demoteButton) {
				NGUITools.SetActive(demoteButton, false);
			}
			
			if(kickButton) {
				NGUITools.SetActive(kickButton, false);
			}
		}
		
		clanInfoLoaded = true;
		FinalCheck();
	}
	
	/// <summary>
	/// Hides the rudder and reveals the content only when all three load flags are true. The
	/// loading steps call this as they finish, so whichever finishes last does the reveal.
	/// </summary>
	private void FinalCheck() {
        if (playerLoaded == true && clanInfoLoaded == true && localCheckDone == true) {
            SetRudder(false);
			NGUITools.SetActive(hidableObjectsGroup, true);
        }
	}
	
	/// <summary>
	/// Does nothing without mainRudderScript, in which case rudderOn keeps its old value.
	/// </summary>
	internal void SetRudder(bool set) {
		if(mainRudderScript) {
			mainRudderScript.SetActive(set, -10);
			rudderOn = set; //we save the rudder state cuz some times we need to know if the rudder is on or off
		}
	}

	/// <summary>
	/// Ranks roles from LEADER at 0 down to MEMBER at 3; UNKNOWN and any other value give 4.
	/// </summary>
	private int PromoteRoleInt(BaseTribePanel.TribeRole role) {
		switch(role) {
		case TribeRole.LEADER:
			return 0;
		case TribeRole.OFFICER:
			return 1;
		case TribeRole.VETERAN:
			return 2;
		case TribeRole.MEMBER:
			return 3;
		case TribeRole.UNKNOWN:
		default:
			return 4;
		}
		
	}

	/// <summary>
	/// handles reply for local player's tribe info
	/// </summary>
	private void HandleCanMessageHandler(string responseString) {
		if(this == null) {
			return;
		}

        JSONObject gangData = new JSONObject(responseString);
		
		// Reset first, so a viewer who is missing from the list ends up UNKNOWN.
		myRole = TribeRole.UNKNOWN;
		
		//check to see if we have Tribe 
		if(GameManager.Instance != null && GameManager.Instance.GetTribeId() != null && GameManager.Instance.GetTribeId() != string.Empty) {
			// The notoriety HandlePlayerInfoReply requires before it grants canPromote; 0 when the
			// field is absent.
			promoteThreshhold = gangData.HasField(GlobalSettings.PlayerProfileCanAdvanceMemberCountKey) ? (int)gangData[GlobalSettings.PlayerProfileCanAdvanceMemberCountKey].n : 0;
			myTribeName = getResponseString(gangData, GlobalSettings.PlayerProfileNameKey);
			
			if(gangData[AccountManagementService.Keys.members] != null && gangData[AccountManagementService.Keys.members].isContainer) {
				myMemberCount = gangData[AccountManagementService.Keys.members].list.Count;
				
				foreach(JSONObject member in gangData[AccountManagementService.Keys.members].list) {
					string tempMemberID = getResponseString(member, AccountManagementService.Keys.id_key);
					if(GameManager.Instance != null && tempMemberID == GameManager.Instance.GetPlayerId()) {
						myRole = (TribeRole)System.Enum.Parse(typeof(TribeRole), getResponseString(member, AccountManagementService.Keys.role_key), true);
						// Example: an OFFICER in a 50-member clan viewing a player with no clan
						// gets true; a VETERAN, a 51-member clan, or a target with a clan gives
						// false.
						tribeISAdmin = (myRole == TribeRole.LEADER || myRole == TribeRole.OFFICER) 
							&& string.IsNullOrEmpty(playerTribeID) 
							&& myMemberCount <= 50;
					}
				}
			}
		}
		
		// When true, GetCanMessagePlayer runs the rate-limit check; otherwise the local check is
		// finished here.
		if(tribeISAdmin == true) {
			GetCanMessagePlayer();			
		} else {
			localCheckDone = true;
		}
		
		FinalCheck();
	}
	
	/// <summary>
	/// The three conditions are tested separately, so more than one block can fill the
	/// InviteMessage, and the last one to run wins. With canPromote and canMessage both false, the
	/// low-level texts are what remain.
	/// </summary>
	private void HandleInviteMessage(GameObject sender) {
		if(canPromote && canMessage) {
			string targetID = playerID;
			string tribeID = GameManager.Instance.GetTribeId();
			string title = Language.Get(GlobalSettings.InviteTitleKey, Constants.NamespaceMain);
			// Constants.Level in the body is replaced with the viewed player's name, and
			// Constants.TribeName with the viewer's clan name.
			string text = Language.Get(GlobalSettings.InviteBodyKey, Constants.NamespaceMain).Replace(Constants.Level, myName).Replace(Constants.TribeName, myTribeName);
			string btnText = Language.Get(GlobalSettings.InviteButtonKey, Constants.NamespaceMain);
			
			if(playerInviteButton) {
				InviteMessage inviteMessage = playerInviteButton.GetComponent<InviteMessage>();
				if(inviteMessage) {
					EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Invite));
					inviteMessage.title = title;
					inviteMessage.text = text;
					inviteMessage.btnText = btnText;
					inviteMessage.PlayerId = playerID;
					inviteMessage.ParentPanel = this;
					
					// Sends the invite straight away to the clan's invite URL, with the target's
					// id as a form field and no reply callback.
					string url = string.Format(GlobalSettings.GangInviteUrlFormat, tribeID);
					Hashtable fields = new Hashtable();
					fields.Add(AccountManagementService.Keys.player_id_key, targetID);
					NetworkManager.Instance.Send_Request(new RequestHandlerGangMessagingLimit(url, fields, null, false));
				}
			}
		}
		
		// Notoriety below the threshold swaps in the low-notoriety explanation, and nothing is
		// sent from this block.
		if(!canPromote) {
			string title = Language.Get(GlobalSettings.LowNotorietyTitleKey, Constants.NamespaceMain);
			string text = Language.Get(GlobalSettings.LowNotorietyBodyKey, Constants.NamespaceMain).Replace(Constants.Level, myName);
			string btnText = Language.Get(GlobalSettings.LowNotorietyButtonKey, Constants.NamespaceMain);
			
			if(playerInviteButton) {
				InviteMessage inviteMessage = playerInviteButton.GetComponent<InviteMessage>();
				if(inviteMessage) {
					inviteMessage.title = title;
					inviteMessage.text = text;
					inviteMessage.btnText = btnText;
					inviteMessage.PlayerId = playerID;
					inviteMessage.ParentPanel = this;
				}
			}
		}
		
		// A stronghold level of 1 or less swaps in the low-level explanation.
		if(!canMessage) {
			string title = Language.Get(GlobalSettings.LowLevelTitleKey, Constants.NamespaceMain);
			string text = Language.Get(GlobalSettings.LowLevelBodyKey, Constants.NamespaceMain).Replace(Constants.Level, myName);
			string btnText = Language.Get(GlobalSettings.LowLevelButtonKey, Constants.NamespaceMain);
			
			if(playerInviteButton) {
				InviteMessage inviteMessage = playerInviteButton.GetComponent<InviteMessage>();
				if(inviteMessage) {
					inviteMessage.title = title;
					inviteMessage.text = text;
					inviteMessage.btnText = btnText;
					inviteMessage.PlayerId = playerID;
					inviteMessage.ParentPanel = this;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs through inviteFriendScript.clickAction. It marks the request as pending and hides the
	/// invite button until RefreshFriendButtons recomputes both.
	/// </summary>
	internal void HandleInviteSent() {
		if(pendingFriendRequest != null) {
			NGUITools.SetActive(pendingFriendRequest, true);
		}
		
		if(inviteFriendScript != null) {
			NGUITools.SetActive(inviteFriendScript.gameObject, false);
		}
	}
	
	/// <summary>
	/// Runs through removeFriendScript.RefreshCallback once a friend has been removed.
	/// </summary>
	internal void HandleFriendRemoved() {
		if (removeFriendScript != null && removeFriendScript.gameObject != null) {
			NGUITools.SetActive(removeFriendScript.gameObject, false);
		}
	}
	
	/// <summary>
	/// canMessageTarget is true only for friends, so non-friends get the rate-limit notice instead
	/// of the messages panel.
	/// </summary>
	private void HandleMessageClicked(GameObject sender) {
		if(GUIManager.Instance) {
			if(!canMessageTarget) {
				string thisMessage = Language.Get(GlobalSettings.RateLimitMessageKey, Constants.NamespaceMain);
				GUIManager.Instance.ShowImportantMessage(ref thisMessage);
			} else {
				GUIManager.Instance.ShowMessagesPanel(playerID);
			}
		}
	}
	
	/// <summary>
	/// Gifts go only to other players and only while online; when CheckNetwork blocks the gift, it
	/// has already shown the offline dialog.
	/// </summary>
	internal void HandleGiftClicked(GameObject box) {
		if(GUIManager.Instance && GameManager.Instance != null && playerID != GameManager.Instance.GetPlayerId() && !CheckNetwork()) {
			GUIManager.Instance.ShowSendGiftDialog(playerID);
		}
	}
	
	//checks for no network on client -- for guest-able features, like giving a gift
	private bool CheckNetwork() {
		// Returns true after showing an OK dialog when offline, and false otherwise.
		if( NetworkManager.m_OfflineMode ) {
			string body = Language.Get(GlobalSettings.NetworkSleepBody, Constants.NamespaceMain);
			string title = Language.Get(GlobalSettings.NetworkSleepTitle, Constants.NamespaceDialog);
			string btnText = Language.Get(GlobalSettings.NetworkSleepButton, Constants.NamespaceNetwork);
			GUIManager.Instance.ShowOkDialog(body, title, btnText, null, null, GUIManager.Genie.BALLOON); 
			return true;
		}
		return false;
	}

	/// <summary>
	/// The kick button's member leaves the tribe the profile showed.
	/// </summary>
	internal override void KickMember(string playerId, GameObject row) {
		// Uses the clan id that HandleClanIconLoadResponse stored on the kick script, or the
		// viewer's own clan id when there is no kick script.
		SendMemberAction(kickScript != null ? kickScript.kickTribeID : GameManager.Instance.GetTribeId(), "tribe_leave", playerId, null);
	}
}
