using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Each manager's main rule, through its own entry points, on objects built as the scene builds them.</summary>
public class ManagerTests
{
	[Fact]
	public void BuildingPlacedMovedAndRemovedThroughBuildingManager()
	{
		EngineLoop.Reset();
		new GameObject("Game").AddComponent<GameManager>();
		BuildingManager manager = new GameObject("Buildings").AddComponent<BuildingManager>();
		List<BuildingData> added = new List<BuildingData>();
		Action<BuildingData> listener = added.Add;
		BuildingManager.onNewBuildingDataAdded += listener;
		try
		{
			Vector3 position = new Vector3(4f, 1f, 6f);
			Quaternion rotation = Quaternion.identity;
			Vector3 scale = Vector3.one;
			GameObject go = manager.RequestBuilding(eBuildingType.GOLD_STORAGE, ref position, ref rotation, ref scale);
			Building building = go.GetComponentInChildren<Building>();
			Assert.Same(go, manager.MovedBuilding);
			Assert.Empty(manager.GetPlayerBuildings());

			// PlaceBuilding's click hands the new building's data to the manager.
			manager.AddBuildingDataToBackEnd(building.Data);
			Assert.Equal(new[] { building.Data }, added);
			Assert.True(manager.ContainsData(building.Data));
			Assert.Equal(1, manager.GetAmountOfBuilding(eBuildingType.GOLD_STORAGE));

			// Moved, then placed: the data keeps the new place.
			go.transform.position = new Vector3(10f, 1f, 2f);
			manager.PlaceBuilding(true);
			Assert.Equal(new Vector3(10f, 1f, 2f), manager.GetBuildingDataById(building.Data.Id).Position);
			Assert.Null(manager.MovedBuilding);

			manager.DestroyBuilding(building);
			EngineLoop.Step();
			Assert.Empty(manager.GetPlayerBuildings());
			Assert.Equal(0, manager.GetAmountOfBuilding(eBuildingType.GOLD_STORAGE));
			Assert.True(go == null);
		}
		finally
		{
			BuildingManager.onNewBuildingDataAdded -= listener;
		}
	}

