/*
 * Records one unit spawn with the stats needed to rebuild it, and replays it later. The recording
 * constructor registers the live unit with m_Record and keeps its type, side, upgrade points,
 * speed, hitpoints, position and rotation. Save writes these to JSON, and Load reads them back
 * with defaults for missing fields. Execute asks UnitManager for the prefab and instantiates it,
 * then registers the copy. When the copy carries a SquadMemberAI, Execute puts it alone in a new
 * Squad and loads its stats and weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnUnitEvent : ReplayEvent
{
    // fields
    private int refID;
    private UnitTypes unit;
    private bool player;
    private int upgradePointsHitpoints;
    private int upgradePointsDamage;
    private float speed;
    private int hitpoints;

    private Vector3 refPos;
    private Quaternion refRot;


    // methods
    public
    SpawnUnitEvent(GameObject obj, UnitTypes unit, bool player, int upgradePointsHitpoints, int upgradePointsDamage, float speed, int hitpoints, Vector3 pos, Quaternion rot)
    {
        refID = this.m_Record.AddObject(obj);
        this.unit = unit;
        this.player = player;
        this.upgradePointsHitpoints = upgradePointsHitpoints;
        this.upgradePointsDamage = upgradePointsDamage;
        this.speed = speed;
        this.hitpoints = hitpoints;
        this.refPos = pos;
        this.refRot = rot;
    }

    public
    SpawnUnitEvent(JSONObject obj)
    {
        Load(obj);
    }


    public
    override void Execute()
    {
        if (refID < 0)
        {
            Debug.LogError(GetType() + ": Unable to retrieve game event id: " + refID);
            return;
        }

        GameObject newUnit;
        // The hitpoint upgrade points go into prefab selection, while the damage points are
        // applied later through the weapon prefab.
        var unitGameObj = UnitManager.Instance.GetPrefabForUnitType(unit, upgradePointsHitpoints, false, null);
        if (unitGameObj)
        {
            newUnit = UnityEngine.Object.Instantiate(unitGameObj, refPos, refRot) as GameObject;
            m_Record.AddObject(newUnit);
            SquadMemberAI mem = newUnit.GetComponent<SquadMemberAI>();
            if (mem != null)
            {
                GameObject squadGameObj = new GameObject("Squad");
                Squad squad = squadGameObj.AddComponent<Squad>();

                // Recorded spawns default to the player side, so only events saved with player
                // false build an enemy squad.
                if (!player)
                {
                    squad.SetEnemy();
                }

                squad.AddMember(mem);

                // Leaders take the recorded speed and hitpoints directly, so playback of a leader
                // does not depend on the current leader settings.
                if (mem.IsLeader())
                {
                    mem.LoadLeaderStats(0, speed, hitpoints);
                    UnitManager.Instance.AttachWeaponPrefabForUnitType(unit, newUnit, upgradePointsDamage);
                }
                else
                {
                    // Normal units read their stats from the live upgrade tables of their side
                    // rather than from the event. Only the damage points recorded here reach them,
                    // through the weapon prefab.
                    Dictionary<UnitTypes, Dictionary<UpgradeType,int>> upgrades;

                    if (player)
                    {
                        upgrades = UnitManager.Instance.PlayerUpgrades;
                    }
                    else
                    {
                        upgrades = UnitManager.Instance.DefenderUpgrades;
                    }

                    mem.LoadStats(unit, upgrades, false);
                    UnitManager.Instance.AttachWeaponPrefabForUnitType(unit, newUnit, upgradePointsDamage);
                }
            }
        }
    }

    public override
    JSONObject Save()
    {
        JSONObject obj = base.Save();

        obj.AddField("id", refID);
        // The unit type is stored by its enum name and parsed back in Load, so renaming an enum
        // member stops older recordings from loading that unit.
        obj.AddField("unit", unit.ToString());
        obj.AddField("player", player);
        obj.AddField("uph", upgradePointsHitpoints);
        obj.AddField("upd", upgradePointsDamage);
        obj.AddField("speed", speed);
        obj.AddField("hitpoints", hitpoints);

        // trigger pos
        JSONObject pos = new JSONObject(JSONObject.Type.OBJECT);
        pos.AddField("x", refPos.x);
        pos.AddField("y", refPos.y);
        pos.AddField("z", refPos.z);
        obj.AddField("pos", pos);

        // trigger rot
        JSONObject rot = new JSONObject(JSONObject.Type.OBJECT);
        rot.AddField("x", refRot.x);
        rot.AddField("y", refRot.y);
        rot.AddField("z", refRot.z);
        rot.AddField("w", refRot.w);
        obj.AddField("rot", rot);

        return obj;
    }

    public override
    bool Load(JSONObject obj)
    {
        if (!base.Load(obj))
        {
            return false;
        }

        refID = (obj.HasField("id") == false) ? -1 : (int)obj["id"].n;
        // A missing unit field keeps the current value of unit, but a present one that does not
        // parse makes Load return false.
        if (obj["unit"])
        {
            if (ToolKit.TryParseEnum<UnitTypes>(ref unit, obj["unit"].str) == false)
            {
                return false;
            }
        }

        player = (obj.HasField("player") == false) ? true : (bool)obj["player"].b;
        upgradePointsHitpoints = (obj.HasField("uph") == false) ? 0 : (int)obj["uph"].n;
        upgradePointsDamage = (obj.HasField("upd") == false) ? 0 : (int)obj["upd"].n;
        // The defaults of 2.5 speed and 400 hitpoints match the values Spawner records for normal
        // units.
        speed = (obj.HasField("speed") == false) ? 2.5f : (float)obj["speed"].f;
        hitpoints = (obj.HasField("hitpoints") == false) ? 400 : (int)obj["hitpoints"].n;

        // load trigger pos
        if (obj.HasField("pos"))
        {
            this.refPos.x = (float)(obj["pos"]["x"].n);
            this.refPos.y = (float)(obj["pos"]["y"].n);
            this.refPos.z = (float)(obj["pos"]["z"].n);
        }

        // load trigger rot
        if (obj.HasField("rot"))
        {
            // The rotation is read as raw quaternion components x, y, z, w, in the same order Save
            // writes them.
            this.refRot.x = (float)(obj["rot"]["x"].n);
            this.refRot.y = (float)(obj["rot"]["y"].n);
            this.refRot.z = (float)(obj["rot"]["z"].n);
            this.refRot.w = (float)(obj["rot"]["w"].n);
        }

        return true;
    }

    public override
    string DebugPrint()
    {
        return GetType() + ": refID: " + refID + ", unit: " + unit + ", upd: " + upgradePointsDamage + ", uph: " + upgradePointsHitpoints + ", speed: " + speed + ", hitpoints: " + hitpoints;
    }
}
