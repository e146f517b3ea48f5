// Stand-in for the game server's request handlers: login, the player's record, saves and loads, app
// parameters, data documents, buildings, units, missions and the polls, each answered from GameState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Routes
	{
		private readonly GameState state;

		/// <summary>Addresses answered as a whole.</summary>
		private readonly Dictionary<string, Func<Call, Reply>> exact = new Dictionary<string, Func<Call, Reply>>();

		/// <summary>Addresses that are a prefix followed by an id or a key, longest prefix first.</summary>
		private readonly List<KeyValuePair<string, Func<Call, string, Reply>>> prefixed = new List<KeyValuePair<string, Func<Call, string, Reply>>>();

		/// <summary>The device of the last login, for requests that arrive without a session token.</summary>
		private string lastDevice;

		private static string K(int id)
		{
			return Keys.K(id);
		}

		internal Routes(GameState state)
		{
			this.state = state;

			// NetworkManager.Authenticate
			exact["login"] = Login;
			// NewPlayerRequest (di)
			exact[K(-1075572941)] = NewPlayer;
			// GameManager.GoOnline while offline (ServerTimeRequest)
			exact[K(-1075499857)] = ServerTime;

			// PlayerDataRequest / CardGameInfoRequest
			Prefix(K(-1075449977), PlayerData);
			// SaveDataRequest / SavePlayerRequest and LoadDataRequest share the prefix; the gang
			// invitations poll adds a suffix to it.
			Prefix(K(-1075495641), PlayerSaveOrLoad);
			// AppParameterRequest / GetVariableRequest (ConditionalDataRequest)
			Prefix(K(-1075489291), AppParameter);
			// GetConfigDataRequest / CardSheetRequest: a data document by name
			Prefix(K(-1075453224), ConfigDocument);
			// GameManager.GoOnline: the player's online data
			Prefix(K(-1075499869), OnlineData);
			// GameManager.LoadFriends: the player's friends, one page
			Prefix(K(-1075502096), Friends);
			// GameManager.CheckBroadcastMessages: the oldest broadcast message waiting (Routes.Social.cs)
			Prefix(K(-1075499300), (call, id) => Broadcast(id));
			// GameManager's friend request poll
			Prefix(K(-1075499825), FriendRequests);
			// GameManager's chat poll (ChatMessageCountHandler.OnPlayerPollCompleted)
			Prefix(K(-1075495505), ChatPoll);
			// PostValueRequest: a value and a text the player posts
			Prefix(K(-1075560256), PostValue);
			// de (GangActionRequest): a submit whose data is kept under its address
			Prefix(K(-1075533645), KeepData);
			// UploadSyncDataRequest / SyncPlayerRequest: the offline game's sync log
			Prefix(K(-1075547157), SyncUpload);

			// A player's record by id (cv: PlayerRequest, PlayerGangRequest, GangInfoRequest...) and
			// the player's stats (cu: PlayerStatsRequest)
			Prefix(K(-1075487492), PlayerRecord);
			Prefix(K(-1075487594), PlayerRecord);
			// A tribe's record by id (cw, TribeBasicInfoRequest)
			Prefix(K(-1075490760), TribeRecord);
			// da: the player's leaders (LeaderManager.SaveLeaderData)
			Prefix(K(-1075484235), SaveLeaders);

			// Daily missions (DailyMissionManager): the player's current missions, the mission pool with
			// the next mission time, the timer alone, a mission's update and its removal.
			Prefix(K(-1075450097), CurrentDailyMissions);
			Prefix(K(-1075449990), DailyMissionPool);
			Prefix(K(-1075450072), DailyMissionTimer);
			Prefix(K(-1075449938), UpdateDailyMission);
			Prefix(K(-1075450169), RemoveDailyMission);

			// Tutorials: WebReqUserTutorialCompleted and TutorialRewardRequest
			Prefix(K(-1075550933), TutorialCompleted);
			Prefix(K(-1075548211), TutorialReward);

			// Units: AddUnitRequest, df (units lost), RemoveConsumableRequest, SaveUpgradingConsumablesRequest.
			// The game also sends its colonies through the first two (CreateColonyRequest is
			// AddUnitRequest, UpdateColonyRequest is df): a data object that carries its own id under
			// the id key is a colony.
			exact[K(-1075344828)] = AddUnits;
			Prefix(K(-1075532900), RemoveUnits);
			// ColoniesRequest: the player's colonies
			Prefix(K(-1075447259), Colonies);
			Prefix(K(-1075452850), RemoveConsumables);
			Prefix(K(-1075452822), SaveUpgradingConsumables);

			// Data documents (DocumentRequest): answered from the documents folder.
			exact[K(-1075496242)] = Document;
			exact[K(-1075499209)] = Document;
			exact[K(-1075496194)] = Document;

			// Addresses the game's code names in plain text (BuildingManager, Building, UnitManager,
			// LeaderManager, MissionManager, DeDelayRoutineCoroutine).
			exact["GetBuildings"] = GetBuildings;
			exact["AddBuilding"] = SaveBuilding;
			exact["SaveBuilding"] = SaveBuilding;
			exact[string.Empty] = RemoveBuilding;
			exact["RemoveGiftBarrel"] = RemoveBuilding;
			exact["RemoveSpecialGiftSpot"] = RemoveBuilding;
			exact["GetUnits"] = GetUnits;
			exact["SaveUnitUpgrades"] = SaveUnitUpgrades;
			exact["GetPoundings"] = GetPoundings;
			exact["GetLeaders"] = GetLeaders;
			// Without their documents, the definitions are empty lists under the names the readers
			// spell out: MissionManager.CreateMissions needs "Missions" to go on to the player's
			// mission data (and so to DoneLoading, which the start chain waits for).
			exact["GetUserMissions"] = call => DocumentOrEmpty(call, "Missions");
			exact["GetRaidCamps"] = call => DocumentOrEmpty(call, "Records");
			exact["SaveUserMissions"] = SaveMissions;
			Prefix("data/", MissionData);
			// NetworkManager.OfflineKeepAlive
			Prefix("keepalive/", KeepAlive);
			// OffersManager: the player's running offers and building tokens
			Prefix(OffersManager.OFFERS_ADDRESS, Offers);

			// Each family's addresses, in a file of its own (Routes.<Family>.cs).
			EconomyRoutes();
			BattleRoutes();
			ProgressRoutes();
			SocialRoutes();
			StoreRoutes();
			OtherRoutes();

			prefixed.Sort((a, b) => b.Key.Length.CompareTo(a.Key.Length));
		}

		partial void EconomyRoutes();
		partial void BattleRoutes();
		partial void ProgressRoutes();
		partial void SocialRoutes();
		partial void StoreRoutes();
		partial void OtherRoutes();

		private void Prefix(string prefix, Func<Call, string, Reply> handler)
		{
			prefixed.Add(new KeyValuePair<string, Func<Call, string, Reply>>(prefix, handler));
		}

		internal Reply Answer(Call call)
		{
			Reply reply = null;
			string token = SessionToken(call);
			if (call.Path != "login" && token != null && state.DeviceOfToken(token) == null)
			{
				// A token this server never gave (or one replaced by a later login).
				return Reply.Error(401, Communications.TOKEN_INVALUD, "unknown session token");
			}

			Func<Call, Reply> whole;
			if (exact.TryGetValue(call.Path, out whole))
			{
				reply = whole(call);
			}
			else
			{
				foreach (KeyValuePair<string, Func<Call, string, Reply>> route in prefixed)
				{
					if (call.Path.StartsWith(route.Key, StringComparison.Ordinal) && call.Path.Length > route.Key.Length)
					{
						reply = route.Value(call, call.Path.Substring(route.Key.Length));
						break;
					}
				}
			}
			if (reply == null)
			{
				reply = DocumentFile(call.Path);
			}
			if (reply == null)
			{
				Program.Log("UNKNOWN address '" + call.Path + "' form[" + string.Join(",", call.Form.Keys) + "]");
				return Reply.Error(404, "unknown_address", "no handler for " + call.Path);
			}

			// Each reply renews the session header that NetworkManager's queue reads.
			if (token != null && !reply.Headers.ContainsKey("X-PIUMTOKEN"))
			{
				reply.Headers["X-PIUMTOKEN"] = "Basic " + token;
			}
			return reply;
		}

		#region session

		/// <summary>The session token the game sends back (X-PIUMTOKEN of an earlier reply, "Basic " stripped).</summary>
		private static string SessionToken(Call call)
		{
			string token = call.Header("X-TalsaviaToken");
			if (string.IsNullOrEmpty(token))
			{
				return null;
			}
			return token.Replace("Basic ", string.Empty);
		}

		private string DeviceOf(Call call)
		{
			string device = state.DeviceOfToken(SessionToken(call));
			if (device == null && lastDevice != null)
			{
				Program.Log("no session token on '" + call.Path + "': taken as the last device logged in");
				device = lastDevice;
			}
			return device;
		}

		/// <summary>The caller's player: by session token, else the player id in the form.</summary>
		private string CallerId(Call call)
		{
			string id = state.PlayerOfDevice(DeviceOf(call));
			if (id != null)
			{
				return id;
			}
			foreach (string field in new string[] { "playerID", K(-1075474902), "id" })
			{
				string value = call.Field(field);
				if (state.Player(value) != null)
				{
					return value;
				}
			}
			return null;
		}

		private static string Md5Hex(string text)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
			StringBuilder hex = new StringBuilder();
			foreach (byte b in hash)
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}

		/// <summary>
		/// NetworkManager.Authenticate's login. The data token header and the check are built again
		/// here from the same parts in the same order; a mismatch answers error 1 (the game goes
		/// offline). A device's first login makes its player.
		/// </summary>
		private Reply Login(Call call)
		{
			string device = call.Field("user");
			JsonObject body = new JsonObject();
			if (string.IsNullOrEmpty(device))
			{
				body["error"] = 1;
				Program.Log("login without a device id");
				return Reply.Json(body);
			}

			string dataToken = call.Header("X-TalsaviaDataToken");
			if (!string.IsNullOrEmpty(dataToken))
			{
				string expected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(device + ":" + Md5Hex("DATA_TOKEN_SALT_PLACEHOLDER" + device + device)));
				if (dataToken != expected)
				{
					body["error"] = 1;
					Program.Log("login: data token does not match the device " + device);
					return Reply.Json(body);
				}
			}
			string check = call.Field("check");
			if (check != null)
			{
				string buildVersion = "http://" + call.Host + Program.BasePath;
				string chain = buildVersion + call.Field("version") + call.Field("build") + call.Field("refresh")
					+ device + call.Field("t") + call.Field("jailbreak") + call.Field("servertime") + call.Field("security")
					+ "SECRET_CHAIN_PLACEHOLDER";
				if (Md5Hex(chain) != check)
				{
					body["error"] = 1;
					Program.Log("login: check does not match for device " + device);
					return Reply.Json(body);
				}
			}

			string playerId = state.PlayerOfDevice(device);
			if (playerId == null)
			{
				playerId = state.CreatePlayer(device);
				Program.Log("new player " + playerId + " for device " + device);
			}
			string token = state.NewToken(device);
			string refresh = state.NewRefreshToken(device);
			lastDevice = device;
			state.Save();

			body["token"] = token;
			body["refresh"] = refresh;
			body["error"] = 0;
			body["data_config_params"] = state.List(GameState.DATA_CONFIG_PARAMS).DeepClone();
			body["valid_keys"] = state.List(GameState.VALID_KEYS).DeepClone();
			body["server_date"] = ServerTime(TimeSpan.Zero);
			Reply reply = Reply.Json(body);
			reply.Headers["X-PIUMTOKEN"] = "Basic " + token;
			reply.Headers["X-PIUMREFRESH"] = refresh;
			return reply;
		}

		/// <summary>NewPlayerRequest: the caller's player id, under the keys OnPlayerRecordLoaded reads.</summary>
		private Reply NewPlayer(Call call)
		{
			string device = DeviceOf(call);
			if (device == null)
			{
				return Reply.Error(401, Communications.TOKEN_INVALUD, "no login before the new player request");
			}
			string playerId = state.PlayerOfDevice(device);
			if (playerId == null)
			{
				playerId = state.CreatePlayer(device);
				state.Save();
			}
			JsonObject body = new JsonObject();
			body[K(-1075474490)] = 1;
			body[K(-1075478232)] = playerId;
			return Reply.Json(body);
		}

		/// <summary>GameManager.OnServerTimeLoaded: the server's time in the login's date format.</summary>
		private Reply ServerTime(Call call)
		{
			JsonObject body = new JsonObject();
			body[K(-1075499890)] = ServerTime(TimeSpan.Zero);
			return Reply.Json(body);
		}

		/// <summary>NetworkManager.OfflineKeepAlive: the session is known (nothing to answer) or not (invalid token).</summary>
		private Reply KeepAlive(Call call, string token)
		{
			if (state.DeviceOfToken(token) == null)
			{
				return Reply.Error(401, Communications.TOKEN_INVALUD, "unknown session token");
			}
			return Reply.Text(string.Empty);
		}

		#endregion

		#region player record

		/// <summary>PlayerDataRequest: the player's record as GameManager.OnPlayerDataLoaded reads it.</summary>
		private Reply PlayerData(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				JsonObject error = new JsonObject();
				error[K(-1075454527)] = "unknown player " + id;
				return Reply.Json(error);
			}
			return Reply.Json(WithCardGame(player));
		}

		/// <summary>
		/// SaveDataRequest (a data field: the record's fields are kept), LoadDataRequest (no data
		/// field: the record) and, with the suffix, the gang invitations poll.
		/// </summary>
		private Reply PlayerSaveOrLoad(Call call, string rest)
		{
			string suffix = K(-1075495628);
			if (rest.EndsWith(suffix, StringComparison.Ordinal) && rest.Length > suffix.Length)
			{
				return GangInvitations(rest.Substring(0, rest.Length - suffix.Length));
			}
			JsonObject player = state.Player(rest);
			string data = call.Field(K(-1075474340));
			if (data == null)
			{
				// TutorialsManager asks with a text before the player id.
				if (player == null)
				{
					player = state.Player(PlayerIdAtEnd(rest));
				}
				if (player == null)
				{
					return Reply.Error(404, "unknown_player", "unknown player " + rest);
				}
				// The record, with the finished tutorials under "progress" where
				// TutorialsManager.onDataRequestF reads them.
				JsonObject record = (JsonObject)GameState.Child(player, GameState.PROFILE).DeepClone();
				JsonArray done = player[TUTORIALS] as JsonArray;
				record["progress"] = done == null ? new JsonArray() : done.DeepClone();
				record["progressClaims"] = ProgressClaims(player);
				return Reply.Json(record);
			}
			JsonObject fields = ParseObject(data);
			if (player == null || fields == null)
			{
				Program.Log("save refused: " + (player == null ? "unknown player " + rest : "data is not a JSON object"));
				return Reply.Text(K(-1075476319));
			}
			KeepRecord(player, fields);
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>The player record's fields kept in the player's profile.</summary>
		private static void KeepRecord(JsonObject player, JsonObject fields)
		{
			JsonObject profile = GameState.Child(player, GameState.PROFILE);
			foreach (KeyValuePair<string, JsonNode> field in fields)
			{
				profile[field.Key] = field.Value == null ? null : field.Value.DeepClone();
			}
		}

		private const string TUTORIALS = "tutorials";
		private const string TUTORIAL_REWARDS = "tutorial_rewards";

		private string PlayerIdAtEnd(string text)
		{
			foreach (KeyValuePair<string, JsonNode> player in state.Section(GameState.PLAYERS))
			{
				if (text.EndsWith(player.Key, StringComparison.Ordinal))
				{
					return player.Key;
				}
			}
			return null;
		}

		/// <summary>WebReqUserTutorialCompleted: the finished tutorial entry added to the player's list.</summary>
		private Reply TutorialCompleted(Call call, string id)
		{
			// The request's own local path reads the entry under the game's key; TutorialsManager sends
			// it under "progress".
			return AddToPlayerList(id, TUTORIALS, call.Field(K(-1075541555)) ?? call.Field("progress"));
		}

		/// <summary>TutorialRewardRequest: the collected reward entry added to the player's list.</summary>
		private Reply TutorialReward(Call call, string id)
		{
			return AddToPlayerList(id, TUTORIAL_REWARDS, call.Field(K(-1075525499)));
		}

		private Reply AddToPlayerList(string id, string list, string entry)
		{
			JsonObject player = state.Player(id);
			if (player == null || entry == null)
			{
				Program.Log("not kept: " + (player == null ? "unknown player " + id : "no entry for " + list));
				return Reply.Text(K(-1075476319));
			}
			JsonArray values = player[list] as JsonArray;
			if (values == null)
			{
				values = new JsonArray();
				player[list] = values;
			}
			foreach (JsonNode value in values)
			{
				if (value != null && value.GetValue<string>() == entry)
				{
					return Reply.Text(K(-1075476299));
				}
			}
			values.Add(entry);
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>GameManager.OnGangInvitationsLoaded: a one-entry list holding the record's invitations.</summary>
		private Reply GangInvitations(string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonArray invitations = GameState.Child(player, GameState.PROFILE)[K(-1075502696)] as JsonArray;
			JsonArray body = new JsonArray();
			body.Add(invitations == null ? new JsonArray() : invitations.DeepClone());
			return Reply.Json(body);
		}

		/// <summary>
		/// cv and cu: the player's record; the game's "no data" marker (the reply its caches never
		/// keep) for an id this server does not know.
		/// </summary>
		private Reply PlayerRecord(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Text(K(-1075449030));
			}
			return Reply.Json(PlayerView(id));
		}

		/// <summary>cw: a tribe's record (Routes.Social.cs); the "no data" marker for an unknown tribe.</summary>
		private Reply TribeRecord(Call call, string id)
		{
			return TribeReply(id);
		}

		/// <summary>GameManager.GoOnline's online data: kept with the player; the game's handler reads nothing.</summary>
		private Reply OnlineData(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			GameState.Child(player, GameState.SAVED)[K(-1075499869)] = call.Field(K(-1075474340));
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>The friend request poll: the requests kept for the player (none until some are sent).</summary>
		private Reply FriendRequests(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonObject sent = ParseObject(call.Field(K(-1075474340)));
			if (sent != null)
			{
				KeepFriendRequest(id, sent);
			}
			JsonArray requests = GameState.Child(player, GameState.SAVED)[K(-1075499724)] as JsonArray;
			JsonObject body = new JsonObject();
			body[K(-1075499724)] = requests == null ? new JsonArray() : requests.DeepClone();
			return Reply.Json(body);
		}

		/// <summary>
		/// GameManager.OnFriendsLoaded: the records of the player's friends under the friends key, from
		/// the offset and count the game sends (no friends until one is added).
		/// </summary>
		private Reply Friends(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			int offset;
			int count;
			if (!int.TryParse(call.Field(K(-1075502144)), out offset) || offset < 0)
			{
				offset = 0;
			}
			if (!int.TryParse(call.Field(K(-1075502124)), out count) || count <= 0)
			{
				count = int.MaxValue;
			}
			JsonArray friendIds = GameState.Child(player, GameState.SAVED)[FRIENDS] as JsonArray;
			JsonArray list = new JsonArray();
			int index = 0;
			if (friendIds != null)
			{
				foreach (JsonNode friendId in friendIds)
				{
					JsonObject friend = friendId == null ? null : state.Player(friendId.GetValue<string>());
					if (friend == null)
					{
						continue;
					}
					if (index >= offset && list.Count < count)
					{
						list.Add(PlayerView(friendId.GetValue<string>()));
					}
					index++;
				}
			}
			JsonObject body = new JsonObject();
			body[K(-1075499783)] = list;
			return Reply.Json(body);
		}

		private const string FRIENDS = "friends";

		/// <summary>The chat poll: one entry per player with unread messages (Routes.Social.cs).</summary>
		private Reply ChatPoll(Call call, string id)
		{
			if (state.Player(id) == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			return ChatUnread(id);
		}

		/// <summary>PostValueRequest: the posted value and text kept in the player's list of them.</summary>
		private Reply PostValue(Call call, string id)
		{
			JsonObject player = state.Player(id);
			JsonObject data = ParseObject(call.Field(K(-1075474340)));
			if (player == null || data == null)
			{
				return Reply.Error(400, "bad_request", "a posted value needs a known player and a data object");
			}
			JsonObject saved = GameState.Child(player, GameState.SAVED);
			JsonArray values = saved[K(-1075560256)] as JsonArray;
			if (values == null)
			{
				values = new JsonArray();
				saved[K(-1075560256)] = values;
			}
			values.Add(data);
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>
		/// de: the data field (under the game's key or, as the tribe panels send it, "data") kept under
		/// the address with separators removed, as its local path keeps it; a tribe's gang action is
		/// carried out on the tribe (Routes.Social.cs).
		/// </summary>
		private Reply KeepData(Call call, string id)
		{
			string data = call.Field(K(-1075474340)) ?? call.Field("data");
			if (data == null)
			{
				return Reply.Text(K(-1075476319));
			}
			string key = call.Path.Replace(K(-1075478393), string.Empty);
			string owner = CallerId(call);
			JsonObject saved = owner != null ? GameState.Child(state.Player(owner), GameState.SAVED) : state.Section("shared");
			saved[key] = data;
			state.Save();
			return GangAction(id, ParseObject(data), owner) ?? Reply.Text(K(-1075476299));
		}

		/// <summary>
		/// UploadSyncDataRequest: the offline game's sync log, kept with the player (made here when
		/// the game made it offline) and applied; answered under the result key the request reads.
		/// </summary>
		private Reply SyncUpload(Call call, string id)
		{
			JsonObject player = state.Player(id) ?? state.CreateOfflinePlayer(id, call.Field(K(-1075544980)));
			JsonObject saved = GameState.Child(player, GameState.SAVED);
			JsonArray log = saved[K(-1075547157)] as JsonArray;
			if (log == null)
			{
				log = new JsonArray();
				saved[K(-1075547157)] = log;
			}
			log.Add(new JsonObject { ["time"] = DateTime.UtcNow.ToString("o"), ["form"] = FormAsJson(call) });
			ApplySyncLog(id, call.Field(K(-1075474340)));
			state.Save();
			JsonObject body = new JsonObject();
			body[K(-1075475046)] = K(-1075476299);
			return Reply.Json(body);
		}

		#endregion

		#region app parameters and documents

		/// <summary>
		/// ConditionalDataRequest: the key and its value (null when the server has none set), under
		/// the keys GameManager.OnAppParameterLoaded reads.
		/// </summary>
		private Reply AppParameter(Call call, string key)
		{
			JsonObject body = new JsonObject();
			body[K(-1075475127)] = key;
			JsonNode value = state.Section(GameState.APP_PARAMETERS)[key];
			body[K(-1075474625)] = value == null ? null : value.DeepClone();
			// DailyMissionManager.OnLoadConfig reads the same answer under the names it spells out.
			body["var_name"] = key;
			body["var_value"] = value == null ? null : value.DeepClone();
			return Reply.Json(body);
		}

		private Reply Document(Call call)
		{
			Reply reply = DocumentFile(call.Path);
			if (reply != null)
			{
				return reply;
			}
			Program.Log("document '" + call.Path + "' has no file in the documents folder: answered empty, as the game's offline path does");
			return Reply.Text(string.Empty);
		}

		private Reply DocumentOrEmpty(Call call, string listName)
		{
			Reply reply = DocumentFile(call.Path);
			if (reply != null)
			{
				return reply;
			}
			Program.Log("document '" + call.Path + "' has no file in the documents folder: answered with an empty \"" + listName + "\" list");
			JsonObject body = new JsonObject();
			body[listName] = new JsonArray();
			return Reply.Json(body);
		}

		private Reply ConfigDocument(Call call, string name)
		{
			Reply reply = CardGameDocument(call, name) ?? DocumentFile(name);
			if (reply != null)
			{
				return reply;
			}
			Program.Log("config document '" + name + "' has no file in the documents folder: answered empty");
			return Reply.Text(string.Empty);
		}

		/// <summary>
		/// A data document from the documents folder, under the name the game's offline path uses (the
		/// address with separators removed): "name.dat" encrypted as the game ships it (opened with
		/// the game's LocalDB.Decrypt), or "name.json" as plain text. Null when there is neither.
		/// </summary>
		private static Reply DocumentFile(string address)
		{
			string folder = Settings.DocumentsPath;
			if (folder == null || string.IsNullOrEmpty(address))
			{
				return null;
			}
			string name = address.Replace(K(-1075478393), string.Empty);
			if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains(".."))
			{
				return null;
			}
			string plain = Path.Combine(folder, name + ".json");
			if (File.Exists(plain))
			{
				return Reply.Text(File.ReadAllText(plain));
			}
			string encrypted = Path.Combine(folder, name + ".dat");
			if (File.Exists(encrypted))
			{
				return Reply.Text(LocalDB.Decrypt(File.ReadAllText(encrypted)));
			}
			return null;
		}

		#endregion

		#region buildings

		private JsonObject PlayerPart(Call call, string part, out string playerId)
		{
			playerId = call.Field("playerID");
			if (state.Player(playerId) == null)
			{
				playerId = CallerId(call);
			}
			JsonObject player = state.Player(playerId);
			return player == null ? null : GameState.Child(player, part);
		}

		/// <summary>BuildingManager.OnBuildingsReceived: the player's buildings as saved, under "buildings".</summary>
		private Reply GetBuildings(Call call)
		{
			string playerId;
			JsonObject buildings = PlayerPart(call, GameState.BUILDINGS, out playerId);
			if (buildings == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + call.Field("playerID"));
			}
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> building in buildings)
			{
				list.Add(building.Value == null ? null : building.Value.DeepClone());
			}
			JsonObject body = new JsonObject();
			body["buildings"] = list;
			return Reply.Json(body);
		}

		/// <summary>BuildingManager.SendBuilding (AddBuilding, SaveBuilding): the building's data kept under its id.</summary>
		private Reply SaveBuilding(Call call)
		{
			string playerId;
			JsonObject buildings = PlayerPart(call, GameState.BUILDINGS, out playerId);
			string buildingId = call.Field("buildingID");
			JsonObject data = ParseObject(call.Field("data"));
			if (buildings == null || string.IsNullOrEmpty(buildingId) || data == null)
			{
				return Reply.Error(400, "bad_request", "a building save needs a known playerID, a buildingID and a data object");
			}
			buildings[buildingId] = data;
			state.Save();
			return Reply.Json(data.DeepClone());
		}

		/// <summary>Building.RemoveInstance: the building taken from the caller's stronghold.</summary>
		private Reply RemoveBuilding(Call call)
		{
			string buildingId = call.Field("buildingID");
			if (string.IsNullOrEmpty(buildingId))
			{
				return null;
			}
			string playerId;
			JsonObject buildings = PlayerPart(call, GameState.BUILDINGS, out playerId);
			if (buildings == null)
			{
				return Reply.Error(404, "unknown_player", "no player for the building removal");
			}
			bool removed = buildings.Remove(buildingId);
			state.Save();
			return Reply.Text(removed ? K(-1075476299) : K(-1075476319));
		}

		#endregion

		#region units

		/// <summary>UnitManager.OnUnitsLoaded: the player's units, consumables, levels, upgrades as saved.</summary>
		private Reply GetUnits(Call call)
		{
			string playerId;
			JsonObject units = PlayerPart(call, GameState.UNITS, out playerId);
			if (units == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + call.Field("playerID"));
			}
			return Reply.Json(units.DeepClone());
		}

		private JsonObject UnitsOf(Call call, string userField)
		{
			string user = userField;
			if (state.Player(user) == null)
			{
				user = CallerId(call);
			}
			JsonObject player = state.Player(user);
			return player == null ? null : GameState.Child(player, GameState.UNITS);
		}

		/// <summary>AddUnitRequest: the counts added to the player's units; answers all the player's unit counts.</summary>
		private Reply AddUnits(Call call)
		{
			JsonObject counts = ParseObject(call.Field(K(-1075474340)));
			if (IsColony(counts))
			{
				return KeepColony(call, call.Field(K(-1075474902)), counts, true);
			}
			JsonObject units = UnitsOf(call, call.Field(K(-1075474902)));
			if (units == null || counts == null)
			{
				return Reply.Error(400, "bad_request", "unit counts need a known user and a data object");
			}
			JsonObject owned = GameState.Child(units, "units");
			ChangeCounts(owned, counts, 1);
			state.Save();
			return Reply.Json(owned.DeepClone());
		}

		/// <summary>df: the counts taken from the player's units (units lost in battle).</summary>
		private Reply RemoveUnits(Call call, string rest)
		{
			JsonObject counts = ParseObject(call.Field(K(-1075474340)));
			if (IsColony(counts))
			{
				return KeepColony(call, call.Field(K(-1075474902)), counts, false);
			}
			JsonObject units = UnitsOf(call, call.Field(K(-1075474902)));
			if (units == null || counts == null)
			{
				return Reply.Error(400, "bad_request", "unit counts need a known user and a data object");
			}
			ChangeCounts(GameState.Child(units, "units"), counts, -1);
			state.Save();
			return Reply.Text(string.Empty);
		}

		/// <summary>RemoveConsumableRequest: the counts taken from the player's consumables.</summary>
		private Reply RemoveConsumables(Call call, string id)
		{
			JsonObject units = UnitsOf(call, id);
			JsonObject counts = ParseObject(call.Field(K(-1075474340)));
			if (units == null || counts == null)
			{
				return Reply.Text(K(-1075476319));
			}
			ChangeCounts(GameState.Child(units, "consumables"), counts, -1);
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>SaveUpgradingConsumablesRequest: the consumable levels owned and the upgrade under way.</summary>
		private Reply SaveUpgradingConsumables(Call call, string id)
		{
			JsonObject units = UnitsOf(call, id);
			JsonObject data = ParseObject(call.Field(K(-1075474340)));
			if (units == null || data == null)
			{
				return Reply.Text(K(-1075476319));
			}
			JsonNode levels = data["levels"];
			if (levels != null)
			{
				units["consumable_levels"] = levels.DeepClone();
			}
			units["consumable_upgrade"] = data.DeepClone();
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>UnitManager.SaveUpgrades: the player's unit upgrades and the upgrade under way.</summary>
		private Reply SaveUnitUpgrades(Call call)
		{
			string playerId;
			JsonObject units = PlayerPart(call, GameState.UNITS, out playerId);
			JsonObject upgrades = ParseObject(call.Field("upgrades"));
			if (units == null || upgrades == null)
			{
				return Reply.Error(400, "bad_request", "upgrades need a known playerID and an upgrades object");
			}
			units["upgrades"] = upgrades;
			JsonObject running = ParseObject(call.Field("unit_upgrade"));
			if (running != null)
			{
				units["unit_upgrade"] = running;
			}
			else
			{
				units.Remove("unit_upgrade");
			}
			state.Save();
			return Reply.Text(string.Empty);
		}

		/// <summary>UnitManager.OnPoundingsLoaded: the gang consumables used on the player (none until a gang uses one).</summary>
		private Reply GetPoundings(Call call)
		{
			string playerId;
			JsonObject units = PlayerPart(call, GameState.UNITS, out playerId);
			if (units == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + call.Field("playerID"));
			}
			JsonArray poundings = units["poundings"] as JsonArray;
			JsonObject body = new JsonObject();
			body["poundings"] = poundings == null ? new JsonArray() : poundings.DeepClone();
			return Reply.Json(body);
		}

		private static void ChangeCounts(JsonObject owned, JsonObject counts, int sign)
		{
			foreach (KeyValuePair<string, JsonNode> pair in counts)
			{
				int current = 0;
				JsonNode have = owned[pair.Key];
				if (have != null)
				{
					current = (int)Number(have);
				}
				int change = pair.Value == null ? 0 : (int)Number(pair.Value);
				owned[pair.Key] = Math.Max(0, current + sign * change);
			}
		}

		#endregion

		#region colonies

		private const string COLONIES = "colonies";

		private static bool IsColony(JsonObject data)
		{
			if (data == null)
			{
				return false;
			}
			JsonValue id = data[K(-1075474902)] as JsonValue;
			return id != null && id.GetValueKind() == System.Text.Json.JsonValueKind.String;
		}

		/// <summary>CreateColonyRequest and UpdateColonyRequest: the colony record kept under its id with the player.</summary>
		private Reply KeepColony(Call call, string playerId, JsonObject colony, bool create)
		{
			JsonObject player = state.Player(playerId) ?? state.Player(CallerId(call));
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + playerId);
			}
			string colonyId = colony[K(-1075474902)].GetValue<string>();
			// The game's requests may arrive out of order: a creation does not undo a later update.
			if (create && GameState.Child(player, COLONIES)[colonyId] is JsonObject kept)
			{
				return Reply.Json(kept.DeepClone());
			}
			GameState.Child(player, COLONIES)[colonyId] = colony;
			state.Save();
			return Reply.Json(colony.DeepClone());
		}

		/// <summary>GameManager.OnColoniesLoaded: the player's colony records in a list under the colonies key.</summary>
		private Reply Colonies(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonArray list = GameState.ChildValues(player, COLONIES);
			JsonObject body = new JsonObject();
			body[K(-1075496390)] = list;
			return Reply.Json(body);
		}

		#endregion

		#region leaders

		/// <summary>
		/// LeaderManager.Load: the leader tables (the "GetLeaders" document, when the documents folder
		/// has it) and, under "player", the player's leaders as da last saved them.
		/// </summary>
		private const string OFFERS = "offers";

		/// <summary>OffersManager.Load: the offers and tokens kept for the player; none when nothing was kept.</summary>
		private Reply Offers(Call call, string playerId)
		{
			JsonObject player = state.Player(playerId);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + playerId);
			}
			JsonObject body = player[OFFERS] is JsonObject kept ? (JsonObject)kept.DeepClone() : new JsonObject();
			foreach (string list in new string[] { "offers", "free_building_tokens", "building_upgrade_tokens" })
			{
				if (body[list] == null)
				{
					body[list] = new JsonArray();
				}
			}
			return Reply.Json(body);
		}

		private Reply GetLeaders(Call call)
		{
			JsonObject body = null;
			Reply document = DocumentFile(call.Path);
			if (document != null)
			{
				body = ParseObject(document.Body);
			}
			if (body == null)
			{
				Program.Log("document 'GetLeaders' has no file in the documents folder: no leader tables in the answer");
				body = new JsonObject();
			}
			string playerId;
			PlayerPart(call, GameState.UNITS, out playerId);
			JsonObject player = state.Player(playerId);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + call.Field("playerID"));
			}
			JsonNode leaders = player[LEADERS];
			if (leaders != null)
			{
				body["player"] = leaders.DeepClone();
			}
			return Reply.Json(body);
		}

		private const string LEADERS = "leaders";

		/// <summary>da: the player's leaders, replaced by what is sent.</summary>
		private Reply SaveLeaders(Call call, string id)
		{
			JsonObject player = state.Player(id);
			JsonObject data = ParseObject(call.Field(K(-1075474340)));
			if (player == null || data == null)
			{
				return Reply.Error(400, "bad_request", "leaders need a known player and a data object");
			}
			player[LEADERS] = data;
			state.Save();
			return Reply.Text(string.Empty);
		}

		#endregion

		#region daily missions

		private const string DAILY_MISSIONS = "daily_missions";
		private const string NEXT_DAILY_MISSION = "next_daily_mission";
		private const string DAILY_MISSION_SWAPPED = "daily_mission_swapped";

		/// <summary>How long after a draw the next daily mission comes.</summary>
		private static readonly TimeSpan DAILY_MISSION_INTERVAL = TimeSpan.FromHours(8);

		/// <summary>The server's time, later by the span given, in the format the game reads.</summary>
		private static string ServerTime(TimeSpan later)
		{
			return DateTime.UtcNow.Add(later).ToString(Communications.DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>"next_mission_time": the time kept at the last draw while it is ahead (the format sorts as time does), else empty, meaning now.</summary>
		private string NextDailyMissionTime(string id)
		{
			string next = (string)state.Player(id)[NEXT_DAILY_MISSION];
			return next != null && string.CompareOrdinal(next, ServerTime(TimeSpan.Zero)) > 0 ? next : string.Empty;
		}

		private JsonObject DailyMissionsOf(string id)
		{
			JsonObject player = state.Player(id);
			return player == null ? null : GameState.Child(player, DAILY_MISSIONS);
		}

		/// <summary>DailyMissionManager.OnLoadMissionsList: the player's missions under "missions", or "{}" when there are none.</summary>
		private Reply CurrentDailyMissions(Call call, string id)
		{
			JsonObject missions = DailyMissionsOf(id);
			if (missions == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			if (missions.Count == 0)
			{
				return Reply.Text("{}");
			}
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<string, JsonNode> mission in missions)
			{
				list.Add(mission.Value == null ? null : mission.Value.DeepClone());
			}
			JsonObject body = new JsonObject();
			body["missions"] = list;
			return Reply.Json(body);
		}

		/// <summary>
		/// DailyMissionManager.OnDailyMissionsLoaded: the mission pool (the document of this address's
		/// prefix, when the documents folder has it) and "next_mission_time", empty meaning now.
		/// </summary>
		private Reply DailyMissionPool(Call call, string id)
		{
			if (state.Player(id) == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonObject body = null;
			Reply document = DocumentFile(K(-1075449990));
			if (document != null)
			{
				body = ParseObject(document.Body);
			}
			if (body == null)
			{
				Program.Log("document '" + K(-1075449990) + "' (daily mission pool) has no file in the documents folder: no missions in the answer");
				body = new JsonObject();
			}
			body["next_mission_time"] = NextDailyMissionTime(id);
			return Reply.Json(body);
		}

		/// <summary>DailyMissionManager.FindNetworkTime: "next_mission_time", empty meaning a mission may come now.</summary>
		private Reply DailyMissionTimer(Call call, string id)
		{
			if (state.Player(id) == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonObject body = new JsonObject();
			body["next_mission_time"] = NextDailyMissionTime(id);
			return Reply.Json(body);
		}

		/// <summary>UpdateDailyMissionRequest: the mission kept under its id (a new id for a new one), answered back with the id.</summary>
		private Reply UpdateDailyMission(Call call, string id)
		{
			JsonObject missions = DailyMissionsOf(id);
			JsonObject mission = ParseObject(call.Field("mission") ?? call.Field(K(-1075450490)));
			if (missions == null || mission == null)
			{
				return Reply.Text("{}");
			}
			string missionId = mission["id"] is JsonValue value && value.GetValueKind() == System.Text.Json.JsonValueKind.String ? value.GetValue<string>() : null;
			if (string.IsNullOrEmpty(missionId) || missionId.StartsWith("-", StringComparison.Ordinal))
			{
				// Ids below zero are the game's local pool; the server gives each mission its own.
				missionId = Guid.NewGuid().ToString("N").Substring(0, 24);
				mission["id"] = missionId;
				// A mission drawn from the pool: the next comes after the interval; a swap's replacement leaves the next draw's time.
				if (!state.Player(id).Remove(DAILY_MISSION_SWAPPED))
				{
					state.Player(id)[NEXT_DAILY_MISSION] = ServerTime(DAILY_MISSION_INTERVAL);
				}
			}
			missions[missionId] = mission;
			state.Save();
			return Reply.Json(mission.DeepClone());
		}

		/// <summary>RemoveDailyMissionRequest: the mission taken from the player's missions.</summary>
		private Reply RemoveDailyMission(Call call, string id)
		{
			JsonObject missions = DailyMissionsOf(id);
			JsonObject mission = ParseObject(call.Field("mission") ?? call.Field(K(-1075450490)));
			if (missions == null || mission == null)
			{
				return Reply.Text("{}");
			}
			string missionId = mission["id"] is JsonValue value && value.GetValueKind() == System.Text.Json.JsonValueKind.String ? value.GetValue<string>() : null;
			if (missionId != null)
			{
				missions.Remove(missionId);
				// The game collects only a done mission (progress at its "value"): one taken away before is swapped.
				if ((double?)mission["progress"] < (double?)mission["value"])
				{
					state.Player(id)[DAILY_MISSION_SWAPPED] = true;
				}
				state.Save();
			}
			return Reply.Text(string.Empty);
		}

		#endregion

		#region missions

		/// <summary>DeDelayRoutineCoroutine (SaveUserMissions): the player's mission data kept as sent.</summary>
		private Reply SaveMissions(Call call)
		{
			string id = call.Field("id");
			JsonObject player = state.Player(id);
			JsonObject data = ParseObject(call.Field("data"));
			if (player == null || data == null)
			{
				return Reply.Text("error");
			}
			player[GameState.MISSIONS] = data;
			state.Save();
			return Reply.Text("ok");
		}

		/// <summary>MissionManager.OnMissionDataLoaded: the mission data last saved (an empty object before the first save).</summary>
		private Reply MissionData(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonNode missions = player[GameState.MISSIONS];
			return Reply.Json(missions == null ? new JsonObject() : missions.DeepClone());
		}

		#endregion

		private static double Number(JsonNode node)
		{
			double value;
			return double.TryParse(node.ToJsonString().Trim('"'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		private static JsonObject ParseObject(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			try
			{
				return JsonNode.Parse(text) as JsonObject;
			}
			catch (System.Text.Json.JsonException)
			{
				return null;
			}
		}

		private static JsonObject FormAsJson(Call call)
		{
			JsonObject form = new JsonObject();
			foreach (KeyValuePair<string, string> field in call.Form)
			{
				form[field.Key] = field.Value;
			}
			return form;
		}
	}
}