	[Fact]
	public void UnitsAndPowerupsComeFromTheItemsDocumentGameManagerReceived()
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		UnitManager units = new GameObject("Units").AddComponent<UnitManager>();
		string document = "{\"units\":[{\"type\":\"" + UnitTypes.SCALLYWAG + "\",\"price\":40,\"price_percentage_increase\":25,\"maxHitpoints\":250,\"trainingTime\":12.5}],"
			+ "\"consumables\":[{\"type\":\"" + PowerupType.BottleOfGrog + "\",\"level\":1,\"cost\":30,\"duration\":5},"
			+ "{\"type\":\"" + PowerupType.BottleOfGrog + "\",\"level\":2,\"cost\":55,\"duration\":8}]}";
		Action<string> received = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), game, "OnItemsDocumentLoaded");
		received(document);

		// As the play button and the first run do.
		units.ResetData();

		UnitStat scallywag = units.GetUnitStats(UnitTypes.SCALLYWAG);
		Assert.Equal(250, scallywag.maxHitpoints);
		Assert.Equal(40, units.GetUnitPrice(UnitTypes.SCALLYWAG));
		Assert.Equal(13, units.GetTrainingTime(UnitTypes.SCALLYWAG));
		Assert.Null(units.GetUnitStats(UnitTypes.CLUBBER));

		units.UnlockConsumable(PowerupType.BottleOfGrog, 1);
		Assert.Equal(30, units.GetConsumableCost(PowerupType.BottleOfGrog));
		Assert.False(units.ConsumableAtMaxLevel(PowerupType.BottleOfGrog));
		units.UnlockConsumable(PowerupType.BottleOfGrog, 2);
		Assert.Equal(55, units.GetConsumableCost(PowerupType.BottleOfGrog));
		Assert.Equal(8f, units.GetConsumableDuration(PowerupType.BottleOfGrog));
		Assert.True(units.ConsumableAtMaxLevel(PowerupType.BottleOfGrog));
	}

	[Fact]
	public void GuiManagerShowsOnePanelAndOneWindowAtATime()
	{
		EngineLoop.Reset();
		GameObject menu = new GameObject("MainMenu");
		UIPanel menuPanel = menu.AddComponent<UIPanel>();
		GameObject hud = new GameObject("HUD");
		UIPanel hudPanel = hud.AddComponent<UIPanel>();
		hud.SetActive(false);
		GameObject settingsPrefab = new GameObject("SettingsPrefab");
		settingsPrefab.AddComponent<UIPanel>();
		settingsPrefab.SetActive(false);

		GameObject ui = new GameObject("GUI");
		ui.SetActive(false);
		GUIManager gui = ui.AddComponent<GUIManager>();
		gui.panels.Add(new PanelContainer { panel = menuPanel, ID = PanelContainer.ContainerID.MAIN_MENU });
		gui.panels.Add(new PanelContainer { panel = hudPanel, ID = PanelContainer.ContainerID.HUD });
		gui.inGamePanelResources.Add(new NewPanelContainer { resource = settingsPrefab, ID = PanelContainer.ContainerID.SETTINGS });
		ui.SetActive(true);

		gui.ShowPanel(PanelContainer.ContainerID.MAIN_MENU);
		gui.ShowLoadingScreen();
		gui.ShowPanelAfterLoading(PanelContainer.ContainerID.HUD);
		Assert.False(hud.activeSelf);
		gui.HideLoadingScreen();
		Assert.Equal(PanelContainer.ContainerID.HUD, gui.CurrentPanelID);
		Assert.True(hud.activeSelf);
		Assert.False(menu.activeSelf);

		List<PanelContainer.ContainerID> closed = new List<PanelContainer.ContainerID>();
		Action<PanelContainer.ContainerID> onClose = closed.Add;
		GUIManager.onWindowClose += onClose;
		try
		{
			UIPanel settings = gui.ShowInGamePanel(PanelContainer.ContainerID.SETTINGS, false);
			Assert.NotNull(settings);
			Assert.NotSame(settingsPrefab, settings.gameObject);
			Assert.True(settings.gameObject.activeSelf);
			Assert.True(gui.AnyInGameWindowVisible());

			gui.HideCurrentInGamePanel();
			Assert.False(settings.gameObject.activeSelf);
			Assert.Equal(PanelContainer.ContainerID.NONE, gui.CurrentInGamePanelID);
			Assert.Equal(new[] { PanelContainer.ContainerID.SETTINGS }, closed);
			Assert.Same(settings, gui.ShowInGamePanel(PanelContainer.ContainerID.SETTINGS, false));
		}
		finally
		{
			GUIManager.onWindowClose -= onClose;
		}
	}

	[Fact]
	public void LeaderManagerTakesTheServersLeadersAndTheExperienceTable()
	{
		EngineLoop.Reset();
		LeaderManager leaders = new GameObject("Leaders").AddComponent<LeaderManager>();
		string reply = "{\"leaders\":[{\"type\":\"" + UnitTypes.LEADER_CAPTAIN_JACK_BARREL + "\",\"base_hitpoints\":300},{\"type\":\"" + UnitTypes.LEADER_WALKER_LE_PLANC + "\"}],"
			+ "\"xp_levels\":[{\"xplevel\":1,\"requiredxp\":0},{\"xplevel\":2,\"requiredxp\":100},{\"xplevel\":3,\"requiredxp\":250}],"
			+ "\"player\":{\"leader\":\"" + UnitTypes.LEADER_CAPTAIN_JACK_BARREL + "\",\"leaders\":[{\"type\":\"" + UnitTypes.LEADER_CAPTAIN_JACK_BARREL + "\",\"xp\":175,\"xp_level\":2,\"owned\":true}]}}";

		// The reply of the leaders request, as LoadConfig's callback hands it on.
		leaders.Load(new JSONObject(reply));

		Assert.Equal(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, leaders.Leader);
		Assert.Equal(175, leaders.Leader_XP);
		Assert.Equal(2, leaders.Leader_XPLevel);
		Assert.Equal(250, leaders.Leader_XPNext);
		Assert.Equal(0.5f, leaders.GetCurrentXPProgress(UnitTypes.LEADER_CAPTAIN_JACK_BARREL), 3);
		Assert.Equal(LeaderManager.BuyState.OWNED, leaders.GetLeaderBuyState(UnitTypes.LEADER_CAPTAIN_JACK_BARREL));
		Assert.Equal(LeaderManager.BuyState.LOCKED, leaders.GetLeaderBuyState(UnitTypes.LEADER_WALKER_LE_PLANC));
	}

	[Fact]
	public void APurchaseWithoutBillingFailsAndGrantsNothing()
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		new GameObject("GUI").AddComponent<GUIManager>();
		PurchaseManager store = new GameObject("Purchases").AddComponent<PurchaseManager>();
		int gems = game.GetGems();
		List<string> failed = new List<string>();
		Action<string> onFailed = failed.Add;
		PurchaseManager.onPurchaseFailed += onFailed;
		try
		{
			store.PurchaseItem("gems_pack_1");
			Assert.Equal(new[] { "gems_pack_1" }, failed);
			Assert.Equal(gems, game.GetGems());
			Assert.Equal(0, store.GetOwnedCount("gems_pack_1"));
			Assert.False(store.ConsumeStackable("gems_pack_1"));
		}
		finally
		{
			PurchaseManager.onPurchaseFailed -= onFailed;
		}
	}
}
