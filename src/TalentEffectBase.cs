/*
 * Subclasses override ActualAction, set _leaderGametObject, then call m_SetMemberAndCheckIfLeader.
 * That call caches the caster's SquadMemberAI and reports whether the caster leads its squad. The
 * cached properties fetch their component on first read.
 */
using UnityEngine;

public class TalentEffectBase : MonoBehaviour
{
  public Transform cachedTransform
  {
    get
    {
      // Unity's null check also treats a destroyed transform as missing, so it is fetched again.
      if (!_cachedTransform)
        _cachedTransform = transform;
      return _cachedTransform;
    }
  }

  public GameObject cachedGameObject
  {
    get
    {
      if (!_cachedGameObject)
        _cachedGameObject = gameObject;
      return _cachedGameObject;
    }
  }
  
  public virtual void ActualAction(GameObject CasterGameObject, Vector3 source, LeaderTalentValues TalentValues)
  {

  }

  #region Helper Functions
  private Transform _cachedTransform;
  private GameObject _cachedGameObject;

  internal GameObject _leaderGametObject;
  internal SquadMemberAI _leaderSquadMemberAI;

  internal bool m_SetMemberAndCheckIfLeader()
  {
    // An error is logged only when the caster or its SquadMemberAI is missing. A non-leader
    // returns false silently.
    _leaderSquadMemberAI = _leaderGametObject == null ? null : _leaderGametObject.GetComponent<SquadMemberAI>();
    if (_leaderSquadMemberAI == null)
    {
      Debug.LogError("Member AI is null");
      return false;
    }
    if (!_leaderSquadMemberAI.IsLeader())
    {
      return false;
    }

    return true;
  }
  #endregion Helper Functions
}
