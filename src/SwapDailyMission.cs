/*
 * Click handler for swapping a daily mission. If the player has at least the swap cost in skulls,
 * it asks DailyMissionManager to swap the parent item's mission. On success it hides the swap
 * buttons, clears the item's mission and plays the press animation. A refused swap does nothing.
 */
using UnityEngine;

public class SwapDailyMission : MonoBehaviour
{
    public DailyMissionItem _parent;
    private void OnClick()
    {
        if (_parent != null)
        {
            if (GameManager.Instance.GetSkulls() >= DailyMissionManager.Instance.SWAP_SKULL_COST)
            {
                if (DailyMissionManager.Instance.SwapMission(_parent._mission))
                {
                    if (_parent._parent)
                    {
                        _parent._parent.HideSwapButtons();
                    }
                    _parent._mission = null;

                    if (_parent._animator)
                    {
                        _parent._animator.Play(DailyMissionItem.Animations.Daily_Missions_Swap_Mission_Press.ToString());
                    }
                }
            }
            else
            {
                // Shows the shortfall: a cost of 10 with 4 skulls asks for 6 more.
                GUIManager.Instance.ShowNotEnoughSkullsDialog(DailyMissionManager.Instance.SWAP_SKULL_COST - GameManager.Instance.GetSkulls());
            }
        }
    }
}
