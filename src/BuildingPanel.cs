/*
 * Manages a building's menu panel with up to three tabs, a title and a character picture. Start
 * hides ten HUD elements, and OnDestroy shows again each of them that HUDElement reports as
 * unlocked. Set ParentBuilding before Init, which finds the child widgets by name. Init enables
 * each tab only if the building has the matching GUI prefab, sets the character picture, and
 * selects the highest-numbered active tab.
 */
using System;
using UnityEngine;

public class BuildingPanel : MonoBehaviour
{
	// Variables.
	private UITabGroup			mTabGroup;
	private UILabel				mTitle;
	private UITab				mTab1;
	private UITab				mTab2;
	private UITab				mTab3;
	private UITexture			mCharacter;
	private Building			mBuilding = null;
	private Transform			mTransform;
	
	/// <summary>
	/// The setter only assigns when the value differs. Nothing is rebuilt until Init runs again.
	/// </summary>
	public Building ParentBuilding
	{
		get { return mBuilding; }
		set { if (mBuilding != value) { mBuilding = value; } }
	}
	
	private void Start()
	{
		HUDElement.HideElement(eHUDElement.BLACK_MARKET);
    	HUDElement.HideElement(eHUDElement.CONSTRUCTION);
    	HUDElement.HideElement(eHUDElement.TOPLIST);
    	HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
    	HUDElement.HideElement(eHUDElement.BATTLE_MENU);
    	HUDElement.HideElement(eHUDElement.MAP);
    	HUDElement.HideElement(eHUDElement.BATTLE_LOG);
    	HUDElement.HideElement(eHUDElement.SETTINGS);
    	HUDElement.HideElement(eHUDElement.CHAT);
		HUDElement.HideElement(eHUDElement.PEARL_SHOP);
	}
	
