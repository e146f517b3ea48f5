// Stand-in for the game server's battle handlers: opponents (another stored player), the start of an
// attack, the raid's result and replay kept and given back in the defender's battle log, replays,
// attack notices and the brawl requests, each answered from GameState.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Web;

namespace GameServer
{
	internal sealed partial class Routes
	{
		partial void BattleRoutes()
		{
			// RaidManager.SaveRaid (also TreasurePickup), ReplayManager.FinishRecord and RequestReplay
			exact["SaveRaid"] = SaveRaid;
			exact["SaveReplay"] = SaveReplay;
			exact["GetReplay"] = GetReplay;
			// BattleLog: the player's battle log (by session token) and a log entry's replay
			Prefix("log/get/", BattleLogOf);
			Prefix("replay/get/", ReplayOfLog);
			// BeginAttack
			Prefix("sys/start-attack/", StartAttack);
			// LoadPVP and LoadFriendStronghold (URLConstants)
			Prefix("raid/loot/", (call, id) => Opponent(id, "id"));
			Prefix("raid/takeOver/", (call, id) => NotLocked());
			Prefix("raid/takeOverLock/", (call, id) => NotLocked());
			Prefix("raid/shipHP/", (call, id) => Reply.Json(new JsonObject()));
			// RandomBattleMenu: an opponent, his loot (an address that is only a query) and the brawl seek
			exact["encounters/random"] = call => Opponent(call.Field("stronghold_id"), "user_id", true);
			Prefix("source_stronghold_id=", EncounterLoot);
			exact["brawl/seek"] = call => Reply.Json(new JsonObject { ["result"] = true });
			// ShowInGamePanel: brawl and league matchmaking (the queue sends the address without its leading "/")
			exact["matchmaking/available"] = call => Reply.Json(new JsonObject { ["available"] = true });
			// NextButton: a random neighbour (his player id as his social id and as PID) and the neighbour
			Prefix("getRandomNeighbour/", (call, id) => Neighbour(id));
			Prefix("getNeighbour/", (call, id) => PlayerRecord(call, id));
			// MapRadialMenu: a player's rank and ocean info
			Prefix("rank/harborLocal/", HarborLocal);
			// FindBestOpponentCommand (cs), BrawlFinishedRequest (cp), BrawlGetRandomFriendRequest,
			// RandomFriendRequest (cq, cm, ct) and the attack notices
			Prefix(K(-1075487610), (call, id) => Opponent(id, "user_id"));
			Prefix(K(-1075487658), (call, rest) => Reply.Json(new JsonObject()));
			Prefix(K(-1075572808), (call, id) => Reply.Json(new JsonObject { ["error"] = false }));
			Prefix(K(-1075487726), (call, rest) => Neighbour(rest.Split(K(-1075478393))[0]));
			Prefix(K(-1075472256), AttackNotices);
		}

		private const string RAIDS = "raids";
		private const string BATTLE_LOG = "battle_log";
		private const string ATTACK_NOTICES = "attack_notices";
		private const string REPLAYS = "replays";

		/// <summary>The player a random pick gave last.</summary>
		private string lastPicked;

		/// <summary>
		/// Another stored player than the one given: the first with a stronghold, else any. A random
		/// pick (next) gives the one with a stronghold after the one it gave last, so that a pick
		/// asked again brings a new face where there are two.
		/// </summary>
		private string OtherPlayer(string id, bool next = false)
		{
			string any = null;
			List<string> strongholds = new List<string>();
			foreach (KeyValuePair<string, JsonNode> player in state.Section(GameState.PLAYERS))
			{
				if (player.Key == id)
				{
					continue;
				}
				if (player.Value[GameState.BUILDINGS] is JsonObject buildings && buildings.Count > 0)
				{
					strongholds.Add(player.Key);
				}
				any = any ?? player.Key;
			}
			if (strongholds.Count == 0)
			{
				return any;
			}
			if (!next)
			{
				return strongholds[0];
			}
			lastPicked = strongholds[(strongholds.IndexOf(lastPicked) + 1) % strongholds.Count];
			return lastPicked;
		}

		private string NameOf(string id)
		{
			JsonObject player = state.Player(id);
			JsonNode name = player == null ? null : GameState.Child(player, GameState.PROFILE)[K(-1075478483)];
			return name is JsonValue value && value.GetValueKind() == System.Text.Json.JsonValueKind.String ? value.GetValue<string>() : string.Empty;
		}

