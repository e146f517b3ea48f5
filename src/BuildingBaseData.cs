/*
 * Holds the fixed description of one kind of building: its type, class, category, priority,
 * defensive points, an optional event type, and a list of per-level stats. Load fills all of this
 * from a JSON object. It creates one BuildingLevel for each entry under "levels", with that
 * level's requirements, hireable units and buff, and then passes the level to
 * QuabefenAppParameters.OverrideBuildingLevel. Save writes most of it back to JSON, but it leaves
 * out priority, defense points, event type and a few level fields such as the evil pirate values
 * and MaximumDefensePoints. Lookups match each entry's level number, not its position in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One instance per building type; fields are set by Load and read by game code.
/// </summary>
public class BuildingBaseData
{
	public eBuildingType BuildingType;
	public eBuildingClass BuildingClass;
	public eBuildingCategory BuildingCategory;
	public int Priority { get { return m_Priority; } }
	private int m_Priority = 0;

	public int DefensivePoints { get { return m_DefensivePoints; } }
	private int m_DefensivePoints = 0;

	public eEventType EventType;

	/// <summary>
	/// Kept in load order; GetLevels hands out this same list, so changes made by callers affect
	/// this object.
	/// </summary>
	List<BuildingLevel>	m_Levels = new List<BuildingLevel>();

	/// <summary>
	/// Walks the list in order and stops at the first level carrying an IMPOSSIBLE requirement,
	/// returning that level's number minus one. For example, if level 6 is marked impossible, the
	/// result is 5. If no level carries that marker, the result is -1, not the highest listed
	/// level.
	/// </summary>
	public int GetMaxLevel()
	{
		// high level should be at the end of list
		for (int i = 0; i < m_Levels.Count; ++i)
		{
			BuildingLevel lLevel = m_Levels[i];
			if (lLevel == null)
				continue;

			BuildingRequirement lReq = lLevel.GetRequirementByType(eBuildingRequirementType.IMPOSSIBLE);
			if (lReq == null)
				continue;

			return lLevel.level - 1;
		}

		return -1;
	}

	public void AddLevel(BuildingLevel aLevel)
	{
		m_Levels.Add (aLevel);
	}

	public void RemoveLevel( int aIndex)
	{
		// aIndex is compared with each entry's level number, not its list position, and only the
		// first match is removed.
		m_Levels.Remove(m_Levels.Find( ( x) => x.level == aIndex));
	}

	public void RemoveLevel(BuildingLevel aLevel)
	{
		m_Levels.Remove(aLevel);
	}

	public BuildingLevel GetLevel(int aLevel)
	{
		// Linear scan that skips null entries and returns the first level whose number equals
		// aLevel, or null if none does.
		for (int i = 0, l = m_Levels.Count; i < l; ++i)
		{
			BuildingLevel lBLevel = m_Levels[i];
			if (lBLevel != null && lBLevel.level == aLevel)
				return lBLevel;
		}

		return null;
	}
	
	public List<BuildingLevel> GetLevels()
	{ return m_Levels; }

	public int GetLevelCount()
	{ return m_Levels.Count; }
	
	public IEnumerable<UnitTypes> GetHireableUnits()
	{
		// Flattens the units of every level, drops NONE types and removes repeats while keeping
		// first-seen order. The LINQ query is deferred, so it reflects m_Levels at the time it is
		// enumerated.
		return (from level in m_Levels
			from unit in level.GetUnits()
			where unit.UnitType != UnitTypes.NONE
			select unit.UnitType).Distinct();
	}

	/// <summary>
	/// Each early return leaves whatever was set before it in place, so a bad category still leaves
	/// the type and class already parsed. Levels are appended to m_Levels without clearing it, so
	/// loading twice adds a second set.
	/// </summary>
	public void Load(JSONObject aData)
	{
        if (aData == null)
        {
            Debug.LogWarning("aData invalid when loading BuildingData");
            return;
        }

		JSONObject lOBuildingType = aData.GetField("type");
		JSONObject lOBuildingClass = aData.GetField("class");
		JSONObject lOBuildingCategory = aData.GetField("category");
		
		// Type, class and category are all required; without them nothing else is read.
		if (!lOBuildingType || !lOBuildingClass || !lOBuildingCategory)
		{
			Debug.LogWarning("BuildingData can't load because they miss some JSON data");
			return;
		}
		
		if( !ToolKit.TryParseEnum<eBuildingType>( ref BuildingType, lOBuildingType.str) )
		{
			Debug.LogWarning("BuildingType could not be loaded, missing value: " + lOBuildingType.str);
			return;
		}
		if( !ToolKit.TryParseEnum<eBuildingClass>(ref BuildingClass, lOBuildingClass.str) )
		{
			Debug.LogWarning("BuildingClass could not be loaded, missing value: " + lOBuildingClass.str);
			return;
		}
		if( !ToolKit.TryParseEnum<eBuildingCategory>(ref BuildingCategory, lOBuildingCategory.str) )
		{
			Debug.LogWarning("BuildingCategory could not be loaded, missing value: " + lOBuildingCategory.str);
			return;
		}

		JSONObject lOEventType = aData.GetField("event_type");
		// Optional: a missing or unknown event type leaves EventType as it was.
		if( lOEventType != null) ToolKit.TryParseEnum<eEventType>(ref EventType, lOEventType.str);


		// Reset before reading, so a missing "priority" key does not leave an earlier value
		// behind.
		m_Priority = 0;
		aData.GetField(ref m_Priority, "priority");
		
		m_DefensivePoints = 0;
		aData.GetField (ref m_DefensivePoints, "defense_points");

		JSONObject lOLevels = aData.GetField("levels");
        if (!lOLevels || lOLevels.list == null)
        {
            Debug.LogWarning("BuildingData can't be load because it's missing 'levels'");
            return;
        }

		for (int i = 0; i < lOLevels.list.Count; ++i)
		{
			JSONObject lOLevel = lOLevels.list[i];
			if (!lOLevel)
				continue;
			
			BuildingLevel lBuildingLevel = new BuildingLevel();
			// Added before its fields are filled; since the list holds the same object, the values
			// read below still show up through m_Levels.
			AddLevel(lBuildingLevel);
			
			lOLevel.GetField(ref lBuildingLevel.level, "level");
			lOLevel.GetField(ref lBuildingLevel.price, "price");
			lOLevel.GetField(ref lBuildingLevel.hitpoints, "hp");
			lOLevel.GetField(ref lBuildingLevel.expgained, "exp");
			lOLevel.GetField (ref lBuildingLevel.populationcap, "populationcap");
			lOLevel.GetField(ref lBuildingLevel.buildingtime, "buildingtime");
			// Both keys target storage1; when both are present, "storage_cold" is read second and
			// wins. The same holds for storage2 and "storage_hot".
			lOLevel.GetField(ref lBuildingLevel.storage1, "storage1");
			lOLevel.GetField(ref lBuildingLevel.storage1, "storage_cold");
			lOLevel.GetField(ref lBuildingLevel.storage2, "storage2");
			lOLevel.GetField(ref lBuildingLevel.storage2, "storage_hot");
			lOLevel.GetField(ref lBuildingLevel.itemStorageAmount, "item_storage_amount");
			lOLevel.GetField(ref lBuildingLevel.queuesize, "queuesize");	
			lOLevel.GetField(ref lBuildingLevel.productionspeed, "productionspeed");
			lOLevel.GetField(ref lBuildingLevel.damage, "damage");
			lOLevel.GetField(ref lBuildingLevel.range, "range");
			lOLevel.GetField(ref lBuildingLevel.attackspeed, "attackspeed");
            lOLevel.GetField(ref lBuildingLevel.evilPirateGold, "evil_pirate_gold");
            lOLevel.GetField(ref lBuildingLevel.evilPirateRum, "evil_pirate_rum");
            lOLevel.GetField(ref lBuildingLevel.MaximumDefensePoints, "MaximumDefensePoints");

			lOLevel.GetField(ref lBuildingLevel.pickupprobability, "pickupprobability");
			lOLevel.GetField(ref lBuildingLevel.pickupgoldmin, "pickupgoldmin");
			lOLevel.GetField(ref lBuildingLevel.pickupgoldmax, "pickupgoldmax");
			lOLevel.GetField(ref lBuildingLevel.pickupskullsmin, "pickupskullsmin");
			lOLevel.GetField(ref lBuildingLevel.pickupskullsmax, "pickupskullsmax");
			
			JSONObject lORequirements = lOLevel.GetField("requirements");
			if (lORequirements && lORequirements.list != null)
			{
				for (int j = 0; j < lORequirements.list.Count; ++j)
				{
					JSONObject lORequirement = lORequirements.list[j];
					if (!lORequirement)
						continue;
					
					BuildingRequirement lBuildingRequirement = new BuildingRequirement();
					
					JSONObject lORequirementType = lORequirement.GetField("type");
					// A requirement without a string "type", or with an unknown one, is skipped
					// entirely and is not added to the level.
					if (lORequirementType && lORequirementType.IsString)
					{
						var lType = eBuildingRequirementType.NONE;
						if( !ToolKit.TryParseEnum<eBuildingRequirementType>(ref lType, lORequirementType.str) )
						{
							Debug.LogWarning("requirement-type not found: " + lORequirementType.str);
							continue;
						}
						lBuildingRequirement.RequirementType = lType;
					}
					else
					{
						Debug.LogWarning("requirement-type MISSING!");
						continue;
					}
					
					// "value" may be stored as a number or as a string. The integer read is tried
					// first, then the string is converted, so "value": "3" gives 3. If neither
					// form is present, the value stays 0.
					int lValue = 0;
					if (!lORequirement.GetField(ref lValue, "value"))
					{
						string lValueStr = string.Empty;
						if( lORequirement.GetField(ref lValueStr, "value") )
						{
							lValue = int.Parse(lValueStr);
						}
					}
					int lValue2 = 0;
					if (!lORequirement.GetField(ref lValue2, "value2"))
					{	
						string lValueStr = string.Empty;
						if( lORequirement.GetField(ref lValueStr, "value2") )
						{
							lValue2 = int.Parse(lValueStr);
						}
					}
					
					lBuildingRequirement.RequirementValue = lValue;
					lBuildingRequirement.RequirementValue2 = lValue2;
					lBuildingLevel.AddRequirement( lBuildingRequirement );
				}
			}
			
			JSONObject lOHireableunit = lOLevel.GetField("hireableunit");
			if (lOHireableunit && lOHireableunit.list != null)
			{
				for (int j = 0; j < lOHireableunit.list.Count; ++j)
				{
					JSONObject lOHireableUnit = lOHireableunit.list[j];
					if (!lOHireableUnit)
						continue;
					
					HireableUnit lUnit = new HireableUnit();
					// Added before its type is read, so an entry with a missing or unknown type
					// still stays in the list with the UnitType the new HireableUnit starts with.
					lBuildingLevel.AddUnit(lUnit);
					
					string lStr = string.Empty;
					if (lOHireableUnit.GetField(ref lStr, "type"))
					{
						UnitTypes lType = UnitTypes.NONE;
						if ( ToolKit.TryParseEnum<UnitTypes>(ref lType, lStr) )
						{
							lUnit.UnitType = lType;
						}
					}
				}
			}
			
			JSONObject lOBuff = lOLevel.GetField("building_buff");
			if (lOBuff)
			{
				string lStr = string.Empty;
				if (lOBuff.GetField(ref lStr, "type"))
				{
					// An unknown buff type leaves buffType unchanged, while buffValue is still
					// read.
					ToolKit.TryParseEnum<BuffTypes>(ref lBuildingLevel.buffType, lStr);
				}
			
				lOBuff.GetField(ref lBuildingLevel.buffValue, "value");
			}
			
			// Called once per level after all of its JSON is read, so the override sees the parsed
			// values along with this building's type.
			QuabefenAppParameters.OverrideBuildingLevel( lBuildingLevel, BuildingType );
		}
	}
	
	public JSONObject Save()
	{
		// Builds a fresh JSON tree on each call, and the nested blocks below are written for every
		// level even when they are empty.
		JSONObject lO = new JSONObject(JSONObject.Type.OBJECT);
		
		lO.AddField("type", BuildingType.ToString());
		lO.AddField("class", BuildingClass.ToString());
		lO.AddField("category", BuildingCategory.ToString());
		
		// Levels are written as an object holding one "N" key per level rather than as an array;
		// requirements ("R") and units ("U") follow the same pattern.
		JSONObject lOLevels = new JSONObject(JSONObject.Type.OBJECT);
		lO.AddField("levels", lOLevels);
		
		foreach (var lLevel in m_Levels)
		{
			JSONObject lOLevel = new JSONObject(JSONObject.Type.OBJECT);
			lOLevels.AddField("N", lOLevel);
			
			lOLevel.AddField("level", lLevel.level);
			lOLevel.AddField("price", lLevel.price);
			lOLevel.AddField("hp", lLevel.hitpoints);
			lOLevel.AddField("exp", lLevel.expgained);
			lOLevel.AddField("populationcap", lLevel.populationcap);
			lOLevel.AddField("buildingtime", lLevel.buildingtime);
			// Only "storage1" and "storage2" are written; Load accepts these keys as well as the
			// cold and hot names.
			lOLevel.AddField("storage1", lLevel.storage1);
			lOLevel.AddField("storage2", lLevel.storage2);
			lOLevel.AddField("item_storage_amount", lLevel.itemStorageAmount);
			lOLevel.AddField("queuesize", lLevel.queuesize);
			lOLevel.AddField("productionspeed", lLevel.productionspeed);
			lOLevel.AddField("damage", lLevel.damage);
			lOLevel.AddField("range", lLevel.range);
			lOLevel.AddField("attackspeed", lLevel.attackspeed);
			lOLevel.AddField("pickupprobability", lLevel.pickupprobability);
			lOLevel.AddField("pickupgoldmin", lLevel.pickupgoldmin);
			lOLevel.AddField("pickupgoldmax", lLevel.pickupgoldmax);
			lOLevel.AddField("pickupskullsmin", lLevel.pickupskullsmin);
			lOLevel.AddField("pickupskullsmax", lLevel.pickupskullsmax);
			
			JSONObject lORequirements = new JSONObject(JSONObject.Type.OBJECT);
			lOLevel.AddField("requirements", lORequirements);
			
			foreach (var lRequirement in lLevel.requirements)
			{
				JSONObject lORequirement = new JSONObject(JSONObject.Type.OBJECT);
				lORequirements.AddField("R", lORequirement);
				
				lORequirement.AddField("type", lRequirement.RequirementType.ToString());
				// Requirement values are written as strings; Load's string fallback converts them
				// back, so "4" reads as 4.
				lORequirement.AddField("value", lRequirement.RequirementValue.ToString());
				lORequirement.AddField("value2", lRequirement.RequirementValue2.ToString());
			}
			
			JSONObject lOHireableunit = new JSONObject(JSONObject.Type.OBJECT);
			lOLevel.AddField("hireableunit", lOHireableunit);
			
			foreach (var lUnit in lLevel.units)
			{
				JSONObject lOUnit = new JSONObject(JSONObject.Type.OBJECT);
				lOHireableunit.AddField("U", lOUnit);
				
				lOUnit.AddField("type", lUnit.UnitType.ToString());
			}
			
			JSONObject lOBuff = new JSONObject(JSONObject.Type.OBJECT);
			// A buff block is written for every level, carrying whatever type and value the level
			// holds, even if none was loaded.
			lOLevel.AddField("building_buff", lOBuff);
			
			lOBuff.AddField("type", lLevel.buffType.ToString());
			lOBuff.AddField("value", lLevel.buffValue);
		}
		
		return lO;
	}
}