	/// <summary>
	/// Elements still locked stay hidden after the panel closes.
	/// </summary>
	private void OnDestroy()
	{
		if (HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
		{
			HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
		}
		if (HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
		{
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
		}
		if (HUDElement.IsUnlocked(eHUDElement.TOPLIST))
		{
			HUDElement.ShowElement(eHUDElement.TOPLIST);
		}
		if (HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
		{
			HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
		}
		if (HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
		{
			HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
		}
		if (HUDElement.IsUnlocked(eHUDElement.MAP))
		{
			HUDElement.ShowElement(eHUDElement.MAP);
		}
		if (HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
		{
			HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
		}
		if (HUDElement.IsUnlocked(eHUDElement.SETTINGS))
		{
			HUDElement.ShowElement(eHUDElement.SETTINGS);
		}
		if (HUDElement.IsUnlocked(eHUDElement.CHAT))
		{
			HUDElement.ShowElement(eHUDElement.CHAT);
		}
		if (HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
		{
			HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
		}
	}
	
	/// <summary>
	/// Init expects a "TabNavigation" child with a UITabGroup, because the tab lookups read
	/// mTabGroup.cachedTransform without a null check. After setup, Tab3 is selected if active,
	/// otherwise Tab2 if active, otherwise Tab1.
	/// </summary>
	public void Init()
	{
		// Get components.
		Transform child = cachedTransform.FindChild("TabNavigation");
		if (child) { mTabGroup = child.GetComponent<UITabGroup>(); }
		
		// Title.
		child = cachedTransform.FindChild("Title");
		if ((child != null) && (child.gameObject != null)) { mTitle = child.gameObject.GetComponent<UILabel>(); }
		
		// Caractère.
		child = cachedTransform.FindChild("Character");
		if ((child != null) && (child.gameObject != null)) { mCharacter = child.gameObject.GetComponent<UITexture>(); }

		// Tabs.
		child = mTabGroup.cachedTransform.FindChild("Tab1");
		if ((child != null) && (child.gameObject != null))
		{
			mTab1 = child.gameObject.GetComponent<UITab>();
			if (mTab1 == null)
			{
				// A tab object without a UITab gets one added, so later Init and Select calls have
				// a component to use.
				mTab1 = child.gameObject.AddComponent<UITab>();
			}
		}
		
		child = mTabGroup.cachedTransform.FindChild("Tab2");
		if ((child != null) && (child.gameObject != null))
		{
			mTab2 = child.gameObject.GetComponent<UITab>();
			if (mTab2 == null)
			{
				mTab2 = child.gameObject.AddComponent<UITab>();
			}
		}
		
		child = mTabGroup.cachedTransform.FindChild("Tab3");
		if ((child != null) && (child.gameObject != null))
		{
			mTab3 = child.gameObject.GetComponent<UITab>();
			if (mTab3 == null)
			{
				mTab3 = child.gameObject.AddComponent<UITab>();
			}
		}
		
		if (mTab1)
		{
			// With no building, or no guiPrefab1, the tab is hidden instead of initialized. Tabs 2
			// and 3 follow the same rule.
			if (mBuilding && mBuilding.guiPrefab1 != null)
			{
				mTab1.Init(mTabGroup, mBuilding.guiPrefab1);
				NGUITools.SetActive(mTab1.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(mTab1.gameObject, false);
			}
		}

		if (mTab2)
		{
			if (mBuilding && mBuilding.guiPrefab2 != null)
			{
				mTab2.Init(mTabGroup, mBuilding.guiPrefab2);
				NGUITools.SetActive(mTab2.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(mTab2.gameObject, false);
			}
		}

		if (mTab3)
		{
			if (mBuilding && mBuilding.guiPrefab3 != null)
			{
				mTab3.Init(mTabGroup, mBuilding.guiPrefab3);
				NGUITools.SetActive(mTab3.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(mTab3.gameObject, false);
			}
		}
		
		if (mBuilding)
		{
			// The character picture depends on the building type, so it is only set when a
			// building is present.
			SetCharacter(mBuilding.buildingType);
		}
		
		// Select the last active tab.
		if (mTab3 && mTab3.gameObject.activeSelf) { mTabGroup.Select(mTab3); }
		else if (mTab2.gameObject.activeSelf) { mTabGroup.Select(mTab2); }
		else { mTabGroup.Select(mTab1); }
	}
	
	public void SetTitle(string title)
	{
		if (mTitle == null) { return; }
		// The title is always shown in upper case.
		mTitle.text = title.ToUpper();
	}
	
	public void SetCharacter(eBuildingType type)
	{
		if (mCharacter == null) { return; }
		
		// An empty path means no texture is loaded, and the current texture stays.
		string path = string.Empty;
		Vector3 vPos = mCharacter.transform.localPosition;
		
		switch (type)
		{
			case eBuildingType.MANSION:
			case eBuildingType.LEADERS_LOUNGE:
			// Mansion, leaders lounge and raid camp share one character texture. Blacksmith and
			// buff shop share another.
			case eBuildingType.RAID_CAMP: path = "Textures/GUI/MenuBuilding/OwnCharacter"; vPos.x = 0; break;
			case eBuildingType.BLACKSMITH:
			case eBuildingType.BUFF_SHOP: path = "Textures/GUI/MenuBuilding/TamtaCharacter"; vPos.x = 0; break;
			// Every branch resets the x position to 0, so the picture is horizontally centered for
			// all types.
			default: vPos.x = 0; break;
		}
		
		mCharacter.transform.localPosition = vPos;
		if (path != string.Empty)
		{
			Texture2D tex = Resources.Load(path) as Texture2D;
			// A missing texture logs a warning and keeps the previous one. The position was
			// already reset.
			if (tex == null) { Debug.LogWarning("Texture does not exist : " + path); return; }
			mCharacter.mainTexture = tex;
		}
	}
	
	public int GetTabCount()
	{
		int count = 0;
		
		// Only Tab1 and Tab2 are counted, so the result ranges from 0 to 2.
		if ((mTab1 != null) && mTab1.IsInitialized) { count++; }
		if ((mTab2 != null) && mTab2.IsInitialized) { count++; }
		
		return count;
	}
	
	public UITab SelectTab(int index)
	{
		UITab tab = null;
		// Index 1 selects Tab1. Any other value, including 0 or 3, selects Tab2.
		if (index == 1) { tab = mTab1; }
		else { tab = mTab2; }
		mTabGroup.Select(tab);
		return tab;
	}
	
	public int GetSelectedTabIndex()
	{
		return mTabGroup.Tabs.IndexOf(mTabGroup.Selected);
	}
	
	/// <summary>
	/// Looks up transform once and reuses the cached reference.
	/// </summary>
	public Transform cachedTransform { get { if (mTransform == null) { mTransform = transform; } return mTransform; } }
}
