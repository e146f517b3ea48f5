using UnityEngine;

/// <summary>
/// The friends tab of the social hub: a grid of friend and invite rows.
/// </summary>
public class FriendsPanel : MonoBehaviour
{
	public UIGrid grid;

	/// <summary>
	/// Takes a row (an answered invite) out of the list and closes the gap.
	/// </summary>
	public void RemoveFriend(GameObject item)
	{
		if (item == null)
		{
			return;
		}
		NGUITools.SetActive(item, false);
		Destroy(item);
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
