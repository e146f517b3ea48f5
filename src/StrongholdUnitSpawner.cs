/*
 * Stronghold display spawner. SpawnUnit creates at most one unit, and only for its configured
 * UnitType. The prefab is chosen by the player's hitpoint upgrade level and placed as a child of
 * the spawner. The unit plays one animation from m_Animations. With more than one animation, a
 * coroutine keeps switching to a random one every 15 to 30 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class StrongholdUnitSpawner : MonoBehaviour
{
    public UnitTypes m_UnitType;
    public List<string> m_Animations = new List<string>();
    private bool _spawned;

    public bool SpawnUnit(UnitTypes unitType)
    {
        if (_spawned)
        {
            return false;
        }
        bool flag = false;
        if (m_UnitType == unitType)
        {
            flag = true;
        }

        if (!flag)
        {
            return false;
        }
        // Latched before instantiation, so every later call returns false even for the matching
        // type.
        _spawned = true;
        int num = UnityEngine.Random.Range(0, m_Animations.Count - 1);
        Dictionary<UnitTypes, Dictionary<UpgradeType, int>> playerUpgrades = UnitManager.Instance.PlayerUpgrades;
        // Without an upgrade entry for this unit type, the level-0 prefab is requested.
        int upgradeLevel = 0;
        if ((playerUpgrades != null) && playerUpgrades.ContainsKey(unitType) && playerUpgrades[unitType].ContainsKey(UpgradeType.Hitpoints))
        {
            upgradeLevel = playerUpgrades[unitType][UpgradeType.Hitpoints];
        }
        var prefabForUnitType = UnitManager.Instance.GetPrefabForUnitType(unitType, upgradeLevel, true);
        GameObject obj2 = Object.Instantiate(prefabForUnitType, base.transform.position, base.transform.rotation) as GameObject;
        obj2.transform.parent = base.transform;
        Animation component = obj2.GetComponent<Animation>();
        if (!component)
        {
            component = obj2.GetComponentInChildren<Animation>();
        }
        if (component)
        {
            component.Play(this.m_Animations[num]);
        }
        if (component && m_Animations.Count > 1)
        {
            base.StartCoroutine(PlayRandomAnimations(component));
        }
        return true;
    }

    private System.Collections.IEnumerator PlayRandomAnimations(Animation animation)
    {
        while (true)
        {
            // The integer Range excludes its maximum, so this picks index 1 to Count-1; index 0 is
            // never chosen by the loop.
            int num = UnityEngine.Random.Range(1, this.m_Animations.Count);
            animation.Play(this.m_Animations[num]);
            yield return new WaitForSeconds(UnityEngine.Random.Range(15f, 30f));
        }
    }
}
