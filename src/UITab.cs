using UnityEngine;

/// <summary>
/// One tab of a UITabGroup. Init gives it its group and the page it shows: the page is made from
/// the prefab under the tab and is visible only while the tab is selected. A click on
/// the tab selects it in its group.
/// </summary>
public class UITab : MonoBehaviour
{
	public GameObject content;

	private UITabGroup tabGroup;

	private bool mInitialized;
	private bool mSelected;

	/// <summary>
	/// The group the tab belongs to; setting it makes the tab one of the group's tabs.
	/// </summary>
	public UITabGroup TabGroup
	{
		get { return tabGroup; }
		set
		{
			tabGroup = value;
			if (tabGroup != null)
			{
				tabGroup.Add(this);
			}
		}
	}

	public bool IsInitialized
	{
		get { return mInitialized; }
	}

	public bool selected
	{
		get { return mSelected; }
	}

	public void Init(UITabGroup group, GameObject prefab)
	{
		TabGroup = group;
		if (content == null && prefab != null)
		{
			content = NGUITools.AddChild(gameObject, prefab);
		}
		mInitialized = true;
		SetSelected(mSelected);
	}

	public void SetSelected(bool value)
	{
		mSelected = value;
		if (content != null)
		{
			NGUITools.SetActive(content, value);
		}
	}

	private void Start()
	{
		if (tabGroup == null)
		{
			tabGroup = GetComponentInParent<UITabGroup>();
		}
		if (tabGroup != null)
		{
			tabGroup.Add(this);
		}
	}

	private void OnClick()
	{
		if (tabGroup != null)
		{
			tabGroup.Select(this);
		}
	}
}
