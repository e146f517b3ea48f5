/*
 * Invite entry that, when clicked while online, opens an OK dialog with its title, text and button
 * label; confirming it rejects the invite through the parent panel.
 */
using System;
using UnityEngine;

public class InviteMessage : MonoBehaviour
{
	public BaseTribePanel ParentPanel;
	public String PlayerId;
	public String TribeId;
	public String title;
	public String btnText;
	public String text;
	private Boolean m_Clicked;
	/// <summary>
	/// An offline click only shows a message. An online click sets a flag, so the dialog opens on
	/// the next Update, and only while a parent panel is set.
	/// </summary>
	private void OnClick()
	{
		if (!NetworkManager.Instance.IsOnline())
		{
			String text = Language.Get("NO_INTERNET_DESC", "TouchToAttack");
			GUIManager.Instance.ShowImportantMessage(ref text);
		}
		else
		{
			this.m_Clicked = true;
		}
	}
	private void Update()
	{
		if (this.ParentPanel && this.m_Clicked)
		{
			GUIManager.Instance.ShowOkDialog(this.title, this.text, this.btnText, new Action<OkDialog>(this.OKClicked), null, 4);
			this.m_Clicked = false;
		}
	}
	/// <summary>
	/// Clearing ParentPanel stops later clicks from opening the dialog again.
	/// </summary>
	public void OKClicked(OkDialog dlg)
	{
		if (this.ParentPanel)
		{
			this.ParentPanel.RejectInvite(null);
		}
		this.ParentPanel = null;
	}
}
