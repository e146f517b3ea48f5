using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs against the server stand-in, with the players it keeps: the returning player,
/// Blackbeard, who leads the open tribe BlackFlags, and Redbeard, a second opponent.
/// </summary>
public class SocialTests
{
	const string Other = "b2c3d4e5f60718293a4b5c6d";
	const string OtherDevice = "6f8c1d2e3b4a5f6c9d0e1b2c3d4e5f60";
	const string OtherTribe = "c3d4e5f60718293a4b5c6d7e";

	/// <summary>
	/// A component as its prefab would hold it: each public widget, object and component reference
	/// gets a child object of its own. The object is left inactive, as a prefab.
	/// </summary>
	static T Prefab<T>(GameObject go = null) where T : Component
	{
		go = go ?? new GameObject(typeof(T).Name);
		go.SetActive(false);
		T panel = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.GetValue(panel) != null && !(field.GetValue(panel) is UnityEngine.Object o && !o))
				continue;
			GameObject child = new GameObject(field.Name);
			child.transform.parent = go.transform;
			if (field.FieldType == typeof(GameObject))
				field.SetValue(panel, child);
			else if (field.FieldType == typeof(Transform))
				field.SetValue(panel, child.transform);
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
				field.SetValue(panel, child.AddComponent(field.FieldType));
		}
		return panel;
	}

	/// <summary>The prefab the game loads by this path, holding its component as the asset would.</summary>
	static T Prefab<T>(string path) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load(path);
		T component = prefab.GetComponent<T>() ?? Prefab<T>(prefab);
		prefab.SetActive(true);
		return component;
	}

	/// <summary>Registers the in-game window's prefab with GUIManager, as the menu level lists it.</summary>
	static T Window<T>(PanelContainer.ContainerID id, Action<T> prefab = null) where T : Component
	{
		T panel = Prefab<T>();
		panel.gameObject.AddComponent<UIPanel>();
		prefab?.Invoke(panel);
		GUIManager.Instance.inGamePanelResources.Add(new NewPanelContainer { ID = id, resource = panel.gameObject });
		return panel;
	}

	static T Shown<T>() where T : Component
	{
		return GUIManager.Instance.GetCurrentInGameWindow().GetComponent<T>();
	}

	static void Click(GameObject button)
	{
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	static JsonObject Tribe(World world, string id)
	{
		return (JsonObject)world.ServerState()["tribes"]?[id];
	}

	static string Rank(World world, string tribe, string player)
	{
		return (string)Tribe(world, tribe)?["members"]?[player];
	}

	[Fact]
	public void TribeIsCreatedViewedAndLeft()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			Prefab<TribeApplicationPanel>("NGUI/UI/TribeApplicationPanel");
			Prefab<TribeMemberPanel>("NGUI/UI/TribeMemberPanel");
			Window<Tribes>(PanelContainer.ContainerID.GANGPROFILE, t => t.memberList.AddComponent<UITable>());
			GUIManager.Instance.OpenGangInfoPanel(true);
			Tribes tribes = Shown<Tribes>();
			world.Settle();

			// Create: name, the colours and emblem on the form, sent from the create button.
			tribes.nameBoxText.text = "Corsairs";
			tribes.createNotorietyRequiredLabel.text = "10";
			Click(tribes.createTribeButton);
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() != string.Empty));
			string id = GameManager.Instance.GetTribeId();
			world.Settle();
			JsonObject kept = Tribe(world, id);
			Assert.Equal("Corsairs", (string)kept["name"]);
			Assert.Equal("LEADER", Rank(world, id, World.PlayerId));
			Assert.Equal(10, (int)kept["notoriety_required"]);

			// View: the record comes back into the panel, with the player as its leader.
			Assert.Equal("Corsairs", tribes.clanName.text);
			Assert.Equal(BaseTribePanel.EnumToColor(BaseTribePanel.EmblemColor.DarkBlue), tribes.clanIcon.color);
			Assert.True(tribes.modifyButton.activeSelf);

			// Logo: a gang logo of the tribe takes its colours from the record.
			GangLogo logo = Prefab<GangLogo>();
			logo.gameObject.SetActive(true);
			logo.SetID(id, true);
			world.Settle();
			Assert.Equal(BaseTribePanel.EnumToColor(BaseTribePanel.EmblemColor.DarkBlue), logo.iconBackground.color);
			Assert.Equal(BaseTribePanel.EnumToColor(BaseTribePanel.EmblemColor.LightGreen), logo.iconSymbol.color);

			// Edit: the colours change from the editor, whose name box is hidden; the name stays.
			CreateGang edit = Prefab<CreateGang>();
			edit.InitTribeCreation(true);
			Assert.True(world.StepUntil(() => edit.gameObject.activeSelf));
			EngineLoop.Step();
			edit.SetPrimaryColor(BaseTribePanel.EmblemColor.Red);
			Click(edit.applyButton);
			world.Settle();
			Assert.Equal("Red", (string)Tribe(world, id)["color1"]);
			Assert.Equal("Corsairs", (string)Tribe(world, id)["name"]);

			// Leave: the tribe had one member and is gone; the player has no tribe.
			GameManager.Instance.LeaveGang(id);
			world.Settle();
			Assert.Null(Tribe(world, id));
			Assert.Equal(string.Empty, GameManager.Instance.GetTribeId());
		}
	}

	static void TribeWindows()
	{
		Prefab<TribeApplicationPanel>("NGUI/UI/TribeApplicationPanel");
		Prefab<TribeMemberPanel>("NGUI/UI/TribeMemberPanel");
		Window<Tribes>(PanelContainer.ContainerID.GANGPROFILE, t => t.memberList.AddComponent<UITable>());
		Window<PlayerProfile>(PanelContainer.ContainerID.PLAYERPROFILE, p => p.playerInviteButton.AddComponent<InviteMessage>());
	}

	[Fact]
	public void TribeIsFoundViewedAndAppliedTo()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			TribeWindows();

			// Search: the other player's tribe is listed.
			Prefab<TribeListItem>("Components/TribeListItem");
			Prefab<SearchItem>("Components/TribeListItem");
			SearchPanel search = Prefab<SearchPanel>();
			search.gameObject.SetActive(true);
			search.SetSearchType(SearchPanel.eSearchType.GANG);
			search._searchNameInput.value = "flags";
			Click(search._searchButton);
			world.Settle();
			TribeListItem found = search._resultList.GetComponentsInChildren<TribeListItem>(true).Single();
			Assert.Equal("BlackFlags", found.ClanNameLabel.text);
			Assert.Equal("150", found.ClanNotorietyLabel.text);

			// View and apply: the row opens the gang window on the tribe; joining it (the join
			// button shows from lighthouse level 2, which this player lacks) is an application.
			Click(found.MoreButton);
			Tribes tribes = Shown<Tribes>();
			world.Settle();
			Assert.Equal("BlackFlags", tribes.clanName.text);
			tribes.TryJoinTribe(OtherTribe);
			world.Settle();
			Assert.Contains(World.PlayerId, Tribe(world, OtherTribe)["applicants"].AsArray().Select(a => (string)a));
			Assert.Null(Rank(world, OtherTribe, World.PlayerId));

			// Cancel: the applicant's own row in the tribe's window withdraws his application.
			Click(tribes.memberList.GetComponentsInChildren<TribeApplicationPanel>().Single(row => row.PlayerId == World.PlayerId).cancelButton);
			world.Settle();
			Assert.Empty(Tribe(world, OtherTribe)["applicants"].AsArray());
		}
	}

	[Fact]
	public void OpenTribeIsJoinedFromTheSearch()
	{
		using (World world = World.Boot(World.Prepared(state => state["tribes"][OtherTribe]["open"] = 0)))
		{
			world.LoadStronghold();
			Prefab<TribeMemberPanel>(StringTable.Get(-1075490599));
			Window<GangSearch>(PanelContainer.ContainerID.SOCIAL_HUB, g => g.memberList.AddComponent<UITable>());
			GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SOCIAL_HUB, true);
			world.Settle();
			Shown<GangSearch>().ApplyToTribe(OtherTribe);
			world.Settle();
			Assert.Equal("MEMBER", Rank(world, OtherTribe, World.PlayerId));
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() == OtherTribe));

			// The tribe's view lists its leader with his name and notoriety.
			world.Settle();
			TribeMemberPanel leader = Shown<GangSearch>().memberList.GetComponentsInChildren<TribeMemberPanel>().Single(row => row.PlayerId == Other);
			Assert.Equal("Blackbeard", leader.NameLabel.text);
			Assert.Equal("150", leader.NotorietyLabel.text);
		}
	}

	[Fact]
	public void ApplicationIsWithdrawnFromTheGangSearch()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			Prefab<TribeApplicationPanel>(StringTable.Get(-1075490564));
			Window<GangSearch>(PanelContainer.ContainerID.SOCIAL_HUB, g => g.memberList.AddComponent<UITable>());
			GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SOCIAL_HUB, true);
			world.Settle();
			Shown<GangSearch>().ApplyToTribe(OtherTribe);
			world.Settle();
			Assert.Contains(World.PlayerId, Tribe(world, OtherTribe)["applicants"].AsArray().Select(a => (string)a));

			// The applicant's own row in the tribe's view cancels his application.
			Click(Shown<GangSearch>().memberList.GetComponentsInChildren<TribeApplicationPanel>().Single(row => row.PlayerId == World.PlayerId).cancelButton);
			world.Settle();
			Assert.Empty(Tribe(world, OtherTribe)["applicants"].AsArray());
		}
	}

	/// <summary>The returning player leads BlackFlags, with the other player in it as given.</summary>
	static string Leading(Action<JsonObject> other)
	{
		return World.Prepared(state =>
		{
			JsonObject tribe = (JsonObject)state["tribes"][OtherTribe];
			tribe["members"] = new JsonObject { [World.PlayerId] = "LEADER" };
			other(tribe);
		});
	}

	World Lead(string run)
	{
		World world = World.Boot(run);
		world.LoadStronghold();
		TribeWindows();
		GUIManager.Instance.OpenGangInfoPanel(true);
		Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() == OtherTribe));
		return world;
	}

	[Fact]
	public void LeaderInvitesAndAcceptsTheOtherPlayer()
	{
		// A second applicant, who has no stronghold here, waits beside him.
		using (World world = Lead(Leading(tribe => tribe["applicants"] = new JsonArray(Other, "d4e5f60718293a4b5c6d7e8f"))))
		{
			// Invite: the tribeless applicant's profile offers the invitation, kept for him.
			GUIManager.Instance.OpenProfile(Other, PanelContainer.ContainerID.PLAYERPROFILE);
			world.Settle();
			Assert.True(Shown<PlayerProfile>().playerInviteButton.activeSelf);
			Click(Shown<PlayerProfile>().playerInviteButton);
			world.Settle();
			Assert.Equal(OtherTribe, (string)world.ServerPlayer(Other)["profile"][StringTable.Get(-1075502696)][0]);

			GUIManager.Instance.OpenProfile(OtherTribe, PanelContainer.ContainerID.GANGPROFILE);
			world.Settle();
			TribeApplicationPanel applicant = Shown<Tribes>().memberList.GetComponentsInChildren<TribeApplicationPanel>().Single(row => row.PlayerId == Other);
			Click(applicant.allowButton);
			world.Settle();
			Assert.Equal("MEMBER", Rank(world, OtherTribe, Other));
			Assert.Single(Tribe(world, OtherTribe)["applicants"].AsArray());

			// The pending list read again keeps the other applicant's row; the window opens again on the tribe.
			Assert.True(world.StepUntil(() => GameManager.Instance.GetPendingRequests().SequenceEqual(new[] { "d4e5f60718293a4b5c6d7e8f" })));
			world.Settle();
			Assert.Single(Shown<Tribes>().memberList.GetComponentsInChildren<TribeApplicationPanel>(), row => row.PlayerId == "d4e5f60718293a4b5c6d7e8f");
			GUIManager.Instance.OpenProfile(OtherTribe, PanelContainer.ContainerID.GANGPROFILE);
			world.Settle();
			Assert.Equal(2, Shown<Tribes>().memberList.GetComponentsInChildren<TribeApplicationPanel>().Length);
		}
	}

	[Fact]
	public void LeaderPromotesDemotesAndKicksFromTheProfile()
	{
		using (World world = Lead(Leading(tribe => tribe["members"][Other] = "VETERAN")))
		{
			GUIManager.Instance.OpenProfile(Other, PanelContainer.ContainerID.PLAYERPROFILE);
			PlayerProfile profile = Shown<PlayerProfile>();
			world.Settle();
			Assert.Equal("Blackbeard", profile.playerText.text);
			Assert.True(profile.promoteButton.activeSelf);
			profile.promoteScript.OKClicked(null);
			world.Settle();
			Assert.Equal("OFFICER", Rank(world, OtherTribe, Other));

			Assert.True(profile.demoteButton.activeSelf);
			profile.demoteScript.OKClicked(null);
			world.Settle();
			Assert.Equal("VETERAN", Rank(world, OtherTribe, Other));

			Assert.True(profile.kickButton.activeSelf);
			profile.kickScript.OKClicked(null);
			world.Settle();
			Assert.Null(Rank(world, OtherTribe, Other));
		}
	}

	[Fact]
	public void GangInvitationShowsOnTheHubBadgeAndIsRejected()
	{
		string run = World.Prepared(state => state["players"][World.PlayerId]["profile"][StringTable.Get(-1075502696)] = new JsonArray(OtherTribe));
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			Assert.True(world.StepUntil(() => GameManager.Instance.GetGangInvitations().Contains(OtherTribe)));

			// The hub's gang badge counts the invitations of a tribeless player.
			SocialHubMenu hub = Prefab<SocialHubMenu>();
			hub.gameObject.SetActive(true);
			world.StepUntil(() => hub._gangIndicatorLabel.text != string.Empty, 50);
			Assert.Equal("1", hub._gangIndicatorLabel.text);

			// The invitation's row rejects its own tribe's invitation.
			GangApplicationItem row = Prefab<GangApplicationItem>();
			row.gameObject.SetActive(true);
			row.Init(new JSONObject("{\"_id\":\"" + OtherTribe + "\",\"name\":\"BlackFlags\"}"), Prefab<Tribes>());
			row.ShowInvitation();
			Click(row._rejectButton);
			world.Settle();
			Assert.Empty(world.ServerPlayer()["profile"][StringTable.Get(-1075502696)].AsArray());
		}
	}

	[Fact]
	public void ChatsCarryMessagesAndThePollShowsTheUnread()
	{
		// The returning player is Blackbeard's friend and leads the tribe Blackbeard is a veteran of;
		// Blackbeard wrote to the tribe and to him.
		string run = World.Prepared(state =>
		{
			state["tribes"][OtherTribe]["members"] = new JsonObject { [World.PlayerId] = "LEADER", [Other] = "VETERAN" };
			state["players"][World.PlayerId]["saved"] = new JsonObject { ["friends"] = new JsonArray(Other) };
			state["players"][Other]["saved"] = new JsonObject { ["friends"] = new JsonArray(World.PlayerId) };
			JsonObject said = new JsonObject { ["id"] = "00000001", ["senderId"] = Other, ["sender"] = "Blackbeard", ["message"] = "ahoy" };
			state["chats"] = new JsonObject
			{
				["next"] = 2,
				["tribe:" + OtherTribe] = new JsonArray(said.DeepClone()),
				["player:" + World.PlayerId + ":" + Other] = new JsonArray(said.DeepClone())
			};
		});
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			TribeWindows();
			GameObject indicator = new GameObject("Indicator");
			indicator.AddComponent<UILabel>();
			indicator.transform.parent = new GameObject("ChatButton").transform;
			indicator.transform.parent.gameObject.AddComponent<ShowChatIndicator>();
			GUIManager.Instance.OpenGangInfoPanel(true);
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() == OtherTribe));

			// The poll counts one unread message from Blackbeard and one in the tribe chat.
			Assert.True(world.StepUntil(() => indicator.GetComponent<UILabel>().text == "2", 5000));
			Assert.True(indicator.activeSelf);

			// Player chat, opened from Blackbeard's profile: the message is read and an answer sent.
			Prefab<TribeChatListItem>("panel_social_hub_chat_Item_Message");
			Window<SocialHubChat>(PanelContainer.ContainerID.CHAT_WINDOW);
			GUIManager.Instance.OpenProfile(Other, PanelContainer.ContainerID.PLAYERPROFILE);
			world.Settle();
			Click(Shown<PlayerProfile>().MSGButton);
			SocialHubChat chat = Shown<SocialHubChat>();
			Assert.Equal(Other, chat.GetComponent<PlayerChatHandler>().OtherPlayer);
			world.Settle();
			Assert.Equal("Blackbeard", chat.chatName.text);
			chat.input.value = "arr";
			Click(chat.sendButton);
			world.Settle();

			// Tribe chat: a message kept; Blackbeard's row demotes and kicks him.
			chat.SetChat(SocialHubChat.ChatType.TribeChat);
			chat.input.value = "to the tribe";
			Click(chat.sendButton);
			world.Settle();
			TribeChatListItem row = null;
			Assert.True(world.StepUntil(() => (row = chat.tribeChatGrid.GetComponentsInChildren<TribeChatListItem>(true).FirstOrDefault(r => r.DemoteButton.GetComponent<DemoteMember>() != null)) != null));
			row.DemoteButton.GetComponent<DemoteMember>().OKClicked(null);
			world.Settle();
			Assert.Equal("MEMBER", Rank(world, OtherTribe, Other));
			row.KickButton.GetComponent<KickMember>().OKClicked(null);
			world.Settle();
			Assert.Null(Rank(world, OtherTribe, Other));

			// Global chat: a message kept.
			chat.SetChat(SocialHubChat.ChatType.GlobalChat);
			chat.input.value = "to all";
			Click(chat.sendButton);
			world.Settle();
			JsonObject chats = (JsonObject)world.ServerState()["chats"];
			Assert.Equal("arr", (string)chats["player:" + World.PlayerId + ":" + Other][1]["message"]);
			Assert.Equal("to the tribe", (string)chats["tribe:" + OtherTribe][1]["message"]);
			Assert.Equal("to all", (string)chats["global"].AsArray().Single()["message"]);
		}
	}

	[Fact]
	public void FriendRequestIsAcceptedListedRemovedAndSent()
	{
		// Blackbeard has asked the returning player to be his friend.
		JsonObject request = new JsonObject
		{
			[StringTable.Get(-1075472192)] = "r1", [StringTable.Get(-1075449679)] = "ahoy",
			[StringTable.Get(-1075499771)] = Other, [StringTable.Get(-1075499746)] = World.PlayerId
		};
		string run = World.Prepared(state =>
		{
			state["players"][World.PlayerId]["saved"] = new JsonObject { [StringTable.Get(-1075499724)] = new JsonArray(request.DeepClone()) };
			state["players"][Other]["saved"] = new JsonObject { [StringTable.Get(-1075499724)] = new JsonArray(request.DeepClone()) };
		});
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			Assert.True(world.StepUntil(() => GameManager.Instance.incomingFriendRequests.Count == 1));

			// Accept: the invitation row's dialog, answered OK.
			GUIManager.Instance.friendRequestDialogPrefab = Prefab<FriendRequestDialog>().gameObject;
			ShowFriendInvite invite = Prefab<ShowFriendInvite>();
			invite.gameObject.SetActive(true);
			invite.Init("r1", "Blackbeard", string.Empty);
			invite.OnClick();
			world.Settle();
			UnityEngine.Object.FindObjectOfType<FriendRequestDialog>().OkClicked();
			world.Settle();
			Assert.True(world.StepUntil(() => GameManager.Instance.IsFriend(Other)));
			Assert.Equal("Blackbeard", GameManager.Instance.GetFriendIds().Single().name);
			Assert.Empty(GameManager.Instance.incomingFriendRequests);
			Assert.Contains(World.PlayerId, world.ServerPlayer(Other)["saved"]["friends"].AsArray().Select(f => (string)f));

			// Remove, then ask again: the request waits with Blackbeard.
			GameManager.Instance.RemoveFriend(Other);
			world.Settle();
			Assert.Empty(world.ServerPlayer(Other)["saved"]["friends"].AsArray());
			GameManager.Instance.AddFriend(Other, "again");
			world.Settle();
			JsonNode sent = world.ServerPlayer(Other)["saved"][StringTable.Get(-1075499724)].AsArray().Single();
			Assert.Equal(World.PlayerId, (string)sent[StringTable.Get(-1075499771)]);
			Assert.Equal("again", (string)sent[StringTable.Get(-1075449679)]);
		}
	}

	[Fact]
	public void BroadcastReachesTheOtherMembersOnce()
	{
		string run = World.Prepared(state =>
		{
			state["tribes"][OtherTribe]["members"] = new JsonObject { [World.PlayerId] = "LEADER", [Other] = "MEMBER" };
			state["players"][World.PlayerId]["broadcasts"] = new JsonObject { ["b1"] = "muster at dawn" };
		});
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			BroadcastMessagesPanel shown = Window<BroadcastMessagesPanel>(PanelContainer.ContainerID.BROADCAST_MESSAGE);
			GameManager.Instance.CheckBroadcastMessages();
			world.Settle();
			// The waiting message was given at the start already: the check finds none now.
			Assert.Empty(world.ServerPlayer()["broadcasts"].AsObject());

			CreateNewBroadCastMessage create = Prefab<CreateNewBroadCastMessage>();
			create.gameObject.SetActive(true);
			create._message.text = "raid\ntonight";
			Click(create.gameObject);
			world.Settle();
			Assert.Equal("raidtonight", (string)world.ServerPlayer(Other)["broadcasts"].AsObject().Single().Value);

			// Out of the tribe, a broadcast is refused and the game stays online.
			TribeWindows();
			GUIManager.Instance.OpenGangInfoPanel(true);
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() == OtherTribe));
			GameManager.Instance.LeaveGang(OtherTribe);
			world.Settle();
			Click(create.gameObject);
			world.Settle();
			Assert.Single(world.ServerPlayer(Other)["broadcasts"].AsObject());
		}
	}

	[Fact]
	public void TopListsAndLeagueGroupListThePlayers()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			TopLists top = Prefab<TopLists>();
			top.gameObject.SetActive(true);
			Prefab<TribeListItem>("UI/GUI/TopListSections/Prefabs/TopTribeListItem");
			top.LoadData(TopLists.TopListType.TRIBES);
			world.Settle();
			Assert.Equal("150", top.grid.GetComponentsInChildren<TribeListItem>(true).Single().ClanNotorietyLabel.text);
			Prefab<TopListItem>("UI/GUI/TopListSections/Prefabs/TopListRepeatablePrefab");
			top.LoadData(TopLists.TopListType.GLOBAL);
			world.Settle();
			Assert.Equal(new[] { Other, World.PlayerId, "d4e5f60718293a4b5c6d7e8f" }, top.grid.GetComponentsInChildren<TopListItem>(true).Select(row => row.PlayerId).Where(id => id != null).Distinct());

			ShowMyLeagueGroup league = Prefab<ShowMyLeagueGroup>();
			league._leftBrawlIcon = new UISprite[0];
			league._myBrawlPlayersDisplay = new System.Collections.Generic.List<GameObject>();
			league._leaguePlayerDisplayPrefab = Prefab<LeaguePlayerDisplay>().gameObject;
			league.gameObject.SetActive(true);
			world.Settle();
			Assert.Equal(new[] { Other, World.PlayerId, "d4e5f60718293a4b5c6d7e8f" }, league._myBrawlPlayersData.Select(p => p.playerID).OrderByDescending(p => p == Other));
		}
	}

	[Fact]
	public void LeagueTopListShowsTheDivisionChosenBeforeTheFirstReply()
	{
		// Redbeard alone is in the second division; the player and Blackbeard are in the first.
		using (World world = World.Boot(World.Prepared(state => state["players"]["d4e5f60718293a4b5c6d7e8f"]["profile"][StringTable.Get(-1075496176)] = 1)))
		{
			world.LoadStronghold();
			ShowLeagueTopListPanel topList = Prefab<ShowLeagueTopListPanel>();
			topList._mainPlayer = Prefab<MainPlayerDisplay>();
			topList._leaguePlayerDisplayPrefab = Prefab<LeaguePlayerDisplay>().gameObject;
			topList._topPlayersDisplay = new System.Collections.Generic.List<GameObject>();
			foreach (ShowLeagueToplist tab in topList.GetComponentsInChildren<ShowLeagueToplist>(true))
				tab._activeButton = new GameObject("Active");
			topList._division2Button.name = "DivisionPill_2";

			// The own division's list is asked for on opening; the second tab is chosen before it answers.
			topList.gameObject.SetActive(true);
			Click(topList._division2Button.gameObject);
			world.Settle();
			Assert.Equal(new[] { "Redbeard" }, topList._topPlayersDisplay.Where(row => row.activeSelf).Select(row => row.GetComponent<LeaguePlayerDisplay>()._playerName.text));
		}
	}

	[Fact]
	public void OwnProfileShowsTheRecordAndTheCaptainIsRenamed()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			TribeWindows();
			GUIManager.Instance.OpenProfile(Other, PanelContainer.ContainerID.PLAYERPROFILE);
			world.Settle();
			Assert.Equal("Blackbeard", Shown<PlayerProfile>().playerText.text);
			Assert.Equal("150", Shown<PlayerProfile>().playerNotoriety.text);

			PlayerNaming naming = Prefab<PlayerNaming>();
			naming.gameObject.SetActive(true);
			naming.nameLbl.text = "Calico Jack";
			naming.OkClicked();
			world.Settle();
			Assert.Equal(Uri.EscapeDataString("Calico Jack"), (string)world.ServerPlayer()["profile"][StringTable.Get(-1075478483)]);

			GUIManager.Instance.OpenProfile(World.PlayerId, PanelContainer.ContainerID.PLAYERPROFILE);
			world.Settle();
			Assert.Equal("Calico Jack", Shown<PlayerProfile>().playerText.text);
		}
	}

	[Fact]
	public void ConsumableIsDonatedToATribeMatesRequest()
	{
		// Blackbeard asked his tribe for consumables; the returning player is in it.
		string run = World.Prepared(state =>
		{
			state["tribes"][OtherTribe]["members"][World.PlayerId] = "MEMBER";
			state["donations"] = new JsonObject { ["00000001"] = new JsonObject { ["tribeID"] = "00000001", ["tribe"] = OtherTribe, ["requesterID"] = Other, ["donations"] = new JsonArray() } };
		});
		using (World world = World.Boot(run))
		{
			world.LoadStronghold();
			Window<DonateConsumable>(PanelContainer.ContainerID.DONATE_CONSUMABLE, d =>
			{
				d.GrogItem.SendButton = new GameObject("SendButton");
				d.GrogItem.SendButton.transform.parent = d.GrogItem.transform;
			});
			GUIManager.Instance.ShowConsumableDonation("00000001");
			DonateConsumable donate = Shown<DonateConsumable>();
			Click(donate.GrogItem.SendButton);
			world.Settle();
			JsonNode given = world.ServerState()["donations"]["00000001"]["donations"].AsArray().Single();
			Assert.Equal(World.PlayerId, (string)given["playerID"]);
			Assert.Equal(1, (int)world.ServerPlayer(Other)["units"]["consumables"][(string)given["powerupType"]]);

			// His own request from the tribe chat, whose button is coloured each second; the wait starts with it.
			TribeWindows();
			GUIManager.Instance.OpenGangInfoPanel(true);
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() == OtherTribe));
			Window<SocialHubChat>(PanelContainer.ContainerID.CHAT_WINDOW);
			GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.CHAT_WINDOW, true);
			SocialHubChat chat = Shown<SocialHubChat>();
			chat.SetChat(SocialHubChat.ChatType.TribeChat);
			world.Settle();
			Click(chat.requestDonationButton);
			world.Settle();
			Click(chat.requestDonationButton);
			world.Settle();
			Assert.Single(world.ServerState()["donations"].AsObject(), d => (string)d.Value["requesterID"] == World.PlayerId);
			Assert.True(UnitManager.Instance.GetTimeUntilNextRequest() > TimeSpan.FromHours(7));
		}
	}
}
