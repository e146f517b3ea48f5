// Stand-in for the game server's progress handlers: the tutorial reward chest, gifts to friends (the
// gift check, the most one may send, the gift kept for the friend, the sender's skulls), the special
// gifts, and the daily card game (its card sheet, free draws and draw reports), answered from GameState.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Routes
	{
		private const string PROGRESS_CLAIMS = "progress_claims";
		private const string GIFTS = "gifts";
		private const string CARD_GAME = "card_game";
		private const string SPECIAL_GIFT_PURCHASES = "special_gift_purchases";

		/// <summary>What a player may send one friend in a day, of gold and of rum.</summary>
		private const int GIFT_DAILY_CAP = 1000;

		partial void ProgressRoutes()
		{
			// CollectReward (TutorialCompleteWindow): a reward chest of the tutorial progress bar
			exact["collect_reward"] = CollectTutorialReward;
			// SendGiftDialog: the most that may be sent, the gift, the sender's skulls (RequestUserProfile)
			Prefix("GIFT_MAX_URL", GiftMax);
			Prefix("GIFT_SEND_URL", GiftSend);
			exact[K(-1075495641) + "USER_SKULLS"] = UserSkulls;
			// CommonURL.HOME_GIFT_INQ_PHP (GiftBarrelItem, GiftPopUp): may the asker send this player a gift
			Prefix("gifts/home/", GiftCheck);
			// SpecialGiftItem
			exact["punchclub/getSpecialGifts"] = SpecialGifts;
			exact["punchclub/getPurchaseCount"] = PurchaseCount;
		}

		private static string Today()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The tutorial reward chest: the claim is kept (the tutorials' load gives it back under
		/// "progressClaims"); the reply carries no gold, so the game pays its own default.
		/// </summary>
		private Reply CollectTutorialReward(Call call)
		{
			JsonObject player = state.Player(CallerId(call));
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "no player for the reward");
			}
			JsonArray claims = GameState.ChildList(player, PROGRESS_CLAIMS);
			JsonObject body = new JsonObject();
			body["reward_type"] = call.Field("reward_type");
			body["claim"] = claims.Count;
			claims.Add(claims.Count.ToString(CultureInfo.InvariantCulture));
			state.Save();
			return Reply.Json(body);
		}

		/// <summary>TutorialsManager.onDataRequestF: the reward claims kept, as the texts it parses.</summary>
		private static JsonArray ProgressClaims(JsonObject player)
		{
			JsonArray claims = player[PROGRESS_CLAIMS] as JsonArray;
			return claims == null ? new JsonArray() : (JsonArray)claims.DeepClone();
		}

		/// <summary>The gold and rum the sender gave this friend today.</summary>
		private int SentToday(string sender, JsonObject friend, string resource)
		{
			int sent = 0;
			foreach (JsonNode gift in GameState.ChildList(friend, GIFTS))
			{
				if (gift is JsonObject g && (string)g["from"] == sender && (string)g["day"] == Today() && g[resource] != null)
				{
					sent += (int)Number(g[resource]);
				}
			}
			return sent;
		}

		/// <summary>SendGiftDialog.GetMaxGiftValue_Success: what is left of today's cap for this friend.</summary>
		private Reply GiftMax(Call call, string rest)
		{
			string[] ids = rest.Split('/');
			JsonObject friend = ids.Length == 2 ? state.Player(ids[1]) : null;
			if (friend == null || state.Player(ids[0]) == null)
			{
				return Reply.Json(new JsonObject());
			}
			JsonObject body = new JsonObject();
			body["gold"] = Math.Max(0, GIFT_DAILY_CAP - SentToday(ids[0], friend, "gold"));
			body["rum"] = Math.Max(0, GIFT_DAILY_CAP - SentToday(ids[0], friend, "rum"));
			return Reply.Json(body);
		}

		/// <summary>SendGiftDialog.SendGift: the gift kept with the friend it is for (sent_by_uid) and on his barrel.</summary>
		private Reply GiftSend(Call call, string sender)
		{
			JsonObject sent = ParseObject(call.Field("body"));
			JsonObject friend = sent == null ? null : state.Player((string)sent["sent_by_uid"]);
			if (friend == null || state.Player(sender) == null)
			{
				return Reply.Error(400, "bad_request", "a gift needs a known sender and a known friend");
			}
			JsonObject gift = new JsonObject();
			gift["from"] = sender;
			gift["day"] = Today();
			foreach (string field in new string[] { "gold", "rum", "skull", "message" })
			{
				gift[field] = sent[field] == null ? null : sent[field].DeepClone();
			}
			GameState.ChildList(friend, GIFTS).Add(gift);
			// The barrel placed for it (the friend's last barrel without a gift) carries it to the friend.
			JsonObject barrel = null;
			foreach (KeyValuePair<string, JsonNode> building in GameState.Child(friend, GameState.BUILDINGS))
			{
				if (building.Value is JsonObject b && (string)b["type"] == "GIFT_BARREL" && b["gift"] == null)
				{
					barrel = b;
				}
			}
			if (barrel != null)
			{
				barrel["gift"] = gift.DeepClone();
			}
			state.Save();
			JsonObject body = new JsonObject();
			body["result"] = "SUCCESS";
			return Reply.Json(body);
		}

		/// <summary>SendGiftDialog.AddFriend_Success: the caller's skulls.</summary>
		private Reply UserSkulls(Call call)
		{
			JsonObject player = state.Player(CallerId(call));
			if (player == null)
			{
				return Reply.Error(404, "unknown_player", "no player for the skulls");
			}
			JsonNode skulls = GameState.Child(player, GameState.PROFILE)[K(-1075460572)];
			JsonObject body = new JsonObject();
			body["skull"] = skulls == null ? 0 : Number(skulls);
			return Reply.Json(body);
		}

		/// <summary>
		/// The gift check: SUCCESS while the visited player is another known player to whom the asker
		/// has sent nothing today.
		/// </summary>
		private Reply GiftCheck(Call call, string rest)
		{
			string[] ids = rest.Split('/');
			JsonObject other = ids.Length == 2 && ids[0] != ids[1] ? state.Player(ids[1]) : null;
			bool allowed = other != null && state.Player(ids[0]) != null;
			if (allowed)
			{
				foreach (JsonNode gift in GameState.ChildList(other, GIFTS))
				{
					allowed &= !(gift is JsonObject g && (string)g["from"] == ids[0] && (string)g["day"] == Today());
				}
			}
			JsonObject body = new JsonObject();
			body["result"] = allowed ? "SUCCESS" : "FAILED";
			return Reply.Json(body);
		}

		/// <summary>SpecialGiftItem: whether the special gift runs, as the server's app parameter of that name says.</summary>
		private Reply SpecialGifts(Call call)
		{
			JsonNode active = state.Section(GameState.APP_PARAMETERS)["isPiggySpecialGiftActive"];
			JsonObject body = new JsonObject();
			body["isPiggySpecialGiftActive"] = active != null && active.ToJsonString().Trim('"') is string text && (text == "true" || text == "1");
			return Reply.Json(body);
		}

		/// <summary>SpecialGiftItem.OnPlayerInfoReceived: the special gifts of the product the friend bought for the player.</summary>
		private Reply PurchaseCount(Call call)
		{
			JsonObject buyer = state.Player(call.Field("friend"));
			JsonObject bought = buyer == null ? null : buyer[SPECIAL_GIFT_PURCHASES] as JsonObject;
			JsonObject forPlayer = bought == null ? null : bought[call.Field("playerId") ?? string.Empty] as JsonObject;
			JsonNode count = forPlayer == null ? null : forPlayer[call.Field("productId") ?? string.Empty];
			JsonObject body = new JsonObject();
			body["count"] = count == null ? 0 : Number(count);
			return Reply.Json(body);
		}

		/// <summary>
		/// The card game's addresses under the config documents' prefix: a draw report (a data field)
		/// is kept with the caller; the card sheet (CardSheetRequest asks with the player's id) is the
		/// config document the game's offline path reads. Null for any other document.
		/// </summary>
		private Reply CardGameDocument(Call call, string name)
		{
			JsonObject report = ParseObject(call.Field("data"));
			if (report != null)
			{
				JsonObject player = state.Player(CallerId(call));
				if (player == null)
				{
					return Reply.Error(404, "unknown_player", "no player for the draw report");
				}
				JsonObject game = GameState.Child(player, CARD_GAME);
				game["day"] = Today();
				game["draws"] = report["draws"] == null ? 0 : Number(report["draws"]);
				game["claimed"] = (game["claimed"] == null ? 0 : Number(game["claimed"])) + (report["claimed"] == null ? 0 : Number(report["claimed"]));
				game["streak"] = name;
				state.Save();
				return Reply.Text(K(-1075476299));
			}
			if (state.Player(name) != null)
			{
				return DocumentFile(K(-1075449933)) ?? Reply.Text(string.Empty);
			}
			return null;
		}

		/// <summary>
		/// PlayerDataRequest / CardGameInfoRequest: the player's record with the card game's free draws
		/// (one a day until a draw report says how many are left) and its offer version.
		/// </summary>
		private static JsonObject WithCardGame(JsonObject player)
		{
			JsonObject record = (JsonObject)GameState.Child(player, GameState.PROFILE).DeepClone();
			JsonObject game = player[CARD_GAME] as JsonObject;
			bool today = game != null && (string)game["day"] == Today();
			record[K(-1075449963)] = today && game["draws"] != null ? Number(game["draws"]) : 1;
			record[K(-1075449879)] = game != null && game["offer_version"] != null ? Number(game["offer_version"]) : 1;
			return record;
		}
	}
}
