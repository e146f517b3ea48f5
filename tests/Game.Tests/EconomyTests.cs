using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The stronghold economy's jobs, each from its button or panel to its result on the server stand-in,
/// and back after the stronghold is loaded anew.
/// </summary>
public class EconomyTests
{
	/// <summary>
	/// The returning player with what these jobs work on added to his saved stronghold: the buildings
	/// of his finished tutorials (a distillery, barracks, blacksmith, mad alchemist, a wall, a gold camp) and
	/// 1000 gold and rum in his storages.
	/// </summary>
	static World Boot(params string[] more)
	{
		return World.Boot(World.Prepared(state =>
		{
			JsonObject buildings = (JsonObject)state["players"][World.PlayerId]["buildings"];
			buildings["b2"]["gold"] = 1000;
			buildings["b3"]["rum"] = 1000;
			state["players"][World.PlayerId]["profile"]["gold"] = 0;
			state["players"][World.PlayerId]["profile"]["rum"] = 0;
			string[] added = new[] { "DISTILLERY", "BASIC_BARRACKS", "BLACKSMITH", "MAD_ALCHEMIST", "WALL", "RAID_CAMP" }.Concat(more).ToArray();
			for (int i = 0; i < added.Length; i++)
				buildings["e" + i] = JsonNode.Parse("{\"id\":\"e" + i + "\",\"type\":\"" + added[i] + "\",\"level\":1,\"position\":{\"x\":" + (i * 8 - 16) + ",\"y\":1,\"z\":24}}");
			// His first consumable, and the rum and gold his distillery and camp made while he was away.
			state["players"][World.PlayerId]["units"] = JsonNode.Parse("{\"consumable_levels\":{\"BottleOfGrog\":1}}");
			buildings["e0"]["items"] = 100;
			buildings["e5"]["items"] = 100;
		}));
	}

	static Building Loaded(eBuildingType type)
	{
		return Building.AllInstances.First(b => b != null && b.buildingType == type);
	}

	/// <summary>Lets the new objects start (a few frames).</summary>
	static void Frames(World world, int frames)
	{
		world.StepUntil(() => false, frames);
	}

	static T Button<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	[Fact]
	public void BuildAndPlaceABuilding()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			int gold = GameManager.Instance.GetTotalGold();
			Assert.Equal(1000, gold);

