using UnityEngine;

/// <summary>
/// Base of the tabbed menu windows: Init runs once when the window starts, and SetTabActive
/// switches to the tab at an index.
/// </summary>
public class MenuWindow : MonoBehaviour
{
	public UITabGroup _tabGroup;

	protected virtual void Start()
	{
		Init();
	}

	protected virtual void Init()
	{
	}

	/// <summary>
	/// Selects the tab at index; an index out of range changes nothing.
	/// </summary>
	public void SetTabActive(int index)
	{
		if (_tabGroup == null || _tabGroup.Tabs == null)
		{
			return;
		}
		if (index < 0 || index >= _tabGroup.Tabs.Count)
		{
			return;
		}
		_tabGroup.Select(_tabGroup.Tabs[index]);
	}
}
