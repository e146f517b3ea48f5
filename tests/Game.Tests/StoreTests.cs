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
	static readonly Type[] WidgetTypes = { typeof(UILabel), typeof(UISprite), typeof(UIGrid), typeof(UIDraggablePanel), typeof(BuildMenuCategory) };

	/// <summary>
	/// An object holding T, with a child object or widget for each of T's object and widget fields,
	/// as its prefab would hold them.
	/// </summary>
	static T Widget<T>(string name) where T : Component
	{
		T component = new GameObject(name).AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			GameObject child;
			if (field.FieldType == typeof(GameObject))
			{
				child = new GameObject(field.Name);
				field.SetValue(component, child);
			}
			else if (WidgetTypes.Contains(field.FieldType))
			{
				child = new GameObject(field.Name);
				field.SetValue(component, child.AddComponent(field.FieldType));
			}
			else
			{
				continue;
			}
			child.transform.parent = component.transform;
		}
		return component;
	}

	static GameObject DialogPrefab<T>() where T : Component
	{
		T dialog = Widget<T>(typeof(T).Name);
		dialog.gameObject.AddComponent<UIPanel>();
		dialog.gameObject.SetActive(false);
		return dialog.gameObject;
	}

	static void Click(GameObject button)
	{
		button.SendMessage("OnClick");
	}

	static string Key(int id)
	{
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
			game.ChangeGems(100, GameManager.GemChangeReason.BONUS);
			int skulls = game.GetSkulls();

			PearlStore store = Widget<PearlStore>("PearlStore");
			store._shopItemPrefab = Widget<PearlShopItem>("PearlShopItem").gameObject;
			EngineLoop.Step();
			PearlShopItem[] items = store._buildingGrid.GetComponentsInChildren<PearlShopItem>();
			PearlShopItem doubler = items.Single(i => i.yieldtype == InGameCurrency.GOLD);
			PearlShopItem pearls = items.Single(i => i.yieldtype == InGameCurrency.PEARLS);

			Click(doubler._buildButton);
			Assert.Equal(90, game.GetGems());
			Assert.Equal(2f, game.GetGoldPotionBonus());
			Assert.InRange((game.GetGoldPotionEndDate() - NetworkManager.GetServerTime()).TotalHours, 11.9, 12.1);
			Assert.Equal(skulls, game.GetSkulls());

			Click(pearls._buildButton);
			Assert.Equal(skulls - 5, game.GetSkulls());
			Assert.Equal(140, game.GetGems());
			// The record's delayed save keeps the pearls on the server.
			Assert.True(world.StepUntil(() => (int)world.ServerPlayer()["profile"][Key(-1075501481)] == 140, 500));
			world.Settle();
		}
	}
}
