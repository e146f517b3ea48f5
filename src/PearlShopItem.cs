using UnityEngine;

/// <summary>
/// One offer of the pearl shop. PearlStore fills it from the store data; its buy button
/// (BuyPremiumButton, or BuildSpecialButton for a decorative building) buys it through Buy.
/// </summary>
public class PearlShopItem : MonoBehaviour
{
	public string formattedPrice = string.Empty;
	public string localizationKey = string.Empty;
	public string productId = string.Empty;

	public StoreCategory category;
	public StoreCurrency currency;
	public float price;
	public int yield;
	public InGameCurrency yieldtype;
	/// <summary>
	/// Buff length kind read from the offer's key: 0 unknown, 1 the short one, 2 the long one.
	/// </summary>
	public int powerType;
	/// <summary>
	/// Length of the offer's effect, as the store data gives it.
	/// </summary>
	public int _duration;
	public eBuildingType buildingType = eBuildingType.NONE;

	public UILabel _name;
	public UILabel _info;
	public UILabel _price;
	public UILabel _blackMarketAmount;
	public UILabel _alreadyBuiltLabel;
	public UILabel _durationLabel;

	public UISprite _icon;
	public UISprite _currencyIcon;
	public UISprite _buttonBG;
	public UISprite _disabled;

	public GameObject _buildButton;
	public GameObject _durationContainer;

	public PearlStore parentTab;

	public string Name
	{
		get { return _name != null ? _name.text : string.Empty; }
		set
		{
			if (_name != null)
			{
				_name.text = value;
			}
		}
	}

	public string Info
	{
		get { return _info != null ? _info.text : string.Empty; }
		set
		{
			if (_info != null)
			{
				_info.text = value;
			}
		}
	}

	public UILabel Price
	{
		get { return _price; }
	}

	/// <summary>
	/// Pays the offer's price in its own currency (pearls, skulls or gold; any other price is real
	/// money and goes through the store by product id) and grants its yield: a pearl-priced gold,
	/// rum or experience offer is a boost of yield percent for _duration hours, any other offer
	/// gives its yield of that currency.
	/// </summary>
	internal void Buy(StoreCurrency payWith)
	{
		GameManager game = GameManager.Instance;
		int cost = (int)price;
		if (currency == StoreCurrency.PEARLS)
		{
			if (game.GetGems() < cost)
			{
				GUIManager.Instance.ShowPurchaseResults(false, productId);
				return;
			}
			game.ChangeGems(cost, GameManager.GemChangeReason.SPENT);
		}
		else if (currency == StoreCurrency.SKULLS)
		{
			if (game.Skulls < cost)
			{
				GUIManager.Instance.ShowNotEnoughSkullsDialog(cost - game.Skulls);
				return;
			}
			game.Skulls -= cost;
			EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(InGameCurrency.SKULLS, cost, "Store_Purchase-" + category.ToString()));
		}
		else if (currency == StoreCurrency.GOLD)
		{
			if (game.GetTotalGold() < cost)
			{
				GUIManager.Instance.ShowNotEnoughGoldDialog(cost - game.GetTotalGold());
				return;
			}
			game.SpendGold(cost);
		}
		else
		{
			PurchaseManager.Instance.PurchaseItem(productId);
			return;
		}
		bool boost = currency == StoreCurrency.PEARLS;
		if (yieldtype == InGameCurrency.GOLD)
		{
			if (boost)
			{
				game.ClaimGoldPotionReward(yield, _duration);
			}
			else
			{
				game.AddGold(yield, false);
			}
		}
		else if (yieldtype == InGameCurrency.RUM)
		{
			if (boost)
			{
				game.ClaimRumPotionReward(yield, _duration);
			}
			else
			{
				game.AddRum(yield, false);
			}
		}
		else if (yieldtype == InGameCurrency.LEADERXP)
		{
			game.ClaimXpPotionReward(yield, _duration);
		}
		else if (yieldtype == InGameCurrency.SKULLS)
		{
			game.Skulls += yield;
		}
		else if (yieldtype == InGameCurrency.PEARLS)
		{
			game.ChangeGems(yield, GameManager.GemChangeReason.EARNED);
		}
		if (parentTab != null)
		{
			parentTab.RefreshItems();
		}
		GUIManager.Instance.ShowPurchaseResults(true, null);
	}
}
