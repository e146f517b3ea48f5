/*
 * Records the spawn of a collectable pickup for replays and rebuilds it on playback. The recording
 * constructor registers the live object with m_Record to get an id, and keeps the item level and
 * position. Save and Load move those three values through a JSON object. Execute later
 * instantiates the collectable prefab at the stored position, registers the new copy and copies
 * the level onto its Pickup component.
 */
using System;
using UnityEngine;

public class SpawnPickupEvent : ReplayEvent
{
    // fields
    private int refID;
    private int itemLvl;

    private Vector3 refPos;


    // methods
    public
    SpawnPickupEvent(GameObject obj, int lvl)
    {
        refID = this.m_Record.AddObject(obj);
        itemLvl = lvl;
        refPos = obj.transform.position;
    }

    public
    SpawnPickupEvent(JSONObject obj)
    {
        Load(obj);
    }


    public
    override void Execute()
    {
        // Load sets refID to -1 when the JSON has no id, so an event read without one spawns
        // nothing.
        if (refID < 0)
        {
            Debug.LogError(GetType() + ": Unable to retrieve game event id: " + refID);
            return;
        }

        GameObject obj = UnityEngine.Object.Instantiate((Resources.Load("Objects/CollectableItems/collectableItemsPrefab") as GameObject), refPos, Quaternion.identity) as GameObject;
        this.m_Record.AddObject(obj);

        Pickup pickup = obj.GetComponent<Pickup>();

        if (pickup)
        {
            // A prefab without a Pickup component is still spawned, but it keeps its own item
            // level.
            pickup.m_ItemLevel = itemLvl;
        }
    }

    public override
    JSONObject Save()
    {
        JSONObject obj = base.Save();

        obj.AddField("id", refID);
        obj.AddField("itemLvl", itemLvl);

        // trigger pos
        JSONObject pos = new JSONObject(JSONObject.Type.OBJECT);
        pos.AddField("x", refPos.x);
        pos.AddField("y", refPos.y);
        pos.AddField("z", refPos.z);
        obj.AddField("pos", pos);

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
        itemLvl = (obj.HasField("itemLvl") == false) ? 0 : (int)obj["itemLvl"].n;

        // load trigger pos
        if (obj.HasField("pos"))
        {
            this.refPos.x = (float)(obj["pos"]["x"].n);
            this.refPos.y = (float)(obj["pos"]["y"].n);
            this.refPos.z = (float)(obj["pos"]["z"].n);
        }

        return true;
    }

    public override
    string DebugPrint()
    {
        return GetType() + ": refID: " + refID;
    }
}
