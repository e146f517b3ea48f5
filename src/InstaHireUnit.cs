/*
 * Clicking this instantly hires units from the assigned building through the unit manager.
 */
using UnityEngine;

public class InstaHireUnit : MonoBehaviour
{
	public Building building;
	private void OnClick()
	{
		if (this.building != null)
		{
			UnitManager.Instance.InstantHireUnitsFrom(ref this.building);
		}
	}
}
