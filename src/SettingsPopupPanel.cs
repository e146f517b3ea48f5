/*
 * Shows a settings overlay on top of a three-tab group and restores the tab selection when the
 * overlay closes. OpenPanel remembers the selected tab, deselects all tabs and shows the
 * container. ClosePanel hides the container and reselects the remembered tab, falling back to
 * tab2, then tab1, then tab3.
 */
using UnityEngine;

public class SettingsPopupPanel : MonoBehaviour 
{
	public GameObject backButton;
	
	public UITabGroup uiTabGroup;
	public UITab tab1;
	public UITab tab2;
	public UITab tab3;
	
	public GameObject guiContainer;
	public TabbedPanel tabbedPanel;
	
	[System.NonSerialized]
	private UITab previouslySelectedTab;

	protected virtual void Start()
	{
		if(backButton)
		{
			UIEventListener.Get(backButton).onClick += ClosePanel;
		}
		
		if(guiContainer)
		{
			NGUITools.SetActive(guiContainer, false);
		}
	}
	
	/// <summary>
	/// If several tabs are selected, the last one checked wins. A second call before closing keeps
	/// the first remembered tab, since all tabs are already deselected.
	/// </summary>
	public virtual void OpenPanel()
	{
		//Unselect current tabs so [exitWhenDeselected] won't fire
		if(tab1)
		{
			if (tab1.selected) previouslySelectedTab = tab1;
			
			tab1.SetSelected(false);
		}
		
		if(tab2)
		{
			if (tab2.selected) previouslySelectedTab = tab2;
			
			tab2.SetSelected(false);
		}
		
		if(tab3)
		{
			if (tab3.selected) previouslySelectedTab = tab3;
			
			tab3.SetSelected(false);
		}
		
		if(guiContainer)
		{
			NGUITools.SetActive(guiContainer, true);
		}
	}
	
	protected virtual void ClosePanel(GameObject go)
	{
		if(guiContainer)
		{
			NGUITools.SetActive(guiContainer, false);
		}
		
		if(uiTabGroup)
		{
			//Restore previously selected tab
			if (previouslySelectedTab)
			{
				uiTabGroup.Select(previouslySelectedTab);
				// Cleared so a later close without a remembered tab uses the fallback order.
				previouslySelectedTab = null;
			}
			else if(tab2)
			{
				uiTabGroup.Select(tab2);
			}
			else if(tab1)
			{
				uiTabGroup.Select(tab1);
			}
			else if(tab3)
			{
				uiTabGroup.Select(tab3);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		if(backButton)
		{
			UIEventListener.Get(backButton).onClick -= ClosePanel;
		}
	}
}
