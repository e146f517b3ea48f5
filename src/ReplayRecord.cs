using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A replay record of a battle
/// </summary>
public class ReplayRecord
{
    /// <summary>
    /// Written as "save_data_version" by Save; Load decompresses "data_s" only when the stored
    /// version is 2 or more, and treats a record without the field as version 0.
    /// </summary>
    public static int SAVE_DATA_VERSION = 0x2;

    /// <summary>
    /// Id of the record
    /// </summary>
    private string _id;
    public string m_Id
    {
        get { return this._id; }
        set { this._id = value; }
    }

    /// <summary>
    /// Id of the attacker
    /// </summary>
    private string _attackerId;
    public string m_AttackerId
    {
        get { return this._attackerId; }
        set { this._attackerId = value; }
    }

    /// <summary>
    /// Name of the attacker
    /// </summary>
    private string _attackerName;
    public string m_AttackerName
    {
        get { return this._attackerName; }
        set { this._attackerName = value; }
    }

    /// <summary>
    /// Id of the victim
    /// </summary>
    private string _victimId;
    public string m_VictimId
    {
        get { return this._victimId; }
        set { this._victimId = value; }
    }

    /// <summary>
    /// Name of the victim
    /// </summary>
    private string _victimName;
    public string m_VictimName
    {
        get { return this._victimName; }
        set { this._victimName = value; }
    }

    /// <summary>
    /// Name of the scene
    /// </summary>
    private string _sceneName;
    public string m_SceneName
    {
        get { return this._sceneName; }
        set { this._sceneName = value; }
    }

    /// <summary>
    /// Level type
    /// (SL_HOMEBASE, PP_NORMAL, ARENA_BATTLE, ...)
    /// </summary>
    private LevelType _levelType;
    public LevelType m_LevelType
    {
        get { return this._levelType; }
        set { this._levelType = value; }
    }

    /// <summary>
    /// Duration of the game
    /// (duration of last event)
    /// </summary>
    private float _duration;
    public float m_Duration
    {
        get { return this._duration; }
        set { this._duration = value; }
    }

    /// <summary>
    /// Whether the attacker won or had a draw with the victim
    /// </summary>
    private bool _attackerWon;
    public bool m_AttackerWon
    {
        get { return this._attackerWon; }
        set { this._attackerWon = value; }
    }

    /// <summary>
    /// All events in chronological order
    /// </summary>
    private List<ReplayEvent> m_Events = new List<ReplayEvent>();

    /// <summary>
    /// Accumulated objects
    /// </summary>
    private Dictionary<int, GameObject> m_Objects = new Dictionary<int, GameObject>();
    /// <summary>
    /// Next id handed out by AddObject; it only grows, so ids of removed objects are never reused
    /// until Reset sets it back to 0.
    /// </summary>
    private int m_ObjectIndexer = 0;

    /// <summary>
    /// Timer for the record events
    /// </summary>
    private float m_TimeStart;
    /// <summary>
    /// While false, RecordEvent stamps every event with time 0, so events recorded before
    /// StartEventTimer all play at the very start.
    /// </summary>
    private bool m_EventTimerRunning;

    /// <summary>
    /// Constructor
    /// </summary>
    public ReplayRecord()
    {
        // Overwritten by StartEventTimer; this value matters only if the timer is started some
        // other way.
        m_TimeStart = Time.time;
        m_EventTimerRunning = false;
    }

    /// <summary>
    /// Reset the recorder
    /// </summary>
    public void Reset()
    {
        // Reset object indexer and the dictionary
        m_Objects.Clear();
        // Reset keeps m_Events, so an earlier recording is not erased; the ids of objects added
        // afterwards start again from 0.
        m_ObjectIndexer = 0;

        // Disable any timer
        m_EventTimerRunning = false;
    }




    #region Events

    /// <summary>
    /// Record an event
    /// </summary>
    /// <param name="e"></param>
    public void RecordEvent(ReplayEvent e, bool verbose = false)
    {
        // Handle null events
        if (e == null)
        {
            Debug.LogWarning(this.GetType() + " had been asked to save a null event!");
            return;
        }

        // Pass the current time
        if (m_EventTimerRunning)
        {
            // Seconds since StartEventTimer in scaled game time; for example, a start at 12.0 and
            // an event at 15.5 gives m_Time 3.5.
            e.m_Time = Time.time - m_TimeStart;
            // The duration follows the latest recorded event, including one that is merged away
            // below.
            this.m_Duration = e.m_Time;
        }
        else
        {
            // Events recorded before the timer starts all sit at time 0 and the duration stays 0.
            e.m_Time = 0;
            this.m_Duration = 0;
        }

        // Try to merge this event with the previous one
        if (this.m_Events.Count > 0 && e.MergeTo(this.m_Events[this.m_Events.Count - 1]))
        {
            // Succesfully merged: do not add this event
            if (verbose)
            {
                Debug.Log(this.GetType() + " successfully merged evt " + (this.m_Events.Count + 1) + " into evt " + this.m_Events.Count + ".");
            }
            // A merged event is never stored, so GetEventCount does not change.
            return;
        }

        // Add this event to the record
        this.m_Events.Add(e);

        // Debug
        if (verbose)
        {
            Debug.Log(this.GetType() + " successfully recorded evt " + (this.m_Events.Count) + " at " + e.m_Time + ": " + e.DebugPrint());
        }
    }

