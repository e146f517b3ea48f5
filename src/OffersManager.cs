/*
 * Keeps the player's special offers and building tokens, fetched once from the server. Update
 * checks each frame until GameManager reports a player id, then sends one GetRequest to the offers
 * address plus that id. OnOffersLoaded parses the reply and passes it to Load, which replaces the
 * offer list and both token lists. Each query of the offers first drops those whose end time has
 * passed by server time, so expired offers vanish only when asked for. Token checks and removals
 * act on the lists directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's special offers and the tokens they gave: the offers (each with its rewards and end
/// time) and the free-building and building-upgrade tokens come from the server once the player
/// is known; expired offers drop out. Buildings spend the tokens.
/// </summary>
public class OffersManager : MonoBehaviour
{
	public enum RewardType
	{
		NONE,
		SKULLS,
		FILL_UP,
		BUILDING_UPGRADE,
		CARPENTER_UPGRADE,
		DECORATIVE_BUILDING,
		UNLOCK_LEADER,
		RESOURCE_BOOST,
		IMMUNITY
	}

	public class Reward
	{
		public RewardType Type = RewardType.NONE;
		public int Amount;
		public string Name = string.Empty;

		private eBuildingType m_Building;
		private UnitTypes m_Leader = UnitTypes.NONE;
		private LeaderItem.CurrencyType m_BoostCurrency;

		/// <summary>
		/// Fields the json lacks keep their defaults: type and leader NONE, the zero enum value for
		/// building and currency, and an empty name. A null json gives such an all-default reward.
		/// </summary>
		public static Reward FromJson(JSONObject json)
		{
			Reward reward = new Reward();
			if (json == null)
				return reward;

			if (json.HasField("type"))
				ToolKit.TryParseEnum(ref reward.Type, json["type"].str);
			if (json.HasField("building"))
				ToolKit.TryParseEnum(ref reward.m_Building, json["building"].str);
			if (json.HasField("leader"))
				ToolKit.TryParseEnum(ref reward.m_Leader, json["leader"].str);
			if (json.HasField("currency"))
				ToolKit.TryParseEnum(ref reward.m_BoostCurrency, json["currency"].str);
			json.GetField(ref reward.Amount, "amount");
			if (json.HasField("name"))
				reward.Name = json["name"].str;
			return reward;
		}

		/// <summary>
		/// The reward's text in the current language (its name, else the text of its kind).
		/// </summary>
		public string GetName()
		{
			// Example: with no name, Type SKULLS and Amount 50, this looks up OFFER_REWARD_SKULLS
			// in the UI table and turns its <<<1>>> marker into 50. An Amount of zero or less
			// leaves the marker in the text.
			string key = !string.IsNullOrEmpty(Name) ? Name : "OFFER_REWARD_" + Type;
			string text = Language.Get(key, "UI");
			if (Amount > 0)
				text = text.Replace("<<<1>>>", Amount.ToString());
			return text;
		}

		public eBuildingType GetBuilding()
		{
			return m_Building;
		}

		public UnitTypes GetLeader()
		{
			return m_Leader;
		}

		public LeaderItem.CurrencyType GetBoostCurrency()
		{
			return m_BoostCurrency;
		}
	}

	public class Offer
	{
		public string Id = string.Empty;
		public DateTime Ends = DateTime.MaxValue;
		public List<Reward> Rewards = new List<Reward>();

		public static Offer FromJson(JSONObject json)
		{
			Offer offer = new Offer();
			if (json == null)
				return offer;

			if (json.HasField("id"))
				offer.Id = json["id"].str ?? json["id"].ToString();
			if (json.HasField("ends"))
			{
				JSONObject ends = json["ends"];
				DateTime parsed;
				// A number counts seconds since the Unix epoch in UTC, so 86400 is one day after
				// it. Text is parsed with the invariant culture and taken as UTC. If neither
				// applies, Ends stays MaxValue and the offer never expires.
				if (ends.IsNumber)
					offer.Ends = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(ends.n);
				else if (DateTime.TryParse(ends.str, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out parsed))
					offer.Ends = parsed;
			}
			JSONObject rewards = json.GetField("rewards");
			if (rewards != null && rewards.list != null)
			{
				for (int i = 0; i < rewards.list.Count; i++)
					offer.Rewards.Add(Reward.FromJson(rewards.list[i]));
			}
			return offer;
		}
	}

	public const string OFFERS_ADDRESS = "offers/";

	private static OffersManager s_Instance;

	public static OffersManager Instance
	{
		get { return s_Instance; }
	}

	private readonly List<Offer> m_Offers = new List<Offer>();
	private readonly List<eBuildingType> m_FreeBuildingTokens = new List<eBuildingType>();
	private readonly List<eBuildingType> m_BuildingUpgradeTokens = new List<eBuildingType>();
	private bool m_Requested;

	void Awake()
	{
		// A second instance destroys its own game object, so the first one stays the singleton.
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	void Update()
	{
		// The offers are asked for once the player is known.
		if (m_Requested || GameManager.Instance == null || NetworkManager.Instance == null)
			return;

		string playerId = GameManager.Instance.GetPlayerId();
		if (string.IsNullOrEmpty(playerId))
			return;

		// Set before sending, and only ever set here, so the request goes out at most once per
		// instance.
		m_Requested = true;
		NetworkManager.Instance.Send_Request(new GetRequest(OFFERS_ADDRESS + playerId, null, OnOffersLoaded, false));
	}

	private void OnOffersLoaded(string result)
	{
		// Unity's overloaded comparison makes this true once the component has been destroyed
		// before the reply arrives.
		if (this == null || string.IsNullOrEmpty(result))
			return;

		Load(new JSONObject(result));
	}

	/// <summary>
	/// Takes the offers and tokens of the server's answer.
	/// </summary>
	public void Load(JSONObject json)
	{
		// A reply that is not an object leaves everything as it was. An object that lacks one of
		// the fields clears that list.
		if (json == null || json.type != JSONObject.Type.OBJECT)
			return;

		m_Offers.Clear();
		JSONObject offers = json.GetField("offers");
		if (offers != null && offers.list != null)
		{
			for (int i = 0; i < offers.list.Count; i++)
				m_Offers.Add(Offer.FromJson(offers.list[i]));
		}

		ReadTokens(json.GetField("free_building_tokens"), m_FreeBuildingTokens);
		ReadTokens(json.GetField("building_upgrade_tokens"), m_BuildingUpgradeTokens);
	}

	private static void ReadTokens(JSONObject json, List<eBuildingType> tokens)
	{
		tokens.Clear();
		if (json == null || json.list == null)
			return;

		for (int i = 0; i < json.list.Count; i++)
		{
			eBuildingType type = default(eBuildingType);
			// Entries that TryParseEnum rejects are skipped. Duplicates are kept, so each one is a
			// separate token.
			if (ToolKit.TryParseEnum(ref type, json.list[i].str))
				tokens.Add(type);
		}
	}

	private void RemoveExpired()
	{
		DateTime now = NetworkManager.GetServerTime();
		// An offer that ends exactly at the server time counts as expired.
		m_Offers.RemoveAll(o => o == null || o.Ends <= now);
	}

	public bool HasOffers()
	{
		return GetNumberOfOffers() > 0;
	}

	public int GetNumberOfOffers()
	{
		RemoveExpired();
		return m_Offers.Count;
	}

	public List<Offer> GetOffers()
	{
		RemoveExpired();
		// The list is a copy, so callers cannot change the stored one, but the Offer objects are
		// shared.
		return new List<Offer>(m_Offers);
	}

	/// <summary>
	/// Time until the first of the running offers ends; negative when there is none.
	/// </summary>
	public TimeSpan GetTimeUntilNextEnds()
	{
		RemoveExpired();
		if (m_Offers.Count == 0)
			return TimeSpan.FromSeconds(-1);

		DateTime first = DateTime.MaxValue;
		for (int i = 0; i < m_Offers.Count; i++)
		{
			if (m_Offers[i].Ends < first)
				first = m_Offers[i].Ends;
		}
		return first - NetworkManager.GetServerTime();
	}

	public bool HasFreeBuildingToken(eBuildingType type)
	{
		return m_FreeBuildingTokens.Contains(type);
	}

	public bool HasBuildingUpgradeToken(eBuildingType type)
	{
		return m_BuildingUpgradeTokens.Contains(type);
	}

	public void RemoveFreeBuildingToken(eBuildingType type)
	{
		m_FreeBuildingTokens.Remove(type);
	}

	/// <summary>
	/// List.Remove drops only the first matching token and does nothing when there is none.
	/// </summary>
	public void RemoveFreeBuildingUpgradeToken(eBuildingType type)
	{
		m_BuildingUpgradeTokens.Remove(type);
	}
}
