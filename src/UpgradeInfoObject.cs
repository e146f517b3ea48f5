/*
 * Holds an upgrade entry's currency icon and price label and exposes its GameObject through a
 * property backed by a lazily filled field.
 */
using UnityEngine;
public class UpgradeInfoObject : MonoBehaviour
{
	private GameObject cachedGameObject;
	public UISprite CurrencyIcon;
	public UILabel PriceLabel;
	public GameObject CachedGameObject
	{
		get
		{
			if(this.cachedGameObject == null)
				this.cachedGameObject = base.gameObject;
			return base.gameObject;
		}
	}
}
