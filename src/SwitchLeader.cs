/*
 * Click handler that switches the leader from LEADER_WALKER_LE_PLANC to
 * LEADER_CAPTAIN_JACK_BARREL; any other current leader becomes LEADER_WALKER_LE_PLANC. It then
 * shows a message naming the new leader.
 */
using UnityEngine;

public class SwitchLeader : MonoBehaviour
{
    private void OnClick()
    {
        string message = string.Empty;
        if (LeaderManager.Instance.Leader == UnitTypes.LEADER_WALKER_LE_PLANC)
        {
            LeaderManager.Instance.Leader = UnitTypes.LEADER_CAPTAIN_JACK_BARREL;
            message = "Changed Leader to Captain Jack";
        }
        else
        {
            LeaderManager.Instance.Leader = UnitTypes.LEADER_WALKER_LE_PLANC;
            message = "Changed Leader to Le Planc";
        }
        GUIManager.Instance.ShowImportantMessage(ref message);
    }
}
