/*
 * Checks GameManager's handling of the player record: a crafted reply is pushed through a
 * PlayerDataRequest bound to GameManager's handler, then its getters, gold rules and saved record
 * are checked. LoadPlayer and LoadOffline reset EngineLoop and recreate the managers, so each load
 * starts from an empty scene. Several non-public members are reached by name through reflection,
 * so renaming them breaks these tests only at run time.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>GameManager: the player's record as the player request's reply brings it, and the resources kept from it.</summary>
public class GameManagerTests
{
	const string PlayerId = "abcdefabcdefabcdefabcdef";

	/// <summary>
	/// The scene's managers, the player's load started as NetworkManager starts it, and the player
	/// request's reply (the id and the fields given) handed to the request that GameManager sends.
	/// </summary>
	static GameManager LoadPlayer(JSONObject reply)
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		new GameObject("Buildings").AddComponent<BuildingManager>();
		new GameObject("Leaders").AddComponent<LeaderManager>();
		new GameObject("DailyMissions").AddComponent<DailyMissionManager>();
		NetworkManager.OnNetworkQueueRetrieved();

		// The reply gets the id under a StringTable key, so the caller's fields plus the id are
		// what GameManager parses.
		reply.AddField(Key(-1075478232), PlayerId);
		Action<string> handler = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), game, "OnPlayerDataLoaded");
		PlayerDataRequest request = new PlayerDataRequest(PlayerId, handler, true);
		// RaiseCompleted is non-public; invoking it hands the reply, as compact JSON text, to the
		// request with no network call here.
		typeof(PlayerDataRequest).GetMethod("RaiseCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(request, new object[] { reply.Print(false) });
		return game;
	}

	static string Key(int id)
	{
		return StringTable.Get(id);
	}

	[Fact]
	public void PlayerRecordGivesTheResourcesTheHudReads()
	{
		JSONObject reply = new JSONObject(JSONObject.Type.OBJECT);
		reply.AddField("gold", 150);
		reply.AddField("rum", 70);
		reply.AddField(Key(-1075460572), 12);
		reply.AddField(Key(-1075501481), 33);
		reply.AddField(Key(-1075504981), 4);
		reply.AddField(Key(-1075478483), "captain");
		GameManager game = LoadPlayer(reply);

		Assert.Equal(PlayerId, game.GetPlayerId());
		Assert.Equal("captain", game.GetPlayerName());
		Assert.Equal(150, game.GetTotalGold());
		Assert.Equal(70, game.GetTotalRum());
		Assert.Equal(12, game.GetSkulls());
		Assert.Equal(33, game.GetGems());
		Assert.Equal(4, game.GetLevel());
	}

	[Fact]
	public void GoldBeyondTheStoragesIsLostUnlessKeptAndSpendingTakesTheKeptGoldFirst()
	{
		JSONObject reply = new JSONObject(JSONObject.Type.OBJECT);
		reply.AddField("gold", 0);
		GameManager game = LoadPlayer(reply);
		BuildingData storage = new BuildingData();
		storage.Type = eBuildingType.GOLD_STORAGE;
		storage.Level = 1;
		storage.GoldStorageSpace = 100;
		storage.SetGoldAmount(90);
		BuildingManager.Instance.AddBuildingDataToBackEnd(storage);
		int told = 0;
		Action hud = delegate { told++; };
		GameManager.onGoldChanged += hud;
		try
		{
			// The storage holds 90 of its 100, so of 30 added without keeping only 10 fit: the
			// call returns 10, the total stops at the capacity of 100 and the other 20 are lost.
			Assert.Equal(10, game.AddGold(30, false));
			Assert.Equal(100, game.GetTotalGold());
			Assert.Equal(100, game.GetMaxGoldCapacity());
			Assert.Equal(1, told);

			// With keeping on, all 30 count even past capacity, making 130.
			Assert.Equal(30, game.AddGold(30, true));
			Assert.Equal(130, game.GetTotalGold());

			// Spending 40 takes the 30 kept first and then 10 from the storage, so the storage
			// drops from 100 to 90; each of the three changes raised onGoldChanged once.
			game.SpendGold(40);
			Assert.Equal(90, game.GetTotalGold());
			Assert.Equal(90, storage.GoldAmount);
			Assert.Equal(3, told);
		}
		finally
		{
			// onGoldChanged is static, so the handler is removed or it would keep counting in
			// later tests.
			GameManager.onGoldChanged -= hud;
		}
	}

	[Fact]
	public void TheSavedRecordLoadsBackTheSameResources()
	{
		JSONObject reply = new JSONObject(JSONObject.Type.OBJECT);
		reply.AddField("gold", 150);
		reply.AddField("rum", 70);
		reply.AddField(Key(-1075460572), 12);
		reply.AddField(Key(-1075501481), 33);
		reply.AddField(Key(-1075504981), 4);
		GameManager game = LoadPlayer(reply);
		// The reload must show 20 skulls, 33 − 5 = 28 gems and wall level 3, with gold, rum and
		// level as first loaded.
		game.SetSkulls(20);
		game.ChangeGems(5, GameManager.GemChangeReason.SPENT);
		game.SetWallLevel(3);

		// The delayed save waits with the record in its form, under the same id the player request reads.
		NetworkRequest save = (NetworkRequest)typeof(GameManager).GetField("pendingSaveRequest", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
		// Parsed back and passed to LoadPlayer, which resets the scene, so the second GameManager
		// sees only what the first one wrote.
		JSONObject saved = new JSONObject((string)save.vo[Key(-1075474340)]);

		GameManager loaded = LoadPlayer(saved);
		Assert.Equal(PlayerId, loaded.GetPlayerId());
		Assert.Equal(150, loaded.GetTotalGold());
		Assert.Equal(70, loaded.GetTotalRum());
		Assert.Equal(20, loaded.GetSkulls());
		Assert.Equal(28, loaded.GetGems());
		Assert.Equal(4, loaded.GetLevel());
		Assert.Equal(3, loaded.GetWallLevel());
	}

	// Offline (no server reached), as NetworkManager starts the player's load.
	static GameManager LoadOffline()
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		new GameObject("Buildings").AddComponent<BuildingManager>();
		new GameObject("Leaders").AddComponent<LeaderManager>();
		new GameObject("DailyMissions").AddComponent<DailyMissionManager>();
		new GameObject("Tutorials").AddComponent<TutorialsManager>();
		// m_OfflineMode is static, so it is turned back off in finally even if the load throws.
		NetworkManager.m_OfflineMode = true;
		try
		{
			NetworkManager.OnNetworkQueueRetrieved();
		}
		finally
		{
			NetworkManager.m_OfflineMode = false;
		}
		return game;
	}

	[Fact]
	public void OfflineTheDevicesPlayerLoadsAndWhatItSavesLoadsNextTime()
	{
		GameManager game = LoadOffline();
		string id = game.GetPlayerId();
		Assert.False(string.IsNullOrEmpty(id));

		NetworkManager.m_OfflineMode = true;
		try
		{
			// The change is made in offline mode too, so it is saved where the next offline load
			// reads it; that load must return the same id and the 7 skulls.
			game.SetSkulls(7);
		}
		finally
		{
			NetworkManager.m_OfflineMode = false;
		}

		game = LoadOffline();
		Assert.Equal(id, game.GetPlayerId());
		Assert.Equal(7, game.GetSkulls());
	}
}
