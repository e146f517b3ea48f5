using UnityEngine;

/// <summary>
/// Replay event: a consumable was dropped on the field; replaying it runs the item's action at the
/// same point for the recorded duration.
/// </summary>
public class ConsumableEvent : ReplayEvent
{
    const string PowerupField = "powerup";
    const string PositionField = "pos";
    const string DurationField = "duration";

    private PowerupType m_PowerupType;
    private Vector3 m_Position;
    private float m_Duration;
    private bool m_Valid;

    public ConsumableEvent(PowerupType powerupType, Vector3 position, float duration)
    {
        m_PowerupType = powerupType;
        m_Position = position;
        m_Duration = duration;
        m_Valid = true;
    }

    public ConsumableEvent(JSONObject json)
    {
        Load(json);
    }

    public override void Execute()
    {
        if (!m_Valid)
        {
            Debug.LogError(GetType() + " has no consumable to replay");
            return;
        }
        PlaceableItem item = PlaceableItem.GetItemByType(m_PowerupType);
        if (item == null)
        {
            Debug.LogError(GetType() + " no item of type " + m_PowerupType);
            return;
        }
        item.ReplayAction(m_Position, m_Duration);
    }

    public override JSONObject Save()
    {
        JSONObject json = base.Save();
        json.AddField(PowerupField, m_PowerupType.ToString());
        AddVector(json, PositionField, m_Position);
        json.AddField(DurationField, m_Duration);
        return json;
    }

    public override bool Load(JSONObject json)
    {
        if (!base.Load(json))
        {
            return false;
        }
        if (!json.HasField(PowerupField) || !System.Enum.TryParse<PowerupType>(json[PowerupField].str, out m_PowerupType))
        {
            return false;
        }
        m_Position = ReadVector(json, PositionField);
        m_Duration = ReadFloat(json, DurationField, 0f);
        m_Valid = true;
        return true;
    }

    public override string DebugPrint()
    {
        return GetType() + " powerup: " + m_PowerupType + " at " + m_Position + " duration: " + m_Duration;
    }
}
