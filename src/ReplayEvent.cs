using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One recorded happening of a battle. An event is saved as a JSON object holding its type's short
/// name ("type_event") and its time ("time"), plus what the subclass adds; ReplayRecord.Load builds
/// it again through the subclass's (JSONObject) constructor, and Execute replays it. Events refer to
/// objects by their index in the record that the replay manager is making or playing (m_Record).
/// </summary>
public abstract class ReplayEvent
{
    public const string TypeField = "type_event";
    public const string TimeField = "time";

    // Used while no replay manager has a record, so that events can still be made.
    private static ReplayRecord s_SpareRecord;

    private static Dictionary<string, Type> s_TypesByShortName;

    /// <summary>
    /// Seconds from the start of the recording; set by ReplayRecord.RecordEvent.
    /// </summary>
    public float m_Time;

    /// <summary>
    /// The record being made or played back (the replay manager's); a spare record of the events'
    /// own while there is none.
    /// </summary>
    protected ReplayRecord m_Record
    {
        get
        {
            ReplayManager manager = ReplayManager.Instance;
            if (manager != null && manager.CurrentRecord != null)
            {
                return manager.CurrentRecord;
            }
            if (s_SpareRecord == null)
            {
                s_SpareRecord = new ReplayRecord();
            }
            return s_SpareRecord;
        }
    }

    /// <summary>
    /// The event type saved under this name: the class name of a ReplayEvent subclass of this
    /// assembly; null when there is none.
    /// </summary>
    public static Type GetTypeByShortName(string shortName)
    {
        if (string.IsNullOrEmpty(shortName))
        {
            return null;
        }

        if (s_TypesByShortName == null)
        {
            Dictionary<string, Type> types = new Dictionary<string, Type>();
            foreach (Type type in typeof(ReplayEvent).Assembly.GetTypes())
            {
                if (type.IsSubclassOf(typeof(ReplayEvent)) && !type.IsAbstract && !types.ContainsKey(type.Name))
                {
                    types.Add(type.Name, type);
                }
            }
            s_TypesByShortName = types;
        }

        Type result;
        return s_TypesByShortName.TryGetValue(shortName, out result) ? result : null;
    }

    public string ShortName
    {
        get { return GetType().Name; }
    }

    public abstract void Execute();

    public virtual JSONObject Save()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        json.AddField(TypeField, ShortName);
        json.AddField(TimeField, m_Time);
        return json;
    }

    /// <summary>
    /// Reads the time; false when there is nothing to read.
    /// </summary>
    public virtual bool Load(JSONObject json)
    {
        if (json == null)
        {
            return false;
        }
        m_Time = json.HasField(TimeField) ? json[TimeField].n : 0f;
        return true;
    }

    /// <summary>
    /// Folds this event into the previous one (other) when they can be replayed as one; true when
    /// done, and this event is then not kept.
    /// </summary>
    public virtual bool MergeTo(ReplayEvent other)
    {
        return false;
    }

    public virtual string DebugPrint()
    {
        return GetType() + " at " + m_Time;
    }

    /// <summary>
    /// The soldier behind a recorded index, or null with an error logged.
    /// </summary>
    protected BaseSoldierAI GetSoldier(int key)
    {
        GameObject obj = m_Record.GetObjectByIndex(key);
        BaseSoldierAI soldier = obj != null ? obj.GetComponent<BaseSoldierAI>() : null;
        if (soldier == null)
        {
            Debug.LogError(GetType() + " unit with key " + key + " not found");
        }
        return soldier;
    }

    protected static int ReadInt(JSONObject json, string field, int defaultValue)
    {
        return json.HasField(field) ? (int)json[field].n : defaultValue;
    }

    protected static float ReadFloat(JSONObject json, string field, float defaultValue)
    {
        return json.HasField(field) ? json[field].n : defaultValue;
    }

    protected static void AddVector(JSONObject json, string field, Vector3 v)
    {
        json.AddField(field + "_x", v.x);
        json.AddField(field + "_y", v.y);
        json.AddField(field + "_z", v.z);
    }

    protected static Vector3 ReadVector(JSONObject json, string field)
    {
        return new Vector3(ReadFloat(json, field + "_x", 0f), ReadFloat(json, field + "_y", 0f), ReadFloat(json, field + "_z", 0f));
    }
}
