/*
 * On click, asks SquadManager, when present, to select the squad with a leader.
 */
using UnityEngine;

public class SelectSquadWithLeaderButton : MonoBehaviour
{
	public void OnClick()
	{
		if(SquadManager.Instance != null)
		{
			SquadManager.Instance.SelectSquadWithLeader();
		}
	}
}
