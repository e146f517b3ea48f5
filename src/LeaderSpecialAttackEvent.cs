/*
 * Records one use of a leader talent and plays it back in a replay. The constructor stores the
 * leader as a record index and keeps its own copy of the talent values. Save writes the index, the
 * position and each public field of LeaderTalentValues to JSON by reflection, and Load reads them
 * back by the same field kinds, so the two must stay in step. Execute finds the leader again by
 * index, creates a new GameObject with the talent's effect component, and runs the effect with a
 * fresh copy of the values.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Replay event: the leader used a talent (an active skill at a point, or a passive one at the
/// start of the battle), with the talent values of that moment. Replaying it runs the same talent
/// effect from the leader with the same values.
/// </summary>
public class LeaderSpecialAttackEvent : ReplayEvent
{
    const string LeaderKeyField = "leaderKey";
    const string PositionField = "pos";
    const string ValuesField = "values";

    private int m_LeaderKey;
    private Vector3 m_Position;
    private LeaderTalentValues m_Values;

    public LeaderSpecialAttackEvent(GameObject leader, Vector3 position, LeaderTalentValues values)
    {
        // The object itself is not kept, only its key in the record; Execute turns the key back
        // into an object with GetObjectByIndex.
        m_LeaderKey = m_Record.GetIndexByObject(leader);
        m_Position = position;
        // The values are copied: the caller keeps changing its own instance between uses.
        m_Values = CopyValues(values);
    }

    public LeaderSpecialAttackEvent(JSONObject json)
    {
        Load(json);
    }

    public override void Execute()
    {
        // A key that finds no object, an object without SquadMemberAI, or missing values all end
        // here with an error and no effect.
        GameObject leaderObject = m_Record.GetObjectByIndex(m_LeaderKey);
        SquadMemberAI leader = leaderObject != null ? leaderObject.GetComponent<SquadMemberAI>() : null;
        if (leader == null || m_Values == null)
        {
            Debug.LogError(GetType() + " leader with key " + m_LeaderKey + " not found");
            return;
        }

        TalentEffectBase skill = null;
        // Starts true; the four cases that set it to false run their effect without calling
        // StartSpecialAttack on the leader.
        bool special = true;
        switch (m_Values.talent)
        {
        case TalentTypes.SMASH:
            skill = new GameObject("Smash").AddComponent<Smash>();
            break;
        case TalentTypes.STUN:
            skill = new GameObject("Stun").AddComponent<Stun>();
            break;
        case TalentTypes.TRUE_SHOT:
            skill = new GameObject("Trueshot").AddComponent<Trueshot>();
            break;
        case TalentTypes.GROGSHOT:
            skill = new GameObject("Grogshot").AddComponent<Grogshot>();
            break;
        case TalentTypes.SHIELD_OTHERS:
            skill = new GameObject("Shield Others").AddComponent<ShieldOthers>();
            break;
        case TalentTypes.FRUIT_BASKET:
            skill = new GameObject("Fruit Basket").AddComponent<FruitBasket>();
            break;
        case TalentTypes.IRONBEARD:
            skill = new GameObject("Ironbeard").AddComponent<Ironbeard>();
            break;
        case TalentTypes.CURSED_SOIL:
            skill = new GameObject("Cursed Ground").AddComponent<CursedGround>();
            break;
        case TalentTypes.ZOMBIE_POWDER:
            skill = new GameObject("Zombie Powder").AddComponent<ZombiePowder>();
            break;
        case TalentTypes.BUCKSHOT:
            skill = new GameObject("Buckshot").AddComponent<Buckshot>();
            break;
        case TalentTypes.AND_GROG_FOR_ALL:
            special = false;
            skill = new GameObject("grog for alll").AddComponent<GrogForAll>();
            break;
        case TalentTypes.TACTICIAN:
            special = false;
            skill = new GameObject("tactician").AddComponent<Tactician>();
            break;
        case TalentTypes.FEAST_OF_VITALITY:
            special = false;
            skill = new GameObject("feast of vitality").AddComponent<FeastOfVitality>();
            break;
        case TalentTypes.FEAST_OF_SOULS:
            special = false;
            FeastOfSouls feast = new GameObject("Feast of Souls").AddComponent<FeastOfSouls>();
            // The effect is given the skill button found in the scene.
            feast.skillButton = UnityEngine.Object.FindObjectOfType<LeaderSkillUseButton>();
            skill = feast;
            break;
        default:
            // An unlisted talent creates no GameObject and runs nothing.
            Debug.LogWarning(GetType() + " no effect for talent " + m_Values.talent);
            return;
        }

        if (special)
        {
            leader.StartSpecialAttack();
        }
        // Each run gets its own copy, so an effect that changes the values it gets leaves the
        // stored ones as they were for a later replay.
        skill.ActualAction(leader.cachedGameObject, m_Position, CopyValues(m_Values));
    }

    public override JSONObject Save()
    {
        JSONObject json = base.Save();
        json.AddField(LeaderKeyField, m_LeaderKey);
        AddVector(json, PositionField, m_Position);
        JSONObject values = new JSONObject(JSONObject.Type.OBJECT);
        if (m_Values != null)
        {
            // Enums and strings are written as text, bools as bools and every other primitive as a
            // float; null values and fields of any other type are left out.
            foreach (FieldInfo field in typeof(LeaderTalentValues).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(m_Values);
                if (value == null)
                {
                    continue;
                }
                if (field.FieldType.IsEnum || field.FieldType == typeof(string))
                {
                    values.AddField(field.Name, value.ToString());
                }
                else if (field.FieldType == typeof(bool))
                {
                    values.AddField(field.Name, (bool)value);
                }
                else if (field.FieldType.IsPrimitive)
                {
                    values.AddField(field.Name, Convert.ToSingle(value));
                }
            }
        }
        json.AddField(ValuesField, values);
        return json;
    }

    public override bool Load(JSONObject json)
    {
        if (!base.Load(json))
        {
            return false;
        }
        // A missing key reads as -1.
        m_LeaderKey = ReadInt(json, LeaderKeyField, -1);
        m_Position = ReadVector(json, PositionField);
        // Fields that are absent from the JSON keep the defaults of a new LeaderTalentValues; with
        // no values object at all, every field, the talent included, stays at its default.
        m_Values = new LeaderTalentValues();
        if (!json.HasField(ValuesField))
        {
            return true;
        }
        JSONObject values = json[ValuesField];
        foreach (FieldInfo field in typeof(LeaderTalentValues).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!values.HasField(field.Name))
            {
                continue;
            }
            JSONObject value = values[field.Name];
            // Each kind is read back the way Save wrote it.
            if (field.FieldType.IsEnum)
            {
                object parsed;
                // A name that does not parse leaves the field at its default.
                if (Enum.TryParse(field.FieldType, value.str, out parsed))
                {
                    field.SetValue(m_Values, parsed);
                }
            }
            else if (field.FieldType == typeof(string))
            {
                field.SetValue(m_Values, value.str);
            }
            else if (field.FieldType == typeof(bool))
            {
                field.SetValue(m_Values, value.b);
            }
            else if (field.FieldType.IsPrimitive)
            {
                // Numbers come back as floats and are converted to the field's type; for example,
                // an amount of 3 saved as 3.0 is set back as the int 3.
                field.SetValue(m_Values, Convert.ChangeType(value.n, field.FieldType));
            }
        }
        return true;
    }

    public override string DebugPrint()
    {
        // Used for logging only; prints the key, the talent (or "none" without values) and the
        // position.
        return GetType() + " leader: " + m_LeaderKey + " talent: " + (m_Values != null ? m_Values.talent.ToString() : "none") + " at " + m_Position;
    }

    /// <summary>
    /// Copies each public field one by one into a new instance. A null source gives a new instance
    /// with default values, so the result is never null.
    /// </summary>
    private static LeaderTalentValues CopyValues(LeaderTalentValues values)
    {
        LeaderTalentValues copy = new LeaderTalentValues();
        if (values == null)
        {
            return copy;
        }
        foreach (FieldInfo field in typeof(LeaderTalentValues).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(copy, field.GetValue(values));
        }
        return copy;
    }
}
