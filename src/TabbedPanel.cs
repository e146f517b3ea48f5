/*
 * Init fills in any references left unset in the inspector: the tab group, the header label and
 * three tab children found by fixed names, adding a UITab where a child lacks one. It then gives
 * each found tab its prefab, loaded from Resources by the configured path, and shows the tab only
 * if that load gave a GameObject. Finally it selects the second tab. SetTitle does nothing until
 * Init has found the header label, and SelectTab relies on the tab fields Init fills.
 */
using UnityEngine;
using System;
using PathologicalGames;
using TWUtils;


public class TabbedPanel : MonoBehaviour
{

	public string tab1prefab;
	public string tab2prefab;
	public string tab3prefab;

	public UITabGroup TabGroup;
	UILabel titleLabel;
	public UITab Tab1, Tab2, Tab3;


	public void Init()
	{
	  // The rest of Init uses TabGroup without a null check, so a tab group must be assigned or
	  // present under this object.
	  if (TabGroup == null)
	  {
	    TabGroup = GetComponentInChildren<UITabGroup>();
	  }
	if (transform.FindChild("HeaderTitleTAB") != null)
		if (transform.FindChild("HeaderTitleTAB").gameObject != null) 
			titleLabel = transform.FindChild("HeaderTitleTAB").gameObject.GetComponent<UILabel>();

	  // Only a direct child of the tab group with this exact name is found. Adding UITab when it
	  // is missing lets the tab still be initialized.
	  if (Tab1 == null)
	  {
	    Transform child = TabGroup.transform.FindChild("TabbedTab1");
	    if (child != null && child.gameObject != null)
	    {
	      Tab1 = child.gameObject.GetComponent<UITab>();
	      if (Tab1 == null)
	      {
	        Tab1 = child.gameObject.AddComponent<UITab>();
	      }
	    }
	  }

	  if (Tab2 == null)
	  {
	    Transform child = TabGroup.transform.FindChild("TabbedTab2");
	    if (child != null && child.gameObject != null)
	    {
	      Tab2 = child.gameObject.GetComponent<UITab>();
	      if (Tab2 == null)
	      {
	        Tab2 = child.gameObject.AddComponent<UITab>();
	      }
	    }
	  }
    
		if (Tab3 == null)
		{
			Transform child = TabGroup.transform.FindChild("TabbedTab3");
			if (child != null && child.gameObject != null)
			{
				Tab3 = child.gameObject.GetComponent<UITab>();
				if (Tab3 == null)
				{
					Tab3 = child.gameObject.AddComponent<UITab>();
				}
			}
		}

	  if (Tab1)
	  {
	    // The cast yields null when no GameObject asset exists at the path. The tab is then still
	    // initialized, but with a null prefab, and hidden.
	    GameObject prefab = Resources.Load(tab1prefab) as GameObject;
	    Tab1.Init(TabGroup, prefab);
	    NGUITools.SetActive(Tab1.gameObject, prefab != null);
	  }

	  if (Tab2)
	  {
	    GameObject prefab = Resources.Load(tab2prefab) as GameObject;
	    Tab2.Init(TabGroup, prefab);
	    NGUITools.SetActive(Tab2.gameObject, prefab != null);
	  }

		if (Tab3)
		{
			GameObject prefab = Resources.Load(tab3prefab) as GameObject;
			Tab3.Init(TabGroup, prefab);
			NGUITools.SetActive(Tab3.gameObject, prefab != null);
		}
		Debug.Log (Tab2 == null);
		TabGroup.Select (Tab2);

		if (Tab2 != null && Tab2.gameObject.activeSelf)
		{
			TabGroup.Select(Tab2);
		}
	}

	// set title in headerTitle
	public void SetTitle(string title)
	{
      if (titleLabel == null)
		return;
    // The label always shows upper case, so "Units" becomes "UNITS".
    titleLabel.text = title.ToUpper ();
	}

	public void SelectTab(int num)
	{
	  // Any number other than 1, 2 or 3 selects nothing.
	  switch (num)
	  {
	  case 1:
	    {
	      TabGroup.Select(Tab1);
	    }
	    break;
	  case 2:
	    {
	      TabGroup.Select(Tab2);
	    }
	    break;
		case 3:
		{
			TabGroup.Select(Tab3);
		}
		break;
	  }
	}

}
