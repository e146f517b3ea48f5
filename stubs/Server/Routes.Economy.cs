// Stand-in for the game server's economy addresses: the billing reports, the buff catalogue and the
// player's active buffs (BuffManager, ActiveBuffContainer), and the consumables held and brewing
// (UnitManager.SaveConsumables), each kept with the player in GameState.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Routes
	{
		private const string BUFFS = "buffs";
		private const string BILLING_REPORTS = "billing_reports";

		partial void EconomyRoutes()
		{
			// NetworkManager.SendBillingReport (a skull gain, TrackCurrencies): kept with the caller.
			exact["billing/report"] = BillingReport;
			// BuffManager: the buff catalogue (the documents folder's buffs_static.json).
			exact["buffs/static"] = call => DocumentFile("buffs_static") ?? Reply.Json(new JsonArray());
			// ActiveBuffContainer: a player's active buffs, a buff attached, an expired one removed.
			Prefix("buffs/info/", BuffsInfo);
			Prefix("buffs/attach/", AttachBuff);
			Prefix("buffs/removeExpired/", RemoveBuff);
			// UnitManager.SaveConsumables: the consumables held and the brews under way.
			exact["SaveConsumables"] = SaveConsumables;
		}

		private Reply BillingReport(Call call)
		{
			JsonObject player = state.Player(CallerId(call));
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "no player for the billing report");
			}
			GameState.ChildList(player, BILLING_REPORTS).Add(FormAsJson(call));
			state.Save();
			return Reply.Text(string.Empty);
		}

		/// <summary>ActiveBuffContainer.OnActiveBuffsInfoReceived: the player's buffs, {"rowingtype", "expirationdate"} each.</summary>
		private Reply BuffsInfo(Call call, string id)
		{
			JsonObject player = state.Player(id);
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "unknown player " + id);
			}
			return Reply.Json(GameState.ChildValues(player, BUFFS));
		}

		/// <summary>A buff bought: kept under its type (a new expiry replaces the old one).</summary>
		private Reply AttachBuff(Call call, string id)
		{
			JsonObject player = state.Player(id);
			JsonObject buff = ParseObject(call.Field("buffs"));
			if (player == null || buff == null || buff["rowingtype"] == null)
			{
				return Reply.Error(400, "bad_request", "a buff needs a known player and a rowingtype");
			}
			GameState.Child(player, BUFFS)[buff["rowingtype"].ToString()] = buff;
			state.Save();
			return Reply.Text(string.Empty);
		}

		private Reply RemoveBuff(Call call, string id)
		{
			JsonObject player = state.Player(id);
			JsonObject buff = ParseObject(call.Field("buffs"));
			if (player == null || buff == null || buff["rowingtype"] == null)
			{
				return Reply.Error(400, "bad_request", "a buff needs a known player and a rowingtype");
			}
			GameState.Child(player, BUFFS).Remove(buff["rowingtype"].ToString());
			state.Save();
			return Reply.Text(string.Empty);
		}

		/// <summary>The consumables held and the brewing list, where UnitManager.OnUnitsLoaded reads them.</summary>
		private Reply SaveConsumables(Call call)
		{
			string playerId;
			JsonObject units = PlayerPart(call, GameState.UNITS, out playerId);
			JsonObject consumables = ParseObject(call.Field("consumables"));
			JsonNode brewing = null;
			try
			{
				brewing = JsonNode.Parse(call.Field("brewing") ?? "[]") as JsonArray;
			}
			catch (System.Text.Json.JsonException)
			{
			}
			if (units == null || consumables == null || brewing == null)
			{
				return Reply.Error(400, "bad_request", "consumables need a known playerID, a consumables object and a brewing list");
			}
			units["consumables"] = consumables;
			units["brewing"] = brewing;
			state.Save();
			return Reply.Text(string.Empty);
		}
	}
}
