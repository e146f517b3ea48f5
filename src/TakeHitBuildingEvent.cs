/*
 * A replay event for damage dealt to a building. It is built either from a live hit, with the
 * target turned into a record index, or from saved JSON. Execute finds the object again by that
 * index and replays the hit with no attacker. Save writes the weapon only when it is not SWORD,
 * and Load restores SWORD when the field is absent. MergeTo folds close hits of the same kind into
 * a single event.
 */
using UnityEngine;

public class TakeHitBuildingEvent : ReplayEvent
{
  /// <summary>
  /// These strings are the JSON keys, so renaming them stops older saved replays from loading these
  /// values.
  /// </summary>
  const string ObjectKeyField = "objectKey";
  const string DamageField = "damage";
  const string WeaponField = "weapon";

  public int m_ObjectKey;
  public int m_DamageAmount;
  public eWeaponTypes m_AttackerWeapon;

  public TakeHitBuildingEvent(GameObject target, int damage, eWeaponTypes weapon)
  {
    m_ObjectKey = m_Record.GetIndexByObject(target);
    m_DamageAmount = damage;
    m_AttackerWeapon = weapon;
  }

  public TakeHitBuildingEvent(JSONObject json)
  {
    Load(json);
  }

  public override void Execute()
  {
    GameObject target = m_Record.GetObjectByIndex(m_ObjectKey);
    if (target == null || target.GetComponent<Building>() == null)
    {
      Debug.LogError(GetType() + " object with key " + m_ObjectKey + " not found");
      return;
    }
    Building building = target.GetComponent<Building>();
    building.Takehit(m_DamageAmount, null, m_AttackerWeapon, true);
  }

  public override JSONObject Save()
  {
    JSONObject json = base.Save();
    json.AddField(ObjectKeyField, m_ObjectKey);
    json.AddField(DamageField, m_DamageAmount);
    if (m_AttackerWeapon != eWeaponTypes.SWORD)
    {
      json.AddField(WeaponField, m_AttackerWeapon.ToString());
    }
    return json;
  }

  public override bool Load(JSONObject json)
  {
    if (!base.Load(json))
    {
      return false;
    }
    // A missing key gives -1 and a missing damage gives 0. The cast truncates the stored number,
    // so 3.7 becomes 3.
    m_ObjectKey = json.HasField(ObjectKeyField) ? (int)json[ObjectKeyField].n : -1;
    m_DamageAmount = json.HasField(DamageField) ? (int)json[DamageField].n : 0;
    // The weapon starts at SWORD so that a missing field, which Save omits for SWORD, reads back
    // the same.
    m_AttackerWeapon = eWeaponTypes.SWORD;
    if (json.HasField(WeaponField))
    {
      ToolKit.TryParseEnum<eWeaponTypes>(ref m_AttackerWeapon, json[WeaponField].str);
    }
    return true;
  }

  /// <summary>
  /// This event's damage is added into the other event, not the reverse. For example, hits of 10 at
  /// 2.0 s and 15 at 2.3 s on the same key and weapon leave 25 in the other event.
  /// </summary>
  public override bool MergeTo(ReplayEvent other)
  {
    if (other == null || other.GetType() != typeof(TakeHitBuildingEvent))
    {
      return false;
    }
    // The window is inclusive, so times exactly 0.5 s apart still merge.
    if (Mathf.Abs(other.m_Time - m_Time) > 0.5f)
    {
      return false;
    }
    TakeHitBuildingEvent hitEvent = (TakeHitBuildingEvent)other;
    if (hitEvent.m_ObjectKey != m_ObjectKey)
    {
      return false;
    }
    if (hitEvent.m_AttackerWeapon != m_AttackerWeapon)
    {
      return false;
    }
    hitEvent.m_DamageAmount += m_DamageAmount;
    return true;
  }

  public override string DebugPrint()
  {
    return GetType() + " key: " + m_ObjectKey + " damage: " + m_DamageAmount + " weapon: " + m_AttackerWeapon;
  }
}
