// Stand-in for the game server's social handlers: tribes (create, record, search, member commands,
// invitations), their chat and donations, global and private chat, broadcast messages, friends and
// friend requests, top lists, leagues, player search and renaming; each answered from GameState.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Routes
	{
		private const string TRIBES = "tribes";
		private const string CHATS = "chats";
		private const string DONATIONS = "donations";
		private const string BROADCASTS = "broadcasts";
		private static readonly string[] Ranks = { "MEMBER", "VETERAN", "OFFICER", "LEADER" };

		partial void SocialRoutes()
		{
			// Tribes: CreateGang/Tribes create (with data) and GangSearch's pending-application list (without).
			exact[K(-1075452535)] = CreateTribe;
			// Tribes.OnMemberSelected / TransferLeadership: the tribe of uid.
			exact["players"] = call => TribeReply(call.Field("uid"));
			// Tribes.SendMultiAccept: the caller joins tribe_id.
			exact[K(-1075490322)] = call => TribeReply(Join(call.Field("tribe_id"), CallerId(call)));
			Prefix(K(-1075490474), (call, id) => TribeReply(id));
			exact[K(-1075490173)] = call => SearchTribes(string.Empty);
			Prefix(K(-1075490173), (call, name) => SearchTribes(name));
			exact["Search"] = call => SearchTribes(call.Field("name"));
			Prefix("Profiles/", SearchPlayers);
			Prefix(K(-1075543492), MemberStatus);
			Prefix("gangs/", Gangs);
			Prefix("/gangs/", Gangs);
			// Donations: the requests of a tribe's chat, one request, a donation to one.
			Prefix("donations-manager/getAllDonations/", (call, tribeId) => Reply.Json(new JsonArray(state.Section(DONATIONS).Where(d => (string)d.Value["tribe"] == tribeId).Select(d => d.Value.DeepClone()).ToArray())));
			Prefix("donations-manager/getDonations/", (call, id) => Reply.Json(state.Section(DONATIONS)[id] == null ? new JsonObject() : state.Section(DONATIONS)[id].DeepClone()));
			Prefix("v2/user/", Donate);
			// Chat: global, tribe, private (SFSConfig's addresses end with the world id) and the gang chat poll;
			// ChatHandler sends global and tribe messages encoded, kept as text through the game's own decoding.
			exact[CommonURL.GLOBAL_CHAT_RECEIVE] = call => ChatItems("global", null, null);
			Prefix(CommonURL.GLOBAL_CHAT_RECEIVE, (call, since) => ChatItems("global", since, null));
			Prefix(CommonURL.GLOBAL_CHAT_SEND, (call, id) => Post("global", call, id, NetworkManager.Base64Decode(Message(call)), false));
			exact["embeds/getTribeMessages"] = call => ChatItems("tribe:" + call.Field("name"), call.Field("fetchSince"), call.Field("platform"));
			exact["embeds/insertTribeMessage"] = InsertTribeMessage;
			exact["embeds/insertTribeReportedMessages"] = ReportMessage;
			Prefix(SFSConfig.URL_CHAT_LIST, PrivateChat);
			Prefix(SFSConfig.URL_SEND_CHAT, (call, world) => Post(PrivateChannel(CallerId(call), call.Field("receiverName")), call, CallerId(call), call.Field("message"), false));
			exact[K(-1075495603)] = GangChatPoll;
			// CreateNewBroadCastMessage: the message goes to every other member of the sender's tribe.
			exact["tribe/send_message"] = SendBroadcast;
			// Friends: remove, accept, decline, Facebook friends (nobody is signed in to Facebook).
			Prefix(K(-1075500381), (call, id) => RemoveFriend(id, call.Field(K(-1075500408))));
			Prefix(K(-1075500290), (call, id) => AnswerFriendRequest(call, id, true));
			Prefix(K(-1075500391), (call, id) => AnswerFriendRequest(call, id, false));
			Prefix(K(-1075500449), (call, id) => Friends(call, id));
			// Top lists (GetTopRequest puts the separator before the path and before the query).
			exact[K(-1075478393) + "toplist-clans"] = call => Reply.Json(new JsonObject { ["items"] = new JsonArray(TribesByNotoriety().Select(t => (JsonNode)TribeView(t)).ToArray()) });
			Prefix(K(-1075478393) + "toplist-globaltop-player-id" + K(-1075478393), (call, id) => PlayerTop(call, id, "top-pos"));
			Prefix("toplist-globaltop-player-id/", (call, id) => PlayerTop(call, id, "before-pos"));
			Prefix("toplist-globaltop/", (call, id) => PlayerTop(call, id, "after-pos"));
			Prefix("clans/", ClanPosition);
			Prefix(MsgGetMyLeagueTopList.Path, LeagueTop);
			Prefix(LeagueGroupAction.Path, LeagueGroup);
			// No league rewards are kept here: nothing earned since the last visit.
			Prefix(AreaVisitAction.Path, (call, id) => Reply.Json(new JsonObject { ["skulls"] = 0, ["skull_points"] = 0 }));
			// PlayerNaming: the captain's new name.
			Prefix("captains/", Rename);
		}

		#region players

		private JsonObject Profile(string id)
		{
			JsonObject player = state.Player(id);
			return player == null ? new JsonObject() : GameState.Child(player, GameState.PROFILE);
		}

		private static int Int(JsonObject o, string key)
		{
			return o[key] == null ? 0 : (int)Number(o[key]);
		}

		private static string Str(JsonNode o, string key)
		{
			JsonValue v = o == null ? null : o[key] as JsonValue;
			return v == null ? null : v.GetValueKind() == System.Text.Json.JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
		}

		private static string Name(JsonObject profile)
		{
			return Uri.UnescapeDataString(Str(profile, K(-1075478483)) ?? string.Empty);
		}

		/// <summary>
		/// A player's record as the game keeps it, with the plain keys that its other readers take:
		/// PlayerInfo and GlobalSettings' profile keys, and the tribe id under "id" (Tribes.OnPlayerGangInfoResponse)
		/// and under the key GameManager.OnMyGangLoaded reads.
		/// </summary>
		private JsonObject PlayerView(string id)
		{
			JsonObject profile = (JsonObject)Profile(id).DeepClone();
			string tribe = TribeOf(id) ?? string.Empty;
			profile[GlobalSettings.PlayerProfileNameKey] = Name(profile);
			profile[GlobalSettings.PlayerProfileTribeIDKey] = tribe;
			profile["id"] = tribe;
			profile[K(-1075467592)] = tribe;
			profile[GlobalSettings.PlayerProfileNotorityKey] = Int(profile, K(-1075471892));
			profile[GlobalSettings.PlayerProfileExpLevelKey] = Int(profile, K(-1075504981));
			profile[GlobalSettings.PlayerProfileStrongholdLevelKey] = Int(profile, K(-1075502361));
			profile["isOnline"] = Online(id);
			return profile;
		}

		private bool Online(string id)
		{
			string device = Str(state.Player(id), GameState.DEVICE);
			return device != null && state.Section(GameState.TOKENS).Any(t => t.Value != null && t.Value.GetValue<string>() == device);
		}

		private Reply SearchPlayers(Call call, string callerId)
		{
			string name = Uri.UnescapeDataString(call.Field("name") ?? string.Empty);
			JsonArray results = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> player in state.Section(GameState.PLAYERS))
			{
				JsonObject profile = Profile(player.Key);
				if (player.Key != callerId && Name(profile).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					string tribe = TribeOf(player.Key);
					results.Add(new JsonObject { ["playerId"] = player.Key, ["name"] = Name(profile), ["clanId"] = tribe ?? string.Empty, ["glory"] = Int(profile, K(-1075471892)), ["clanName"] = tribe == null ? string.Empty : Str(Tribe(tribe), "name") });
				}
			}
			return Reply.Json(new JsonObject { ["results"] = results });
		}

		private Reply MemberStatus(Call call, string id)
		{
			return Reply.Json(new JsonObject { [K(-1075543482)] = Online(id) });
		}

		/// <summary>PlayerNaming: the name kept in the record; an empty name fails validation.</summary>
		private Reply Rename(Call call, string id)
		{
			JsonObject captain = ParseObject(call.Field("captain"));
			string name = Str(captain, "name");
			if (state.Player(id) == null || string.IsNullOrEmpty(name))
			{
				return Reply.Json(new JsonObject { ["validation_failed"] = false });
			}
			Profile(id)[K(-1075478483)] = Uri.EscapeDataString(name);
			state.Save();
			return Reply.Text("{}");
		}

		#endregion

		#region tribes

		private JsonObject Tribe(string id)
		{
			return string.IsNullOrEmpty(id) ? null : state.Section(TRIBES)[id] as JsonObject;
		}

		private string TribeOf(string playerId)
		{
			foreach (KeyValuePair<string, JsonNode> tribe in state.Section(TRIBES))
			{
				if (playerId != null && tribe.Value["members"][playerId] != null)
				{
					return tribe.Key;
				}
			}
			return null;
		}

		private IEnumerable<JsonObject> TribesByNotoriety()
		{
			return state.Section(TRIBES).Select(t => (JsonObject)t.Value).OrderByDescending(t => ((JsonObject)t["members"]).Sum(m => Int(Profile(m.Key), K(-1075471892))));
		}

		/// <summary>A player as each tribe reader takes a member or applicant.</summary>
		private JsonObject MemberView(string id, string rank)
		{
			JsonObject profile = Profile(id);
			return new JsonObject
			{
				["id"] = id, ["player_id"] = id, [K(-1075474902)] = id, ["name"] = Name(profile), [K(-1075478483)] = Name(profile),
				["rank"] = rank, ["role"] = rank, [K(-1075490558)] = rank,
				["notoriety"] = Int(profile, K(-1075471892)), [K(-1075471892)] = Int(profile, K(-1075471892)), ["level_db"] = Int(profile, K(-1075504981))
			};
		}

		/// <summary>
		/// The tribe's record under the names of its readers: Tribes and CreateGang (plain and gang_*
		/// names), TribeBasicInfo and PlayerProfile, TribeChatHandler's roles, ParseTribe and
		/// GangSearch (the game's own keys; its apply reply's tribe id too).
		/// </summary>
		private JsonObject TribeView(JsonObject t)
		{
			JsonObject view = new JsonObject();
			string id = Str(t, "id");
			foreach (string key in new[] { "id", "tribe_id", "_id", K(-1075472192), K(-1075467592) })
				view[key] = id;
			foreach (string key in new[] { "name", "tribe_name", "gang_name", K(-1075478483) })
				view[key] = Str(t, "name");
			foreach (string key in new[] { "description", "gang_desc" })
				view[key] = Str(t, "description") ?? string.Empty;
			foreach (string key in new[] { "color1", "primarycolor", "primaryColor", "gang_primary", K(-1075478501) })
				view[key] = Str(t, "color1");
			foreach (string key in new[] { "color2", "secondarycolor", "secondaryColor", "gang_secondary", K(-1075478425) })
				view[key] = Str(t, "color2");
			foreach (string key in new[] { "icon", "emblem", "symbol", K(-1075478451) })
				view[key] = Int(t, "emblem");
			foreach (string key in new[] { "open", "type", "gang_type" })
				view[key] = Int(t, "open");
			foreach (string key in new[] { "notoriety_required", "min_notoriety" })
				view[key] = Int(t, "notoriety_required");
			JsonArray members = new JsonArray(((JsonObject)t["members"]).Select(m => (JsonNode)MemberView(m.Key, Str(t["members"], m.Key))).ToArray());
			foreach (string key in new[] { "list", "members", "data", K(-1075478464) })
				view[key] = members.DeepClone();
			JsonArray applicants = new JsonArray(((JsonArray)t["applicants"]).Select(a => (JsonNode)MemberView(a.GetValue<string>(), string.Empty)).ToArray());
			view["applications"] = applicants.DeepClone();
			view[K(-1075499618)] = applicants;
			return view;
		}

		private Reply TribeReply(string id)
		{
			JsonObject tribe = Tribe(id);
			return tribe == null ? Reply.Text(K(-1075449030)) : Reply.Json(TribeView(tribe));
		}

		/// <summary>The fields a tribe's create or update data sends (Tribes' names or CreateGang's).</summary>
		private static void SetTribeFields(JsonObject tribe, JsonObject data)
		{
			string[][] names =
			{
				new[] { "name", "name", "gang_name" }, new[] { "description", "description", "gang_desc" },
				new[] { "color1", "color1", "gang_primary" }, new[] { "color2", "color2", "gang_secondary" },
				new[] { "emblem", "icon", "emblem" }, new[] { "open", "open", "gang_type" },
				new[] { "notoriety_required", "notoriety_required", "min_notoriety" }
			};
			foreach (string[] name in names)
			{
				JsonNode value = data[name[1]] ?? data[name[2]];
				if (value != null)
				{
					tribe[name[0]] = value.DeepClone();
				}
			}
		}

		private Reply CreateTribe(Call call)
		{
			string caller = CallerId(call);
			JsonObject data = ParseObject(call.Field("data") ?? call.Field(K(-1075474340)));
			if (data == null)
			{
				// GangSearch.OnGetPendingDone: the tribes with their applicants.
				return Reply.Json(new JsonObject { [K(-1075478352)] = new JsonArray(state.Section(TRIBES).Select(t => (JsonNode)TribeView((JsonObject)t.Value)).ToArray()) });
			}
			if (caller == null || TribeOf(caller) != null)
			{
				return Reply.Json(new JsonObject { ["error"] = caller == null ? "unknown player" : "already in a tribe" });
			}
			string id = Guid.NewGuid().ToString("N").Substring(0, 24);
			JsonObject tribe = new JsonObject { ["id"] = id, ["members"] = new JsonObject { [caller] = "LEADER" }, ["applicants"] = new JsonArray() };
			SetTribeFields(tribe, data);
			state.Section(TRIBES)[id] = tribe;
			state.Save();
			return Reply.Json(TribeView(tribe));
		}

		/// <summary>The player becomes a member of the tribe; his invitations and applications end.</summary>
		private string Join(string tribeId, string playerId)
		{
			JsonObject tribe = Tribe(tribeId);
			if (tribe == null || state.Player(playerId) == null || TribeOf(playerId) != null)
			{
				return tribeId;
			}
			foreach (KeyValuePair<string, JsonNode> other in state.Section(TRIBES))
			{
				RemoveFrom((JsonArray)other.Value["applicants"], playerId);
			}
			RemoveFrom(Invitations(playerId), tribeId);
			tribe["members"][playerId] = "MEMBER";
			state.Save();
			return tribeId;
		}

		private static void RemoveFrom(JsonArray list, string value)
		{
			foreach (JsonNode item in list.Where(i => i != null && i.GetValue<string>() == value).ToList())
			{
				list.Remove(item);
			}
		}

		private JsonArray Invitations(string playerId)
		{
			JsonObject profile = Profile(playerId);
			if (!(profile[K(-1075502696)] is JsonArray))
			{
				profile[K(-1075502696)] = new JsonArray();
			}
			return (JsonArray)profile[K(-1075502696)];
		}

		/// <summary>
		/// A gang action (de) on the tribe: the member commands of Tribes, BaseTribePanel and
		/// PromoteMember, and GangSearch's (the game's own names), or an update of the tribe's fields.
		/// </summary>
		private Reply GangAction(string tribeId, JsonObject data, string caller)
		{
			JsonObject tribe = Tribe(tribeId);
			if (tribe == null || data == null)
			{
				return null;
			}
			string cmd = Str(data, "cmd") ?? Str(data, K(-1075478329));
			string target = Str(data, K(-1075478232)) ?? Str(data, "id") ?? caller;
			JsonObject members = (JsonObject)tribe["members"];
			JsonArray applicants = (JsonArray)tribe["applicants"];
			int rank = Array.IndexOf(Ranks, Str(members, target) ?? string.Empty);
			if (cmd == "tribe_apply" || cmd == K(-1075490716))
			{
				if (Int(tribe, "open") == 1)
				{
					RemoveFrom(applicants, target);
					applicants.Add(target);
				}
				else
				{
					Join(tribeId, target);
				}
			}
			else if (cmd == "tribe_accept" || cmd == "tribe_join" || cmd == K(-1075490371) || cmd == K(-1075490489))
			{
				Join(tribeId, target);
			}
			else if (cmd == "tribe_decline" || cmd == "tribe_cancel")
			{
				RemoveFrom(applicants, target);
			}
			else if (cmd == "tribe_reject")
			{
				RemoveFrom(Invitations(target), tribeId);
			}
			else if (cmd == "tribe_leave")
			{
				members.Remove(target);
				if (members.Count == 0)
				{
					state.Section(TRIBES).Remove(tribeId);
				}
				else if (rank == Ranks.Length - 1)
				{
					members[members.First().Key] = "LEADER";
				}
			}
			else if (cmd == "tribe_promote" && rank >= 0 && rank < Ranks.Length - 1)
			{
				if (Ranks[rank + 1] == "LEADER")
				{
					// One leader: the one who hands it on becomes an officer.
					foreach (string leader in members.Where(m => Str(members, m.Key) == "LEADER").Select(m => m.Key).ToList())
						members[leader] = "OFFICER";
				}
				members[target] = Ranks[rank + 1];
			}
			else if (cmd == "tribe_demote" && rank > 0 && rank < Ranks.Length - 1)
			{
				members[target] = Ranks[rank - 1];
			}
			else if (cmd == null || cmd == "tribe_update")
			{
				// An edit keeps the tribe's name: the editors hide the name box, it can't be changed.
				string name = Str(tribe, "name");
				SetTribeFields(tribe, data);
				tribe["name"] = name;
			}
			state.Save();
			return Tribe(tribeId) == null ? Reply.Text("{}") : Reply.Json(TribeView(tribe));
		}

		private Reply SearchTribes(string name)
		{
			name = Uri.UnescapeDataString(name ?? string.Empty);
			return Reply.Json(new JsonObject { ["items"] = new JsonArray(TribesByNotoriety().Where(t => (Str(t, "name") ?? string.Empty).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).Select(t => (JsonNode)TribeView(t)).ToArray()) });
		}

		/// <summary>
		/// gangs/&lt;id&gt; (the gang's record), gangs/&lt;id&gt;/invite (player_id is invited) and
		/// gangs/&lt;id&gt;/messages/recipients (the invite rate limit: never reached here).
		/// </summary>
		private Reply Gangs(Call call, string rest)
		{
			string[] parts = rest.Split('/');
			if (parts.Length == 1)
			{
				return TribeReply(parts[0]);
			}
			if (parts[1] == "invite" && Tribe(parts[0]) != null && state.Player(call.Field("player_id")) != null)
			{
				JsonArray invitations = Invitations(call.Field("player_id"));
				RemoveFrom(invitations, parts[0]);
				invitations.Add(parts[0]);
				state.Save();
			}
			return Reply.Json(new JsonObject { [GlobalSettings.RateLimitReachedKey] = false });
		}

		#endregion

		#region chat

		private JsonArray Channel(string name)
		{
			JsonObject chats = state.Section(CHATS);
			if (!(chats[name] is JsonArray))
			{
				chats[name] = new JsonArray();
			}
			return (JsonArray)chats[name];
		}

		private static string PrivateChannel(string a, string b)
		{
			return string.CompareOrdinal(a, b) < 0 ? "player:" + a + ":" + b : "player:" + b + ":" + a;
		}

		private static string Message(Call call)
		{
			return Str(ParseObject(call.Field("data") ?? call.Field(K(-1075474340))), "message");
		}

		/// <summary>A message kept in the channel, with the sender's name, rank and tribe as the chat rows show them.</summary>
		private JsonObject Post(string channel, string senderId, string text, bool donationRequest)
		{
			JsonObject chats = state.Section(CHATS);
			int next = Int(chats, "next") + 1;
			chats["next"] = next;
			JsonObject profile = Profile(senderId);
			string tribe = TribeOf(senderId);
			JsonObject item = new JsonObject
			{
				["id"] = next.ToString("D8", CultureInfo.InvariantCulture), ["senderId"] = senderId, ["sender"] = Name(profile), ["senderName"] = Name(profile),
				["message"] = text, ["date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
				["posted_at"] = ServerTime(TimeSpan.Zero),
				["time"] = ServerTime(TimeSpan.Zero),
				["rank"] = tribe == null ? string.Empty : Str(Tribe(tribe)["members"], senderId), ["senderTribe"] = tribe ?? string.Empty,
				["clanName"] = tribe == null ? string.Empty : Str(Tribe(tribe), "name"), ["senderNotoriety"] = Int(profile, K(-1075471892)),
				["systemMessage"] = false, ["donationRequest"] = donationRequest
			};
			Channel(channel).Add(item);
			state.Save();
			return item;
		}

		private Reply Post(string channel, Call call, string senderId, string text, bool donationRequest)
		{
			if (state.Player(senderId) == null || text == null)
			{
				return Reply.Error(400, "bad_request", "a chat message needs a known sender and a message");
			}
			return Reply.Json(Post(channel, senderId, text, donationRequest));
		}

		/// <summary>The channel's messages after the id given, newest first; the reader's mark of what it has read.</summary>
		private Reply ChatItems(string channel, string since, string reader)
		{
			JsonArray items = new JsonArray(Channel(channel).Where(m => string.IsNullOrEmpty(since) || string.CompareOrdinal(Str(m, "id"), since) > 0).Reverse().Select(m => m.DeepClone()).ToArray());
			if (reader != null && state.Player(reader) != null && Channel(channel).Count > 0)
			{
				GameState.Child(state.Player(reader), "chat_read")[channel] = Str(Channel(channel).Last(), "id");
				state.Save();
			}
			return Reply.Json(new JsonObject { ["items"] = items });
		}

		private Reply InsertTribeMessage(Call call)
		{
			string tribeId = call.Field("name");
			string sender = call.Field("platform") ?? CallerId(call);
			JsonObject data = ParseObject(call.Field("data") ?? call.Field(K(-1075474340)));
			if (Tribe(tribeId) == null || data == null)
			{
				return Reply.Error(400, "bad_request", "a tribe message needs a known tribe and data");
			}
			if (data["gangId"] == null)
			{
				return Post("tribe:" + tribeId, call, sender, NetworkManager.Base64Decode(Str(data, "message")), false);
			}
			// SocialHubChat's donation request: a request row in the chat and its donation record.
			JsonObject item = Post("tribe:" + tribeId, sender, string.Empty, true);
			string id = Str(item, "id");
			item["donationId"] = id;
			state.Section(DONATIONS)[id] = new JsonObject { ["tribeID"] = id, ["tribe"] = tribeId, ["requesterID"] = sender, ["date"] = Str(item, "date"), ["donations"] = new JsonArray() };
			state.Save();
			return Reply.Json(item.DeepClone());
		}

		/// <summary>TribeChatListItem's report: the reported message kept with who reported it.</summary>
		private Reply ReportMessage(Call call)
		{
			JsonObject data = ParseObject(call.Field("data"));
			if (data == null || state.Player(call.Field("platform")) == null)
			{
				return Reply.Error(400, "bad_request", "a report needs a known reporter and data");
			}
			data["reporter"] = call.Field("platform");
			Channel("reports").Add(data);
			state.Save();
			return Reply.Text("{}");
		}

		/// <summary>DonationItem: the caller's consumable goes into the request (three donors at most) and to the requester.</summary>
		private Reply Donate(Call call, string donationId)
		{
			JsonObject donation = state.Section(DONATIONS)[donationId] as JsonObject;
			JsonObject armory = ParseObject(call.Field("armory"));
			string donor = state.PlayerOfDevice(state.DeviceOfToken(Str(armory, "user_token"))) ?? CallerId(call);
			JsonArray given = donation == null ? null : (JsonArray)donation["donations"];
			if (given == null || armory == null || given.Count >= 3 || given.Any(g => Str(g, "playerID") == donor))
			{
				return Reply.Error(400, "bad_request", "no open donation request " + donationId + " for this donor");
			}
			given.Add(new JsonObject { ["playerID"] = donor, ["powerupType"] = Str(armory, "item_type") });
			JsonObject requester = state.Player(Str(donation, "requesterID"));
			if (requester != null)
			{
				ChangeCounts(GameState.Child(GameState.Child(requester, GameState.UNITS), "consumables"), new JsonObject { [Str(armory, "item_type")] = 1 }, 1);
			}
			state.Save();
			return Reply.Json(donation.DeepClone());
		}

		/// <summary>PlayerChatHandler: the messages between the caller and toName, newest first, read from now on.</summary>
		private Reply PrivateChat(Call call, string world)
		{
			string caller = CallerId(call);
			string channel = PrivateChannel(caller, call.Field("toName"));
			JsonArray items = new JsonArray(Channel(channel).Reverse().Take(int.TryParse(call.Field("count"), out int count) ? count : 20).Select(m => m.DeepClone()).ToArray());
			if (state.Player(caller) != null && Channel(channel).Count > 0)
			{
				GameState.Child(state.Player(caller), "chat_read")[channel] = Str(Channel(channel).Last(), "id");
				state.Save();
			}
			return Reply.Json(items);
		}

		private int Unread(string playerId, string channel, Func<JsonNode, bool> counts)
		{
			string read = Str(GameState.Child(state.Player(playerId), "chat_read"), channel) ?? string.Empty;
			return Channel(channel).Count(m => string.CompareOrdinal(Str(m, "id"), read) > 0 && counts(m));
		}

		/// <summary>ChatMessageCountHandler.OnPlayerPollCompleted: per sender, the messages to the player not yet read.</summary>
		private Reply ChatUnread(string id)
		{
			JsonArray body = new JsonArray();
			foreach (string other in state.Section(GameState.PLAYERS).Select(p => p.Key).Where(p => p != id).ToList())
			{
				string channel = PrivateChannel(id, other);
				int unread = Unread(id, channel, m => Str(m, "senderId") == other);
				if (unread > 0)
				{
					body.Add(new JsonObject { ["id"] = other, ["unread"] = unread, ["time"] = Str(Channel(channel).Last(), "time") });
				}
			}
			return Reply.Json(body);
		}

		/// <summary>ChatMessageCountHandler.OnGangPollCompleted: the tribe's messages the caller has not read, and the last id.</summary>
		private Reply GangChatPoll(Call call)
		{
			string caller = CallerId(call);
			string tribe = TribeOf(caller);
			if (tribe == null)
			{
				return Reply.Json(new JsonObject { ["unread"] = 0 });
			}
			JsonArray channel = Channel("tribe:" + tribe);
			return Reply.Json(new JsonObject { ["unread"] = Unread(caller, "tribe:" + tribe, m => Str(m, "senderId") != caller), ["last_id"] = channel.Count == 0 ? string.Empty : Str(channel.Last(), "id") });
		}

		#endregion

		#region broadcasts and friends

		private Reply SendBroadcast(Call call)
		{
			string sender = call.Field("id");
			string tribe = TribeOf(sender);
			string text = Message(call);
			if (tribe == null || text == null)
			{
				return Reply.Json(new JsonObject { ["error"] = "a broadcast needs a sender in a tribe and a message" });
			}
			foreach (KeyValuePair<string, JsonNode> member in (JsonObject)Tribe(tribe)["members"])
			{
				if (member.Key != sender)
				{
					GameState.Child(state.Player(member.Key), BROADCASTS)[Guid.NewGuid().ToString("N")] = text;
				}
			}
			state.Save();
			return Reply.Text("{}");
		}

		/// <summary>GameManager.OnBroadcastLoaded: the oldest waiting message, once; no message field when none waits.</summary>
		private Reply Broadcast(string id)
		{
			JsonObject waiting = state.Player(id) == null ? null : GameState.Child(state.Player(id), BROADCASTS);
			if (waiting == null || waiting.Count == 0)
			{
				return Reply.Json(new JsonObject());
			}
			KeyValuePair<string, JsonNode> first = waiting.First();
			waiting.Remove(first.Key);
			state.Save();
			return Reply.Json(new JsonObject { [K(-1075449679)] = new JsonObject { [K(-1075449679)] = first.Value } });
		}

		private JsonArray RequestsOf(string id)
		{
			JsonObject saved = GameState.Child(state.Player(id), GameState.SAVED);
			if (!(saved[K(-1075499724)] is JsonArray))
			{
				saved[K(-1075499724)] = new JsonArray();
			}
			return (JsonArray)saved[K(-1075499724)];
		}

		private JsonArray FriendsOf(string id)
		{
			JsonObject saved = GameState.Child(state.Player(id), GameState.SAVED);
			if (!(saved[FRIENDS] is JsonArray))
			{
				saved[FRIENDS] = new JsonArray();
			}
			return (JsonArray)saved[FRIENDS];
		}

		/// <summary>GameManager.SendFriendRequest: the request kept with both players, as the request poll gives it.</summary>
		private void KeepFriendRequest(string sender, JsonObject data)
		{
			string receiver = Str(data, K(-1075499746));
			if (state.Player(receiver) == null || receiver == sender || FriendsOf(sender).Any(f => f.GetValue<string>() == receiver)
				|| RequestsOf(sender).Any(r => Str(r, K(-1075499746)) == receiver))
			{
				return;
			}
			JsonObject request = new JsonObject
			{
				[K(-1075472192)] = Guid.NewGuid().ToString("N").Substring(0, 24), [K(-1075449679)] = Str(data, K(-1075449679)) ?? string.Empty,
				[K(-1075499771)] = sender, [K(-1075499746)] = receiver, [K(-1075478483)] = Name(Profile(sender)), [K(-1075467592)] = TribeOf(sender) ?? string.Empty
			};
			RequestsOf(sender).Add(request);
			RequestsOf(receiver).Add(request.DeepClone());
			state.Save();
		}

		/// <summary>The sender's request to the receiver ends; accepted, each is the other's friend.</summary>
		private Reply AnswerFriendRequest(Call call, string receiver, bool accept)
		{
			string sender = Str(ParseObject(call.Field(K(-1075474340))), K(-1075499771));
			if (state.Player(receiver) == null || state.Player(sender) == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + receiver + " or " + sender);
			}
			foreach (string id in new[] { sender, receiver })
			{
				foreach (JsonNode request in RequestsOf(id).Where(r => Str(r, K(-1075499771)) == sender && Str(r, K(-1075499746)) == receiver).ToList())
					RequestsOf(id).Remove(request);
			}
			if (accept)
			{
				FriendsOf(sender).Add(receiver);
				FriendsOf(receiver).Add(sender);
			}
			state.Save();
			return accept ? Friends(call, receiver) : FriendRequests(call, receiver);
		}

		private Reply RemoveFriend(string id, string friendId)
		{
			if (state.Player(id) == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			RemoveFrom(FriendsOf(id), friendId);
			if (state.Player(friendId) != null)
			{
				RemoveFrom(FriendsOf(friendId), id);
			}
			state.Save();
			return Reply.Json(new JsonObject { [K(-1075499783)] = new JsonArray() });
		}

		#endregion

		#region top lists and leagues

		private IEnumerable<string> PlayersByNotoriety()
		{
			return state.Section(GameState.PLAYERS).Select(p => p.Key).OrderByDescending(p => Int(Profile(p), K(-1075471892))).ThenBy(p => p, StringComparer.Ordinal);
		}

		private JsonObject TopEntry(string id)
		{
			string tribe = TribeOf(id);
			return new JsonObject { ["id"] = id, ["name"] = Name(Profile(id)), ["clan"] = tribe ?? string.Empty, ["clan-name"] = tribe == null ? string.Empty : Str(Tribe(tribe), "name"), ["notoriety"] = Int(Profile(id), K(-1075471892)), ["mmr"] = string.Empty };
		}

		/// <summary>TopLists: the list by notoriety from the position asked, and the players near the caller.</summary>
		private Reply PlayerTop(Call call, string id, string positionField)
		{
			List<string> order = PlayersByNotoriety().ToList();
			int.TryParse(call.Field(positionField), out int from);
			int own = Math.Max(0, order.IndexOf(id));
			int start = positionField == "before-pos" ? Math.Max(0, from - 20) : from;
			JsonObject body = new JsonObject
			{
				["toplist"] = new JsonArray(order.Skip(start).Take(20).Select(p => (JsonNode)TopEntry(p)).ToArray()),
				["near-before"] = Math.Max(0, own - 10) + 1,
				["near"] = new JsonArray(order.Skip(Math.Max(0, own - 10)).Take(20).Select(p => (JsonNode)TopEntry(p)).ToArray())
			};
			return Reply.Json(body);
		}

		private Reply ClanPosition(Call call, string id)
		{
			List<JsonObject> order = TribesByNotoriety().ToList();
			int position = order.FindIndex(t => Str(t, "id") == id);
			return position < 0 ? Reply.Text(K(-1075449030)) : Reply.Json(new JsonObject { ["position"] = position, ["clan"] = TribeView(order[position]) });
		}

		private Reply LeagueTop(Call call, string division)
		{
			List<string> order = state.Section(GameState.PLAYERS).Select(p => p.Key).Where(p => Int(Profile(p), K(-1075496176)).ToString(CultureInfo.InvariantCulture) == division)
				.OrderByDescending(p => Int(Profile(p), NetworkProfile.BRAWL_POINTS)).ToList();
			return Reply.Json(new JsonObject { ["toplist"] = new JsonArray(order.Select(p => (JsonNode)new JsonObject { ["player_id"] = p, ["username"] = Name(Profile(p)), ["score_points"] = Int(Profile(p), NetworkProfile.BRAWL_POINTS) }).ToArray()) });
		}

		/// <summary>ShowMyLeagueGroup: the players of the caller's league by brawl points.</summary>
		private Reply LeagueGroup(Call call, string areaAndLevel)
		{
			string caller = CallerId(call);
			string league = Int(Profile(caller), K(-1075496176)).ToString(CultureInfo.InvariantCulture);
			List<string> group = state.Section(GameState.PLAYERS).Select(p => p.Key).Where(p => Int(Profile(p), K(-1075496176)).ToString(CultureInfo.InvariantCulture) == league)
				.OrderByDescending(p => Int(Profile(p), NetworkProfile.BRAWL_POINTS)).ToList();
			JsonArray data = new JsonArray(group.Select(p => (JsonNode)new JsonObject { [NetworkProfile.USER_ID] = p, [NetworkProfile.NAME] = Name(Profile(p)), [NetworkProfile.BRAWL_POINTS] = Int(Profile(p), NetworkProfile.BRAWL_POINTS) }).ToArray());
			// No league rewards are set on this server; nobody moves up or down.
			return Reply.Json(new JsonObject { ["area"] = new JsonObject { ["user_index"] = 0, ["area"] = 0 }, ["data"] = new JsonObject { ["data"] = data }, ["rewards"] = new JsonArray() });
		}

		#endregion
	}
}
