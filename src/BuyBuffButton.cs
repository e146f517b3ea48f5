using UnityEngine;

/// <summary>
/// Buy button of a buff shop row: it shows the buff's price and, when clicked while enabled,
/// charges the price in the buff's currency and activates the buff on the player's profile.
/// </summary>
public class BuyBuffButton : MonoBehaviour
{
	public UILabel priceLabel;
	public UISprite background;

	private BuffShopItem _item;
	private BuffID _buffID = BuffID.DEFAULT;
	private InGameCurrency _currency = InGameCurrency.RUM;
	private int _price;
	private bool _enabled = true;
	private bool _disabled;

	public void Init(BuffShopItem item, BuffID buffID, InGameCurrency currency, int price)
	{
		_item = item;
		_buffID = buffID;
		_currency = currency;
		_price = price;
		if (priceLabel != null)
		{
			priceLabel.text = price.ToString();
		}
	}

	/// <summary>
	/// Turns the button off for good (the buff's level requirement is not met).
	/// </summary>
	public void Disable()
	{
		_disabled = true;
		Show(false);
	}

	/// <summary>
	/// Turns the button on or off, e.g. off while the buff is in use. Has no effect after Disable.
	/// </summary>
	public void SetEnabled(bool value)
	{
		if (_disabled)
		{
			return;
		}
		_enabled = value;
		Show(value);
	}

	private void Show(bool value)
	{
		Collider buttonCollider = GetComponent<Collider>();
		if (buttonCollider != null)
		{
			buttonCollider.enabled = value;
		}
		if (background != null)
		{
			background.color = value ? Color.white : Color.grey;
		}
	}

	private void OnClick()
	{
		if (_disabled || !_enabled || _buffID == BuffID.DEFAULT || BuffManager.Instance == null)
		{
			return;
		}
		StaticBuff buff = new StaticBuff();
		buff.Init();
		if (!BuffManager.Instance.GetStaticBuff(_buffID, ref buff))
		{
			return;
		}
		if (!Pay())
		{
			return;
		}
		BuffManager.Instance.MyActiveBuffs.ActivateBuff(_buffID);
		if (_item != null)
		{
			_item.SetEnabled(false);
		}
		else
		{
			SetEnabled(false);
		}
	}

	/// <summary>
	/// Charges the price; with too little of the currency the top-up dialog opens and nothing is
	/// charged.
	/// </summary>
	private bool Pay()
	{
		switch (_currency)
		{
		case InGameCurrency.GOLD:
			if (GameManager.Instance.GetTotalGold() < _price)
			{
				GUIManager.Instance.ShowNotEnoughGoldDialog(_price - GameManager.Instance.GetTotalGold());
				return false;
			}
			GameManager.Instance.SpendGold(_price);
			return true;
		case InGameCurrency.SKULLS:
			if (GameManager.Instance.Skulls < _price)
			{
				GUIManager.Instance.ShowNotEnoughSkullsDialog(_price - GameManager.Instance.Skulls);
				return false;
			}
			GameManager.Instance.Skulls -= _price;
			return true;
		default:
			if (GameManager.Instance.GetTotalRum() < _price)
			{
				GUIManager.Instance.ShowNotEnoughRumDialog(_price - GameManager.Instance.GetTotalRum());
				return false;
			}
			GameManager.Instance.SpendRum(_price);
			return true;
		}
	}
}
