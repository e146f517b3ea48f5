using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Button that gives a tribe member the next rank up after the player confirms. The profile sets
/// the member through tribePlayerID, tribetribeID and newTribeRole, a chat row through Player_id,
/// PlayerName and Role (the member's own tribe is the player's). The change is sent as a tribe
/// action; OnPromoteRequestMade tells the owner at once and OnPromoteCallback when the server
/// answered.
/// </summary>
public class PromoteMember : MonoBehaviour
{
	public BaseTribePanel ParentPanel;

	internal string Player_id = string.Empty;
	internal string PlayerName = string.Empty;
	internal BaseTribePanel.TribeRole Role = BaseTribePanel.TribeRole.UNKNOWN;

	internal string tribePlayerID = string.Empty;
	internal string tribetribeID = string.Empty;
	internal BaseTribePanel.TribeRole newTribeRole = BaseTribePanel.TribeRole.UNKNOWN;

	internal Action OnPromoteCallback;

	public event Action OnPromoteRequestMade;

	private string TargetId
	{
		get { return !string.IsNullOrEmpty(tribePlayerID) ? tribePlayerID : Player_id; }
	}

	private string TribeId
	{
		get { return !string.IsNullOrEmpty(tribetribeID) ? tribetribeID : GameManager.Instance.GetTribeId(); }
	}

	private BaseTribePanel.TribeRole TargetRole
	{
		get { return newTribeRole != BaseTribePanel.TribeRole.UNKNOWN ? newTribeRole : Role; }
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
		string title = Language.Get("GUI_TITLE_PROMOTE_WARNING");
		string text = Language.Get("GUI_PROMOTE_WARNING_DESCRIPTION") + " " + PlayerName + "?";
		string okText = Language.Get("GUI_BUTTON_OK");
		GUIManager.Instance.ShowOkDialog(title, text, okText, OKClicked, null, 4);
	}

	public void OKClicked(OkDialog dialog)
	{
		JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
		request.AddField("cmd", "tribe_promote");
		request.AddField("id", TargetId);
		request.AddField("role", TargetRole.ToString());
		NetworkManager.Instance.fjn(new GangActionRequest(TribeId, new Hashtable() { { "data", request.Print(false) } }, promoteCallback, false));

		NGUITools.SetActive(gameObject, false);
		if (OnPromoteRequestMade != null)
		{
			OnPromoteRequestMade();
		}
	}

	/// <summary>
	/// The Unity null check skips the callback when this component was destroyed before the reply
	/// arrived.
	/// </summary>
	private void promoteCallback(string res)
	{
		if (!(this == null) && OnPromoteCallback != null)
		{
			OnPromoteCallback();
		}
	}
}