    /// <summary>
    /// Starts the timer for the following recorded events
    /// </summary>
    public void StartEventTimer()
    {
        Debug.Log(this.GetType() + "] Replay timer has been started!");

        // Start the timer
        m_EventTimerRunning = true;
        m_TimeStart = Time.time;
    }

    public bool IsEventTimerRunning()
    {
        return m_EventTimerRunning;
    }

    public int GetEventCount()
    {
        return m_Events.Count;
    }

    public ReplayEvent GetEvent(int id)
    {
        // Out of range ids, negative ids included, return null rather than throwing.
        if (m_Events == null || m_Events.Count <= id || id < 0)
        {
            return null;
        }

        return m_Events[id];
    }

    #endregion Events


    #region Objects

    /// <summary>
    /// Registers an object and returns its replay id, or -1 for a missing or destroyed object or
    /// one that is already registered.
    /// </summary>
    public int AddObject(GameObject obj)
    {
        if (!obj)
        {
            return -1;
        }

        // Make sure the object isn't already registered
        if (m_Objects.ContainsValue(obj))
        {
            Debug.LogError(this.GetType() + "] The object has already been registered into the replay.");
            return -1;
        }

        // Add the new object and increment the id indexer
        m_Objects.Add(m_ObjectIndexer, obj);
        m_ObjectIndexer++;

        // Return id
        return m_ObjectIndexer - 1;
    }

    public void RemoveObject(GameObject obj)
    {
        // not empty and not null pointer
        if (obj)
        {
            // If the object is not found the index is -1, and removing key -1 from the dictionary
            // does nothing.
            RemoveObjectAt(GetIndexByObject(obj));
        }
    }

    public void RemoveObjectAt(int id)
    {
        m_Objects.Remove(id);
    }

    public GameObject GetObjectByIndex(int id)
    {
        if (m_Objects.ContainsKey(id))
        {
            return m_Objects[id];
        }

        return null;
    }

    /// <summary>
    /// Linear reverse lookup; returns -1 when the object is null or not registered.
    /// </summary>
    public int GetIndexByObject(GameObject obj)
    {
        // Make sure the input is not empty
        if (obj != null)
        {
            // Find the key associated with the value: go through all of them
            foreach (KeyValuePair<int, GameObject> entry in m_Objects)
            {
                // Found it: return
                if (obj.Equals(entry.Value))
                {
                    return entry.Key;
                }
            }
        }

        // Reach here? Couldn't find it: return invalid key
        return -1;
    }


    #endregion Objects


    #region Data

    /// <summary>
    /// Save me as a JSON
    /// </summary>
    /// <returns></returns>
    public JSONObject Save()
    {
        // Create json
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);

        // Save me
        data.AddField("attacker_id", m_AttackerId.ToString());
        data.AddField("attacker_name", m_AttackerName.ToString());
        data.AddField("victim_id", m_VictimId.ToString());
        data.AddField("victim_name", m_VictimName.ToString());
        data.AddField("scene_name", m_SceneName.ToString());
        // The level type is stored as its enum name, and Load parses that name back.
        data.AddField("level_type", m_LevelType.ToString());

        data.AddField("duration", m_Duration);
        data.AddField("attacker_won", m_AttackerWon);

        // Save my version
        data.AddField("save_data_version", SAVE_DATA_VERSION);

        // Save all my events
        data.AddField("num_events", m_Events.Count);

        StringBuilder DebugSB = new StringBuilder(128);
        DebugSB.Append("<color=red>ReplayRecord Save Logs ></color> data " + System.Environment.NewLine + "{" + System.Environment.NewLine + data.Print(true) + System.Environment.NewLine + "}" + System.Environment.NewLine);

        // Events go into their own JSON container, which is then compressed and stored as the
        // base64 string "data_s" instead of as plain JSON.
        JSONObject events = new JSONObject(JSONObject.Type.OBJECT);
        {
            foreach (ReplayEvent evt in m_Events)
            {
                events.Add(evt.Save());
            }
        }

