/*
 * Records the spawn of a building in a replay and recreates it during playback. The recording
 * constructor registers the live object with m_Record and keeps its type, level, position and
 * rotation. Save writes these to JSON and Load, used by the JSON constructor, reads them back.
 * Execute builds a fresh building of that type through BuildingManager, registers it, places it,
 * marks it evil or enemy from the record's level type and gives it new BuildingData.
 */
using System;
using UnityEngine;

public class SpawnBuildingEvent : ReplayEvent
{
	private int m_GoID;
	private eBuildingType m_Type;
	private int m_Level;
	private Vector3 m_Position;
	private Quaternion m_Rotation;

	public SpawnBuildingEvent(GameObject go, eBuildingType type, int level, Vector3 position, Quaternion rotation) : base()
	{
		// This id is what Save writes as go_id; Execute refuses to run when it is negative.
		m_GoID = m_Record.AddObject(go);
		m_Type = type;
		m_Level = level;
		m_Position = position;
		m_Rotation = rotation;
	}

	public SpawnBuildingEvent(JSONObject json) : base()
	{
		Load(json);
	}

	public override void Execute()
	{
		// Load sets the id to -1 when go_id is missing, so such events log an error and spawn
		// nothing.
		if (m_GoID < 0)
		{
			Debug.LogError(GetType() + "'s go id = " + m_GoID);
			return;
		}

		GameObject go = BuildingManager.Instance.CreateBuilding(m_Type);
		m_Record.AddObject(go);

		if (go != null)
		{
			go.transform.position = m_Position;
			go.transform.rotation = m_Rotation;

			Building building = go.GetComponentInChildren<Building>();
			if( building )
			{
				if(m_Record.m_LevelType == LevelType.EVIL_PIRATE_CAMP)
				{
					building.SetEvil();
				}
				else
				{
					building.SetEnemy();
				}
				
				BuildingData data = new BuildingData();
				// Every playback gets a new random Id, so it never matches the recorded building's
				// data.
				data.Id = System.Guid.NewGuid().ToString();
				data.Type = m_Type;
				data.Level = m_Level;
				data.Position = m_Position;
				data.Rotation = m_Rotation;

				// InitLevel and Data are assigned before ReloadLevelData, which runs last so it
				// sees the replayed level.
				building.InitLevel = m_Level;
				building.Data = data;
				building.Moving = false;
				building.ReloadLevelData();
			}
		}
	}

	public override JSONObject Save()
	{
		JSONObject ret = base.Save();
		ret.AddField("go_id", m_GoID);
		// The enum is stored by name and parsed back by TryParseEnum, so renaming a building type
		// breaks loading older saves.
		ret.AddField("type", m_Type.ToString());
		ret.AddField("level", m_Level);

		JSONObject json_ex = new JSONObject(JSONObject.Type.OBJECT);
		json_ex.AddField("x", m_Position.x);
		json_ex.AddField("y", m_Position.y);
		json_ex.AddField("z", m_Position.z);
		ret.AddField("position", json_ex);

		JSONObject json_ex2 = new JSONObject(JSONObject.Type.OBJECT);
		json_ex2.AddField("x", m_Rotation.x);
		json_ex2.AddField("y", m_Rotation.y);
		json_ex2.AddField("z", m_Rotation.z);
		json_ex2.AddField("w", m_Rotation.w);
		ret.AddField("rotation", json_ex2);

		return ret;
	}

	// accept JSONObject as parameter and return false if contain error
	public override bool Load(JSONObject json)
	{
		if(!base.Load(json))
		{
			return false;
		}

		// A missing level also becomes -1 below, but unlike go_id nothing checks it.
		m_GoID = json.HasField("go_id") ? (int)json["go_id"].n : -1;

		// The type is the only field whose failure rejects the whole event.
		if(!ToolKit.TryParseEnum( ref m_Type, json["type"].str ))
		{
			return false;
		}

		m_Level = json.HasField("level") ? (int)json["level"].n : -1;

		// Without position or rotation fields the members keep their default values.
		if (json.HasField("position"))
		{
			m_Position.x = (float)(json["position"]["x"].n);
			m_Position.y = (float)(json["position"]["y"].n);
			m_Position.z = (float)(json["position"]["z"].n);
		}
		if (json.HasField("rotation"))
		{
			m_Rotation.x = (float)(json["rotation"]["x"].n);
			m_Rotation.y = (float)(json["rotation"]["y"].n);
			m_Rotation.z = (float)(json["rotation"]["z"].n);
			m_Rotation.w = (float)(json["rotation"]["w"].n);
		}

		return true;
	}

	public override string DebugPrint()
	{
		// Rotation is not included in this output.
		return GetType() + ": go id = " + m_GoID + " type = " + m_Type + " level = " + m_Level + " position = " + m_Position;
	}
}
