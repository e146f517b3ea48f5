using UnityEngine;

/// <summary>
/// Put on a sub-view of the tribes panel: each time the view is shown again, its grids and tables
/// lay their rows out anew, since rows may have changed while it was hidden.
/// </summary>
public class RefreshOnEnable : MonoBehaviour
{
	/// <summary>
	/// The tribes panel the view belongs to.
	/// </summary>
	public Tribes ParentPanel;

	private void OnEnable()
	{
		foreach (UIGrid grid in GetComponentsInChildren<UIGrid>())
		{
			grid.Reposition();
		}
		foreach (UITable table in GetComponentsInChildren<UITable>())
		{
			table.Reposition();
		}
	}
}
