using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A squad soldier's AI on the engine stand-in: its states, its attack and the damage it deals.</summary>
public class BattleTests
{
	/// <summary>The managers the battle scene holds, in a raid on another player's stronghold that has begun.</summary>
	static void BattleScene()
	{
		EngineLoop.Reset();
		GameManager game = new GameObject("Game").AddComponent<GameManager>();
		typeof(GameManager).GetField("levelData", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(game, new LevelData(0, LevelType.ENEMY_STRONGHOLD, string.Empty, string.Empty));
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<ReplayManager>();
		managers.AddComponent<RaidManager>();
		managers.AddComponent<SquadManager>();
		managers.AddComponent<BuildingManager>();
		managers.AddComponent<UnitManager>();
		managers.AddComponent<LeaderManager>();
		new GameObject("UI").AddComponent<GUIManager>();
		EngineLoop.Step();
		RaidManager.Instance.BattleStart();
	}

	/// <summary>An enemy building with its footprint, as the level holds it.</summary>
	static Building EnemyBuilding(Vector3 position, int hitpoints)
	{
		GameObject go = new GameObject("Target");
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		Building building = go.AddComponent<Building>();
		building.buildingType = eBuildingType.GOLD_STORAGE;
		building.buildingClass = eBuildingClass.RESOURCE;
		building.enemyBuilding = true;
		BuildingData data = new BuildingData();
		data.Id = "target";
		data.Type = building.buildingType;
		data.Level = 1;
		data.HitPoints = hitpoints;
		building.Data = data;
		building.maxHitpoints = hitpoints;
		building.Hitpoints = hitpoints;
		return building;
	}

	/// <summary>A soldier spawned into a squad of its own at a point, as Spawner.SpawnCrewToTarget does with a planned unit.</summary>
	static SquadMemberAI SpawnSoldier(Vector3 position)
	{
		GameObject unit = new GameObject("Scoundrel");
		unit.SetActive(false);
		unit.AddComponent<NavMeshAgent>();
		SquadMemberAI soldier = unit.AddComponent<SquadMemberAI>();
		soldier.unitType = UnitTypes.SCOUNDRELL;
		soldier.baseDamage = 10;
		soldier.AttackRange = 1.5f;
		soldier.attackSpeed = 2f;
		soldier.walkSpeed = 3f;
		unit.transform.position = position;
		unit.SetActive(true);
		Squad squad = new GameObject("Squad").AddComponent<Squad>();
		squad.CreateButton();
		squad.AddMember(soldier);
		SquadManager.Instance.AddSquad(squad);
		squad.OnSpawn();
		return soldier;
	}

	[Fact]
	public void ASoldierGoesFromIdleThroughFindPathAndMoveToAttackAndDamagesTheBuilding()
	{
		BattleScene();
		Building target = EnemyBuilding(new Vector3(10f, 0f, 0f), 100);
		SquadMemberAI soldier = SpawnSoldier(Vector3.zero);

		List<SquadMemberAI.States> seen = new List<SquadMemberAI.States>();
		bool hit = EngineLoop.RunUntil(() =>
		{
			SquadMemberAI.States state = soldier.GetCurrentState();
			if (seen.Count == 0 || seen[seen.Count - 1] != state)
			{
				seen.Add(state);
			}
			return target.Hitpoints < 100;
		}, 600);

		Assert.True(hit, "states: " + string.Join(",", seen));
		Assert.Equal(new[] { SquadMemberAI.States.Idle, SquadMemberAI.States.FindPath, SquadMemberAI.States.Move, SquadMemberAI.States.Attack }, seen);
		Assert.Equal(90, target.Hitpoints);
		Assert.True(Vector3.Distance(soldier.transform.position, target.transform.position) < 10f);
	}
}
