using System;
using UnityEngine;

/// <summary>
/// Button that kicks a member out of the tribe after the player confirms. The profile sets the
/// member through kickPlayerID and kickTribeID, a chat row through playerId and playerName; the
/// kick goes through the parent panel, then OnKickRequestMade and callback tell the owner.
/// </summary>
public class KickMember : MonoBehaviour
{
	public BaseTribePanel ParentPanel;

	internal string playerId = string.Empty;
	internal string playerName = string.Empty;
	internal string kickPlayerID = string.Empty;
	internal string kickTribeID = string.Empty;

	internal Action callback;

	public event Action OnKickRequestMade;

	private string TargetId
	{
		get { return !string.IsNullOrEmpty(kickPlayerID) ? kickPlayerID : playerId; }
	}

	/// <summary>
	/// The confirmation dialog is only shown when a parent panel and a member are set.
	/// </summary>
	private void OnClick()
	{
		if (!ParentPanel || string.IsNullOrEmpty(TargetId))
		{
			return;
		}
		string title = Language.Get("GUI_TITLE_KICK_WARNING");
		string text = Language.Get("GUI_KICK_WARNING_DESCRIPTION") + " " + playerName + "?";
		string okText = Language.Get("GUI_BUTTON_OK");
		GUIManager.Instance.ShowOkDialog(title, text, okText, OKClicked, null, 4);
	}

	public void OKClicked(OkDialog dialog)
	{
		if (!ParentPanel)
		{
			return;
		}
		ParentPanel.KickMember(TargetId, gameObject);
		NGUITools.SetActive(gameObject, false);
		if (OnKickRequestMade != null)
		{
			OnKickRequestMade();
		}
		if (callback != null)
		{
			callback();
		}
	}
}
