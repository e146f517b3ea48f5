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
	/// Skull-priced offers are paid here and grant their yield at once; the others go through the
	/// store by product id.
	/// </summary>
	internal void Buy(StoreCurrency payWith)
	{
		if (payWith != StoreCurrency.SKULLS)
		{
			PurchaseManager.Instance.PurchaseItem(productId);
			return;
		}
		int cost = (int)price;
		if (GameManager.Instance.Skulls < cost)
		{
			GUIManager.Instance.ShowNotEnoughSkullsDialog(cost - GameManager.Instance.Skulls);
			return;
		}
		GameManager.Instance.Skulls -= cost;
		EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(InGameCurrency.SKULLS, cost, "Store_Purchase-" + category.ToString()));
		if (yieldtype == InGameCurrency.GOLD)
		{
			GameManager.Instance.AddGold(yield, false);
		}
		else if (yieldtype == InGameCurrency.RUM)
		{
			GameManager.Instance.AddRum(yield, false);
		}
		else if (yieldtype == InGameCurrency.SKULLS)
		{
			GameManager.Instance.Skulls += yield;
		}
		if (parentTab != null)
		{
			parentTab.RefreshItems();
		}
		GUIManager.Instance.ShowPurchaseResults(true, null);
	}
}
