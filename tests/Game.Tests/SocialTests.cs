using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The social jobs against the server stand-in, with the two players it keeps: the returning player
/// and Blackbeard, who leads the open tribe BlackFlags.
/// </summary>
public class SocialTests
{
	const string Other = "b2c3d4e5f60718293a4b5c6d";
	const string OtherDevice = "6f8c1d2e3b4a5f6c9d0e1b2c3d4e5f60";
	const string OtherTribe = "c3d4e5f60718293a4b5c6d7e";

	/// <summary>
	/// A component as its prefab would hold it: each public widget, object and component reference
	/// gets a child object of its own. The object is left inactive, as a prefab.
	/// </summary>
	static T Prefab<T>(GameObject go = null) where T : Component
	{
		go = go ?? new GameObject(typeof(T).Name);
		go.SetActive(false);
		T panel = go.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.GetValue(panel) != null && !(field.GetValue(panel) is UnityEngine.Object o && !o))
				continue;
			GameObject child = new GameObject(field.Name);
			child.transform.parent = go.transform;
			if (field.FieldType == typeof(GameObject))
				field.SetValue(panel, child);
			else if (field.FieldType == typeof(Transform))
				field.SetValue(panel, child.transform);
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
				field.SetValue(panel, child.AddComponent(field.FieldType));
		}
		return panel;
	}

	/// <summary>The prefab the game loads by this path, holding its component as the asset would.</summary>
	static T Prefab<T>(string path) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load(path);
		return prefab.GetComponent<T>() ?? Prefab<T>(prefab);
	}

	/// <summary>Registers the in-game window's prefab with GUIManager, as the menu level lists it.</summary>
	static T Window<T>(PanelContainer.ContainerID id, Action<T> prefab = null) where T : Component
	{
		T panel = Prefab<T>();
		panel.gameObject.AddComponent<UIPanel>();
		prefab?.Invoke(panel);
		GUIManager.Instance.inGamePanelResources.Add(new NewPanelContainer { ID = id, resource = panel.gameObject });
		return panel;
	}

	static T Shown<T>() where T : Component
	{
		return GUIManager.Instance.GetCurrentInGameWindow().GetComponent<T>();
	}

	static void Click(GameObject button)
	{
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	static JsonObject Tribe(World world, string id)
	{
		return (JsonObject)world.ServerState()["tribes"]?[id];
	}

	static string Rank(World world, string tribe, string player)
	{
		return (string)Tribe(world, tribe)?["members"]?[player];
	}

	/// <summary>The next start in this world's folder is the other player's device (a fresh device folder).</summary>
	static void PlayAs(string run, string device)
	{
		string folder = Path.Combine(run, "player");
		Directory.Delete(folder, true);
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "deviceUniqueIdentifier"), device);
	}

	[Fact]
	public void TribeIsCreatedViewedAndLeft()
	{
		using (World world = World.Boot())
		{
			world.LoadStronghold();
			Prefab<TribeApplicationPanel>("NGUI/UI/TribeApplicationPanel");
			Prefab<TribeMemberPanel>("NGUI/UI/TribeMemberPanel");
			Window<Tribes>(PanelContainer.ContainerID.GANGPROFILE, t => t.memberList.AddComponent<UITable>());
			GUIManager.Instance.OpenGangInfoPanel(true);
			Tribes tribes = Shown<Tribes>();
			world.Settle();

			// Create: name, the colours and emblem on the form, sent from the create button.
			tribes.nameBoxText.text = "Corsairs";
			tribes.createNotorietyRequiredLabel.text = "10";
			Click(tribes.createTribeButton);
			Assert.True(world.StepUntil(() => GameManager.Instance.GetTribeId() != string.Empty));
			string id = GameManager.Instance.GetTribeId();
			world.Settle();
			JsonObject kept = Tribe(world, id);
			Assert.Equal("Corsairs", (string)kept["name"]);
			Assert.Equal("LEADER", Rank(world, id, World.PlayerId));
			Assert.Equal(10, (int)kept["notoriety_required"]);

			// View: the record comes back into the panel, with the player as its leader.
			Assert.Equal("Corsairs", tribes.clanName.text);
			Assert.Equal(BaseTribePanel.EnumToColor(BaseTribePanel.EmblemColor.DarkBlue), tribes.clanIcon.color);
			Assert.True(tribes.modifyButton.activeSelf);

			// Leave: the tribe had one member and is gone; the player has no tribe.
			GameManager.Instance.LeaveGang(id);
			world.Settle();
			Assert.Null(Tribe(world, id));
			Assert.Equal(string.Empty, GameManager.Instance.GetTribeId());
		}
	}
}
