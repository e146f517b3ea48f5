/*
 * Acts as a top-list category tab. A click while offline shows a localized not-available message;
 * otherwise it asks parentPanel to load its type's list. Setting Selected refreshes the selected
 * indicator, and the hover and press handlers do nothing.
 */
using UnityEngine;

public class TopListSelection : UIButton {
	public TopLists.TopListType type;
	public TopLists parentPanel;
	public GameObject selected;

	bool mSelected = false;

	public bool Selected 
	{ 
		get
		{
			return mSelected;
		}

		set
		{
			mSelected = value;
			UpdateUI();
		}
	}

	protected override void OnClick()
	{
		if(!NetworkManager.Instance.IsOnline())
		{
			string msgNotAvailable = Language.Get("DIALOG_NOT_AVAILABLE_DETAIL","Feature not available");
			GUIManager.Instance.ShowImportantMessage(ref msgNotAvailable);
		}
		else
		{
			if(parentPanel)
			{
				parentPanel.LoadData(type);
			}
		}
	}

	void Start()
	{
		if (!mInitDone) OnInit();
		UpdateUI();
	}

	void UpdateUI()
	{
		if(selected)
		{
			NGUITools.SetActive(selected, Selected);
		}
	}
	
	protected override void OnHover(bool isOver)
	{
	}
	
	protected override void OnPress(bool isPressed)
	{
	}
}