			// The build menu's defensive list has one wall entry; it comes out as a corner piece, a
			// wall at the wall's price.
			StoreTests.ConstructionMenu();
			ShowConstructionMenuButton menuButton = Button<ShowConstructionMenuButton>();
			menuButton.categoryToShow = eBuildingCategory.DEFENSIVE;
			menuButton.SendMessage("OnClick");
			BuildingMenu menu = GUIManager.Instance.GetCurrentInGameWindow().GetComponent<BuildingMenu>();
			Assert.True(world.StepUntil(() => menu._currentCategory == eBuildingCategory.DEFENSIVE, 10));
			BuildBuildingButton wallButton = Assert.Single(menu._buildingListPanel.GetComponentsInChildren<BuildBuildingButton>());
			Assert.Equal(eBuildingType.WALL, wallButton.buildingType);
			wallButton.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding != null), "no wall to place");
			Building wall = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			Assert.Equal(eBuildingClass.WALL, wall.buildingClass);
			PlaceBuilding placeWall = Button<PlaceBuilding>();
			Frames(world, 2);
			placeWall.SendMessage("OnClick");
			gold -= 50;
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTotalGold() == gold), "the wall was not paid");
			// The next corner of the chain is offered; the cancel button drops it.
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding != null && BuildingManager.Instance.MovedBuilding != wall.gameObject));
			DestroyBuilding cancel = Button<DestroyBuilding>();
			Frames(world, 2);
			cancel.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding == null));

			BuildBuildingButton build = Button<BuildBuildingButton>();
			build.buildingType = eBuildingType.LIGHTHOUSE;
			build.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding != null), "no building to place");
			Building building = BuildingManager.Instance.MovedBuilding.GetComponent<Building>();
			Assert.True(building.CanPlace());

			PlaceBuilding place = Button<PlaceBuilding>();
			Frames(world, 2);
			place.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => building.Upgrading));
			Assert.Equal(gold - 500, GameManager.Instance.GetTotalGold());
			// Moved with the radial menu during its build, it keeps its new place.
			StartMove move = RadialButton<StartMove>(building);
			move.transform.parent = move.GetComponentInParent<RadialMenu>().transform;
			move.SendMessage("OnClick");
			building.MoveTo(new Vector3(30f, 1f, -30f));
			place.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding == null));
			world.Settle();
			string id = building.Data.Id;
			Assert.Equal("LIGHTHOUSE", (string)world.ServerPlayer()["buildings"][id]["type"]);
			Assert.Equal(30, (int)world.ServerPlayer()["buildings"][id]["position"]["x"]);

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				BuildingData data = BuildingManager.Instance.GetBuildingDataById(id);
				Assert.True(data.Upgrading);
				Assert.Equal(new Vector3(30f, 1f, -30f), data.Position);
				Assert.Equal(gold - 500, GameManager.Instance.GetTotalGold());
				again.Settle();
			}
		}
	}

	/// <summary>
	/// The radial menu opened over the building, holding the button as its prefab does (menu, buttons
	/// row, button); the menu's own widgets are art the stand-in lacks, so only its building is set.
	/// </summary>
	static T RadialButton<T>(Building building) where T : Component
	{
		RadialMenu menu = new GameObject("RadialMenu").AddComponent<RadialMenu>();
		GameObject row = new GameObject("Buttons");
		row.transform.parent = menu.transform;
		GameObject button = new GameObject(typeof(T).Name);
		button.transform.parent = row.transform;
		typeof(RadialMenu).GetField("m_activeBuilding", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(menu, building);
		return button.AddComponent<T>();
	}

	/// <summary>The building info window opened from the building's radial menu.</summary>
	static void OpenTheBuildingInfo(World world, Building building)
	{
		RadialMenu menu = RadialButton<OpenBuildingInfo>(building).GetComponentInParent<RadialMenu>();
		OpenBuildingInfo open = menu.GetComponentInChildren<OpenBuildingInfo>();
		open.transform.parent = menu.transform;
		open.SendMessage("OnClick");
		Frames(world, 2);
	}

	/// <summary>The distillery's upgrade started from the window's upgrade button (with its icon), clicked twice.</summary>
	static Building UpgradeTheDistillery(World world)
	{
		Building distillery = Loaded(eBuildingType.DISTILLERY);
		BuildingManager.Instance.activeBuilding = distillery.gameObject;
		GameObject icon = new GameObject("Icon");
		icon.AddComponent<UISprite>();
		icon.transform.parent = new GameObject("UpgradeContainer").transform;
		UpgradeButton upgrade = icon.transform.parent.gameObject.AddComponent<UpgradeButton>();
		upgrade.SendMessage("OnClick");
		upgrade.SendMessage("OnClick");
		Assert.True(world.StepUntil(() => distillery.Upgrading));
		return distillery;
	}

	[Fact]
	public void UpgradeABuildingAndFinishItEarly()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			Building distillery = UpgradeTheDistillery(world);
			Assert.Equal(600, GameManager.Instance.GetTotalRum());
			world.Settle();

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				distillery = Loaded(eBuildingType.DISTILLERY);
				Assert.True(distillery.Upgrading);
				Assert.Equal(1, BuildingManager.Instance.GetConstructionCount());
				Assert.Equal(0, BuildingManager.Instance.GetAvailableCarpenters());
				int skulls = GameManager.Instance.GetSkulls();

				RadialButton<FinishConstruction>(distillery).SendMessage("OnClick");
				Assert.Equal(2, distillery.Level);
				Assert.False(distillery.Upgrading);
				Assert.True(GameManager.Instance.GetSkulls() < skulls);
				again.Settle();
				Assert.Equal(2, (int)again.ServerPlayer()["buildings"]["e0"]["level"]);
			}
			using (World third = World.Boot(world.Run))
			{
				third.LoadStronghold();
				Assert.Equal(2, BuildingManager.Instance.GetBuildingLevel(eBuildingType.DISTILLERY));
				Assert.Equal(0, BuildingManager.Instance.GetConstructionCount());
				Assert.Equal(600, GameManager.Instance.GetTotalRum());
				third.Settle();
			}
		}
	}

	[Fact]
	public void MoveABuildingAndRemoveAWall()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			// A long press picks the barracks up, the drag takes it to a free place on the ground.
			Building barracks = Loaded(eBuildingType.BASIC_BARRACKS);
			barracks.StartMove();
			PlaceBuilding place = Button<PlaceBuilding>();
			Frames(world, 2);
			barracks.MoveTo(new Vector3(30f, 1f, -30f));
			Assert.True(barracks.CanPlace());
			place.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => BuildingManager.Instance.MovedBuilding == null));

			Building wall = Loaded(eBuildingType.WALL);
			wall.StartMove();
			DestroyBuilding remove = Button<DestroyBuilding>();
			Frames(world, 2);
			remove.SendMessage("OnClick");
			world.Settle();
			JsonObject saved = (JsonObject)world.ServerPlayer()["buildings"];
			Assert.Equal(30, (int)saved["e1"]["position"]["x"]);
			Assert.False(saved.ContainsKey("e4"));

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				Assert.Equal(new Vector3(30f, 1f, -30f), BuildingManager.Instance.GetBuildingDataById("e1").Position);
				Assert.Equal(0, BuildingManager.Instance.GetAmountOfBuilding(eBuildingType.WALL));
				again.Settle();
			}
		}
	}

	/// <summary>The collect indicator over the building (the GUI's collectable), tapped; what it collected.</summary>
	static int Collect(ResourceBuilding building, CollectibleType type)
	{
		CollectResource indicator = Button<CollectResource>();
		indicator.OwnerBuilding = building;
		indicator.SetClickType(type);
		int stored = (int)building.Data.ItemAmount;
		indicator.SendMessage("OnClick");
		Assert.True(building.Data.ItemAmount < 1f);
		return stored;
	}

	[Fact]
	public void CollectGoldAndRum()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			ResourceBuilding distillery = (ResourceBuilding)Loaded(eBuildingType.DISTILLERY);
			ResourceBuilding camp = (ResourceBuilding)Loaded(eBuildingType.RAID_CAMP);
			Assert.True(world.StepUntil(() => distillery.Data.ItemAmount >= 101f && camp.Data.ItemAmount >= 101f), "nothing was produced");

			int rum = 1000 + Collect(distillery, CollectibleType.Rum);
			int gold = 1000 + Collect(camp, CollectibleType.Gold);
			Assert.Equal(rum, GameManager.Instance.GetTotalRum());
			Assert.Equal(gold, GameManager.Instance.GetTotalGold());
			world.Settle();
			JsonObject saved = (JsonObject)world.ServerPlayer()["buildings"];
			Assert.Equal(rum, saved.Sum(b => (int?)b.Value["rum"] ?? 0));
			Assert.Equal(gold, saved.Sum(b => (int?)b.Value["gold"] ?? 0));

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				Assert.Equal(rum, GameManager.Instance.GetTotalRum());
				Assert.Equal(gold, GameManager.Instance.GetTotalGold());
				again.Settle();
			}
		}
	}

	/// <summary>A locked area of the stronghold as its scene holds it: the blocker over a piece of the island.</summary>
	static GridBlocker Area(string id)
	{
		GameObject go = new GameObject("Blocker " + id);
		new GameObject("Rocks").transform.parent = go.transform;
		GridBlocker blocker = go.AddComponent<GridBlocker>();
		blocker.UniqueID = id;
		blocker.UnlockDependancyALL = new string[0];
		blocker.UnlockTargets = new System.Collections.Generic.List<GameObject>();
		blocker.subGrids = new AreaSubGrid[0];
		return blocker;
	}

	[Fact]
	public void UnlockABlockedArea()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			GridBlocker area = Area("north");
			Frames(world, 2);

			// The purchase dialog's yes.
			area.YesClicked();
			Assert.True(world.StepUntil(() => BlockerManager.Instance.IsBlockerUnlocked("north")));
			Assert.Equal(500, GameManager.Instance.GetTotalGold());
			Assert.Equal(1500, BlockerManager.Instance.GetNextUnblockPrice());
			world.Settle();

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				area = Area("north");
				Frames(again, 3);
				Assert.Equal(0, area.transform.childCount);
				Assert.Equal(500, GameManager.Instance.GetTotalGold());
				again.Settle();
			}
		}
	}

	[Fact]
	public void TrainUnitsInTheQueueAndHireThemAtOnce()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			Building barracks = Loaded(eBuildingType.BASIC_BARRACKS);
			TrainUnit train = RadialButton<TrainUnit>(barracks);
			train.ParentMenu = train.GetComponentInParent<RadialMenu>();
			train.type = UnitTypes.SCALLYWAG;
			// Held down until two units are in the queue.
			train.SendMessage("OnPress", true);
			Assert.True(world.StepUntil(() => barracks.Data.GetUnitQueueCount() == 2));
			train.SendMessage("OnPress", false);
			Assert.Equal(1000 - 80, GameManager.Instance.GetTotalRum());
			world.Settle();

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				barracks = Loaded(eBuildingType.BASIC_BARRACKS);
				Assert.Equal(2, barracks.Data.GetUnitQueueCount());
				Assert.True(barracks.Data.CanHire(UnitTypes.SCALLYWAG));

				int skulls = GameManager.Instance.GetSkulls();
				InstaHireUnit hire = Button<InstaHireUnit>();
				hire.building = barracks;
				hire.SendMessage("OnClick");
				Assert.Equal(0, barracks.Data.GetUnitQueueCount());
				Assert.True(GameManager.Instance.GetSkulls() < skulls);
				Assert.Equal(2, UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG));
				again.Settle();
			}
			using (World third = World.Boot(world.Run))
			{
				third.LoadStronghold();
				Assert.True(third.StepUntil(() => UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG) == 2));
				Assert.Equal(0, BuildingManager.Instance.GetBuildingDataById("e1").GetUnitQueueCount());
				third.Settle();
			}
		}
	}

	[Fact]
	public void UpgradeUnitsAtTheBlacksmith()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			UpgradeUnitButton upgrade = Button<UpgradeUnitButton>();
			upgrade.unitType = UnitTypes.SCALLYWAG;
			upgrade.upgradeType = UpgradeType.Damage;
			upgrade.SendMessage("OnClick");
			upgrade.SendMessage("OnClick");
			Assert.True(UnitManager.Instance.IsUpgrading(UnitTypes.SCALLYWAG, UpgradeType.Damage));
			Assert.Equal(900, GameManager.Instance.GetTotalRum());
			world.Settle();

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				Assert.True(again.StepUntil(() => UnitManager.Instance.IsUpgrading(UnitTypes.SCALLYWAG, UpgradeType.Damage)));
				int skulls = GameManager.Instance.GetSkulls();
				RadialButton<FinishConstruction>(Loaded(eBuildingType.BLACKSMITH)).SendMessage("OnClick");
				Assert.Equal(1, UnitManager.Instance.GetUpgradeLevel(UnitTypes.SCALLYWAG, UpgradeType.Damage));
				Assert.True(GameManager.Instance.GetSkulls() < skulls);
				Assert.False(UnitManager.Instance.IsAnyUnitBeingUpgraded());
				again.Settle();
			}
			using (World third = World.Boot(world.Run))
			{
				third.LoadStronghold();
				Assert.True(third.StepUntil(() => UnitManager.Instance.GetUpgradeLevel(UnitTypes.SCALLYWAG, UpgradeType.Damage) == 1));
				Assert.False(UnitManager.Instance.IsAnyUnitBeingUpgraded());
				Assert.Equal(900, GameManager.Instance.GetTotalRum());
				third.Settle();
			}
		}
	}

	[Fact]
	public void BrewAndUpgradeConsumablesAndBuyABuff()
	{
		using (World world = Boot("LIGHTHOUSE"))
		{
			world.LoadStronghold();
			Assert.True(world.StepUntil(() => BuffManager.Instance.hasReceivedBuffData), "no buff catalogue");
			world.Settle();

			// The mad alchemist's entry for the grog: its upgrade button tapped twice (upgrade, accept), then the entry tapped (brew).
			BuyPowerupPanel grog = new GameObject("Grog").AddComponent<BuyPowerupPanel>();
			grog.powerupType = PowerupType.BottleOfGrog;
			GameObject row = new GameObject("Buttons");
			row.transform.parent = grog.transform;
			GameObject button = new GameObject("Upgrade");
			button.transform.parent = row.transform;
			UpgradePowerupButton upgrade = button.AddComponent<UpgradePowerupButton>();
			upgrade.SendMessage("OnClick");
			upgrade.SendMessage("OnClick");
			Assert.Equal(PowerupType.BottleOfGrog, UnitManager.Instance.GetCunsumableTypeToUpgrade());
			// Each spend saves the storage at once; the player's taps come after the last save is answered.
			world.Settle();
			grog.SendMessage("OnClick");
			Assert.True(UnitManager.Instance.isBrewingConsumable(PowerupType.BottleOfGrog));
			Assert.Equal(1000 - 200 - 30, GameManager.Instance.GetTotalRum());
			world.Settle();

			// The buff shop's buy button.
			BuyBuffButton buy = Button<BuyBuffButton>();
			buy.Init(null, BuffID.CLEVER_ACCOUNTING, InGameCurrency.RUM, 50);
			buy.SendMessage("OnClick");
			Assert.True(BuffManager.Instance.IsActive(true, BuffID.CLEVER_ACCOUNTING));
			Assert.Equal(1000 - 280, GameManager.Instance.GetTotalRum());
			world.Settle();

			using (World again = World.Boot(world.Run))
			{
				again.LoadStronghold();
				Assert.True(again.StepUntil(() => UnitManager.Instance.isBrewingConsumable(PowerupType.BottleOfGrog) && UnitManager.Instance.IsAnyConsumableBeingUpgraded()));
				Assert.True(again.StepUntil(() => BuffManager.Instance.IsActive(true, BuffID.CLEVER_ACCOUNTING)), "the buff is gone");
				// The first finish pays for the brew, the second for the upgrade.
				int skulls = GameManager.Instance.GetSkulls();
				RadialButton<FinishConstruction>(Loaded(eBuildingType.MAD_ALCHEMIST)).SendMessage("OnClick");
				Assert.Equal(1, UnitManager.Instance.GetConsumableAmount(PowerupType.BottleOfGrog));
				Assert.True(GameManager.Instance.GetSkulls() < skulls);
				skulls = GameManager.Instance.GetSkulls();
				RadialButton<FinishConstruction>(Loaded(eBuildingType.MAD_ALCHEMIST)).SendMessage("OnClick");
				Assert.Equal(2, UnitManager.Instance.GetConsumableLevel(PowerupType.BottleOfGrog));
				Assert.True(GameManager.Instance.GetSkulls() < skulls);
				again.Settle();
			}
			using (World third = World.Boot(world.Run))
			{
				third.LoadStronghold();
				Assert.True(third.StepUntil(() => UnitManager.Instance.GetConsumableAmount(PowerupType.BottleOfGrog) == 1));
				Assert.Equal(2, UnitManager.Instance.GetConsumableLevel(PowerupType.BottleOfGrog));
				Assert.False(UnitManager.Instance.IsAnyConsumableBeingUpgraded());
				Assert.Equal(720, GameManager.Instance.GetTotalRum());
				third.Settle();
			}
		}
	}

	[Fact]
	public void TheBuildingInfoWindowShowsTheLevelsValues()
	{
		using (World world = Boot())
		{
			world.LoadStronghold();
			// The GUI's building window: its panel, the info part and its five value bars.
			GameObject window = new GameObject("BuildingWindow");
			window.SetActive(false);
			window.AddComponent<UIPanel>();
			window.AddComponent<BuildingPanel>();
			GameObject tabs = new GameObject("TabNavigation");
			tabs.transform.parent = window.transform;
			tabs.AddComponent<UITabGroup>();
			for (int i = 1; i <= 3; i++)
				new GameObject("Tab" + i).transform.parent = tabs.transform;
			GameObject info = new GameObject("Info");
			info.transform.parent = window.transform;
			BuildingInfoPanel infoPanel = info.AddComponent<BuildingInfoPanel>();
			infoPanel.InstantUpgradeBtn = new GameObject("InstantUpgrade").AddComponent<UIButton>();
			infoPanel.InstantUpgradeBtn.transform.parent = info.transform;
			for (int i = 0; i < BuildingInfoPanel.BAR_AMOUNT; i++)
			{
				GameObject bar = new GameObject("Hitpoints" + i);
				bar.transform.parent = info.transform;
				bar.AddComponent<BuildingInfoHitpoints>();
			}
			GUIManager.Instance.inGamePanelResources.Add(new NewPanelContainer { resource = window, ID = PanelContainer.ContainerID.BUILDING_INFO_WINDOW });

			Building storage = Loaded(eBuildingType.RUM_STORAGE);
			OpenTheBuildingInfo(world, storage);

			Assert.Equal(PanelContainer.ContainerID.BUILDING_INFO_WINDOW, GUIManager.Instance.CurrentInGamePanelID);
			BuildingInfoPanel shown = GUIManager.Instance.GetCurrentInGameWindow().GetComponentInChildren<BuildingInfoPanel>();
			Assert.Same(storage, shown.ParentBuilding);
			BuildingInfoHitpoints[] bars = shown.GetComponentsInChildren<BuildingInfoHitpoints>();
			Assert.Equal(800f, bars[0].CurrentValue);
			Assert.Equal(1500f, bars[1].CurrentValue);
			// The HUD's build button is hidden while the window is open.
			GameObject construction = new GameObject("ConstructionButton");
			construction.AddComponent<HUDElement>().ElementType = eHUDElement.CONSTRUCTION;
			Frames(world, 2);
			Assert.False(construction.activeSelf);

			// Opened again on another building, the window shows that one.
			Building gold = Loaded(eBuildingType.GOLD_STORAGE);
			OpenTheBuildingInfo(world, gold);
			Assert.Same(gold, GUIManager.Instance.GetCurrentInGameWindow().GetComponentInChildren<BuildingInfoPanel>().ParentBuilding);

			// Closed, the window goes and the HUD's buttons come back.
			GUIManager.Instance.HideCurrentInGamePanel();
			Frames(world, 2);
			Assert.True(construction.activeSelf);

			// Open on the mansion while the distillery's upgrade is finished early (a second refresh of the
			// window), then the mansion's upgrade is started from its radial menu: one click on the
			// window's finish button finishes it once and pays once.
			Building distillery = UpgradeTheDistillery(world);
			Building mansion = Loaded(eBuildingType.MANSION);
			OpenTheBuildingInfo(world, mansion);
			RadialButton<FinishConstruction>(distillery).SendMessage("OnClick");
			Assert.Equal(2, distillery.Level);
			StartUpgrade upgradeMansion = RadialButton<StartUpgrade>(mansion);
			RadialMenu menu = upgradeMansion.GetComponentInParent<RadialMenu>();
			// The menu's list of upgrade rows, empty here (art the stand-in lacks).
			menu.upgradeInfos = new List<UpgradeInfoObject>();
			upgradeMansion.transform.parent = menu.transform;
			upgradeMansion.SendMessage("OnClick");
			upgradeMansion.SendMessage("OnClick");
			Assert.True(world.StepUntil(() => mansion.Upgrading));
			int skulls = GameManager.Instance.GetSkulls();
			GUIManager.Instance.GetCurrentInGameWindow().GetComponentInChildren<BuildingInfoPanel>().InstantUpgradeBtn.SendMessage("OnClick");
			Assert.Equal(2, mansion.Level);
			// The 600 s left cost 6 skulls on the game's cost curve.
			Assert.Equal(skulls - 6, GameManager.Instance.GetSkulls());
			world.Settle();
		}
	}
}
