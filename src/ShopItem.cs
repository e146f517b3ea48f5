/*
 * Represents one store entry: it holds the price, currency, category and yield set on the
 * component, mirrors display text into its optional labels, and carries out a purchase. Buy picks
 * a payment path by currency. The skull and shamrock paths take the balance, log analytics events
 * and then call BuyItem, which grants the goods by category, while the money path only hands
 * productId to PurchaseManager. For SOFT_CURRENCY gold and rum items, CurrentExchangeAmount sizes
 * the grant from free storage and GetPearlsPrice turns that amount into a skull cost, so both
 * depend on GameManager state at the moment of the call.
 */
using UnityEngine;
using System;
using ValterenGames;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using P31RestKit;

public class ShopItem : MonoBehaviour
{
	public string formattedPrice       = string.Empty;
	public string localizationKey      = string.Empty;
	public string productId            = string.Empty;// product ID for "real\"money items
	
	public StoreCategory category;
	public StoreCurrency currency;
	/// <summary>
	/// Cost in the item's currency; used as is for shamrock purchases, and for skull purchases of
	/// every category except SOFT_CURRENCY gold or rum items, where GetPearlsPrice computes the
	/// cost instead.
	/// </summary>
	public float    price;
	/// <summary>
	/// Meaning depends on category: skulls added, shamrocks added, the event bonus value, a
	/// percentage of max storage for SOFT_CURRENCY (50 means half of capacity), or a factor
	/// multiplied by 24 for SHIELD.
	/// </summary>
	public int      yield;
	public InGameCurrency yieldtype;
	
	public UILabel  _name                   = null;
	public UILabel  _info                   = null;
	public UILabel  _amount                 = null;
	public UILabel  _blackMarketAmount      = null;
	public UILabel  _stupidRequirementLabel = null;
	public UILabel	_constructionTimeLabel	= null;
	public UILabel 	_price                  = null;
	public UILabel 	_free                   = null;
	public UILabel 	_bonusLabel             = null;
	
	public UISprite _icon                   = null;
	public UISprite _currencyIcon           = null;
	public UISprite _buttonBG               = null;
	public UISprite _disabled               = null;
	public UISprite _immunityLevel          = null;

	public GameObject _defensivePointIcon   = null;
	public GameObject _buildButton          = null;
	public GameObject _bonus                = null;
	public GameObject _durationContainer    = null;
	public UILabel _durationLabel        = null;

	/// <summary>
	/// Refreshed after an event purchase only when assigned.
	/// </summary>
	public SpecialStoreTab parentTab        = null;
	
	/// <summary>
	/// The price asked for the item.
	/// </summary>
	public float CalculatedPrice
	{
		// Returns the raw price field; it does not apply the storage-based skull pricing of
		// GetPearlsPrice.
		get { return price; }
	}

	/// <summary>
	/// The amount the item gives, raised by the gold or rum offers and boosts running now.
	/// </summary>
	public int CalculatedYield
	{
		get
		{
			// Stays 1 when GameManager is absent or the yield is neither gold nor rum, so yield
			// 100 with a gold multiplier of 1.5 gives 150, and otherwise 100.
			float multiplier = 1f;
			if (GameManager.Instance != null)
			{
				if (yieldtype == InGameCurrency.GOLD)
					multiplier = GameManager.Instance.GetGoldOfferMultiplier();
				else if (yieldtype == InGameCurrency.RUM)
					multiplier = GameManager.Instance.GetRumOfferMultiplier();
			}
			return Mathf.RoundToInt(yield * multiplier);
		}
	}

	/// <summary>
	/// Like Info, Amount, Requirement and ConstructionTimeLabel, reads and writes its label's text,
	/// returning an empty string and ignoring writes when the label is not assigned.
	/// </summary>
	public string Name
	{
		get
		{
			if(_name != null)
			{
				return _name.text;
			}
			return string.Empty;
		}
		set
		{
			if(_name != null)
			{
				_name.text = value;
			}
		}
	}

