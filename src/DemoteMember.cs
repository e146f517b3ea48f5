/*
 * A tribe demotion button. A click shows a confirmation dialog naming UIDValue. OK asks
 * ParentPanel to demote UID in deckId and hides the button. When the panel replies, callback runs
 * if this component still exists.
 */
using System;
using UnityEngine;

public class DemoteMember : MonoBehaviour
{
	public BaseTribePanel ParentPanel;

	internal string UID;

	internal string deckId;

	internal string UIDValue;

	/// <summary>
	/// Name of the TribeRole the member is demoted to.
	/// </summary>
	internal string newTribeRoleString;

	internal Action callback;

	private void OnClick()
	{
		string title = Language.Get("GUI_TITLE_DEMOTE_WARNING");
		string text = Language.Get("GUI_DEMOTE_WARNING_DESCRIPTION") + " " + UIDValue + "?";
		string okText = Language.Get("GUI_BUTTON_OK");
		if ((bool)ParentPanel)
		{
			// The dialog opens only when a panel is assigned, because OKClicked calls into it.
			GUIManager.Instance.ShowOkDialog(title, text, okText, OKClicked, null, 4);
		}
	}

	public void OKClicked(OkDialog dialog)
	{
		ParentPanel.DemoteMember(UID, deckId, demoteCallback);
		NGUITools.SetActive(base.gameObject, false);
	}

	private void demoteCallback(string res)
	{
		// Unity's overloaded comparison treats a destroyed component as null, so a reply that
		// arrives after destruction does nothing.
		if (!(this == null) && callback != null)
		{
			callback();
		}
	}
}
