/*
 * Holds a unit's data version and allegiance behind internal accessors, with the current version 2
 * in a static field.
 */
using UnityEngine;

public class UnitData
{
    public static int UNIT_DATA_VERSION = 2;

    int version;

    UnitTypes allegiance;

    internal int GetVersion() {
        return version;
    }

    internal void SetVersion(int value) {
        version = value;
    }

    internal UnitTypes GetAllegiance() {
        return allegiance;
    }

    internal void SetAllegiance(UnitTypes value) {
        allegiance = value;
    }
}
