/*
 * When clicked, it plays the swap-cancel animation on the parent mission item and switches that
 * item from its swap view back to its normal view.
 */
using UnityEngine;

public class CancelDailyMissionSwap : MonoBehaviour
{
    public DailyMissionItem _parent;
    
    void OnClick()
    {
        if(_parent != null)
        {
            _parent._animator.Play(DailyMissionItem.Animations.Daily_Missions_Swap_Cancel_Press.ToString());
            _parent._swap.SetActive(false);
            _parent._visible.SetActive(true);
        }       
    }
}
