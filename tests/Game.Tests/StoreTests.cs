using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The store and settings jobs on the returning player's stronghold: the pearl store, the resource
/// store, the special offers shop, the not-enough dialogs, real-money purchases, ads, offline play
/// and the sync back, restart and rating.
/// </summary>
public class StoreTests
{
	/// <summary>
	/// The component types Fill creates and fills in turn for a matching public field; a field of
	/// any other type except GameObject is left unset.
	/// </summary>
	static readonly Type[] WidgetTypes = { typeof(UILabel), typeof(UISprite), typeof(UIGrid), typeof(UIDraggablePanel), typeof(BuildMenuCategory), typeof(UITabGroup), typeof(UITab) };

	/// <summary>
	/// An object holding T, with a child object or widget for each of T's object and widget fields,
	/// as its prefab would hold them.
	/// </summary>
	static T Widget<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// The object stays inactive while the component is added and filled, so Unity holds back
		// its Awake and OnEnable until every field is set; activating it afterwards runs them with
		// the children in place.
		go.SetActive(false);
		T component = go.AddComponent<T>();
		Fill(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>
	/// Gives each public instance field a new child object named after the field. A GameObject
	/// field gets the child itself, and a WidgetTypes field gets a component of that type on the
	/// child, filled the same way.
	/// </summary>
	static void Fill(Component component)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			GameObject child = new GameObject(field.Name);
			if (field.FieldType == typeof(GameObject))
			{
				field.SetValue(component, child);
			}
			else if (WidgetTypes.Contains(field.FieldType))
			{
				Component widget = child.AddComponent(field.FieldType);
				field.SetValue(component, widget);
				Fill(widget);
			}
			else
			{
				// A field of any other type gets nothing, so its spare child is destroyed at once
				// and never parented.
				UnityEngine.Object.DestroyImmediate(child);
				continue;
			}
			// Parenting puts the children in the component's hierarchy, so GetComponentsInChildren
			// finds them.
			child.transform.parent = component.transform;
		}
	}

	/// <summary>
	/// A filled dialog with its UIPanel, left inactive, for the tests to assign where GUIManager
	/// expects a dialog prefab.
	/// </summary>
	static GameObject DialogPrefab<T>() where T : Component
	{
		T dialog = Widget<T>(typeof(T).Name);
		dialog.gameObject.AddComponent<UIPanel>();
		dialog.gameObject.SetActive(false);
		return dialog.gameObject;
	}

	static void Click(GameObject button)
	{
		// Calls OnClick on the components of the button's object, as a UI click would reach them.
		button.SendMessage("OnClick");
	}

	static string Key(int id)
	{
		// Turns a string-table id into the key text used to index the server's profile; the id is
		// passed through as it stands.
		return StringTable.Get(id);
	}

	[Fact]
	public void ThePearlStoreSpendsPearlsOnABoostAndSkullsOnPearls()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			GameManager game = GameManager.Instance;
			Assert.True(world.StepUntil(() => game.StoreDatas.ContainsKey(StoreCategory.PEARL)));
			// Starts from 100 pearls so that each price below shows as an exact difference.
			game.ChangeGems(100, GameManager.GemChangeReason.BONUS);
			int skulls = game.GetSkulls();

			PearlStore store = Widget<PearlStore>("PearlStore");
			store._shopItemPrefab = Widget<PearlShopItem>("PearlShopItem").gameObject;
			// One frame lets the store start up and fill _buildingGrid with items made from
			// _shopItemPrefab.
			EngineLoop.Step();
			PearlShopItem[] items = store._buildingGrid.GetComponentsInChildren<PearlShopItem>();
			// Single fails the test if the store lists no item, or more than one, of a yield type.
			PearlShopItem doubler = items.Single(i => i.yieldtype == InGameCurrency.GOLD);
			PearlShopItem pearls = items.Single(i => i.yieldtype == InGameCurrency.PEARLS);

			Click(doubler._buildButton);
			// The doubler costs 10 pearls (100 to 90), doubles gold for about 12 hours of server
			// time and leaves skulls alone.
			Assert.Equal(90, game.GetGems());
			Assert.Equal(2f, game.GetGoldPotionBonus());
			Assert.InRange((game.GetGoldPotionEndDate() - NetworkManager.GetServerTime()).TotalHours, 11.9, 12.1);
			Assert.Equal(skulls, game.GetSkulls());

			Click(pearls._buildButton);
			// 5 skulls buy 50 pearls: 90 + 50 = 140.
			Assert.Equal(skulls - 5, game.GetSkulls());
			Assert.Equal(140, game.GetGems());
			// The record's delayed save keeps the pearls on the server.
			Assert.True(world.StepUntil(() => (int)world.ServerPlayer()["profile"][Key(-1075501481)] == 140, 500));

			// The decorative ship, built and placed, costs the store's 20 pearls.
			PearlShopItem ship = items.Single(i => i.yieldtype == InGameCurrency.DECORATIVE);
			Assert.True(ship._buildButton.activeSelf);
			int gold = game.GetTotalGold();
			Click(ship._buildButton);
			// The click starts placement instead of finishing the purchase: BuildingManager holds
			// the ship as its moved building.
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding != null), "no ship to place");
			Building placed = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			// A PlaceBuilding object stands in for the confirm button; the step after it lets the
			// object start.
			PlaceBuilding place = new GameObject("Place").AddComponent<PlaceBuilding>();
			EngineLoop.Step();
			// Dragged to a free place on the ground.
			placed.MoveTo(new Vector3(30f, 1f, -30f));
			Click(place.gameObject);
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding == null));
			// Placing pays the 20 pearls (140 to 120) and costs no gold or skulls.
			Assert.Equal(120, game.GetGems());
			Assert.Equal(gold, game.GetTotalGold());
			Assert.Equal(skulls - 5, game.GetSkulls());
			// Moved during its build (a long press), it is not paid again.
			Assert.True(placed.Upgrading);
			// StartMove and a second placement repeat the move flow; the unchanged 120 shows the
			// ship is not charged twice.
			placed.StartMove();
			placed.MoveTo(new Vector3(38f, 1f, -30f));
			Click(place.gameObject);
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding == null));
			Assert.Equal(120, game.GetGems());
			// The server's profile must also reach 120 within 500 frames of the delayed save.
			Assert.True(world.StepUntil(() => (int)world.ServerPlayer()["profile"][Key(-1075501481)] == 120, 500));
			world.Settle();
		}
	}

	/// <summary>The store window as the HUD's store button opens it at a category (its prefab registered as the scene holds it).</summary>
	static BuildingMenu OpenStore(World world, eBuildingCategory category)
	{
		// The prefab is registered first because the store button opens the construction-menu
		// panel.
		ConstructionMenu();
		// The store tutorial opens the black market's tabs.
		HUDElement.Unlock(eHUDElement.BLACK_MARKET);
		ShowStoreButton button = new GameObject("StoreButton").AddComponent<ShowStoreButton>();
		button.categoryToShow = category;
		Click(button.gameObject);
		// The panel is read straight after the click, but the category switch can take a few
		// frames, hence the 10-frame StepUntil.
		BuildingMenu menu = GUIManager.Instance.GetCurrentInGameWindow().GetComponent<BuildingMenu>();
		Assert.True(world.StepUntil(() => menu._currentCategory == category, 10));
		return menu;
	}

	/// <summary>The construction menu's prefab (the store and the build menu), registered as the scene holds it.</summary>
	internal static void ConstructionMenu()
	{
		BuildingMenu prefab = Widget<BuildingMenu>("ConstructionMenu");
		prefab.gameObject.AddComponent<UIPanel>();
		ShopItem item = Widget<ShopItem>("ShopItem");
		// The item's icon carries KeepSpriteAspectRatio, as the scene's item does.
		item._icon.gameObject.AddComponent<KeepSpriteAspectRatio>();
		prefab._shopItemPrefab = item.gameObject;
		// Left inactive so that it serves as the template GUIManager shows for CONSTRUCTION_MENU.
		prefab.gameObject.SetActive(false);
		GUIManager.Instance.inGamePanelResources.Add(new NewPanelContainer { ID = PanelContainer.ContainerID.CONSTRUCTION_MENU, resource = prefab.gameObject });
	}

	static ShopItem StoreItem(BuildingMenu menu, string key)
	{
		// Single fails on a missing or a repeated localizationKey.
		return menu._buildingListPanel.GetComponentsInChildren<ShopItem>().Single(i => i.localizationKey == key);
	}

	[Fact]
	public void TheResourceStoreSellsAShieldForSkullsThatTheServerKeeps()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			GameManager game = GameManager.Instance;
			int skulls = game.GetSkulls();
			// The lighthouse opens the shields.
			BuildingData lighthouse = new BuildingData();
			lighthouse.Type = eBuildingType.LIGHTHOUSE;
			lighthouse.Level = 1;
			lighthouse.Id = "lighthouse";
			BuildingManager.Instance.AddBuildingDataToBackEnd(lighthouse);
			BuildingMenu menu = OpenStore(world, eBuildingCategory.IMMUNITY);
			Click(StoreItem(menu, "SHIELD_SMALL")._buildButton);
			// The small shield costs 10 skulls and lasts about 24 hours from server time.
			Assert.Equal(skulls - 10, game.GetSkulls());
			Assert.InRange((game.GetShieldEndDate() - NetworkManager.GetServerTime()).TotalHours, 23.9, 24.1);
			// Settle first, so the save request has been answered before the state file is read.
			world.Settle();
			string shield = (string)world.ServerPlayer()["profile"][Key(-1075502384)];
			// The server keeps the end date as a string; StringToData parses it back for
			// comparison with the UTC clock.
			Assert.InRange((NetworkManager.StringToData(shield) - DateTime.UtcNow).TotalHours, 23.9, 24.1);
		}
	}

	[Fact]
	public void ASkullPackBoughtWithRealMoneyStaysUnpaid()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			int skulls = GameManager.Instance.GetSkulls();
			List<string> failed = new List<string>();
			// Held in a variable so that the same delegate can be removed from the static event in
			// finally and reaches no later test.
			Action<string> onFailed = failed.Add;
			PurchaseManager.onPurchaseFailed += onFailed;
			try
			{
				BuildingMenu menu = OpenStore(world, eBuildingCategory.SKULLS);
				// The offer is kept out of the store's list.
				Assert.Equal(new[] { "SKULLS_PACK_1", "SKULLS_PACK_2" }, menu._buildingListPanel.GetComponentsInChildren<ShopItem>().Select(i => i.localizationKey));
				Click(StoreItem(menu, "SKULLS_PACK_1")._buildButton);
				// The failure reports the lower-case product id, and no skulls are granted.
				Assert.Equal(new[] { "skulls_pack_1" }, failed);
				Assert.Equal(skulls, GameManager.Instance.GetSkulls());
				world.Settle();
			}
			finally
			{
				PurchaseManager.onPurchaseFailed -= onFailed;
			}
		}
	}

	[Fact]
	public void TheNotEnoughGoldDialogPaysSkullsForTheGoldOrLeadsToTheSkullStore()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			GameManager game = GameManager.Instance;
			GUIManager gui = GUIManager.Instance;
			// Both dialogs are registered because a failed gold payment leads on to the skulls
			// dialog.
			gui.notEnoughGoldPrefab = DialogPrefab<UseSkullsDialog>();
			gui.notEnoughSkullsPrefab = DialogPrefab<BuySkullsDialog>();
			int skulls = game.GetSkulls();
			int gold = game.GetTotalGold();

			// Without the app config's prices, the game's own cost curve: 5000 gold for 20 skulls.
			UseSkullsDialog dialog = gui.ShowNotEnoughGoldDialog(5000).GetComponent<UseSkullsDialog>();
			Assert.Equal(20, dialog.SkullsNeeded);
			// Applying pays the 20 skulls for exactly the missing 5000 gold.
			dialog.ApplyClicked();
			Assert.Equal(skulls - 20, game.GetSkulls());
			Assert.Equal(gold + 5000, game.GetTotalGold());
			EngineLoop.Step();
			Assert.False(gui.NotEnoughDialogOpen);

			// Short of skulls, the skulls dialog follows and opens the store at the skull packs.
			gui.ShowNotEnoughGoldDialog(100000).GetComponent<UseSkullsDialog>().ApplyClicked();
			Assert.Equal(skulls - 20, game.GetSkulls());
			Assert.True(gui.NotEnoughDialogOpen);
			gui.UIRoot.GetComponentsInChildren<BuySkullsDialog>().Single().ApplyClicked();
			// Applying the skulls dialog switches the in-game panel to the construction menu,
			// where the store lives.
			Assert.Equal(PanelContainer.ContainerID.CONSTRUCTION_MENU, gui.CurrentInGamePanelID);
			world.Settle();
		}
	}

	[Fact]
	public void TheSpecialOffersShopSellsABoostForTheEventCurrency()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			GameManager game = GameManager.Instance;
			// 15 of the event currency, so an offer costing 10 leaves 5.
			game.Shamrock = 15;

			// The window and its offers tab as their prefabs hold them.
			GameObject window = new GameObject("SpecialShop");
			window.SetActive(false);
			window.AddComponent<UIPanel>();
			// The window is already inactive, so Fill creates its tab children before
			// SpecialShopWindow starts.
			Fill(window.AddComponent<SpecialShopWindow>());
			SpecialStoreTab tab = Widget<SpecialStoreTab>("Offers");
			tab._shopItemPrefab = Widget<ShopItem>("ShopItem").gameObject;
			// The offers tab goes under the window's Tab2 child, where it is looked for once the
			// panel is shown.
			tab.transform.parent = window.GetComponent<SpecialShopWindow>().Tab2.transform;
			gui(world).inGamePanelResources.Add(new NewPanelContainer { ID = PanelContainer.ContainerID.SPECIAL_SHOP, resource = window });
			UIPanel shop = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SPECIAL_SHOP, true);
			EngineLoop.Step();

			ShopItem[] offers = shop.GetComponentsInChildren<ShopItem>();
			// Two offers are expected; only the one priced in SPECIAL currency is bought.
			Assert.Equal(2, offers.Length);
			Click(offers.Single(o => o.currency == StoreCurrency.SPECIAL)._buildButton);
			Assert.Equal(5, game.Shamrock);
			// The boost sets a gold bonus of 20 with an end date later than server time.
			Assert.Equal(20, game.GoldBonus);
			Assert.True(game.GetGoldBuildingEndDate() > NetworkManager.GetServerTime());
			world.Settle();
		}
	}

	static GUIManager gui(World world)
	{
		return GUIManager.Instance;
	}

	[Fact]
	public void WatchingAnAdWhenNoneIsAvailableSaysSoAndGivesNothing()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			// The not-available message needs an OkDialog prefab to show.
			GUIManager.Instance.okDialogPrefab = DialogPrefab<OkDialog>();
			int gold = GameManager.Instance.GetTotalGold();
			WatchAdButton button = new GameObject("WatchAd").AddComponent<WatchAdButton>();
			// One frame lets the button start before it is clicked.
			EngineLoop.Step();
			Click(button.gameObject);
			Assert.Single(GUIManager.Instance.UIRoot.GetComponentsInChildren<OkDialog>());
			// No ad watch is counted and no gold is given.
			Assert.Equal(0, GameManager.Instance.DailyAdWatches);
			Assert.Equal(gold, GameManager.Instance.GetTotalGold());
			world.Settle();
		}
	}

	[Fact]
	public void TheRestartDialogStartsTheGameAgainAndALevelUpAsksForARating()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			// The level-up window, once closed, tells the rating listener.
			UnityEngine.Object.Destroy(new GameObject("LevelUp").AddComponent<LevelUpWindow>().gameObject);
			// Destroy takes effect at the end of the frame, so a step is needed before LevelUp is
			// set.
			EngineLoop.Step();
			Assert.True(GameManager.Instance.LevelUp);

			// The old instance is kept so that the restarted GameManager can be told apart from
			// it.
			GameManager before = GameManager.Instance;
			RestartDialog dialog = Widget<RestartDialog>("Restart");
			dialog.Restart();
			// Up to 2000 frames for a new GameManager that has asked for the stronghold again; the
			// same player id shows it restarted on the saved account.
			Assert.True(world.StepUntil(() => GameManager.Instance != null && GameManager.Instance != before && World.AskedFor(LevelType.STRONGHOLD), 2000));
			Assert.Equal(World.PlayerId, GameManager.Instance.GetPlayerId());
			world.Settle();
		}
	}

	[Fact]
	public void TheLanguageChosenInTheSettingsBecomesThePlayersAndTheGames()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			// The current language is static and outlives the World, so finally puts it back.
			string before = Language.CurrentLanguageString();
			LanguagePanel panel = Widget<LanguagePanel>("Language");
			EngineLoop.Step();
			LanguageButton german = Widget<LanguageButton>("German");
			german.languagePanel = panel;
			// The enum name gives "DE", the exact text both GameManager and Language are expected
			// to report.
			german.language = LanguageCode.DE.ToString();
			panel.languageButtons.Add(german);
			try
			{
				Click(german.gameObject);
				Assert.Equal("DE", GameManager.Instance.GetLanguage());
				Assert.Equal("DE", Language.CurrentLanguageString());
				Assert.Same(german, panel.currentSelection);
				// The chosen button's highlight is shown, and the panel holds that button as its
				// selection.
				Assert.True(german.highlight.gameObject.activeSelf);
				world.Settle();
			}
			finally
			{
				Language.SwitchLanguage(before);
			}
		}
	}

	[Fact]
	public void OfflinePlayIsSyncedOnceTheServerIsReachedAndTheGameStartsAgainOnline()
	{
		using (World world = World.BootWithoutServer())
		{
			try
			{
				// In offline mode the player id is the device's unique identifier.
				string device = SystemInfo.deviceUniqueIdentifier;
				Assert.True(world.StepUntil(() => NetworkManager.m_OfflineMode && GameManager.Instance != null && GameManager.Instance.GetPlayerId() == device));
				// Units trained offline are kept on the device and logged for the sync; pearls earned
				// offline are kept in the player record saved on the device.
				UnitManager.Instance.UnitCreated(UnitTypes.SCALLYWAG, 3);
				GameManager.Instance.ChangeGems(12, GameManager.GemChangeReason.BONUS);
				// The record's delayed save (1.5 s).
				world.StepUntil(() => false, 60);

				// The server starts only now, after the offline progress has been saved on the
				// device.
				world.StartServer();
				GameManager offline = GameManager.Instance;
				// Going online replaces the GameManager; the wait is for a new instance with the
				// same device id.
				offline.GoOnline();
				Assert.True(world.StepUntil(() => GameManager.Instance != null && GameManager.Instance != offline && GameManager.Instance.GetPlayerId() == device, 3000));
				Assert.False(NetworkManager.m_OfflineMode);
				// The server's record for the device id holds the 3 units and, under the key from
				// Key, the 12.
				Assert.Equal(3, (int)world.ServerPlayer(device)["units"]["units"][UnitTypes.SCALLYWAG.ToString()]);
				Assert.Equal(12, (int)world.ServerPlayer(device)["profile"][Key(-1075501481)]);
				// After the sync the running game reads the 12 back.
				Assert.True(world.StepUntil(() => GameManager.Instance.GetGems() == 12), "the pearls earned offline are gone");
				world.Settle();
			}
			finally
			{
				// The offline flag is static; resetting it lets later tests start online.
				NetworkManager.m_OfflineMode = false;
			}
		}
	}
}
