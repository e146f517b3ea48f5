using UnityEngine;

/// <summary>
/// Buy button of a store offer. With a pearl shop offer as parent it buys that offer (paid in the
/// offer's own currency); otherwise it buys the store row (ShopItem) it sits in. While disabled a click does
/// nothing, leaving it to another handler on the button.
/// </summary>
public class BuyPremiumButton : MonoBehaviour
{
	public StoreCurrency currency;
	public PearlShopItem parent;

	private void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		if (parent != null)
		{
			parent.Buy(currency);
			return;
		}
		ShopItem item = NGUITools.FindInParents<ShopItem>(gameObject);
		if (item != null)
		{
			item.Buy();
		}
	}
}
