/*
 * Fills a HUD panel for one gang consumable with its localized name, sprite, info text and
 * effect-category icon. It switches between item, pending and empty states by toggling two
 * containers.
 */
using System;

using UnityEngine;

/// <summary>
/// Component for a panel displaying a gang consumable in the HUD
/// </summary>
public class GangConsumablePanel : MonoBehaviour
{
	public UILabel Label;
	public UISprite Image;
	public UILabel InfoLabel;
	public UISprite EffectIcon;
	
	public GameObject NormalContainer;
	public GameObject EmptyContainer;

	/// <summary>
	/// Each widget is optional, and a missing one is skipped.
	/// </summary>
	void ApplyConsumableData(PowerupType consumableType)
	{
		if (Label != null)
		{
			Label.text = Language.Get(consumableType.ToString().ToUpper());
		}
		
		if (Image != null)
		{
			Image.spriteName = UnitManager.Instance.GetConsumableSprite(consumableType);
			// The panel is reused for different types, so the cluster bomb's 1.3 scale must be
			// reset to one for every other type.
			if (consumableType == PowerupType.GangClusterBomb)
			{
				Image.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			}
			else 
			{
				Image.transform.localScale = Vector3.one;
			}
		}
		
		if (InfoLabel != null)
		{
			SetInfoText(consumableType);
		}

		if (EffectIcon != null)
		{
			EffectIcon.spriteName = GetConsumableEffectSprite(consumableType);
		}

	}

	private string GetConsumableEffectSprite(PowerupType consumableType)
	{
		// Several damage items share one icon. Any type not listed falls back to the last sprite.
		switch (consumableType)
		{
		   case PowerupType.BottleOfGrog:
		   case PowerupType.GangBottleOfGrog :
				return "leave_gang_base_02";
		   case PowerupType.ShipSupport:
		   case PowerupType.GrenadeBomb:
		   case PowerupType.EnragePotion:
		   case PowerupType.GangBombardment:
		   case PowerupType.GangClusterBomb:
				return "gang_list_icon_damage";
		   case PowerupType.ControlBomb:
				return "icon_control_bomb";
		   default:
				return "leave_gang_base_04";
		}
	}

	public void SetInfoText(PowerupType consumableType)
	{
		// The text key is the upper-cased enum name followed by "_INFO".
		string txt = Language.Get(consumableType.ToString().ToUpper() + "_INFO");

		// Only GangBottleOfGrog gets placeholders filled: {RATE} from its power-up value and
		// {TIME} from its duration.
		if(consumableType == PowerupType.GangBottleOfGrog)
		{
			txt = txt.Replace("{RATE}", UnitManager.Instance.GetGangPowerUp(consumableType).ToString()).Replace("{TIME}", UnitManager.Instance.GetConsumableDuration(consumableType).ToString());
		}
					  
		if (InfoLabel)
		{
			InfoLabel.text = txt;
		}
	}

	public void ShowItem(PowerupType itemType)
	{
		NGUITools.SetActive(NormalContainer, true);
		NGUITools.SetActive(EmptyContainer, false);

		ApplyConsumableData(itemType);
	}

	/// <summary>
	/// Both containers are hidden, so the panel shows neither the item nor the empty state.
	/// </summary>
	public void ShowPending()
	{
		NGUITools.SetActive(NormalContainer, false);
		NGUITools.SetActive(EmptyContainer, false);
	}

	public void ShowEmpty()
	{
		NGUITools.SetActive(NormalContainer, false);
		NGUITools.SetActive(EmptyContainer, true);
	}
}