        // The text is encoded as UTF-8, so characters outside ASCII in an event survive a save and
        // load.
        byte[] uncompressed = System.Text.Encoding.UTF8.GetBytes(events.Print(false));
        byte[] compressed   = CLZF2.Compress(uncompressed);
        data.AddField("data_s", System.Convert.ToBase64String(compressed));
        DebugSB.Append("<color=blue>ReplayRecord Save Logs ></color> uncompressed: ").Append(uncompressed.Length.ToString());
        DebugSB.Append("<color=red>ReplayRecord Save Logs ></color> compressed: "  ).Append(  compressed.Length.ToString());
        
        Debug.Log(DebugSB.ToString());

        // All done
        return data;
    }

    /// <summary>
    /// Load me from a JSON
    /// </summary>
    /// <param name="data"></param>
    public bool Load(JSONObject data)
    {
        // Make sure parameters are valid
        if (data == null || data["data_s"] == null)
        {
            Debug.LogError(this.GetType() + "] Invalid data!");
            return false;
        }

        // Check the version of this file
        int saveDataVersion = (data.HasField("save_data_version") ? (int)data["save_data_version"].n : 0);
        // Save does not write "id", so a record saved here reloads with an empty id unless the id
        // is added elsewhere.
        m_Id          = data.HasField("id"         ) ? data["id"         ].str     : string.Empty;

        // Load all properties
        m_AttackerId    = data.HasField("attacker_id")   ? data["attacker_id"].str 	: string.Empty;
        m_AttackerName  = data.HasField("attacker_name") ? data["attacker_name"].str : string.Empty;
        m_VictimId      = data.HasField("victim_id")     ? data["victim_id"].str 	: string.Empty;
        m_VictimName    = data.HasField("victim_name")   ? data["victim_name"].str 	: string.Empty;
        m_SceneName     = data.HasField("scene_name")    ? data["scene_name"].str 	: string.Empty;

        // Boolean
        m_AttackerWon = data.HasField("attacker_won") ? data["attacker_won"].b : false;

        // Level type
        LevelType levelType = LevelType.NONE;
        // This reads "level_type" without a HasField check; on a successful parse the level type
        // is replaced, otherwise the current value is kept.
        if (ToolKit.TryParseEnum(out levelType, data["level_type"].str))
        {
            m_LevelType     = levelType;
        }
        
        // Decompress data
        if (saveDataVersion >= 2)
        {
            byte[] compressed   = System.Convert.FromBase64String(data["data_s"].str);
            byte[] uncompressed = CLZF2.Decompress(compressed);
            // "data_s" in the caller's JSON object is replaced by the parsed events, so the input
            // is changed in place.
            data["data_s"] = new JSONObject(System.Text.Encoding.UTF8.GetString(uncompressed));
            Debug.Log(GetType() + "] Decompressed from " + uncompressed.Length + " to " + compressed.Length + ".");
        }
        Debug.Log(GetType() + "] Attacker = " + m_AttackerName + " (" + m_AttackerId + ") vs Victim = " + m_VictimName + " (" + m_VictimId + ") in Scene = " + m_SceneName + " with " + data["data_s"].Count + " events.");

        // Load all events
        foreach (JSONObject evt in data["data_s"].list)
        {
            // Try to load this event
            if (evt == null || evt["type_event"] == null)
            {
                Debug.LogError(this.GetType() + "] Invalid event!");
                continue;
            }

            // Create an event based on its type
            try
            {
                // Each event is built through its (JSONObject) constructor by reflection. A
                // missing type or a throwing constructor skips only that event.
                System.Type type = ReplayEvent.GetTypeByShortName(evt["type_event"].str);

                if (type != null)
                {
                    ReplayEvent e = (ReplayEvent)Activator.CreateInstance(type, new object[] { evt });

                    if (e != null)
                    {
                        // Add this event to the record
                        m_Events.Add(e);

                        // Keep track of the last time to deduce the record duration
                        m_Duration = e.m_Time;

                        Debug.Log(this.GetType() + "] Successfully loaded evt " + (m_Events.Count) + " at " + e.m_Time + ": " + e.DebugPrint());
                    }
                    else
                    {
                        Debug.LogError(this.GetType() + "] Failed to create ReplayEvent for constructor <" + ReplayEvent.GetTypeByShortName(evt["type_event"].str).ToString());
                    }
                }
                else
                {
                    Debug.LogError(this.GetType() + "] Failed find type for <" + evt["type_event"].str);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(this.GetType() + "] Failed to create ReplayEvent for constructor <" + evt["type_event"].str + ">(JSONObject evt) -> " + e.Message);
            }
        }

        Debug.Log(this.GetType() + "] Successfully read " + m_Events.Count + " events.");

        // Returns true even when some or all events failed to load; false only when "data_s" is
        // absent.
        return true;
    }

    #endregion Data
}
