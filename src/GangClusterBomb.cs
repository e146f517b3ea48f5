/*
 * Places a cluster strike at a clicked point. It reads the gang power-ups for the main blast and
 * its pieces, and spawns a landing effect that is destroyed after ten seconds. Two seconds later
 * it fires one explosion and a number of pooled smaller bombs at the same spot. A coroutine tracks
 * the spawned pieces in a list and prunes destroyed entries every half second until none are left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GangClusterBomb : PlaceableItem
{
    /// <summary>
    /// DoSmallBombs replaces this with the gang bomb count each time, so the assigned value only
    /// stands until the bombs drop.
    /// </summary>
    public int ArtillyShells = 5;
    GameObject Splash;
    GameObject SmallBomb;
    int iPower = 1;
    float fPower = 2.5f;
    /// <summary>
    /// Filled by DoSmallBombs and emptied by KillPendingExplosions as pieces are destroyed.
    /// </summary>
    private List<SmallerBombs> SmallExplosiveList = new List<SmallerBombs>();

    public override void ActualAction(Vector3 clickedPosition)
    {
		iPower = UnitManager.Instance.GetGangPowerUp(PowerupType.GangClusterBomb);
		SmallBomb = Resources.Load("cluster_small") as GameObject;
		// fPower is shared by the main explosion and every piece. iPower only feeds the main
		// explosion.
		fPower = UnitManager.Instance.GetGangItemPower(PowerupType.GangClusterBombPiece);
		DailyMissionManager.Instance.UseConsumable(PowerupType.GangClusterBomb, 1);
		// Stored because the delayed Invoke callbacks take no arguments and read the target from
		// here.
		hitPos = clickedPosition;
        GameObject artillyPrefab = Resources.Load("cluster_main") as GameObject;
        GameObject bomb = Resources.Load("cluster_fly") as GameObject;
        if (artillyPrefab)
        {
            GameObject artilly = Instantiate(artillyPrefab, clickedPosition, Quaternion.identity) as GameObject;
            if (artilly)
            {
                Destroy(artilly, 10);
            }
        }
		AudioManager.sharedInstance.PlaySound("Explosion_Cluster_Landing", true);
        // Both callbacks use the same delay, so the main blast and the pieces go off together.
        Invoke("DropExplosion", 2f);
        Invoke("DoSmallBombs", 2f);
        StartCoroutine(KillPendingExplosions());
    }

    private void DropExplosion()
    {
        new ExplosiveDamage(null, hitPos, fPower, iPower, Splash, 1f, null, 1000, true, true);
    }

    void DoSmallBombs()
    {
		// The count is read when the bombs drop, not when the item is placed.
		ArtillyShells = UnitManager.Instance.GetGangBombCount(PowerupType.GangClusterBomb);
		var PiecePow = UnitManager.Instance.GetGangPowerUp(PowerupType.GangClusterBombPiece);
        if (SmallExplosiveList != null && SmallBomb != null)
        {
            for (int i = 0; i < ArtillyShells; i++)
            {
                GameObject bomb = ObjectPoolManager.CreatePooled(SmallBomb, hitPos, Quaternion.identity);
                if (bomb != null)
                {
                    bomb.transform.rotation = UnityEngine.Random.rotation;
                }
                // A pooled object may already carry the component from an earlier use, so it is
                // added only when missing.
                SmallerBombs sb = bomb.GetComponent<SmallerBombs>();
                if (sb == null)
                    sb = bomb.AddComponent<SmallerBombs>();
                SmallExplosiveList.Add(sb);
				sb.Init(hitPos, m_Range, fPower, PiecePow);
            }
        }
    }

	IEnumerator KillPendingExplosions()
	{
		// This first wait outlasts the two-second spawn delay, so the list is already filled when
		// checking starts.
		yield return new WaitForSeconds(3.0f);
		
		while (SmallExplosiveList.Count > 0 || !this)
		{
			yield return new WaitForSeconds(0.5f);
			// Walks backwards so that RemoveAt does not shift entries still to be checked.
			for (int i = SmallExplosiveList.Count - 1; i >= 0; --i)
			{
				if (SmallExplosiveList[i] == null)
					SmallExplosiveList.RemoveAt(i);
			}
		}
		SmallExplosiveList.Clear();
	}
}
