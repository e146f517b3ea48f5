/*
 * Shows a clickable HUD icon announcing that a gang member used a consumable. Init builds the
 * localized alert text. A click shows an effect at the target, plays a sound and shows the alert.
 * Two seconds later it asks the owning handler to hide the indicator.
 */
using System;

using UnityEngine;

public class GangConsumableIndicator : MonoBehaviour
{
	public UISprite icon;
	
	UnityEngine.Object m_EffectPrefab;
	GameObject m_EffectGO;
	
	string infoTextItem = string.Empty;
	string itemName = string.Empty;
	
	/// <summary>
	/// The handler sets target and parent before calling Init.
	/// </summary>
	internal Transform target;
	internal GangConsumableIndicatorHandler parent;
	
	internal void Init(PowerupType consumableType, string usedBy)
	{
		// The prefab is loaded once and kept for later Init calls.
		if (m_EffectPrefab == null)
		{
			m_EffectPrefab = ResourceManager.Load("GangConsInfo");
		}
		
		if (icon != null)
		{
			icon.enabled = true;
		}
		
		itemName = Language.Get(consumableType.ToString().ToUpper());

		infoTextItem = Language.Get("GANG_USE_ALERT","Gang").Replace("{ITEM_TYPE}", itemName).Replace("{PLAYER_NAME}", usedBy);

	}
		
	void OnClick()
	{
		// An effect created on an earlier click is reactivated instead of being instantiated
		// again.
		if (m_EffectGO)
		{
			NGUITools.SetActive(m_EffectGO, true);
		}
		else if (m_EffectPrefab && transform)
		{
			m_EffectGO = Instantiate(m_EffectPrefab) as GameObject;
		}
		
		if (m_EffectGO != null)
		{
			m_EffectGO.transform.position = target.position;
			m_EffectGO.transform.localScale = Vector3.one;
			
         	AudioManager.sharedInstance.PlaySound("PowerUp_Get_Indicator", SoundInterruptType.DontInterrupt);
			
			// Hiding is only scheduled when an effect exists, so without one the icon stays until
			// another path removes it.
			Invoke("RemoveEffect", 2);

			if (icon != null)
			{
				icon.enabled = false;
			}
		}
		
		if (GUIManager.Instance)
		{
			GUIManager.Instance.ShowImportantMessage(ref infoTextItem);
		}
	}
	
	void RemoveEffect()
	{
		parent.DestroyCallback();
	}
}