		/// <summary>An opponent for the player: his id under the key the reader takes, and his name.</summary>
		private Reply Opponent(string playerId, string idKey, bool next = false)
		{
			string other = OtherPlayer(playerId, next);
			if (other == null)
			{
				return Reply.Json(new JsonObject());
			}
			return Reply.Json(new JsonObject { [idKey] = other, ["name"] = NameOf(other) });
		}

		private Reply Neighbour(string playerId)
		{
			string other = OtherPlayer(playerId, true);
			return Reply.Json(other == null ? new JsonObject() : new JsonObject { ["friend"] = other, ["PID"] = other });
		}

		/// <summary>raid/takeOver and raid/takeOverLock: nobody else is raiding the stronghold.</summary>
		private static Reply NotLocked()
		{
			return Reply.Json(new JsonObject { [K(-1075543482)] = false });
		}

		/// <summary>BeginAttack: the attack may start (1) on a stored player, else an invalid target (-4).</summary>
		private Reply StartAttack(Call call, string key)
		{
			JsonObject request = ParseObject(call.Field("battle_start_request"));
			string target = request != null && request["target"] is JsonValue value ? value.ToString() : null;
			return Reply.Json(new JsonObject { ["battle_ok"] = state.Player(target) != null ? 1 : -4 });
		}

		/// <summary>What the player's buildings hold of the resource: what a raid on them takes.</summary>
		private double Stored(JsonObject player, string resource)
		{
			double amount = 0;
			foreach (KeyValuePair<string, JsonNode> building in player == null ? new JsonObject() : GameState.Child(player, GameState.BUILDINGS))
			{
				amount += building.Value[resource] == null ? 0 : Number(building.Value[resource]);
			}
			return amount;
		}

		/// <summary>A raid's take of the resource, given up by the player's buildings that hold it, each up to what it holds.</summary>
		private void Take(JsonObject player, string resource, double amount)
		{
			foreach (KeyValuePair<string, JsonNode> building in GameState.Child(player, GameState.BUILDINGS))
			{
				if (amount <= 0 || building.Value[resource] == null)
				{
					continue;
				}
				double held = Number(building.Value[resource]);
				double taken = Math.Min(amount, held);
				building.Value[resource] = held - taken;
				amount -= taken;
			}
		}

		/// <summary>The loot the destination's buildings hold (what a raid on them takes), under the keys RandomBattleMenu and the HUD read.</summary>
		private Reply EncounterLoot(Call call, string rest)
		{
			System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString("source_stronghold_id=" + rest);
			JsonObject player = state.Player(query["destination_stronghold_id"]);
			JsonObject profile = player == null ? new JsonObject() : GameState.Child(player, GameState.PROFILE);
			double gold = Stored(player, "gold");
			double rum = Stored(player, "rum");
			return Reply.Json(new JsonObject
			{
				["loot_gold"] = gold, ["loot_rum"] = rum,
				[K(-1075472077)] = gold, [K(-1075472109)] = rum,
				[K(-1075471892)] = profile[K(-1075471892)] == null ? 0 : Number(profile[K(-1075471892)])
			});
		}

		/// <summary>rank/harborLocal/.../me/uid: the other player's id and his level as the map's radial menu reads them.</summary>
		private Reply HarborLocal(Call call, string rest)
		{
			string[] parts = rest.Split('/');
			string uid = parts[parts.Length - 1];
			JsonObject player = state.Player(uid);
			JsonNode level = player == null ? null : GameState.Child(player, GameState.PROFILE)[K(-1075504981)];
			return Reply.Json(new JsonObject { ["playerId"] = uid, [NetworkKey0()] = level == null ? 1 : Number(level) });
		}

		private static string NetworkKey0()
		{
			return NetworkManager.KEYS[NetworkManager.KEY_POINT];
		}

