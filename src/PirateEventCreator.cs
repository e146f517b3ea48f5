/*
 * Builds analytics events and, for some of them, sends them. Each public method copies its
 * arguments into a Hashtable, turning nulls into empty strings, and hands it to one of the two
 * Make overloads. Make stamps the current StrongholdAgeDays into that table and wraps it in an
 * EMEvent with the shared sender list. Methods that return an EMEvent leave sending to the caller.
 * The void methods pass their event to Send, which routes it to EventManager's API or normal
 * queue. HowPlayerEndedHere and StrongholdAgeDays are read when an event is made, so they must be
 * set beforehand; StartTimetrack must precede StopTimetrack for a name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the game's analytics events (EMEvent: a name, an optional main parameter and data) for
/// EventManager; the methods without a result send their event themselves. It also keeps the few
/// facts that later events carry (how the player came to a stronghold, the stronghold's age, the
/// timers of the build menu's tabs).
/// </summary>
public class PirateEventCreator
{
	public enum VisitSource
	{
		Unknown,
		BattleLog,
		FriendList,
		NextButton,
		PlayerInfo,
		RandomBattle,
		Toplist,
		TournamentMyGroup,
		TournamentTopList,
		Map
	}

	public enum SkullUseTarget
	{
		Item,
		PremiumItem,
		Carpenter,
		Building_Constuction,
		Building_Upgrade,
		BuildingUpgradeFinish,
		DailyMissionSwap,
		GridBlockerUnlocked,
		RaidCampRaid,
		Shamrocks
	}

	public enum GangActionType
	{
		Unknown,
		Create,
		Apply,
		Join,
		Invite
	}

	public enum LevelUpType
	{
		PlayerLevel,
		MansionLevel
	}

	/// <summary>
	/// A composite format string: string.Format with 8 gives "Shield_Purchase_8h".
	/// </summary>
	public const string qDefending_Shield_Purchase = "Shield_Purchase_{0}h";

	/// <summary>
	/// Read as the "VisitSource" data by FlurryPvpPreview and PossibleLoot; nothing in this class
	/// resets it, so it keeps the last value assigned.
	/// </summary>
	public static VisitSource HowPlayerEndedHere = VisitSource.Unknown;
	/// <summary>
	/// Copied into every event's data by Make at creation time, so an event made before this is
	/// updated carries the old value.
	/// </summary>
	public static int StrongholdAgeDays = 0;

	/// <summary>
	/// Holds the level name from the last LastLoadedEvilPirateLevel call, with null stored as an
	/// empty string.
	/// </summary>
	private static string s_LastEvilPirateLevel = string.Empty;
	/// <summary>
	/// Maps a timer name to Time.realtimeSinceStartup at its start; an entry lives from
	/// StartTimetrack until StopTimetrack removes it.
	/// </summary>
	private static readonly Dictionary<string, float> s_Timetracks = new Dictionary<string, float>();

	// Events go to every sender that is subscribed.
	private static readonly Type[] s_Senders = new Type[] { typeof(FlurrySender), typeof(QuabefenSender) };

	/// <summary>
	/// Overload for events without a main parameter. A null table is replaced by a new one. The
	/// caller's table is changed in place, and any "StrongholdAgeDays" entry the caller set is
	/// overwritten.
	/// </summary>
	private static EMEvent Make(string name, Hashtable data, bool api)
	{
		if (data == null)
			data = new Hashtable();
		data["StrongholdAgeDays"] = StrongholdAgeDays;
		return new EMEvent(name, data, s_Senders, api);
	}

	/// <summary>
	/// Same as the overload above, but also passes the main parameter's name and value to EMEvent.
	/// </summary>
	private static EMEvent Make(string name, string paramName, string paramValue, Hashtable data, bool api)
	{
		if (data == null)
			data = new Hashtable();
		data["StrongholdAgeDays"] = StrongholdAgeDays;
		return new EMEvent(name, paramName, paramValue, data, s_Senders, api);
	}

	/// <summary>
	/// A null event is dropped. Otherwise the api flag picks AddAPIEvent or AddEvent; each void
	/// method here passes the same flag it gave Make.
	/// </summary>
	private static void Send(EMEvent emEvent, bool api)
	{
		if (emEvent == null)
			return;
		if (api)
			EventManager.Instance.AddAPIEvent(emEvent);
		else
			EventManager.Instance.AddEvent(emEvent);
	}

	/// <summary>
	/// Turns null into an empty string; a boxed enum gives its member name, for example
	/// LevelUpType.PlayerLevel gives "PlayerLevel".
	/// </summary>
	private static string Text(object value)
	{
		return value != null ? value.ToString() : string.Empty;
	}

	#region events

	/// <summary>
	/// Success appears twice: as the main parameter's text ("True" or "False") and as a bool in the
	/// data.
	/// </summary>
	public static EMEvent LoginEvent(bool deviceCracked, bool success)
	{
		Hashtable data = new Hashtable();
		data["Jailbroken"] = deviceCracked;
		data["Success"] = success;
		return Make("Login", "Success", success.ToString(), data, false);
	}

	public static EMEvent CurrencyUse(InGameCurrency currency, int amount, string usage)
	{
		Hashtable data = new Hashtable();
		data["Amount"] = amount;
		data["Usage"] = usage ?? string.Empty;
		// The currency's enum name is appended to the event name, so each currency produces a
		// separate event name.
		return Make("CurrencyUse_" + currency, "Currency", currency.ToString(), data, false);
	}

	/// <summary>
	/// Unlike most methods here, the caller chooses whether this goes to the API queue.
	/// </summary>
	public static EMEvent SkullSpecific(SkullUseTarget target, double skulls, bool api, string detail)
	{
		Hashtable data = new Hashtable();
		data["Skulls"] = skulls;
		data["Detail"] = detail ?? string.Empty;
		return Make("SkullUse", "Target", target.ToString(), data, api);
	}

	public static EMEvent DecorativeItems(string item, int price)
	{
		Hashtable data = new Hashtable();
		data["Price"] = price;
		return Make("DecorativeItems", "Item", item ?? string.Empty, data, false);
	}

	/// <summary>
	/// experience is an object, so Text stores its string form, or an empty string for null;
	/// category goes in as its enum name.
	/// </summary>
	public static EMEvent UpgradeBuilding(eBuildingCategory category, eBuildingType type, int level, int goldPrice, bool instant, int skullPrice, object experience)
	{
		Hashtable data = new Hashtable();
		data["Category"] = category.ToString();
		data["Level"] = level;
		data["Gold"] = goldPrice;
		data["Skulls"] = skullPrice;
		data["Experience"] = Text(experience);
		data["Instant"] = instant;
		return Make("UpgradeBuilding", "Building", type.ToString(), data, true);
	}

	public static EMEvent UpgradeBuildingCanceled(string building, int refund)
	{
		Hashtable data = new Hashtable();
		data["Refund"] = refund;
		return Make("UpgradeBuildingCanceled", "Building", building ?? string.Empty, data, false);
	}

	public static EMEvent ReachedLevel(LevelUpType type, int level, int skulls, int gold, int rum)
	{
		Hashtable data = new Hashtable();
		data["Level"] = level;
		data["Skulls"] = skulls;
		data["Gold"] = gold;
		data["Rum"] = rum;
		// This side effect happens when the event is made, even if the caller never sends it; the
		// null check keeps it optional.
		if (type == LevelUpType.PlayerLevel && EventManager.Instance != null)
			EventManager.Instance.ReachedLevel(level);
		// The event name follows the type: for example LevelUpType.MansionLevel and level 5 give
		// "ReachedLevel_MansionLevel" with main parameter "5".
		return Make("ReachedLevel_" + type, "Level", level.ToString(), data, true);
	}

	public static EMEvent FirstTimeExperience(int step)
	{
		// Uses empty strings for group and action, so both keys are still present in the data.
		return FirstTimeExperience(step, string.Empty, string.Empty);
	}

	public static EMEvent FirstTimeExperience(int step, string group, string action)
	{
		Hashtable data = new Hashtable();
		data["Group"] = group ?? string.Empty;
		data["Action"] = action ?? string.Empty;
		return Make("FirstTimeExperience", "Step", step.ToString(), data, true);
	}

	public static EMEvent FirstTutorialStep(int step)
	{
		return Make("FirstTutorialStep", "Step", step.ToString(), null, false);
	}

	public static EMEvent DailyMission(BaseDailyMission mission, bool completed)
	{
		Hashtable data = new Hashtable();
		data["Completed"] = completed;
		// A null mission gives an empty main parameter; otherwise the MissionType is boxed and its
		// name is used.
		return Make("DailyMission", "Mission", Text(mission != null ? (object)mission.MissionType : null), data, true);
	}

	public static EMEvent DailyMissionLog(BaseDailyMission mission, int index, bool existing)
	{
		Hashtable data = new Hashtable();
		data["Index"] = index;
		data["Existing"] = existing;
		return Make("DailyMissionLog", "Mission", Text(mission != null ? (object)mission.MissionType : null), data, false);
	}

	public static EMEvent FlurryDailyMissionSwap(string missionType, string rarity, bool hadProgress)
	{
		Hashtable data = new Hashtable();
		data["Rarity"] = rarity ?? string.Empty;
		data["HadProgress"] = hadProgress;
		// Built under the name "DailyMissionSwap", with the mission type as the main parameter.
		return Make("DailyMissionSwap", "Mission", missionType ?? string.Empty, data, true);
	}

	public static EMEvent Defending(string detail)
	{
		return Make("Defending", "Detail", detail ?? string.Empty, null, false);
	}

	public static EMEvent ExchangeSkulls(object yieldType, object exchange, int amount, string rate)
	{
		Hashtable data = new Hashtable();
		data["Exchange"] = Text(exchange);
		data["Amount"] = amount;
		data["Rate"] = rate ?? string.Empty;
		// The yield, exchange and rate come in untyped and are stored as text, so any value can be
		// passed.
		return Make("ExchangeSkulls", "Yield", Text(yieldType), data, true);
	}

	public static EMEvent FacebookLogin(bool success)
	{
		return Make("FacebookLogin", "Success", success.ToString(), null, false);
	}

	public static EMEvent FlurryFacebookEvent(int source)
	{
		return Make("FacebookEvent", "Source", source.ToString(), null, true);
	}

	public static EMEvent FlurryPearlShopPurchase(StoreCategory category, InGameCurrency currency, int amount)
	{
		Hashtable data = new Hashtable();
		data["Currency"] = currency.ToString();
		data["Amount"] = amount;
		// The data is identical to PearlShopPurchase; only the event name differs
		// ("PearlShopPurchase_Flurry").
		return Make("PearlShopPurchase_Flurry", "Category", category.ToString(), data, true);
	}

	public static EMEvent PearlShopPurchase(StoreCategory category, InGameCurrency currency, int amount)
	{
		Hashtable data = new Hashtable();
		data["Currency"] = currency.ToString();
		data["Amount"] = amount;
		return Make("PearlShopPurchase", "Category", category.ToString(), data, true);
	}

	public static EMEvent FlurryPowerup(object category, object yieldType, object amount)
	{
		Hashtable data = new Hashtable();
		data["Yield"] = Text(yieldType);
		data["Amount"] = Text(amount);
		return Make("Powerup", "Category", Text(category), data, true);
	}

	public static EMEvent FlurryPvpPreview(string source)
	{
		Hashtable data = new Hashtable();
		// Records how the player reached the stronghold at the moment this event is built.
		data["VisitSource"] = HowPlayerEndedHere.ToString();
		return Make("PvpPreview", "Source", source ?? string.Empty, data, true);
	}

	public static EMEvent GangAction(GangActionType action)
	{
		return Make("GangAction", "Action", action.ToString(), null, false);
	}

	public static EMEvent MissionComplete(object mission)
	{
		// The mission's string form becomes the main parameter; null gives an empty string.
		return Make("MissionComplete", "Mission", Text(mission), null, true);
	}

	public static EMEvent SearchPvPAny(int attempt)
	{
		return Make("SearchPvPAny", "Attempt", attempt.ToString(), null, false);
	}

	public static EMEvent TrainUnit(string building, string unit, bool instant, int price)
	{
		Hashtable data = new Hashtable();
		data["Building"] = building ?? string.Empty;
		data["Instant"] = instant;
		data["Price"] = price;
		return Make("TrainUnit", "Unit", unit ?? string.Empty, data, true);
	}

	public static EMEvent TreasureBuried(int treasureType, int gold, int rum, int skulls)
	{
		Hashtable data = new Hashtable();
		data["Gold"] = gold;
		data["Rum"] = rum;
		data["Skulls"] = skulls;
		// treasureType is an int and is sent as its decimal text.
		return Make("TreasureBuried", "Type", treasureType.ToString(), data, false);
	}

	public static EMEvent TreasureTapped(int amount, string landmark)
	{
		Hashtable data = new Hashtable();
		data["Amount"] = amount;
		return Make("TreasureTapped", "Landmark", landmark ?? string.Empty, data, false);
	}

	#endregion

	#region events sent here

	/// <summary>
	/// Builds the event for the API queue and sends it immediately.
	/// </summary>
	public static void AnimalPopped(RewardEventTypes rewardType, int gems)
	{
		Hashtable data = new Hashtable();
		data["Gems"] = gems;
		Send(Make("AnimalPopped", "Animal", rewardType.ToString(), data, true), true);
	}

	public static void GangConsumableDonate(PowerupType consumable)
	{
		Send(Make("GangConsumableDonate", "Consumable", consumable.ToString(), null, true), true);
	}

	public static void GangConsumableRequest()
	{
		// Its data holds only the StrongholdAgeDays that Make adds.
		Send(Make("GangConsumableRequest", null, true), true);
	}

	/// <summary>
	/// Unlike its neighbours, this returns the event, so the caller has to send it.
	/// </summary>
	public static EMEvent InteractiveUnitTapped(string name, object unitType, string animation, int weight)
	{
		Hashtable data = new Hashtable();
		data["Unit"] = Text(unitType);
		data["Animation"] = animation ?? string.Empty;
		data["Weight"] = weight;
		return Make("InteractiveUnitTapped", "Name", name ?? string.Empty, data, true);
	}

	/// <summary>
	/// Remembers the evil pirate level loaded last (sent with the next events of the level).
	/// </summary>
	public static void LastLoadedEvilPirateLevel(string level)
	{
		s_LastEvilPirateLevel = level ?? string.Empty;
		// The stored value, with null already turned into an empty string, becomes the main
		// parameter.
		Send(Make("EvilPirateLevelLoaded", "Level", s_LastEvilPirateLevel, null, false), false);
	}

	public static void PossibleLoot(int gold, int rum, int notoriety)
	{
		Hashtable data = new Hashtable();
		data["Gold"] = gold;
		data["Rum"] = rum;
		data["Notoriety"] = notoriety;
		// Ties the loot preview to how the player reached this target.
		data["VisitSource"] = HowPlayerEndedHere.ToString();
		Send(Make("PossibleLoot", data, false), false);
	}

	public static void SendEventBoostPurchaseEvent(InGameCurrency yieldType)
	{
		Send(Make("EventBoostPurchase", "Yield", yieldType.ToString(), null, true), true);
	}

	public static void SendEventPackPurchaseEvent(int skulls)
	{
		Send(Make("EventPackPurchase", "Skulls", skulls.ToString(), null, true), true);
	}

	public static void SendReceivedSpecialGiftEvent(bool withMessage, string author)
	{
		Hashtable data = new Hashtable();
		data["Author"] = author ?? string.Empty;
		Send(Make("ReceivedSpecialGift", "WithMessage", withMessage.ToString(), data, true), true);
	}

	public static void SendRewardedAdEvent(StoreCategory category)
	{
		Send(Make("RewardedAd", "Category", category.ToString(), null, true), true);
	}

	public static void SendSpecialBuildingEvent(int level)
	{
		Send(Make("SpecialBuilding", "Level", level.ToString(), null, true), true);
	}

	public static void ShowMeHow(ShowMeHowManager.ShowMeHow type)
	{
		Send(Make("ShowMeHow", "Type", type.ToString(), null, true), true);
	}

	/// <summary>
	/// Starts timing how long a tab of the build menu stays open.
	/// </summary>
	public static void StartTimetrack(string name)
	{
		// Null or empty names are ignored. Starting a name that is already running overwrites its
		// start time, so only the last start counts.
		if (string.IsNullOrEmpty(name))
			return;
		// Real time since startup is not affected by Time.timeScale, so a paused or slowed game
		// still counts full seconds.
		s_Timetracks[name] = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Stops the timer of the tab and sends how long it was open.
	/// </summary>
	public static void StopTimetrack(object category)
	{
		// The category is turned into the key under which StartTimetrack stored the timer.
		string name = MapTimetrackName(category);
		float started;
		// With no running timer for the name, nothing is sent.
		if (!s_Timetracks.TryGetValue(name, out started))
			return;

		// Removed before sending, so a repeated stop for the same name does nothing.
		s_Timetracks.Remove(name);
		Hashtable data = new Hashtable();
		// Rounded to whole seconds: for example, a start at 12.2 and a stop at 47.9 give 35.7,
		// which is sent as 36.
		data["Seconds"] = Mathf.RoundToInt(Time.realtimeSinceStartup - started);
		Send(Make("Timetrack", "Name", name, data, false), false);
	}

	// The menu's categories are timed under the names StartTimetrack was given for them.
	private static string MapTimetrackName(object category)
	{
		// A null category gives an empty name.
		string name = Text(category);
		// An exact match on the category's text wins.
		if (s_Timetracks.ContainsKey(name))
			return name;
		// For a building category that matches no key, the first key the dictionary enumerates is
		// taken, so this relies on that timer being the running tab.
		if (category is eBuildingCategory)
		{
			foreach (string key in s_Timetracks.Keys)
				return key;
		}
		// With no timers running, or for other types, the text is returned; the caller then finds
		// no entry and sends nothing.
		return name;
	}

	/// <summary>
	/// Name, price and gold arrive untyped and are sent as text; skulls stays a number.
	/// </summary>
	public static void WorkOrderCompleted(object name, object price, object gold, int skulls)
	{
		Hashtable data = new Hashtable();
		data["Price"] = Text(price);
		data["Gold"] = Text(gold);
		data["Skulls"] = skulls;
		Send(Make("WorkOrderCompleted", "Order", Text(name), data, true), true);
	}

	#endregion
}
