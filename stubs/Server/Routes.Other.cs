// Stand-in for the game server's remaining addresses: the missions panel's battle log and replays, the
// gang consumable request, the prebattle loot of a friend raid, the shield activated, the account
// reset and the event stats; each answered from GameState.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Routes
	{
		partial void OtherRoutes()
		{
			// MissionsPanel: the player's battle log and a log entry's replay.
			Prefix(GameConfig.P31_GET_BATTLE_LOG, MissionsBattleLog);
			Prefix(GameConfig.P31_GET_BATTLE_REPLAY, (call, id) => Reply.Json(state.Section(REPLAYS)[id] != null ? new JsonObject { ["Data"] = id } : new JsonObject()));
			// BuildingMadAlchemist: the gang consumable request, kept with the player.
			Prefix(K(-1075467636), KeepGangConsumableRequest);
			// HUDPanel: the prebattle loot of a raid on a stronghold that is not a friend's (the
			// address carries no target: the opponent the last random pick gave, else the first).
			exact[K(-1075485537)] = call => PrebattleLoot(lastPicked ?? OtherPlayer(CallerId(call)));
			// GameManager.ActivateShield: the hours run on the player's shield.
			Prefix(K(-1075500035), ActivateShield);
			// NetworkManager.UpdateAllUsers (ResetButton): the player's server data starts again.
			Prefix(ConstantServer.SERVER_ACCOUNT_PERSISTANCE_PREFIX, ResetAccount);
			// PlayerEventStatsRequest (GameManager.RefreshEvent): the record's event fields.
			Prefix(K(-1075487667), (call, id) => state.Player(id) == null ? Reply.Text(K(-1075472516)) : Reply.Json(PlayerView(id)));
		}

		/// <summary>MissionsPanel.HandleBattleLogList: the defender's log entries under "BattleLog" in the fields its rows read.</summary>
		private Reply MissionsBattleLog(Call call, string rest)
		{
			string id = rest.TrimEnd('/');
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			JsonArray log = new JsonArray();
			foreach (JsonNode entry in List(player, BATTLE_LOG))
			{
				string attacker = Str(entry, "battlelog_target_id");
				JsonObject row = new JsonObject
				{
					["AttackerID"] = attacker, ["Name"] = Str(entry, "name"), ["AttackerLevel"] = Int(Profile(attacker), K(-1075504981)),
					["Date"] = DateTimeOffset.FromUnixTimeSeconds((long)Number(entry["time_done"] ?? 0)).UtcDateTime.ToString(Communications.DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture),
					["GoldLoss"] = Number(entry["gold_exp"] ?? 0), ["RumLoss"] = Number(entry["rum_exp"] ?? 0),
					["ExperienceLoss"] = Number(entry["notoriety_lost"] ?? 0), ["ShipDamagePercent"] = Number(entry["ending_rating"] ?? 0)
				};
				if (Str(entry, "replay_file_path") != null)
				{
					row["ReplayId"] = Str(entry, "replay_file_path");
				}
				log.Add(row);
			}
			return Reply.Json(new JsonObject { ["BattleLog"] = log });
		}

		private Reply KeepGangConsumableRequest(Call call, string id)
		{
			JsonObject player = state.Player(id);
			string data = call.Field(K(-1075474340));
			if (player == null || data == null)
			{
				return Reply.Error(400, "bad_request", "a gang consumable request needs a known player and data");
			}
			GameState.Child(player, GameState.SAVED)[K(-1075467636)] = data;
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>HUDPanel.OnFriendLevelLoaded: the gold and rum his buildings hold (what the raid takes) and his notoriety under the record's keys.</summary>
		private Reply PrebattleLoot(string id)
		{
			JsonObject profile = Profile(id);
			JsonObject player = state.Player(id);
			return Reply.Json(new JsonObject
			{
				[K(-1075472077)] = Stored(player, "gold"), [K(-1075472109)] = Stored(player, "rum"), [K(-1075471892)] = Int(profile, K(-1075471892))
			});
		}

		/// <summary>The hours sent run on the player's shield, as a shield bought in the store does.</summary>
		private Reply ActivateShield(Call call, string id)
		{
			Call shield = new Call { Path = call.Path };
			shield.Form[SHIELD_HOURS] = call.Field(K(-1075500046));
			return ShieldPurchase(shield, id) ?? Reply.Error(400, "bad_request", "a shield needs a known player and its hours");
		}

		/// <summary>The player keeps his id and device; all else he had is the new player's again. Answers the new record.</summary>
		private Reply ResetAccount(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			foreach (string part in new List<string>(((IDictionary<string, JsonNode>)player).Keys))
			{
				if (part != GameState.DEVICE)
				{
					player.Remove(part);
				}
			}
			player[GameState.PROFILE] = GameState.FreshProfile(id);
			state.Save();
			return Reply.Json(player[GameState.PROFILE].DeepClone());
		}
	}
}
