// Stand-in for the Fuse SDK's FuseSDK class: accepts the game's calls and records nothing; no session
// answers, so no game configuration arrives and no ad is ever available.
using System;
using System.Collections;
using System.Collections.Generic;
using FuseMisc;

public static class FuseSDK
{
	/// <summary>Game configuration as received from a session; none is received here, so it stays empty.</summary>
	static readonly Dictionary<string, string> gameConfiguration = new Dictionary<string, string>();

	public static event Action SessionStartReceived;
	public static event Action GameConfigurationReceived;
	public static event Action<bool, FuseError> AdAvailabilityResponse;
	public static event Action AdWillClose;
	public static event Action<RewardedInfo> RewardedAdCompletedWithObject;

	/// <summary>No session can be opened without the service, so SessionStartReceived is not raised.</summary>
	public static void _StartSession(string gameId, bool registerForPush)
	{
	}

	/// <summary>A copy of the received configuration (empty here).</summary>
	public static Dictionary<string, string> GetGameConfiguration()
	{
		return new Dictionary<string, string>(gameConfiguration);
	}

	/// <summary>The received value for key, or null when none was received.</summary>
	public static string GetGameConfigurationValue(string key)
	{
		string value;
		return key != null && gameConfiguration.TryGetValue(key, out value) ? value : null;
	}

	public static bool IsAdAvailableForZoneID(string zoneId)
	{
		return false;
	}

	public static void PreloadAdForZoneID(string zoneId)
	{
	}

	/// <summary>There is no ad to show, so no ad opens, closes or rewards.</summary>
	public static void ShowAdForZoneID(string zoneId)
	{
	}

	public static void RegisterLevel(int level)
	{
	}

	public static void RegisterCurrency(int currencyType, int balance)
	{
	}

	public static void RegisterGender(Gender gender)
	{
	}

	public static void RegisterEvent(string name, string paramName, string paramValue, Hashtable variables)
	{
	}

	public static void RegisterAndroidInAppPurchase(IAPState purchaseState, string purchaseToken, string productId, string orderId, DateTime purchaseTime, string developerPayload, double price, string currency)
	{
	}
}
