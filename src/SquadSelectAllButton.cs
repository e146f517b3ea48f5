/*
 * Button handler that selects every squad through SquadManager when pressed.
 */
using UnityEngine;

public class SquadSelectAllButton : MonoBehaviour {
	public void OnPress() {
		SquadManager.Instance.SelectAllSquads(true);
		}
}
