/*
 * Fills squad and item from the button object's components during Awake, but only when neither
 * reference was assigned.
 */
using UnityEngine;

public class BattleButton : MonoBehaviour{

	public GameObject button;
	public SquadBuilderButton squad;
	public PlaceableItem item;
	// Use this for initialization
	void Awake () {
		if(squad == null && item == null)
		{
			squad = button.GetComponent<SquadBuilderButton>();
			item  = button.GetComponent<PlaceableItem>();
		}
	}
}
