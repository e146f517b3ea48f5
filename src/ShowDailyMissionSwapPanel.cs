/*
 * A click plays the parent mission item's swap animation and shows its swap view in place of its
 * visible view.
 */
using UnityEngine;

public class ShowDailyMissionSwapPanel : MonoBehaviour {
	
	public DailyMissionItem _parent;

	void OnClick()
	{
		if( _parent != null )
		{
			_parent._animator.Play( DailyMissionItem.Animations.Daily_Missions_Swap_Mission.ToString() );
			_parent._swap.SetActive( true );
			_parent._visible.SetActive( false );
		}
	}
}
