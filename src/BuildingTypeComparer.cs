/*
 * Compares eBuildingType values directly and hashes by the enum's int value; the shared Instance
 * serves collections keyed by building type.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class BuildingTypeComparer : IEqualityComparer<eBuildingType> {
	public BuildingTypeComparer() {
	}
	public static readonly BuildingTypeComparer Instance = new BuildingTypeComparer();
	public bool Equals(eBuildingType x, eBuildingType y) {
		return x == y;
	}

	public int GetHashCode(eBuildingType value) {
		return (int)value;
	}
}
