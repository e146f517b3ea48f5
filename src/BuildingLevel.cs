using System.Collections.Generic;

/// <summary>
/// The values of one level of a building, as BuildingBaseData reads them from the building data.
/// </summary>
public class BuildingLevel
{
	public int level;
	public int price;
	public int hitpoints;
	public int expgained;
	public int populationcap;
	public float buildingtime;
	/// <summary>Gold storage.</summary>
	public int storage1;
	/// <summary>Rum storage.</summary>
	public int storage2;
	public int itemStorageAmount;
	public int queuesize;
	public float productionspeed;
	public int damage;
	public float range;
	public float attackspeed;
	public int evilPirateGold;
	public int evilPirateRum;
	public int MaximumDefensePoints;

	public float pickupprobability;
	public int pickupgoldmin;
	public int pickupgoldmax;
	public int pickupskullsmin;
	public int pickupskullsmax;

	public BuffTypes buffType;
	public float buffValue;

	public List<BuildingRequirement> requirements = new List<BuildingRequirement>();
	public List<HireableUnit> units = new List<HireableUnit>();

	public void AddRequirement(BuildingRequirement requirement)
	{
		requirements.Add(requirement);
	}

	public void AddUnit(HireableUnit unit)
	{
		units.Add(unit);
	}

	public List<HireableUnit> GetUnits()
	{
		return units;
	}

	/// <summary>The first requirement of that type, or null.</summary>
	public BuildingRequirement GetRequirementByType(eBuildingRequirementType type)
	{
		for (int i = 0; i < requirements.Count; i++)
		{
			if (requirements[i] != null && requirements[i].RequirementType == type)
			{
				return requirements[i];
			}
		}
		return null;
	}
}
