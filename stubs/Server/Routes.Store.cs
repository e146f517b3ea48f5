// Stand-in for the game server's store and settings handlers: the shield bought in the store, the
// welcome screen's read mail, and the offline game's sync log applied to the player it names.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Routes
	{
		private const string SHIELD_HOURS = "shield_hours";
		private const string READ_MAIL = "read_mail";

		partial void StoreRoutes()
		{
			// WelcomeScreen: the attack notices shown were read.
			Prefix("player/read-mail/", ReadMail);
			// ShopItem's shield purchase: the address is the player's id alone, the hours in the form.
			Prefix(string.Empty, ShieldPurchase);
		}

		/// <summary>
		/// ShopItem.BuyItem (shield): the player's shield runs the hours sent longer, from now when it
		/// has ended, kept in the profile under the key the player record's reader takes. Null for any
		/// other address.
		/// </summary>
		private Reply ShieldPurchase(Call call, string id)
		{
			JsonObject player = state.Player(id);
			int hours;
			if (player == null || !int.TryParse(call.Field(SHIELD_HOURS), out hours))
			{
				return null;
			}
			JsonObject profile = GameState.Child(player, GameState.PROFILE);
			DateTime now = DateTime.UtcNow;
			DateTime end = now;
			JsonValue kept = profile[K(-1075502384)] as JsonValue;
			DateTime until;
			if (kept != null && kept.GetValueKind() == System.Text.Json.JsonValueKind.String
				&& DateTime.TryParseExact(kept.GetValue<string>(), Communications.DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture,
					System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out until) && until > now)
			{
				end = until;
			}
			profile[K(-1075502384)] = end.AddHours(hours).ToString(Communications.DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>WelcomeScreen: the time the player last read the attack notices, kept with the player.</summary>
		private Reply ReadMail(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			GameState.Child(player, GameState.SAVED)[READ_MAIL] = DateTime.UtcNow.ToString("o");
			state.Save();
			return Reply.Text(K(-1075476299));
		}

		/// <summary>
		/// The entries of the offline game's sync log (LocalGame) that the server keeps elsewhere too:
		/// unit counts added or lost, tutorials finished and their rewards collected, the player record
		/// saved offline.
		/// </summary>
		private void ApplySyncLog(string id, string data)
		{
			JsonArray log = null;
			try
			{
				log = string.IsNullOrEmpty(data) ? null : JsonNode.Parse(data) as JsonArray;
			}
			catch (System.Text.Json.JsonException)
			{
			}
			JsonObject player = state.Player(id);
			if (log == null || player == null)
			{
				return;
			}
			foreach (JsonNode node in log)
			{
				JsonObject entry = node as JsonObject;
				string action = entry == null || entry["action"] == null ? null : entry["action"].ToString();
				JsonNode value = entry == null ? null : entry["data"];
				if ((action == "add_units" || action == "remove_units") && value is JsonObject counts)
				{
					ChangeCounts(GameState.Child(GameState.Child(player, GameState.UNITS), "units"), counts, action == "add_units" ? 1 : -1);
				}
				else if ((action == "tutorial_completed" || action == "tutorial_reward") && value is JsonValue text)
				{
					AddToPlayerList(id, action == "tutorial_completed" ? TUTORIALS : TUTORIAL_REWARDS, text.ToString());
				}
				else if (action == "player_data" && value is JsonObject fields)
				{
					KeepRecord(player, fields);
				}
			}
		}
	}
}
