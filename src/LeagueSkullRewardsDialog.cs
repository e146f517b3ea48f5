/*
 * Keeps three label references; closing destroys the whole GameObject, not just this component.
 */
using UnityEngine;

public class LeagueSkullRewardsDialog : MonoBehaviour
{
	public UILabel skullsLabel1;

	public UILabel skullsLabel2;

	public UILabel skullsLabel3;

	public void CloseClicked()
	{
		Destroy(gameObject);
	}
}
