/*
 * Builds the pearl store list from the PEARL store entries held by GameManager, creating one shop
 * item per visible entry and setting its name, icon, info text, buy behaviour and price colour.
 * Start records the scroll panel's starting position before calling Setup, because Setup scrolls
 * back to that position both before and after filling the grid. Buff items are compared against
 * the player's running gold, rum and XP buffs: an item matching the active strength shows its
 * remaining time, and a different strength opens a buff popup instead of buying. RefreshItems
 * re-applies the buff and price-colour checks to the created items whenever GameManager raises
 * onWatchAdButtonClicked. OnDestroy destroys the items and removes both event subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PearlStore : MonoBehaviour
{
	public GameObject _buildingListPanel;
	public UIDraggablePanel _buildingScrollPanel;
	public UIGrid _buildingGrid;
	/// <summary>
	/// Lazily built in GetSprite and shared by all instances; maps localization keys to icon
	/// choices.
	/// </summary>
	private static Dictionary<string, int> _spriteIndices;
	/// <summary>
	/// Shop item GameObjects created by Setup; CleanUp destroys them and RefreshItems walks them.
	/// </summary>
	private List<GameObject> _ListItems = new List<GameObject>();
	private Vector3 _scrollPanelStartPosition = Vector3.zero;
	public GameObject _shopItemPrefab;
	/// <summary>
	/// With the default step of 525, visible items sit at x = -550, -25, 500, and so on.
	/// </summary>
	public int _startX = -550;
	public int _stepsX = 525;

	void Start()
	{
		if (BuildingManager.Instance != null)
		{
			BuildingManager.Instance.onBuildingsLoaded += OnBuildingsLoaded;
		}
		
		// Must be captured before Setup, which scrolls back to this position.
		_scrollPanelStartPosition = _buildingScrollPanel.transform.localPosition;
		Setup();
		
		GameManager.onWatchAdButtonClicked += RefreshItems;
	}

	void OnDestroy()
	{
		// Destroys the created items before the event subscriptions are removed.
		CleanUp();
		GameManager.onWatchAdButtonClicked -= RefreshItems;
		if (BuildingManager.Instance != null)
		{
			BuildingManager.Instance.onBuildingsLoaded -= OnBuildingsLoaded;
		}
	}
	
	/// <summary>
	/// Callback when buildings are done loading.
	/// </summary>
	/// <param name="initializedWithSaveData">If set to <c>true</c> initialized with save data.</param>
	private void OnBuildingsLoaded(bool initializedWithSaveData)
	{
		//If the player has a lighthouse and this is not visiting a support, initialize mini-ships
		if ((initializedWithSaveData == false) &&
			BuildingManager.Instance != null &&
			!NetworkManager.IsOnSupport &&
			BuildingManager.Instance.HasLighthouse())
		{
			// Recounts from zero and adds one for each miniature ship that can no longer be built,
			// so the count ends between 0 and 2.
			GameManager.Instance.SetMiniShipCount(0);
			
			if (!BuildingManager.Instance.CanBuild(eBuildingType.MINIATURE_SHIP2))
			{
				GameManager.Instance.SetMiniShipCount(GameManager.Instance.GetMiniShipCount() + 1);
			}
			
			if (!BuildingManager.Instance.CanBuild(eBuildingType.MINIATURE_SHIP3))
			{
				GameManager.Instance.SetMiniShipCount(GameManager.Instance.GetMiniShipCount() + 1);
			}
		}
	}

	void CleanUp()
	{
		if (_ListItems == null || _ListItems.Count == 0)
		{
			return;
		}

		foreach (GameObject item in _ListItems)
		{
			Destroy(item);
		}
		
		_ListItems.Clear();
	}

	internal void Setup()
	{
		_buildingScrollPanel.MoveToCR(_scrollPanelStartPosition);		//Reset scroll state.

		if (GameManager.Instance.StoreDatas.ContainsKey(StoreCategory.PEARL))
		{
			List<StoreData> allShopData = GameManager.Instance.StoreDatas[StoreCategory.PEARL];
			// Sorts the shared list in place, lowest priority value first.
			allShopData.Sort((StoreData lhs, StoreData rhs) => { return lhs.priority - rhs.priority; });//Sort by priority to make avaialble content apear first

			// Get currency atlases
			GameObject goldAtlasObject = Resources.Load(VCAssets.STORE_ATLAS_GOLD) as GameObject;
			GameObject pearlAtlasObject = Resources.Load(VCAssets.STORE_ATLAS_PEARLS) as GameObject;
			UIAtlas goldAtlas = null;
			UIAtlas pearlAtlas = null;
			if (goldAtlasObject != null)
			{
				goldAtlas = goldAtlasObject.GetComponent<UIAtlas>();
			}
			if (pearlAtlasObject != null)
			{
				pearlAtlas = pearlAtlasObject.GetComponent<UIAtlas>();
			}
			
			// Show each item in the store
			int hiddenItemCount = 0;
			for (int i = 0; i < allShopData.Count; i++)
			{
				if (allShopData[i].currency == StoreCurrency.PEARLS && allShopData[i].price < 0)
				{
					// Pearl entries with a negative price get no shop item.
					Debug.Log("Invalid data skipped from spreadsheet: " + allShopData[i].productId + " - " + (allShopData[i].price));
				}
				else if (!allShopData[i].showInStore)
				{
					// Counted so that later visible items close up over the hidden ones in the x
					// position below.
					hiddenItemCount++;
				}
				else
				{
					GameObject shopItem = (GameObject)Instantiate(_shopItemPrefab);
					shopItem.transform.parent = _buildingGrid.transform;
					shopItem.transform.localScale = Vector3.one;
					// Example: with entry 1 hidden, entry 2 gets index 2 - 1 = 1, so x = -550 +
					// 525 = -25.
					shopItem.transform.localPosition = new Vector3((_startX + _stepsX * (i - hiddenItemCount)), 0, 0);
					
					//Load Shop item
					PearlShopItem item = shopItem.GetComponent<PearlShopItem>();

					if (shopItem != null && item != null)
					{
						item.Name = Language.Get(allShopData[i].localizationKey, "--");
					}
					
					if (shopItem != null && item != null && item._icon.gameObject.GetComponent<KeepSpriteAspectRatio>() != null)
					{
						item._icon.spriteName = GetSprite(allShopData[i].localizationKey);
						item._icon.gameObject.GetComponent<KeepSpriteAspectRatio>().Init();
					}

					if (item)
					{
						item.category = StoreCategory.PEARL;
						item.yield = allShopData[i].yield;
						item.currency = allShopData[i].currency;
						item.yieldtype = allShopData[i].yieldType;
						item.price = allShopData[i].price;
						item.formattedPrice = allShopData[i].formattedPrice;
						item.localizationKey = allShopData[i].localizationKey;
						item.productId = allShopData[i].productId;
						item._duration = allShopData[i].duration;

						//Detect duration based on store string
						if (item.powerType == 0)
						{
							if (item.localizationKey.Contains("12-HOUR"))
							{
								item.powerType = 1;
							}
							else if (item.localizationKey.Contains("24-HOUR"))
							{
								item.powerType = 2;
							}
							else if (item.localizationKey.Contains("BEACH_BOX"))
							{
								item.powerType = 1;
							}
							else if (item.localizationKey.Contains("ISLE_BOX"))
							{
								item.powerType = 2;
							}
							else if (item.localizationKey.Contains("CORSAIR_BOX"))
							{
								item.powerType = 1;
							}
							else if (item.localizationKey.Contains("OCEAN_BOX"))
							{
								item.powerType = 2;
							}
						}
					}

					if (shopItem != null && item != null)
					{
						if (allShopData[i].localizationKey.Contains("GOLD_DOUBLER"))
						{
							// A yield of 100 fills the placeholder with "100%".
							item.Info = Language.Get("STORE_GOLD_DOUBLER_INFO", "--").Replace("<GOLDMULTIPLIER>", item.yield.ToString() + "%");
						}
						else if (allShopData[i].localizationKey.Contains("RUM_DOUBLER"))
						{
							item.Info = Language.Get("STORE_RUM_DOUBLER_INFO", "--").Replace("<RUMMULTIPLIER>", item.yield.ToString() + "%");
						}
						else if (allShopData[i].localizationKey.Contains("XP_DOUBLER"))
						{
							item.Info = Language.Get("STORE_XP_DOUBLER_INFO", "--").Replace("<XPMULTIPLIER>", item.yield.ToString() + "%");
						}
						else
						{
							// Other entries read their info text from their own key plus "_INFO".
							item.Info = Language.Get(allShopData[i].localizationKey + "_INFO", "--");
						}
					}

					// additional2x means a buff of the same kind but a different strength is
					// running; active2x means one of the same strength is running.
					bool additional2x = false;
					bool active2x = false;
					
					if (shopItem != null && item != null && item._buildButton != null)
					{
						if (item.currency == StoreCurrency.PEARLS)
						{
							//STORE BUFFS + DECORATIVE BUILDINGS
							{
								if (item.yieldtype == InGameCurrency.GOLD && GameManager.Instance.GetGoldPotionEndDate() > NetworkManager.GetServerTime())
								{
									// The float bonus becomes an integer percent by truncation, so
									// 1.0 becomes 100 and matches an item whose yield is 100.
									if ((int)(GameManager.Instance.GetGoldPotionBonus() * 100.0f) == item.yield)//Get similar gold buff active
									{
										//Already has buff
										active2x = true;
										TimeSpan remainingTime = GameManager.Instance.GetGoldPotionEndDate().Subtract(NetworkManager.GetServerTime());
										// Shows how long the running buff has left.
										item._durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(remainingTime);
									}
									else
									{
										additional2x = true;
									}
								}
								else if (item.yieldtype == InGameCurrency.LEADERXP && GameManager.Instance.GetXpPotionEndDate() > NetworkManager.GetServerTime())
								{
									if ((int)(GameManager.Instance.GetXpPotionBonus() * 100.0f) == item.yield)//Get similar XP buff active
									{
										//Already has buff
										active2x = true;
										TimeSpan remainingTime = GameManager.Instance.GetXpPotionEndDate().Subtract(NetworkManager.GetServerTime());
										item._durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(remainingTime);
									}
									else
									{
										additional2x = true;
									}
								}
								else if (item.yieldtype == InGameCurrency.RUM && GameManager.Instance.GetRumPotionEndDate() > NetworkManager.GetServerTime())
								{
									if ((int)(GameManager.Instance.GetRumPotionBonus() * 100.0f) == item.yield)//Get similar rum buff active
									{
										//Already has buff
										active2x = true;
										TimeSpan remainingTime = GameManager.Instance.GetRumPotionEndDate().Subtract(NetworkManager.GetServerTime());
										item._durationLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(remainingTime);
									}
									else
									{
										additional2x = true;
									}
								}
								else if (item.yieldtype == InGameCurrency.SKULLS)
								{
									NGUITools.SetActive(item._durationContainer, false);
									NGUITools.SetActive(item._buildButton, true);
								}
								else if (item.yieldtype == InGameCurrency.DECORATIVE)
								{
									//Decorative buildings.
									eBuildingType buildingType = eBuildingType.NONE;
									if (!ToolKit.TryParseEnum<eBuildingType>(ref buildingType, item.localizationKey))
									{
										Debug.LogWarning(string.Format("PearlStore.Setup - Could not get building enumerator from store entry '{0}'.", item.Name));
										Destroy(item);
										continue;	
									}

									item.buildingType = buildingType;

									// Decorative buildings that can no longer be built show the
									// already-built state with no build button.
									if (!BuildingManager.Instance.CanBuild(buildingType))
									{
										NGUITools.SetActive(item._durationContainer, false);
										NGUITools.SetActive(item._buildButton, false);
										if (item._disabled)
										{
											NGUITools.SetActive(item._disabled.gameObject, true);
										}
										
										if (item._alreadyBuiltLabel)
										{
											NGUITools.SetActive(item._alreadyBuiltLabel.gameObject, true);
											item._alreadyBuiltLabel.text = Language.Get("ALREADY_BUILT");
										}
									}
									else
									{
										NGUITools.SetActive(item._durationContainer, false);
										NGUITools.SetActive(item._buildButton, true);
									}

									BuildSpecialButton specialPurchase = item._buildButton.AddComponent<BuildSpecialButton>();
									if (specialPurchase)
									{
										specialPurchase.parent = item;
										if (item.localizationKey == eBuildingType.MINIATURE_SHIP2.ToString())
										{
											specialPurchase.buildingType = eBuildingType.MINIATURE_SHIP2;
										}
										else if (item.localizationKey == eBuildingType.MINIATURE_SHIP3.ToString())
										{
											specialPurchase.buildingType = eBuildingType.MINIATURE_SHIP3;
										}
										else
										{
											return;
										}

										specialPurchase.ClickParticleResource = Resources.Load(VCAssets.PARTICLE_SMASHPICKUP) as GameObject;
									}
								}
								else
								{
									NGUITools.SetActive(item._durationContainer, false);
									NGUITools.SetActive(item._buildButton, true);
								}

								// Buff items show their yield as a percentage.
								if (item.yieldtype != InGameCurrency.DECORATIVE)
								{
									NGUITools.SetActive(item._blackMarketAmount.gameObject, true);
									item._blackMarketAmount.text = "+" + item.yield.ToString() + "%";
									
									// A matching buff is already running, so the button is
									// replaced by the remaining time and an active-buff label.
									if (active2x)
									{
										NGUITools.SetActive(item._durationContainer, true);
										NGUITools.SetActive(item._buildButton, false);
										if (item._disabled)
										{
											NGUITools.SetActive(item._disabled.gameObject, true);
										}
										
										if (item._alreadyBuiltLabel)
										{
											NGUITools.SetActive(item._alreadyBuiltLabel.gameObject, true);
											item._alreadyBuiltLabel.text = Language.Get("ACTIVE_BUFF", "--");
										}
									}
									
									// While a different-strength buff runs, pressing the item
									// opens the buff popup and no BuyPremiumButton is added.
									if (additional2x)
									{
										ShowBuffOnItem(item);
									}
									else
									{
										BuyPremiumButton buyButton = item._buildButton.AddComponent<BuyPremiumButton>();
										if (buyButton)
										{
											buyButton.currency = StoreCurrency.PEARLS;
											buyButton.parent = item;
										}
									}
								}

								UIPlaySound playSoundComponent = item._buildButton.GetComponent<UIPlaySound>();
								
								if (playSoundComponent)
								{
									string soundName = string.Empty;
									
									// Only gold and rum items get a special click sound; other
									// items keep the clip already on the button.
									if (item.yieldtype == InGameCurrency.GOLD)
									{
										soundName = Sfx.GOLD_DOUBLER_ACTIVATE;
									}
									else if (item.yieldtype == InGameCurrency.RUM)
									{
										soundName = Sfx.RUM_DOUBLER_ACTIVATE;
									}
									
									if (soundName != string.Empty)
									{
										playSoundComponent.audioClip = Resources.Load(soundName) as AudioClip;
									}
								}
							}
						}
						else
						{
							// Items priced in any currency other than pearls show a plain yield
							// and buy with SKULLS.
							NGUITools.SetActive(item._durationContainer, false);
							NGUITools.SetActive(item._buildButton, true);
							NGUITools.SetActive(item._blackMarketAmount.gameObject, true);
							item._blackMarketAmount.text = item.yield.ToString();

							BuyPremiumButton buyButton = item._buildButton.AddComponent<BuyPremiumButton>();
							if (buyButton)
							{
								buyButton.currency = StoreCurrency.SKULLS;
								buyButton.parent = item;
							}

							UIPlaySound playSoundComponent = item._buildButton.GetComponent<UIPlaySound>();
						}
					}

					if (item.currency == StoreCurrency.GOLD)
					{
						if (item.Price)
						{
							if (goldAtlas != null)
							{
								item._currencyIcon.atlas = goldAtlas;
							}

							item._currencyIcon.spriteName = "Prt_Store_Icon_Gold";
							item._buttonBG.spriteName = "Prt_PirateStore_BTN_Green";
							item.Price.text = item.price.ToString();
							// Turns the price red when it is above the player's total gold.
							if (item.price > GameManager.Instance.GetTotalGold())
							{
								item.Price.color = Color.red;
							}
							else
							{
								item.Price.color = Color.white;
							}
						}

					}
					else if (item.currency == StoreCurrency.PEARLS)
					{
						if (item.Price)
						{
							if (pearlAtlas != null)
							{
								item._currencyIcon.atlas = pearlAtlas;
							}

							item._currencyIcon.spriteName = "Prt_Store_Icon_Pearl";
							item._buttonBG.spriteName = "Prt_PirateStore_BTN_Blue";
							item.Price.text = item.price.ToString();
							// Turns the price red when it is above the player's pearl balance from
							// GetGems.
							if (item.price > GameManager.Instance.GetGems())
							{
								item.Price.color = Color.red;
							}
							else
							{
								item.Price.color = Color.white;
							}
						}
					}
					item.parentTab = this;
					_ListItems.Add(shopItem);
				}
			}
		}

		//init
		_buildingGrid.Reposition();
		_buildingScrollPanel.MoveToCR(_scrollPanelStartPosition);
	}

	/// <summary>
	/// Enables the button, turns off any BuyPremiumButton on it and adds a single
	/// ShowPearlBuffOnPopup, so repeated calls do not stack popups.
	/// </summary>
	private void ShowBuffOnItem(PearlShopItem item)
	{
		NGUITools.SetActive(item._durationContainer, false);
		NGUITools.SetActive(item._buildButton, true);

		if (item != null && item._buildButton != null)
		{
			BuyPremiumButton buyButton = item._buildButton.GetComponent<BuyPremiumButton>();
			if (buyButton != null)
			{
				buyButton.enabled = false;
			}

			if (item._buildButton.GetComponent<ShowPearlBuffOnPopup>() == null)
			{
				item._buildButton.AddComponent<ShowPearlBuffOnPopup>();
			}
		}
	}

	/// <summary>
	/// Returns the correct icon sprite for the entry.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="localizationKey">Localization key.</param>
	public static string GetSprite(string localizationKey)
	{
		// A null key or a key not in the table gets the placeholder icon.
		if (localizationKey != null)
		{
			if (_spriteIndices == null)
			{
				// Keys for level 1 and level 2 of the same buff share one icon, and both MINIGONE
				// keys use the black pearl icon.
				_spriteIndices = new Dictionary<string, int>(10)
				{
					{ "RUM_DOUBLER_BUFF_2", 0 },
					{ "GOLD_DOUBLER_BUFF_2", 1 },
					{ "XP_DOUBLER_BUFF_2", 2 },
					{ "XP_DOUBLER_BUFF_1", 3 },
					{ "RUM_DOUBLER_BUFF_1", 4 },
					{ "GOLD_DOUBLER_BUFF_1", 5 },
					{ "GOLD_CASE_0", 6 },
					{ "PEARL_CASE_0", 7 },
					{ "MINIGONE_ISLE", 8 },
					{ "MINIGONE_CORSAIR", 9 }
				};
			}

			int buffSelector;
			if (_spriteIndices.TryGetValue(localizationKey, out buffSelector))
			{
				switch (buffSelector)
				{
					case 0:
						return "Prt_Store_Icon_Rumboost";
					case 1:
						return "Prt_Store_Icon_Goldboost";
					case 2:
						return "Prt_Store_Icon_Xpboost";
					case 3:
						return "Prt_Store_Icon_Xpboost";
					case 4:
						return "Prt_Store_Icon_Rumboost";
					case 5:
						return "Prt_Store_Icon_Goldboost";
					case 6:
						return "Prt_Store_Icon_Gold_Pouch";
					case 7:
						return "Prt_Store_Icon_Pearl_Pouch";
					case 8:
						return "Prt_Store_Icon_BlackPearl";
					case 9:
						return "Prt_Store_Icon_BlackPearl";
				}
			}
		}

		return "InAppStore_LargeIcon_Placeholder";
	}

	#region Gui Callbacks

	/// <summary>
	/// Refreshs the items coloring and limits purchases.
	/// </summary>
	public void RefreshItems(string rewardTier = "")
	{
		// A buff counts as running while its end date is later than the server time.
		bool goldCurrentlyBuffed = (GameManager.Instance.GetGoldPotionEndDate() > NetworkManager.GetServerTime());
		bool rumCurrentlyBuffed = (GameManager.Instance.GetRumPotionEndDate() > NetworkManager.GetServerTime());
		bool xpCurrentlyBuffed = (GameManager.Instance.GetXpPotionEndDate() > NetworkManager.GetServerTime());

		// Truncated to integer percents to compare against item.yield, as Setup does.
		int goldActiveBuffType = (int)(GameManager.Instance.GetGoldPotionBonus() * 100.0f);
		int rumActiveBuffType = (int)(GameManager.Instance.GetRumPotionBonus() * 100.0f);
		int xpActiveBuffType = (int)(GameManager.Instance.GetXpPotionBonus() * 100.0f);

		PearlShopItem item = null;

		foreach (GameObject newObject in _ListItems)
		{
			item = newObject.GetComponent<PearlShopItem>();

			// Only pearl-priced items are rechecked; items in other currencies are left as Setup
			// made them.
			if (item && item.currency == StoreCurrency.PEARLS)
			{
				if (item.yieldtype == InGameCurrency.GOLD && goldCurrentlyBuffed)
				{
					if (goldActiveBuffType != item.yield)
					{
						// A different-strength buff of the same kind is running, so the item
						// switches to the popup behaviour.
						ShowBuffOnItem(item);
					}
				}

				if (item.yieldtype == InGameCurrency.RUM && rumCurrentlyBuffed)
				{
					if (rumActiveBuffType != item.yield)
					{
						ShowBuffOnItem(item);
					}
				}

				if (item.yieldtype == InGameCurrency.LEADERXP && xpCurrentlyBuffed)
				{
					if (xpActiveBuffType != item.yield)
					{
						ShowBuffOnItem(item);
					}
				}

				if (item.Price)
				{
					// Price colour is always checked against pearls here, even for items Setup
					// coloured against gold.
					if (item.price > GameManager.Instance.GetGems())
					{
						item.Price.color = Color.red;
					}
					else
					{
						item.Price.color = Color.white;
					}
				}
			}
			item = null;
		}
	}
	#endregion
}