	public string Info
	{
		get
		{
			if(_info != null)
			{
				return _info.text;
			}
			return string.Empty;
		}
		set
		{
			if(_info != null)
			{
				_info.text = value;
			}
		}
	}

	public string Amount
	{
		get
		{
			if(_amount != null)
			{
				return _amount.text;
			}
			return string.Empty;
		}
		set
		{
			if(_amount != null)
			{
				_amount.text = value;
			}
		}
	}

	public string Requirement
	{
		get
		{
			if(_stupidRequirementLabel != null)
			{
				return _stupidRequirementLabel.text;
			}
			return string.Empty;
		}
		set
		{
			if(_stupidRequirementLabel != null)
			{
				_stupidRequirementLabel.text = value;
			}
		}
	}

	public string ConstructionTimeLabel
	{
		get
		{
			if(_constructionTimeLabel != null)
			{
				return _constructionTimeLabel.text;
			}
			return string.Empty;
		}
		set
		{
			if(_constructionTimeLabel != null)
			{
				_constructionTimeLabel.text = value;
			}
		}
	}

	/// <summary>
	/// Price and Free return the label itself, or null when it is not assigned.
	/// </summary>
	public UILabel Price
	{
		get
		{
			if(_price != null)
			{
				return _price;
			}
			return null;
		}
	}

	public UILabel Free
	{
		get
		{
			if(_free != null)
			{
				return _free;
			}
			return null;
		}
	}

	/// <summary>
	/// SOFT pays in skulls, SPECIAL in shamrock, and every other currency value goes to the store
	/// purchase flow.
	/// </summary>
	internal void Buy()
	{
		if(currency == StoreCurrency.SOFT)
		{
			DoBuyWithSkulls();
		}
		else if(currency == StoreCurrency.SPECIAL)
		{
			DoBuyWithShamrock();
		}
		else
		{
			DoBuyWithMoney();
		}
	}
	