		/// <summary>
		/// RaidManager.SaveRaid: the result kept with the attacker; on a stored defender, an entry in
		/// his battle log and attack notices, in the fields BattleLog and WelcomeScreen read, and the
		/// gold and rum the raid took given up by his buildings. A save before the raid is over is
		/// kept as the raid in progress.
		/// </summary>
		private Reply SaveRaid(Call call)
		{
			JsonObject result = ParseObject(call.Field("result"));
			string attacker = state.Player(call.Field("playerID")) != null ? call.Field("playerID") : CallerId(call);
			JsonObject player = state.Player(attacker);
			if (player == null || result == null)
			{
				return Reply.Error(400, "bad_request", "a raid needs a known playerID and a result object");
			}
			// A save during the raid (a treasure picked up) is its state so far; the end's save is the result.
			if (result["over"] is JsonValue over && !over.GetValue<bool>())
			{
				player["raid_in_progress"] = result;
				state.Save();
				return Reply.Text(K(-1075476299));
			}
			player.Remove("raid_in_progress");
			List(player, RAIDS).Add(result.DeepClone());
			string defenderId = result["defender"] is JsonValue d ? d.ToString() : null;
			JsonObject defender = defenderId == attacker ? null : state.Player(defenderId);
			if (defender != null)
			{
				int stars = (int)Number(result["stars"] ?? 0);
				List(defender, BATTLE_LOG).Add(new JsonObject
				{
					["name"] = NameOf(attacker),
					["battlelog_target_id"] = attacker,
					["gold_exp"] = Number(result["gold"] ?? 0),
					["rum_exp"] = Number(result["rum"] ?? 0),
					["ending_rating"] = Number(result["destruction"] ?? 0),
					["notoriety_lost"] = 0,
					["result"] = stars,
					["time_done"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
				});
				List(defender, ATTACK_NOTICES).Add(new JsonObject
				{
					["collectedTreasury"] = Number(result["gold"] ?? 0),
					["targetPlayerDestroyed"] = stars > 0 ? 1 : 0
				});
				Take(defender, "gold", Number(result["gold"] ?? 0));
				Take(defender, "rum", Number(result["rum"] ?? 0));
			}
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>ReplayManager.FinishRecord: the replay kept under a new id, given to the victim's last log entry from the attacker.</summary>
		private Reply SaveReplay(Call call)
		{
			JsonObject data = ParseObject(call.Field("data"));
			if (data == null)
			{
				return Reply.Error(400, "bad_request", "a replay needs a data object");
			}
			string id = Guid.NewGuid().ToString("N").Substring(0, 24);
			state.Section(REPLAYS)[id] = new JsonObject { ["attacker"] = call.Field("attackerID"), ["victim"] = call.Field("victimID"), ["data"] = data };
			JsonObject victim = state.Player(call.Field("victimID"));
			JsonArray log = victim == null ? null : victim[BATTLE_LOG] as JsonArray;
			for (int i = log == null ? -1 : log.Count - 1; i >= 0; i--)
			{
				if (log[i]["battlelog_target_id"]?.ToString() == call.Field("attackerID") && log[i]["replay_file_path"] == null)
				{
					log[i]["replay_file_path"] = id;
					break;
				}
			}
			state.Save();
			return Reply.Text(id);
		}

		/// <summary>ReplayManager.RequestReplay: the kept record (empty for an unknown id).</summary>
		private Reply GetReplay(Call call)
		{
			JsonObject replay = state.Section(REPLAYS)[call.Field("replayID") ?? string.Empty] as JsonObject;
			return replay == null ? Reply.Text(string.Empty) : Reply.Json(replay["data"]);
		}

		/// <summary>BattleLog: the log of the player whose session token is given, under "log".</summary>
		private Reply BattleLogOf(Call call, string token)
		{
			string id = state.PlayerOfDevice(state.DeviceOfToken(token.Replace("Basic ", string.Empty))) ?? CallerId(call);
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "no player for the battle log");
			}
			return Reply.Json(new JsonObject { ["log"] = List(player, BATTLE_LOG).DeepClone() });
		}

		/// <summary>BattleLog: the replay id of a log entry, when that replay is kept.</summary>
		private Reply ReplayOfLog(Call call, string id)
		{
			return Reply.Json(state.Section(REPLAYS)[id] != null ? new JsonObject { ["replay"] = id } : new JsonObject());
		}

		/// <summary>GameManager.CheckAttackNotices: the attacks on the player since he last asked, under the notices key.</summary>
		private Reply AttackNotices(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonArray notices = List(player, ATTACK_NOTICES);
			player[ATTACK_NOTICES] = new JsonArray();
			state.Save();
			return Reply.Json(new JsonObject { [K(-1075477579)] = notices });
		}

		private static JsonArray List(JsonObject player, string name)
		{
			if (!(player[name] is JsonArray list))
			{
				list = new JsonArray();
				player[name] = list;
			}
			return list;
		}
	}
}
