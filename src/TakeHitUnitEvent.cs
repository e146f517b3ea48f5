/*
 * A replay event for damage dealt to a soldier. It works like the building hit event but also
 * stores a float hit value. Execute finds the target by record index and, if it has a
 * BaseSoldierAI, replays the hit with no attacker. The weapon is written only when it is not SWORD
 * and defaults to SWORD on load. This event has no merging.
 */
using UnityEngine;

public class TakeHitUnitEvent : ReplayEvent
{
  const string ObjectKeyField = "objectKey";
  const string DamageField = "damage";
  const string WeaponField = "weapon";
  const string HitValueField = "hitValue";

  private int m_ObjectKey;
  private int m_DamageAmount;
  private eWeaponTypes m_AttackerWeapon;
  /// <summary>
  /// The hit value is passed through to Takehit on replay. It is saved every time, unlike the
  /// weapon.
  /// </summary>
  private float m_HitValue;

  public TakeHitUnitEvent(GameObject target, int damage, eWeaponTypes weapon, float hitValue)
  {
    m_ObjectKey = m_Record.GetIndexByObject(target);
    m_DamageAmount = damage;
    m_AttackerWeapon = weapon;
    m_HitValue = hitValue;
  }

  public TakeHitUnitEvent(JSONObject json)
  {
    Load(json);
  }

  public override void Execute()
  {
    GameObject target = m_Record.GetObjectByIndex(m_ObjectKey);
    if (target == null || target.GetComponent<BaseSoldierAI>() == null)
    {
      Debug.LogError(GetType() + " object with key " + m_ObjectKey + " not found");
      return;
    }
    BaseSoldierAI soldier = target.GetComponent<BaseSoldierAI>();
    soldier.Takehit(m_DamageAmount, m_AttackerWeapon, null, m_HitValue, true);
  }

  public override JSONObject Save()
  {
    JSONObject json = base.Save();
    json.AddField(ObjectKeyField, m_ObjectKey);
    json.AddField(DamageField, m_DamageAmount);
    // Load treats a missing weapon as SWORD, so omitting it here round-trips.
    if (m_AttackerWeapon != eWeaponTypes.SWORD)
    {
      json.AddField(WeaponField, m_AttackerWeapon.ToString());
    }
    json.AddField(HitValueField, m_HitValue);
    return json;
  }

  public override bool Load(JSONObject json)
  {
    if (!base.Load(json))
    {
      return false;
    }
    // Missing fields fall back to -1 for the key and 0 for damage. The cast drops any fraction.
    m_ObjectKey = json.HasField(ObjectKeyField) ? (int)json[ObjectKeyField].n : -1;
    m_DamageAmount = json.HasField(DamageField) ? (int)json[DamageField].n : 0;
    m_AttackerWeapon = eWeaponTypes.SWORD;
    if (json.HasField(WeaponField))
    {
      ToolKit.TryParseEnum<eWeaponTypes>(ref m_AttackerWeapon, json[WeaponField].str);
    }
    // Events saved without a hit value replay with 0.
    m_HitValue = json.HasField(HitValueField) ? json[HitValueField].n : 0f;
    return true;
  }

  public override string DebugPrint()
  {
    return GetType() + " key: " + m_ObjectKey + " damage: " + m_DamageAmount + " weapon: " + m_AttackerWeapon + " value: " + m_HitValue;
  }
}
