/*
 * One consumable donation entry in the gang panel. Init stores the consumable and recipient, fills
 * the image, description, title and price, and wires the send button. A click runs
 * DonationProcedure. When the player is short, it opens the matching not-enough dialog, waits
 * until it closes and checks again. If still short, it shows an error and stops; otherwise it
 * posts the donation for the recipient and logs it. The currency is taken only in onGangDonate,
 * after the server replies, which then closes the panel and opens gang info.
 */
using System.Collections;
using UnityEngine;

public class DonationItem : MonoBehaviour
{
	public UISprite image;

	public UILabel title;

	public UILabel description;

	public UILabel price;

	public UISprite currency;

	public UnityEngine.GameObject SendButton;

	private PowerupType Consumable;

	private string user;

	public void Init(PowerupType consumable, string userId)
	{
		Consumable = consumable;
		user = userId;
		SetImage();
		SetDescription();
		SetTitle();
		SetPrice();
		if ((bool)SendButton)
		{
			// The handler is removed before it is added, so calling Init again keeps a single
			// click handler.
			UIEventListener.Get(SendButton).onClick -= OnDonateClick;
			UIEventListener.Get(SendButton).onClick += OnDonateClick;
		}
	}

	private void SetImage()
	{
		if ((bool)image)
		{
			image.spriteName = UnitManager.Instance.GetConsumableSprite(Consumable);
		}
	}

	private void SetDescription()
	{
		if ((bool)description)
		{
			// The key is the enum name in upper case plus _DESCRIPTION, so GangBottleOfGrog uses
			// GANGBOTTLEOFGROG_DESCRIPTION.
			string text = Language.Get(Consumable.ToString().ToUpper() + "_DESCRIPTION");
			if (Consumable == PowerupType.GangBottleOfGrog)
			{
				// Only the grog text gets values: {0} takes its hitpoints and {1} its duration.
				text = text.Replace("{0}", UnitManager.Instance.GetConsumableHitpoints(Consumable).ToString()).Replace("{1}", UnitManager.Instance.GetConsumableDuration(Consumable).ToString());
			}
			description.text = text;
		}
	}

	private void SetPrice()
	{
		int consumableCost = UnitManager.Instance.GetConsumableCost(Consumable);
		string empty = string.Empty;
		InGameCurrency consumableCurrency = UnitManager.GetConsumableCurrency(Consumable);
		// A currency outside these three leaves the icon sprite name empty.
		switch (consumableCurrency)
		{
		case InGameCurrency.GOLD:
			empty = "Icon_Gold_Sprite";
			break;
		case InGameCurrency.RUM:
			empty = "Icon_Rum_Sprite";
			break;
		case InGameCurrency.SKULLS:
			empty = "Icon_Skull_Sprite";
			break;
		}
		if ((bool)price)
		{
			price.text = consumableCost.ToString();
			if (!PlayerHasSufficientCurrency(Consumable))
			{
				price.color = Color.red;
			}
		}
		if ((bool)currency)
		{
			currency.spriteName = empty;
		}
	}

	private void SetTitle()
	{
		if ((bool)title)
		{
			title.text = Language.Get(Consumable.ToString().ToUpper());
		}
	}

	private void OnDonateClick(UnityEngine.GameObject e)
	{
		StartCoroutine(DonationProcedure());
	}

	private IEnumerator DonationProcedure()
	{
		string error = string.Empty;
		if (!PlayerHasSufficientCurrency(Consumable))
		{
			int consumableCost = UnitManager.Instance.GetConsumableCost(Consumable);
			switch (UnitManager.GetConsumableCurrency(Consumable))
			{
			case InGameCurrency.GOLD:
				// Each dialog gets the shortfall; a cost of 50 with 30 gold passes 20.
				GUIManager.Instance.ShowNotEnoughGoldDialog(consumableCost - GameManager.Instance.GetTotalGold());
				error = "ERROR_NOT_ENOUGH_CURRENCY_GOLD";
				break;
			case InGameCurrency.RUM:
				GUIManager.Instance.ShowNotEnoughRumDialog(consumableCost - GameManager.Instance.GetTotalRum());
				error = "ERROR_NOT_ENOUGH_CURRENCY_RUM";
				break;
			case InGameCurrency.SKULLS:
				GUIManager.Instance.ShowNotEnoughSkullsDialog(consumableCost - GameManager.Instance.Skulls);
				error = "ERROR_NOT_ENOUGH_CURRENCY_SKULLS";
				break;
			}
		}
		// Affordability is checked again after the dialog closes, so the result reflects any
		// balance change made meanwhile.
		while (GUIManager.Instance.NotEnoughDialogOpen)
		{
			yield return null;
		}
		if (!PlayerHasSufficientCurrency(Consumable))
		{
			string desc = Language.Get(error);
			GUIManager.Instance.ShowImportantMessage(ref desc);
			yield break;
		}
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("user_token", GameManager.Instance.GetUserToken());
		json.AddField("item_type", Consumable.ToString().ToUpper());
		GameManager instance = GameManager.Instance;
		// The session donation counter rises when the request is sent, before any reply.
		instance.GangDonationThisSession = instance.GangDonationThisSession + 1;
		PirateEventCreator.GangConsumableDonate(Consumable);
		// The donation is posted under the armory key as printed JSON, and onGangDonate handles
		// the reply.
		NetworkManager.Instance.Send_Request(new PostRequest("v2/user/" + user, new Hashtable { { "armory", json.Print() } }, onGangDonate, false));
	}

	private bool PlayerHasSufficientCurrency(PowerupType consumable)
	{
		int consumableCost = UnitManager.Instance.GetConsumableCost(consumable);
		int num = 0;
		InGameCurrency consumableCurrency = UnitManager.GetConsumableCurrency(consumable);
		switch (consumableCurrency)
		{
		case InGameCurrency.GOLD:
			num = GameManager.Instance.GetTotalGold();
			break;
		case InGameCurrency.RUM:
			num = GameManager.Instance.GetTotalRum();
			break;
		case InGameCurrency.SKULLS:
			num = GameManager.Instance.Skulls;
			break;
		}
		// For a currency outside the three cases the balance stays 0, so only a cost of 0 or less
		// passes.
		return consumableCost <= num;
	}

	private void TakeConsumableCurrency()
	{
		int consumableCost = UnitManager.Instance.GetConsumableCost(Consumable);
		switch (UnitManager.GetConsumableCurrency(Consumable))
		{
		case InGameCurrency.GOLD:
			GameManager.Instance.SpendGold(consumableCost);
			break;
		case InGameCurrency.RUM:
			GameManager.Instance.SpendRum(consumableCost);
			break;
		case InGameCurrency.SKULLS:
		{
			GameManager instance = GameManager.Instance;
			// Skulls are subtracted from the stored total directly, while gold and rum go through
			// their spend methods.
			instance.Skulls = instance.Skulls - consumableCost;
			break;
		}
		}
	}

	private void onGangDonate(string result)
	{
		string desc = Language.Get("Gang_donate_danke");
		GUIManager.Instance.ShowImportantMessage(ref desc);
		// The currency is deducted here, after the server has replied.
		TakeConsumableCurrency();
		GUIManager.Instance.HideCurrentInGamePanel();
		GUIManager.Instance.OpenGangInfoPanel(true);
	}
}
