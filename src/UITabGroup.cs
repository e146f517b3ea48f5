using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs of which one is selected at a time. Tabs join the group when they are initialised
/// or, if none did, the group takes the tabs found under it. Select shows the chosen tab's page,
/// hides the others' and raises OnChange with the chosen tab's index.
/// </summary>
public class UITabGroup : MonoBehaviour
{
	public event Action<int> OnChange;

	private readonly List<UITab> mTabs = new List<UITab>();
	private UITab mSelected;
	private Transform mTransform;

	public Transform cachedTransform { get { if (mTransform == null) { mTransform = transform; } return mTransform; } }

	/// <summary>
	/// The group's tabs in the order they joined (or, when none joined, in child order).
	/// </summary>
	public List<UITab> Tabs
	{
		get
		{
			if (mTabs.Count == 0)
			{
				foreach (UITab tab in GetComponentsInChildren<UITab>(true))
				{
					Add(tab);
				}
			}
			return mTabs;
		}
	}

	public UITab Selected
	{
		get { return mSelected; }
	}

	internal void Add(UITab tab)
	{
		if (tab != null && !mTabs.Contains(tab))
		{
			mTabs.Add(tab);
		}
	}

	public void Select(UITab tab)
	{
		if (tab == null)
		{
			return;
		}
		Add(tab);
		mSelected = tab;
		for (int i = 0; i < mTabs.Count; i++)
		{
			if (mTabs[i] != null)
			{
				mTabs[i].SetSelected(mTabs[i] == tab);
			}
		}
		if (OnChange != null)
		{
			OnChange(mTabs.IndexOf(tab));
		}
	}
}