	// Utility Methods
	private void DoBuyWithSkulls()
	{
		// The int cast truncates the float cost; for SOFT_CURRENCY gold or rum items the cost
		// comes from current storage, otherwise it is price.
		var skulls = (int)GetPearlsPrice();
		if(GameManager.Instance.Skulls >= skulls)
		{
			// The balance is taken before the analytics events and BuyItem, so BuyItem runs with
			// the reduced skull count.
			GameManager.Instance.Skulls -= skulls;
			
			EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(global::InGameCurrency.SKULLS, skulls, "Store_Purchase-"+category.ToString()));
			EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryPowerup(category, yieldtype, yield));
			// Shamrock packs raise ShamrockPurchaseCount and log a shamrock target; other yields
			// log a premium-item target whose label depends on whether gold is the yield.
			if(yieldtype == InGameCurrency.SPECIAL)
			{
				PirateEventCreator.SendEventPackPurchaseEvent(skulls);
				GameManager.Instance.ShamrockPurchaseCount++;
				EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.Shamrocks, skulls, false, string.Empty));
			}
			else
			{
				EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.PremiumItem, skulls, false, 
				                                                          yieldtype != InGameCurrency.GOLD ? "Skull Use - Storage Capacity Items" : "EquipmentUpgrade"));
			}

			BuyItem();
		}
		else
		{
			// Passes the shortfall, e.g. a cost of 20 with 12 skulls gives 8.
			GUIManager.Instance.ShowNotEnoughSkullsDialog(skulls - GameManager.Instance.Skulls);
		}
	}
	
	private void DoBuyWithShamrock()
	{
		// Uses price directly, not GetPearlsPrice, truncated to int.
		int shamrockPrice = (int)price;
		if(GameManager.Instance.Shamrock 
           >= shamrockPrice)
		{
			// track event
			PirateEventCreator.SendEventBoostPurchaseEvent(yieldtype);
			
			// ShamrockSpent grows by the same amount the balance falls, keeping a running total of
			// spending.
			GameManager.Instance.Shamrock -= shamrockPrice;
			GameManager.Instance.ShamrockSpent += shamrockPrice;
			BuyItem();
		}
		else
		{
			string title = Language.Get("S_NOT_ENOUGH_CURRENCY_TITLE");
			// The XXX placeholder in the localized text is replaced by the missing amount.
			string message = Language.Get("S_NOT_ENOUGH_CURRENCY_BOOSTS").Replace("XXX", string.Empty + (shamrockPrice - GameManager.Instance.Shamrock));
			string buyLabel = Language.Get("BUY_SHAMROCK_DIALOG");
			
			GUIManager.Instance.ShowOkDialog( title, message, buyLabel, null, null, 4 );
		}
	}

	private void DoBuyWithMoney()
	{
		// Only starts the store purchase; no balance changes here and BuyItem is not called on
		// this path.
		PurchaseManager.Instance.PurchaseItem(productId);
	}
	
	/// <summary>
	/// Grants the goods after payment has been taken; categories other than SHIELD,
	/// INGAME_SOFT_CURRENCY, SOFT_CURRENCY and EVENT_EASTER get nothing.
	/// </summary>
	private void BuyItem()
	{
		if(category ==  StoreCategory.SHIELD)
		{
			// The same 24 * yield value is sent as the request field, signed together with the
			// player id and the shield request constant, and applied locally, so all three must
			// change together.
			string url = NetworkManager.m_BuildVersion + GameManager.Instance.GetPlayerId();
			Hashtable paramHeaders = new Hashtable();
			paramHeaders.Add(NetworkManager.EVENT_SUBPROTOCOL_FIELD, (24 * yield));
			paramHeaders.Add(NetworkManager.SIGNATURE_FIELD,
				CalculateMD5Hash(GameManager.Instance.GetPlayerId() + 
				                 NetworkManager.EVENT_SUBPROTOCOL_SHIELD_ON_REQUEST + 
				                 (24 * yield))
			);
			var req = new HTTPPost(
				url, 
				paramHeaders, 
				null, 
				false
				);
			// The request's return value is not read; the shield is extended locally in the same
			// call.
			NetworkManager.Instance.Send_Request(req);

			GameManager.Instance.ExtendShield((24 * yield));
			EventManager.Instance.AddEvent (PirateEventCreator.Defending (string.Format(PirateEventCreator.qDefending_Shield_Purchase, 24 * yield)));

			GUIManager.Instance.ShowPurchaseResults(true, null);
		}
		else if(category == StoreCategory.INGAME_SOFT_CURRENCY)
		{
			// Yield is added as skulls directly, with no offer multiplier.
			GameManager.Instance.Skulls += yield;
		}
		else if(category == StoreCategory.SOFT_CURRENCY)
		{
			if(global::InGameCurrency.GOLD == yieldtype)
			{
				float rate      = yield / 100.0f;
				// Recomputed from current storage at grant time; rate only feeds the analytics
				// label, e.g. yield 50 gives rate 0.5 and label D50PC.
				int exchange =  CurrentExchangeAmount();
				GameManager.Instance.AddGold(exchange, false);
				EventManager.Instance.AddAPIEvent(PirateEventCreator.ExchangeSkulls(yieldtype, exchange, ((int)yield), "D" + ((rate) * 100.0f) + "PC"));
			}
			else if(yieldtype == global::InGameCurrency.RUM)
			{
				float rate      = yield / 100.0f;
				int exchange =  CurrentExchangeAmount();
				GameManager.Instance.AddRum(exchange, false);
				EventManager.Instance.AddAPIEvent(PirateEventCreator.ExchangeSkulls(yieldtype, exchange, ((int)yield), "D" + ((rate) * 100.0f) + "PC"));
			}
		}
		else if(category == StoreCategory.EVENT_EASTER)
		{
			Vector2 position = GUIManager.Instance.CalcLastTouchPosition();
			// Gold particles are the default; only SPECIAL currency switches to pearl particles.
			string particleName = "GoldParticles";

			if(currency == StoreCurrency.SPECIAL)
			{
				particleName = "PearlParticles";
			}
			else if(currency == StoreCurrency.SOFT)
			{
				particleName = "GoldParticles";
			}

			// do particle whoosh
			GameObject whooshPrefab = Resources.Load(particleName) as GameObject;
			if(whooshPrefab)
			{
				// Spawned under the UI root at the last touch position with z -1 and destroyed
				// after two seconds; a missing prefab just skips the effect.
				GameObject whooshObj = GameObject.Instantiate(whooshPrefab, Vector3.one, Quaternion.identity) as GameObject;
				if(whooshObj)
				{
					whooshObj.transform.parent = GUIManager.Instance.UIRoot.transform;
					whooshObj.transform.localScale = Vector3.one;
					whooshObj.transform.localPosition = new Vector3(position.x, position.y, -1.0f);
					Destroy(whooshObj, 2.0f);
				}
			}

			// do the transaction
			if(yieldtype == global::InGameCurrency.GOLD)
			{
				// The bonus is set to yield, replacing any earlier value rather than adding to it.
				GameManager.Instance.GoldBonus = yield;
				NGUITools.SetActive(_durationContainer, true);
				NGUITools.SetActive(_buildButton, false);
				System.DateTime endTime = GameManager.Instance.GetGoldBuildingEndDate();

				// Remaining time is the building end date minus server time; it feeds both the
				// label and the notification delay in seconds.
				TimeSpan duration = (endTime.Subtract(NetworkManager.GetServerTime()));

				_durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(duration);

				// Pending notifications of the group are cancelled before scheduling, so repeat
				// purchases leave one reminder in the group.
				NotificationManager.Instance.CancelScheduledNotificationsByGroup(PirateGameNotificationIDs.EasterGoldBonusEndingGroup);
				NotificationManager.Instance.Schedule((int)duration.TotalSeconds, Language.Get("S_EASTER_BONUS_GOLD_END"), PirateGameNotificationIDs.EasterGoldBonusEndingGroup, 1);
			}
			else if(yieldtype == global::InGameCurrency.RUM)
			{
				GameManager.Instance.RumBonus = yield;
				NGUITools.SetActive(_durationContainer, true);
				NGUITools.SetActive(_buildButton, false);
				System.DateTime endTime = GameManager.Instance.GetRumBuildingEndDate();
				
				TimeSpan duration = (endTime.Subtract(NetworkManager.GetServerTime()));

				_durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(duration);

				NotificationManager.Instance.CancelScheduledNotificationsByGroup(PirateGameNotificationIDs.EasterRumBonusEndingGroup);
				NotificationManager.Instance.Schedule((int)duration.TotalSeconds, Language.Get("S_EASTER_BONUS_RUM_END"), PirateGameNotificationIDs.EasterRumBonusEndingGroup, 1);
			}
			else if(yieldtype == InGameCurrency.SPECIAL)
			{
				// Event shamrock packs just add yield to the balance.
				GameManager.Instance.Shamrock += yield;
			}

			if(parentTab)
			{
				parentTab.RefreshItems();
			}

			GUIManager.Instance.ShowPurchaseResults(true, null);
		}
	}

	/// <summary>
	/// Hashes the UTF-8 bytes with MD5 and writes each byte as two lowercase hex digits, e.g. 0x0a
	/// as 0a, giving 32 characters for the 16-byte digest.
	/// </summary>
	private static string CalculateMD5Hash(string input)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] inputBytes = encoding.GetBytes(input);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(inputBytes);
		string hash = string.Empty;
		for(int i = 0; i < hashBytes.Length; i++)
		{
			hash += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		return hash.PadLeft(32, '0');
	}
	
	/// <summary>
	/// Skull cost of the item: price for every category but SOFT_CURRENCY; for gold or rum it
	/// converts the current exchange amount through AmountToSkulls and uses a piecewise linear
	/// curve only when that returns a negative value. A SOFT_CURRENCY item with another yield type
	/// also returns price.
	/// </summary>
	internal float GetPearlsPrice()
	{		
		if(category == StoreCategory.SOFT_CURRENCY)
		{
			int num;
			
			if(global::InGameCurrency.GOLD == yieldtype)
			{
				num = CurrentExchangeAmount();
				
				// this code ripped out of the network manager
				float cost = QuabefenAppParameters.AmountToSkulls( num, QuabefenAppParameters.ResourceToSkullsType.GOLD ,false ); // first calculate backward actual amount from pearl "price"
				// Fallback segments meet at their breakpoints: 1000 gold costs 1, 5000 costs 20,
				// 10000 costs 50, 100000 costs 250 and 1000000 costs 2000; e.g. 5000 gives 0.00475
				// * 4000 + 1 = 20.
				if(cost < 0 )
				{
					if ( num <= 0  ) return 0;
					
					else if ( num <= 1000 ) return 1;
					
					else if ( num <= 5000 )	return Mathf.Round( .00475f * ( num - 1000 ) + 1  );
					
					else if ( num <= 10000 )	return Mathf.Round( .006f * ( num - 5000 ) + 20	 );
					
					else if ( num <= 100000 )	return Mathf.Round( .0022222223f * ( num - 10000 ) + 50	 );
					
					else if ( num <=  1000000)	return Mathf.Round( .0019444445f * ( num - 100000 ) + 250	 );
					
					return Mathf.Round( .0006f * ( num - 1000000 ) + 2000	 );
					
				}
				
				return cost;
			}
			else if(yieldtype == InGameCurrency.RUM)
			{
				num = CurrentExchangeAmount();
				
				double cost2 = QuabefenAppParameters.AmountToSkulls( num, QuabefenAppParameters.ResourceToSkullsType.RUM ,false ); // first calculate backward actual amount from pearl "price"
				// Rum breakpoints: 1000 costs 1, 7500 costs 30, 15000 costs 75, 100000 costs 275
				// and 1000000 costs 1800; e.g. 7500 gives 0.0044615385 * 6500 + 1 = 30.
				if(cost2 < 0)
				{
					if ( num <= 0  ) return 0;
					
					else if ( num <= 1000 )	return 1;
					
					else if ( num <= 7500 )	return Mathf.Round( .0044615385f * ( num - 1000 ) + 1  );
					
					else if ( num <= 15000 ) return Mathf.Round( .006f * ( num - 7500 ) + 30	 );
					
					else if ( num <= 100000 ) return Mathf.Round( .002352941f * ( num - 15000 ) + 75	 );
					
					else if ( num <=  1000000) return Mathf.Round( .0016944445f * ( num - 100000 ) + 275	 );
					
					return Mathf.Round( .0014f * ( num - 1000000 ) + 1800	 );
				}
				
				return (float)cost2;
			}
		}
		else
		{
			return price;
		}
		
		return price;
	}

	/// <summary>
	/// Amount a SOFT_CURRENCY purchase grants: the smaller of free storage and yield percent of max
	/// storage rounded up, e.g. max 10000, stored 7000, yield 50 gives min(3000, 5000) = 3000. Free
	/// storage is clamped at 0, so overfull storage gives 0. Other categories, and SOFT_CURRENCY
	/// with other yield types, return yield.
	/// </summary>
	internal int CurrentExchangeAmount()
	{
		if(category == StoreCategory.SOFT_CURRENCY)
		{
			if(global::InGameCurrency.GOLD == yieldtype)
			{
				int maxStorage  = GameManager.Instance.GetMaxGoldCapacity();
				int currentGold = GameManager.Instance.GetTotalGold();
				int available   = maxStorage - currentGold;

				if(available < 0)
				{
					available = 0;
				}

				float rate      = yield / 100.0f;
				return Mathf.Min( available,  Mathf.CeilToInt(maxStorage * rate) );
			}

			if(global::InGameCurrency.RUM == yieldtype)
			{
				int maxStorage  = GameManager.Instance.GetMaxRumCapacity();
				int currentRum  = GameManager.Instance.GetTotalRum();
				int available   = maxStorage - currentRum;
				
				if(available < 0)
				{
					available = 0;
				}
				
				float rate      = yield / 100.0f;
				return Mathf.Min( available,  Mathf.CeilToInt(maxStorage * rate) );
			}
		}
		else
		{
			return yield;
		}
		
		return yield;
	}
}
