/*
 * Once a collider belonging to a member of the currently selected squad enters this trigger,
 * reports the tutorial element's descriptor to the tutorials manager.
 */
using UnityEngine;
using RTSRUtils;


public class UnitsEnterTrigger : MonoBehaviour {
	public TutorialElement element;
	private bool check = false;
	
	void OnTriggerEnter(Collider other)
	{
		if (check) return;
		
		if (other == null) return;
		if (element == null) return;
		if (TutorialsManager.Instance == null) return;

		SquadMemberAI squadAI = other.GetComponent<SquadMemberAI>();

        if (squadAI == null)
		{
			return;
		}
		
		bool selected = SquadManager.Instance.IsSelected(squadAI.GetSquad());
		
		if (selected == false) return;
		
		TutorialsManager.Instance.TutorialElementClicked(element.descriptor);
		
		// Latches so that any later entry does nothing.
		check = true;
		
	}
}
