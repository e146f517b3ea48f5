/*
 * Pairs a building type with unit types; the list starts empty, not null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitUpgradeBuilding: MonoBehaviour {
	public eBuildingType buildingType;
	public List<UnitTypes> unitTypes = new List<UnitTypes>();
}
