/*
 * On click, hides the shared active panel, then shows openTab and makes it the shared active one.
 */
using UnityEngine;

public class TabChanger : MonoBehaviour 
{
	public UIPanel openTab;
	public static UIPanel activeTab;
	
	private void OnClick()
	{
		if(activeTab) NGUITools.SetActive( activeTab.gameObject, false);
		if(openTab) 
		{
			NGUITools.SetActive( openTab.gameObject, true);
			activeTab = openTab;
		}
	}
}
