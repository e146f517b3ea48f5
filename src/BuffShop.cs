using UnityEngine;
using System.Collections.Generic;


public class BuffShop : MonoBehaviour 
{
	public GameObject BuffShopItemObj;	// Item-Prefab
	public GameObject BuffShopHeaderObj;// Item-Prefab
	
	private Building _parentBuilding = null; 
	
	public GameObject	grid;
	public UIGrid		uiGrid;
	
	#region PROPERTIES
	/// <summary>
	/// Building of which this Panel is put into the Hierarchy.
	/// </summary>
	public Building ParentBuilding
	{
		get
		{
			return _parentBuilding;
		}
		set
		{
			if(_parentBuilding != value)
			{
				_parentBuilding = value;	
			}
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		if (!GUIManager.Instance)
		{
			return;
		}
		UIPanel uiInGame = GUIManager.Instance.GetCurrentInGameWindow();
		if(uiInGame == null) return;
		
		// Save parent building if this UIPanel is instanced through a buildingPanel
		BuildingPanel buildingPanel = uiInGame.GetComponent<BuildingPanel>();
		if(buildingPanel)
		{
			ParentBuilding = buildingPanel.ParentBuilding;
		}
		
		populate();
	}
	
	private void populate()
	{
		if(BuffManager.Instance == null || BuffShopItemObj == null)
			return;
		
		// generate the inventory
		List<StaticBuff> buffMasterData = BuffManager.Instance.AllBuffs;
		if(buffMasterData != null)
		{
			// Sorting by category, then priority, keeps each category contiguous, so a header is
			// spawned only once per category.
			buffMasterData.Sort(delegate(StaticBuff a, StaticBuff b) {
				if(a.category == b.category)
					return a.priority.CompareTo(b.priority);
				else
					return a.category.CompareTo(b.category);
			});

			BuffCategory currentCategory = BuffCategory.NONE;
			GameObject spawnedShopItem = null;
			BuffShopItem buffShopItemScript = null;
			BuffShopItemHeader buffShopItemHeaderScript = null;
			
			int i = 0;
			float elapsedTime = 0f;
			float startTime = Time.realtimeSinceStartup;
			// The loop also ends once 30 seconds of real time have passed, even if some buffs are
			// still unlisted.
			while(i < buffMasterData.Count && elapsedTime < 30f)
			{
				elapsedTime = Time.realtimeSinceStartup - startTime;
				
				// only buffs of the shop categories are listed
				if(buffMasterData[i].category != BuffCategory.BUFF_SHOP_STRONGHOLD &&
				   buffMasterData[i].category != BuffCategory.BUFF_SHOP_TACTICS &&
				   buffMasterData[i].category != BuffCategory.BUFF_SHOP_UNITS)
				{
					i++;
					continue;
				}
				
				// because we want to sort them by category, we need to check wether we need a new header
				if(currentCategory != buffMasterData[i].category)
				{
					currentCategory = buffMasterData[i].category;
					spawnedShopItem = null;
					//	show header
					if(BuffShopHeaderObj != null)
					{
						spawnedShopItem = (GameObject)Instantiate(BuffShopHeaderObj);
					}
				}
				else
				{
					currentCategory = buffMasterData[i].category;
					//	show shop item
					spawnedShopItem = (GameObject)Instantiate(BuffShopItemObj);
				}
				
				if(spawnedShopItem != null)
				{
					// first try to get the shopscript, if this doesn't exist we might have a header in our hands
					buffShopItemScript = spawnedShopItem.GetComponent<BuffShopItem>();
					// Only item rows advance i. A header row leaves i on the buff that opened the
					// category.
					if(buffShopItemScript != null)
					{
						buffShopItemScript.parentShop = this;
						buffShopItemScript.SetBuff(buffMasterData[i].rowingtype);
						i++;
					}
					else //buffShopItemScript == null
					{
						buffShopItemHeaderScript = spawnedShopItem.GetComponent<BuffShopItemHeader>();
						if(buffShopItemHeaderScript != null)
						{
							buffShopItemHeaderScript.SetCategory(buffMasterData[i].category);
						}
					}
					
					// add to panel
					spawnedShopItem.transform.parent = grid.transform;
					spawnedShopItem.transform.localPosition = Vector3.zero;
					spawnedShopItem.transform.localScale = Vector3.one;
				}
				
				// Asks the grid to lay out its children again so the newly parented rows are
				// positioned.
				uiGrid.repositionNow = true;
			}
		}
	}
}
